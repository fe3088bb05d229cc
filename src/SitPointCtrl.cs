/*
 * Gives the spot where a player should stand next to this seat: one of four directions along the
 * seat's own axes at distance offsetDis, plus an extra offset.
 */
using MS;
using UnityEngine;

/// <summary>
/// Player的座位点与面朝方向
/// </summary>
public class SitPointCtrl : MonoBehaviour
{
    public StandDirection standDirection = StandDirection.Forward;
    public float offsetDis = 1f;
    public Vector3 offsetPos = Vector3.zero;


    /// <summary>
    /// 获取目标玩家的站立目标坐标
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPlayerStandTargetPos()
    {
        // Example: Left with offsetDis 1 gives position minus transform.right; offsetPos is then
        // added in world axes without rotation. Any value outside the four cases returns
        // Vector3.zero.
        Vector3 pos = Vector3.zero;
        switch (standDirection)
        {
            case StandDirection.Left:
                pos = this.transform.position - this.transform.right * offsetDis + offsetPos;
                break;
            case StandDirection.Right:
                pos = this.transform.position + this.transform.right * offsetDis + offsetPos;
                break;
            case StandDirection.Back:
                pos = this.transform.position - this.transform.forward * offsetDis + offsetPos;
                break;
            case StandDirection.Forward:
                pos = this.transform.position + this.transform.forward * offsetDis + offsetPos;
                break;
        }
        return pos;
    }


    private void Update()
    {
    }
}
