// Stand-in for the Mapbox Unity SDK: location providers (Mapbox.Unity.Location).
using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Location
{
    public struct Location
    {
        /// <summary>
        /// Only the position is kept here, whereas Mapbox's Location also carries fields such as
        /// accuracy and heading.
        /// </summary>
        public Vector2d LatitudeLongitude;
    }

    public interface ILocationProvider
    {
        /// <summary>
        /// Mapbox's ILocationProvider also raises an OnLocationUpdated event; this stub offers only
        /// the property.
        /// </summary>
        Location CurrentLocation { get; }
    }

    /// <summary>Reports the geo position of a transform on the current map.</summary>
    public class TransformLocationProvider : MonoBehaviour, ILocationProvider
    {
        /// <summary>The tracked transform; this object's own when unset.</summary>
        public Transform targetTransform;

        public Location CurrentLocation
        {
            get
            {
                Transform target = targetTransform != null ? targetTransform : transform;
                Location location = new Location();
                if (AbstractMap.Instance != null)
                {
                    location.LatitudeLongitude = AbstractMap.Instance.WorldToGeoPosition(target.position);
                }
                return location;
            }
        }
    }

    /// <summary>Scene singleton that hands out the location providers.</summary>
    public class LocationProviderFactory : MonoBehaviour
    {
        public static LocationProviderFactory Instance { get; private set; }

        [SerializeField] TransformLocationProvider transformLocationProvider;

        public ILocationProvider TransformLocationProvider
        {
            get
            {
                if (transformLocationProvider == null)
                {
                    transformLocationProvider = gameObject.AddComponent<TransformLocationProvider>();
                }
                return transformLocationProvider;
            }
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
