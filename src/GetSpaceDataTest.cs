/*
 * Test hook: a button sends the typed space id to ToolMgr.GetSpaceData and logs the returned
 * space's name, with no error callback given.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetSpaceDataTest : MonoBehaviour
{
    public InputField inputSpaceId;

    public Button btnGetSpaceData;

    private void Awake() {
        btnGetSpaceData.onClick.AddListener(delegate {
            string spaceId = inputSpaceId.text;
            ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, null);
        });
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData) {
        Debugger.Log("space name====" + newSpaceData.name);
    }
}
