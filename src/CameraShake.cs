using UnityEngine;

/// <summary>
/// Sits on the main camera. Shake starts a shake from anywhere; for its duration the camera stands at
/// its resting position plus a random offset of up to magnitude in x and y, then at rest again.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private Vector3 restPosition;
    private float shakeTime;
    private float shakeMagnitude;

    // Start is called before the first frame update
    void Start()
    {
        restPosition = transform.localPosition;
    }

    /// <summary>
    /// Plays a shake of duration seconds of game time on the main camera.
    /// </summary>
    public static void Shake(float duration, float magnitude)
    {
        CameraShake cameraShake = Camera.main.GetComponent<CameraShake>();
        cameraShake.shakeTime = duration;
        cameraShake.shakeMagnitude = magnitude;
    }

    // Update is called once per frame
    void Update()
    {
        if (shakeTime > 0)
        {
            transform.localPosition = restPosition + new Vector3(Random.Range(-shakeMagnitude, shakeMagnitude), Random.Range(-shakeMagnitude, shakeMagnitude), 0);
            shakeTime -= Time.deltaTime;
        }
        else
        {
            transform.localPosition = restPosition;
        }
    }
}
