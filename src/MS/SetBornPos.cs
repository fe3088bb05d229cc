using UnityEngine;

namespace MS
{
    /// <summary>
    /// Keeps a treasure chest on the ground: told that its spot is not on ground ("Groud"), it looks
    /// around that spot for the nearest ground and moves there.
    /// </summary>
    public class SetBornPos : MonoBehaviour
    {
        /// <summary>Farthest distance searched from the given spot.</summary>
        public float searchRadius = 50f;
        public float searchStep = 5f;

        /// <summary>The spot last given, and where the chest stands now.</summary>
        public Vector3 trigDetecPos;
        public Vector3 bornPos;

        public void SetTrigDetecPos(Vector3 pos)
        {
            trigDetecPos = pos;
            // Rings of eight points each, farther out each time, until one lands on ground.
            for (float r = searchStep; r <= searchRadius; r += searchStep)
            {
                for (int i = 0; i < 8; i++)
                {
                    float a = i * Mathf.PI / 4f;
                    Vector3 p = pos + new Vector3(Mathf.Cos(a) * r, 0f, Mathf.Sin(a) * r);
                    if (TryGround(p, out Vector3 ground))
                    {
                        bornPos = ground;
                        transform.position = ground;
                        return;
                    }
                }
            }
            Debugger.Log("SetBornPos: no ground near " + pos);
        }

        private bool TryGround(Vector3 p, out Vector3 ground)
        {
            ground = p;
            Ray ray = new Ray(new Vector3(p.x, 10000f, p.z), Vector3.down);
            // Ignores the layers the chest check ignores (8, 9, 11, 13).
            int mask = ~((1 << 8) | (1 << 9) | (1 << 11) | (1 << 13));
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, mask) && hit.collider.tag == "Groud")
            {
                ground = hit.point;
                return true;
            }
            return false;
        }
    }
}
