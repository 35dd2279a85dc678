/*
 * Controls one projectile. It faces along its velocity every physics step, and the player can
 * fling it once per press-and-release drag. When it enters any trigger it shows a short-lived fire
 * effect, shakes the camera and raises the panic bar on the object tagged GameManager. It destroys
 * itself only on triggers named Collision1 to Collision4.
 */
using UnityEngine;

public class DirectionSet : MonoBehaviour
{
    private Vector2 targetPos;
    public GameObject fireAfterHit;
    private Vector3 mouseThrowDir;
    private bool clickedOnce = false;
    private bool releasedOnce = false;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        Vector2 direction = GetComponent<Rigidbody2D>().velocity;
        // Atan2 turns the velocity into a heading in degrees; a zero velocity gives angle 0.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // The press is caught only while the pointer is over this collider, but the release is
        // caught anywhere, in Update, and flings the shot at the next physics step. The force is the
        // world-space drag from press point to release point.
        if (releasedOnce)
        {
            mouseThrowDir = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - mouseThrowDir.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y - mouseThrowDir.y);
            // In FixedUpdate, deltaTime is the fixed step. At the default 0.02 s, a one-unit drag
            // yields a force of 200.
            GetComponent<Rigidbody2D>().AddForce(mouseThrowDir * Time.deltaTime * 10000);
            // Clearing both flags lets the projectile be grabbed again.
            clickedOnce = false;
            releasedOnce = false;
        }

    }

    private void Update()
    {
        // A release counts only after a press that started on this collider.
        if (Input.GetMouseButtonUp(0) && clickedOnce)
        {
            releasedOnce = true;
        }
    }

    private void OnMouseOver()
    {
        // The !clickedOnce guard keeps the first press point until that drag has been applied.
        if (Input.GetMouseButtonDown(0) && !clickedOnce)
        {
            clickedOnce = true;
            mouseThrowDir = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mouseThrowDir.z = 0;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject instantiated = Instantiate(fireAfterHit, transform.localPosition, Quaternion.identity, transform.parent);
        instantiated.transform.localScale = new Vector3(70f, 70f, 100f);
        instantiated.transform.localPosition = transform.localPosition + new Vector3(20f, 100f, 0f);
        Destroy(instantiated, 0.7f);

        CameraShake.Shake(0.2f, 0.1f);
        BarManagement barManagement = GameObject.FindGameObjectWithTag("GameManager").GetComponent<BarManagement>();
        // Random.Range with ints excludes the upper bound, so panic rises by 1/40 or 2/40.
        barManagement.panicBar.fillAmount += Random.Range(1, 3)/40f;

        // Triggers with any other name leave the projectile alive after the effects above.
        switch(collision.transform.name)
        {
            case "Collision1":
                Destroy(this.gameObject);
                break;

            case "Collision2":
                Destroy(this.gameObject);
                break;

            case "Collision3":
                Destroy(this.gameObject);
                break;

            case "Collision4":
                Destroy(this.gameObject);
                break;
        }

        
    }

    private void SetTargetPos(Vector2 x)
    {
        targetPos = x;
    }
}
