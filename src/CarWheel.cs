using UnityEngine;

/// <summary>
/// A car wheel model. While its animation plays, the wheel turns about its axle at the speed the
/// car moves (the Rigidbody above it), or plays its Animation clip when it has one.
/// </summary>
public class CarWheel : MonoBehaviour
{
    public float radius = 0.35f;

    [System.NonSerialized]
    public bool isPlaying;

    private Rigidbody carBody;

    public void PlayWheelAnim(bool isPlay)
    {
        isPlaying = isPlay;
        Animation anim = GetComponent<Animation>();
        if (anim != null)
        {
            if (isPlay)
            {
                anim.Play();
            }
            else
            {
                anim.Stop();
            }
        }
    }

    void Update()
    {
        if (!isPlaying || GetComponent<Animation>() != null)
        {
            return;
        }
        if (carBody == null)
        {
            carBody = GetComponentInParent<Rigidbody>();
            if (carBody == null)
            {
                return;
            }
        }
        // Signed speed along the car's nose, turned into degrees of wheel spin.
        float speed = Vector3.Dot(carBody.velocity, carBody.transform.forward);
        float degrees = speed / Mathf.Max(radius, 0.01f) * Mathf.Rad2Deg * Time.deltaTime;
        transform.Rotate(Vector3.right, degrees, Space.Self);
    }
}
