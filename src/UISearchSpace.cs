/*
 * Lets the user find a space by ID and travel to it. Pressing Enter in the field or clicking
 * Search requests the space data from ToolMgr, with a loading overlay shown and the search button
 * disabled. The error path re-enables the button and reports a message. On success, after 1.5
 * seconds, it raises a geocode search event with the space position and closes.
 */
using MS;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISearchSpace : UIBase
{
    public InputField inputSpaceId;
    public Text txtResult;

    public Button btnSearch;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();

        inputSpaceId.onEndEdit.AddListener(delegate (string value)
        {
            // onEndEdit also fires when the field loses focus, so the Enter check limits searching
            // to an Enter press.
            bool isPressEnter = Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter);
            if (isPressEnter)
            {
                AudioMgr.Ins.PlayClickAudio("Click");

                if (string.IsNullOrEmpty(inputSpaceId.text))
                {
                    txtResult.text = "Space ID is empty, please try again.";
                    return;
                }

                // Disabling the button component blocks repeat clicks while a request is pending;
                // the failure callbacks or the next OnEnable turn it back on.
                btnSearch.enabled = false;

                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");

                ToolMgr.Ins.GetSpaceData(inputSpaceId.text, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
            }
        });

        btnSearch.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            if (string.IsNullOrEmpty(inputSpaceId.text))
            {
                txtResult.text = "Space ID is empty, please try again.";
                return;
            }

            btnSearch.enabled = false;

            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");

            ToolMgr.Ins.GetSpaceData(inputSpaceId.text, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
        });

        btnCancel.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            Close();
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        inputSpaceId.text = "";
        txtResult.text = "";
        btnSearch.enabled = true;
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        // A response with an empty status is reported as not deployed, and the search can be
        // retried.
        if (string.IsNullOrEmpty(newSpaceData.status))
        {
            btnSearch.enabled = true;
            UIMgr.Ins.Close(UIType.UILoading);
            txtResult.text = "This Space is not deployed on Earth, please try again";
            return;
        }

        txtResult.text = "Search success!";

        StartCoroutine(IEDelayTeleportSpace(newSpaceData));
    }

    IEnumerator IEDelayTeleportSpace(NewSpaceData newSpaceData)
    {
        yield return new WaitForSeconds(1.5f);
        // The position is passed Y first: posX 10, posY 20 and posZ 0 give "20,10,0".
        string param = newSpaceData.posY + "," + newSpaceData.posX + "," + newSpaceData.posZ;

        EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, param);
        Close();
    }

    private void GetErrorSpaceDataCallBack()
    {
        btnSearch.enabled = true;
        UIMgr.Ins.Close(UIType.UILoading);
        txtResult.text = "Space ID is incorrect or not exist. Please re-enter it.";
    }
}
