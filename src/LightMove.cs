/*
 * Moves this object back and forth along local x between 1130 and 1150 at y -118, at 10 units per
 * second, and turns at each end.
 */
using UnityEngine;

public class LightMove : MonoBehaviour
{
    private bool isLeft = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLeft)
        {
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, new Vector2(1130f, -118f), 10f * Time.deltaTime);
            // Exact equality works here because MoveTowards returns the target itself once it is
            // within one step.
            if(transform.localPosition.x == 1130f)
            {
                isLeft = true;
            }
        }
        else
        {
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, new Vector2(1150f, -118f), 10f * Time.deltaTime);
            if (transform.localPosition.x == 1150f)
            {
                isLeft = false;
            }
        }
    }
}
