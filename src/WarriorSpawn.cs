/*
 * Spawns copies of warriorPrefab under warriorParent each frame the timer is due, with a period of
 * 5 seconds minus the ResourceData soldier task value.
 */
using UnityEngine;

public class WarriorSpawn : MonoBehaviour
{

    private ResourceData resourceData;

    public GameObject warriorPrefab;
    public GameObject spawnPosition;

    private float counter;

    private float spawnFreq = 5f;

    public Transform warriorParent;


    // Start is called before the first frame update
    void Start()
    {
        resourceData = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ResourceData>();
    }

    // Update is called once per frame
    void Update()
    {
        SpawnWarrior();
    }

    private void SpawnWarrior()
    {
        // spawnFreq holds the previous frame's value, so any change restarts the timer from zero.
        if (spawnFreq != resourceData.GetSoldierTask())
        {
            counter = 0f;
        }

        spawnFreq = resourceData.GetSoldierTask();

        print(resourceData.GetSoldierTask());

        // For example, a value of 2 gives one spawn every 3 seconds.
        if (counter >= 5 - resourceData.GetSoldierTask())
        {
            print(resourceData.GetSoldierTask());
            // Subtracting instead of zeroing carries the overshoot into the next interval.
            counter -= 5 - resourceData.GetSoldierTask();
            var obj = Instantiate(warriorPrefab, spawnPosition.transform.localPosition, Quaternion.identity, warriorParent);
            obj.transform.localPosition = spawnPosition.transform.localPosition;
            // The negative x mirrors the warrior horizontally at 200 times scale.
            obj.transform.localScale = new Vector3(-200f, 200f, 200f);
            // Each warrior is removed 5 seconds after spawning.
            Destroy(obj, 5f);
        }

        else
        {
            counter += Time.deltaTime;
        }
    }

}
