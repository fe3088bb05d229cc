/*
 * Turns this object every frame so its forward axis points at the main camera.
 */
using MS;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 空间座位特效朝向玩家
/// </summary>
public class SitHintCtrl : MonoBehaviour
{
    void Update()
    {
        transform.LookAt(Camera.main.transform.position);
    }
}
