/*
 * Registers a per-tile handler for the map visualizer's vector-processing-finished event in Awake,
 * so map must be assigned beforehand.
 */
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using UnityEngine;

public class GeoTester : MonoBehaviour
{
   public AbstractMap map;
   
    void Awake()
    {
        map.MapVisualizer.OnTileVectorProcessingFinished += OnTileVectorProcessingFinished;
    }

    void OnTileVectorProcessingFinished(UnityTile unityTile)
    {
        
    }
}
