/*
 * Fires a projectile from this object every 1.5 seconds at one of four random targets. The launch
 * angle is fixed at 60 degrees, and the speed is solved from the target's offset and the 2D world
 * gravity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatapultAttack : MonoBehaviour
{
    public GameObject catapultBullet;
    public Transform bulletParent;


    public Transform[] targetPos = new Transform[4];

    private float V0x, V0y;

    private Vector2 gravity;
    private float alpha = 60; //degree
    private float bulletCooldown = 1.5f;
    private IEnumerator coroutine;

    private CameraShake cameraShake;

    // Start is called before the first frame update
    void Start()
    {
        gravity = Physics2D.gravity;
        coroutine = WaitAndFire(bulletCooldown);
        StartCoroutine(coroutine);
        cameraShake = Camera.main.GetComponent<CameraShake>();

    }
    private void Update()
    {
    }

    IEnumerator WaitAndFire(float waitTime)
    {
        while (true)
        {
            // Loops until the coroutine stops, which happens when this object is disabled or
            // destroyed.
            yield return new WaitForSeconds(waitTime);
            Fire();
        }

    }

    void Fire()
    {
        GameObject bullet = Instantiate(catapultBullet, transform.position, Quaternion.identity, bulletParent);
        bullet.transform.localScale = new Vector3(200f, 200f, 200f);

        int random = Random.Range(0, 4);

        // D is the height of the target relative to the launcher, and Lx is the horizontal
        // distance regardless of side.
        float D = targetPos[random].transform.position.y - transform.position.y;
        float Lx = Mathf.Abs(targetPos[random].transform.position.x - transform.position.x);

        // Solves y = x tan a - g x^2 / (2 v0x^2) for v0x at x = Lx, y = D. gravity.y is negative,
        // so the root is real only while the target lies below the 60 degree line from the
        // launcher.
        V0x = Mathf.Sqrt(gravity.y * Lx * Lx / (2 * (D - Lx * Mathf.Tan(alpha * Mathf.PI / 180))));
        V0y = V0x * Mathf.Tan(alpha * Mathf.PI / 180);

        // A launcher left of its parent's origin fires right; otherwise it fires left.
        if (transform.localPosition.x < 0f)
        {
            // The solved velocity is passed to AddForce scaled by 50, so the real flight also
            // depends on the body's mass and force mode.
            bullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(V0x * 50, V0y * 50));
            
        }
        else
        {
            bullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(-V0x * 50, V0y * 50));
        }
    }
}
