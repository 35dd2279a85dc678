/*
 * Walks a villager between four random x targets and now and then plays a drink animation.
 * CheckAnimState sets VillagerDrink after a random 8 to 30 s and clears VillagerWalk, and Update
 * clears VillagerDrink one second later. Walking happens only while the base layer is in the
 * VillagerWalkAnim state, so the Animator's transitions decide when it resumes.
 */
using UnityEngine;

public class VillagerPatrol : MonoBehaviour
{

    public Transform[] targetPositions = new Transform[4];
    public AnimationClip drinkAnim;

    private float drinkCooldown;
    private float drinkCounter = 0;

    private float currentTargetPosX;
    private float moveSpeed = 60;

    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        drinkCooldown = Random.Range(8f, 30f);
        animator = GetComponent<Animator>();
        currentTargetPosX = targetPositions[Random.Range(0, 4)].transform.localPosition.x;
    }

    // Update is called once per frame
    void Update()
    {
        // drinkCounter restarts at zero when a drink begins, so this clears the flag one second in
        // and every frame after that.
        if (drinkCounter >= 1f)
        {
            animator.SetBool("VillagerDrink", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("VillagerWalkAnim"))
        {
            // Within 20 units counts as arrived, and a new target is drawn at random; it may be
            // the same one.
            if (Mathf.Abs(transform.localPosition.x - currentTargetPosX) > 20f)
            {
                transform.localPosition = Vector2.MoveTowards(new Vector2(transform.localPosition.x, transform.localPosition.y), new Vector2(currentTargetPosX, transform.localPosition.y), moveSpeed * Time.deltaTime);
            }
            else
            {
                currentTargetPosX = targetPositions[Random.Range(0, 4)].transform.localPosition.x;
            }
        }

        // The sprite is mirrored by the sign of the x scale, depending on whether the target lies
        // right or left.
        if (currentTargetPosX > transform.localPosition.x)
        {
            transform.localScale = new Vector3(-300f, 300f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(300f, 300f, 1f);
        }

        drinkCounter += Time.deltaTime;

        CheckAnimState();

        // Depth is forced to -500 every frame, whatever the movement above did.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -500);

    }

    void CheckAnimState()
    {
        
        if (drinkCounter >= drinkCooldown)
        {
            animator.SetBool("VillagerDrink", true);
            animator.SetBool("VillagerWalk", false);
            drinkCooldown = Random.Range(8f, 30f);
            drinkCounter = 0;
        }
    }
}
