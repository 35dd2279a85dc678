using UnityEngine;

public class WarriorMovement : MonoBehaviour
{
    int moveSpeed = 200;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Moves left 200 units per second. Inside FixedUpdate, deltaTime returns the fixed step.
        transform.localPosition -= new Vector3(moveSpeed * Time.deltaTime, 0, 0);
    }
}
