/*
 * Passes the GameObject given as the first Open argument to spaceGoData as its current selection.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UISetSpaceGoData : UIBase
{
    public SpaceGoData spaceGoData;
    public SetGridFloor setGridFloor;

    public override void Open(params object[] args)
    {
        base.Open(args);

        GameObject gameObject = args[0] as GameObject;
        UpdateCurrSelectedObj(gameObject);
    }

    public void UpdateCurrSelectedObj(GameObject currSelectedObj)
    {
        spaceGoData.currSelectedObj = currSelectedObj;
    }
}
