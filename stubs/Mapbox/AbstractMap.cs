// Stand-in for the Mapbox Unity SDK: the map component (Mapbox.Unity.Map) and its tiles (Mapbox.Unity.MeshGeneration.Data).
using System;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Map
{
    /// <summary>
    /// The map: a centre (lat, lon) and zoom that tie world positions to geo positions. No tiles are fetched
    /// or drawn; the ground is the plane y = 0 of the map's transform. The last map that woke is Instance.
    /// </summary>
    public class AbstractMap : MonoBehaviour
    {
        public static AbstractMap Instance { get; private set; }

        /// <summary>Centre as "lat, lon"; the scene sets it.</summary>
        [SerializeField] string latitudeLongitude = "0, 0";
        [SerializeField] int zoom = 16;
        /// <summary>World units per tile, as the SDK's custom scaling.</summary>
        [SerializeField] float unityTileSize = 100f;

        Vector2d center;
        bool parsed;

        public AbstractMapVisualizer MapVisualizer { get; } = new AbstractMapVisualizer();

        public Vector2d CenterLatitudeLongitude
        {
            get
            {
                EnsureCenter();
                return center;
            }
        }

        /// <summary>Web-mercator metres of the centre.</summary>
        public Vector2d CenterMercator => Conversions.LatLonToMeters(CenterLatitudeLongitude);

        /// <summary>World units per web-mercator metre.</summary>
        public float WorldRelativeScale => (float)(unityTileSize / Conversions.TileSizeMeters(zoom));

        protected virtual void Awake()
        {
            Instance = this;
            EnsureCenter();
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>World position of a (lat, lon); with no terrain data the height is the map plane.</summary>
        public Vector3 GeoToWorldPosition(Vector2d latitudeLongitude, bool queryHeight = true)
        {
            Vector2d offset = (Conversions.LatLonToMeters(latitudeLongitude) - CenterMercator) * WorldRelativeScale;
            return transform.TransformPoint(new Vector3((float)offset.x, 0f, (float)offset.y));
        }

        /// <summary>(lat, lon) of a world position.</summary>
        public Vector2d WorldToGeoPosition(Vector3 realworldPoint)
        {
            Vector3 local = transform.InverseTransformPoint(realworldPoint);
            return VectorExtensions.GetGeoPosition(new Vector2(local.x, local.z), CenterMercator, WorldRelativeScale);
        }

        void EnsureCenter()
        {
            if (!parsed)
            {
                center = Conversions.StringToLatLon(latitudeLongitude);
                parsed = true;
            }
        }
    }

    /// <summary>Builds tile visuals in the SDK; no tiles are built here, so its event never fires.</summary>
    public class AbstractMapVisualizer
    {
        public event Action<UnityTile> OnTileVectorProcessingFinished;
    }
}

namespace Mapbox.Unity.MeshGeneration.Data
{
    /// <summary>One map tile's GameObject.</summary>
    public class UnityTile : MonoBehaviour
    {
    }
}
