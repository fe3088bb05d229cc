// Stands in for Unity's Rigidbody.sleepThreshold and Collider.sharedMaterial, which the table's config copies.
namespace UnityEngine
{
    public partial class Rigidbody
    {
        /// <summary>Energy below which the body sleeps (Unity's default).</summary>
        public float sleepThreshold { get; set; } = 0.005f;
    }

    public partial class Collider
    {
        /// <summary>The shared physic material; kept, not simulated.</summary>
        public PhysicMaterial sharedMaterial { get; set; }
    }
}
