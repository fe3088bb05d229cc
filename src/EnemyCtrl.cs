using UnityEngine;

/// <summary>
/// A bot warjet of the battle against bots: it flies a level circle around where it started. A
/// warjet model taken for the player drops this component.
/// </summary>
public class EnemyCtrl : MonoBehaviour
{
    public float flySpeed = 30f;
    public float circleRadius = 100f;

    private Vector3 center;
    private float angle;

    void Start()
    {
        center = transform.position - transform.right * circleRadius;
        angle = 0;
    }

    void Update()
    {
        // Angular speed that gives flySpeed along the circle.
        angle += flySpeed / Mathf.Max(circleRadius, 1f) * Time.deltaTime;
        Vector3 next = center + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * circleRadius;
        Vector3 dir = next - transform.position;
        if (dir.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(dir.normalized);
        }
        transform.position = next;
    }
}
