/*
 * Drives the panic and war fill bars from the worker counts in ResourceData on the same object,
 * and ends the game through MenuControl when a bar reaches a limit. Every eventCooldown seconds
 * Update calls UpdatePanicLevel. That method picks one of the bread, faith or crown groups at
 * random, favouring the group with fewest workers, spawns a floating icon and lowers panic. The
 * war bar drifts every frame at a rate that UpdateWarLevel sets, and ResourceData calls it after
 * each soldier change. Both bars shade from green when empty to red when full.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarManagement : MonoBehaviour
{
    public Image panicBar;
    private Image panicBarImage;
    public Image warBar;
    private Image warBarImage;


    private float panicLevel;
    private float warLevel;

    private ResourceData resourceData;

    private float counter;
    private float stablePanic = 8f;

    [Space]
    public Transform feedbackParent;
    public GameObject[] Icons = new GameObject[4];
    public Transform[] targetPos = new Transform[4];

    [Space]

    private float slowDownScale = 500f;

    private float eventCooldown = 4.8f;

    void Start()
    {
        panicBarImage = panicBar.GetComponent<Image>();
        warBarImage = warBar.GetComponent<Image>();
        resourceData = GetComponent<ResourceData>();
        // Both bars start half full; only the war bar moves on its own after this.
        panicBar.fillAmount = 0.5f;
        warBar.fillAmount = 0.5f;
        // Sets the first drift rate from the starting soldier count, so the war bar moves from the
        // first frame.
        UpdateWarLevel();
    }

    void Update()
    {
        counter += Time.deltaTime;
        // Subtracting the cooldown instead of zeroing the counter keeps the leftover time, so
        // events stay 4.8 s apart on average at any frame rate.
        if (counter >= eventCooldown)
        {
            UpdatePanicLevel();
            counter -= eventCooldown;
        }

        // Red rises and green falls with the fill: an empty bar is pure green and a full bar is
        // pure red.
        panicBarImage.color = new Color32((byte)Mathf.RoundToInt(panicBar.fillAmount * 255), (byte)(255 - Mathf.RoundToInt(panicBar.fillAmount * 255)), 0, 255);

        // The rate is 3 * warLevel / 500 per second. With 3 soldiers, warLevel 0.6 gives
        // +0.0036/s, and a half bar fills in about 139 s. With 2 soldiers, -0.4 gives -0.0024/s
        // and the bar empties.
        warBar.fillAmount += 3 * warLevel * Time.deltaTime / slowDownScale;
        warBarImage.color = new Color32((byte)Mathf.RoundToInt(warBar.fillAmount * 255), (byte)(255 - Mathf.RoundToInt(warBar.fillAmount * 255)), 0, 255);

        // These checks run every frame, but WinGame and LoseGame disable this component, so each
        // end is reached once.
        if (warBar.fillAmount >= 1)
        {
            GetComponent<MenuControl>().WinGame();
        }

        if (warBar.fillAmount <= 0)
        {
            GetComponent<MenuControl>().LoseGame(0);
        }

        if(panicBar.fillAmount >= 1)
        {
            GetComponent<MenuControl>().LoseGame(1);
        }
    }
    public void UpdatePanicLevel()
    {
        int breadTaskNum = resourceData.GetBreadTask() + 1;
        int faithTaskNum = resourceData.GetFaithTask() + 1;
        int crownTaskNum = resourceData.GetCrownTask() + 1;
        // panicLevel is a float, so the divisions below are real divisions and no integer
        // truncation occurs.
        panicLevel = breadTaskNum + faithTaskNum + crownTaskNum;

        // Each group's share is inversely proportional to its worker count plus one. For example,
        // bread 0 and faith and crown 2 give counts 1, 3 and 3 and panicLevel 7. The shares are 7,
        // 2.33 and 2.33, with weight 11.67.
        float weight = panicLevel / breadTaskNum + panicLevel / faithTaskNum + panicLevel / crownTaskNum;

        // Gives an integer from 0 to 100 inclusive. In the example, values below 60 choose bread,
        // values below 80 choose faith, and the rest choose crown.
        int randomNum = Random.Range(0, 101);
        if (randomNum < 100 / weight * (panicLevel / breadTaskNum))
        {
            GameObject popUp = Instantiate(Icons[1], targetPos[1].transform.localPosition, Quaternion.identity, feedbackParent);
            popUp.transform.localPosition = targetPos[1].transform.localPosition + new Vector3(0, 200, -1000);
            // The drop runs from taskNum to 3 * taskNum, so a group with more workers calms more.
            // With count 1 the drop is 1 to 3, and 3/34 removes about 0.088 of the bar.
            int panicDrop = Random.Range(breadTaskNum, 3 * breadTaskNum + 1);
            popUp.transform.GetChild(1).GetComponent<Text>().text = "-" + panicDrop.ToString() + " PANIC!";

            Destroy(popUp, 3f);
            panicBar.fillAmount -= panicDrop / 34f;
        }
        else if (randomNum < 100 / weight * (panicLevel / breadTaskNum + panicLevel / faithTaskNum))
        {
            GameObject popUp = Instantiate(Icons[2], targetPos[2].transform.localPosition, Quaternion.identity, feedbackParent);
            popUp.transform.localPosition = targetPos[2].transform.localPosition + new Vector3(0, 200, -1000);
            int panicDrop = Random.Range(faithTaskNum, 3 * faithTaskNum + 1);
            popUp.transform.GetChild(1).GetComponent<Text>().text = "-" + panicDrop.ToString() + " PANIC!";

            Destroy(popUp, 3f);
            panicBar.fillAmount -= panicDrop / 34f;
        }
        else
        {
            GameObject popUp = Instantiate(Icons[3], targetPos[3].transform.localPosition, Quaternion.identity, feedbackParent);
            popUp.transform.localPosition = targetPos[3].transform.localPosition + new Vector3(0, 200, -1000);
            int panicDrop = Random.Range(crownTaskNum, 3 * crownTaskNum + 1);
            popUp.transform.GetChild(1).GetComponent<Text>().text = "-" + panicDrop.ToString() + " PANIC!";

            Destroy(popUp, 3f);
            panicBar.fillAmount -= panicDrop / 34f;
        }
    }

    public void UpdateWarLevel()
    {
        warLevel = resourceData.GetSoldierTask() - 2.4f;
    }
}
