/*
 * Holds a floor plane's corner transforms and measures the first two apart as a side length; needs
 * at least two entries.
 */
using MS;
using System.Collections.Generic;
using UnityEngine;

//使用地板，划分网格，实现放置物体与碰撞检测
public class GridFloorRoot : MonoBehaviour
{
    public List<Transform> PlaneCornersList = new List<Transform>();
    public float GetAdjacCornerDistance()
    {
        return Vector3.Distance(PlaneCornersList[0].position, PlaneCornersList[1].position);
    }
}
