using UnityEngine;
using UnityEngine.UI;

public class MoveAndFadeOut : MonoBehaviour
{
    private float time;
    private float alpha;

    // Start is called before the first frame update
    void Start()
    {
        time = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Icon and label fade from 255 to 0 over 3 seconds while drifting up half a unit per
        // second.
        alpha = (3 - (Time.time - time)) / 3 * 255;
        Color color = new Color32(255, 255, 255, (byte)Mathf.RoundToInt(alpha));
        transform.GetChild(0).GetComponent<Image>().color = color;
        transform.GetChild(1).GetComponent<Text>().color = color;
        transform.Translate(Vector3.up * Time.deltaTime/2);
    }
}
