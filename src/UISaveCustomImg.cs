/*
 * Saves the custom images placed in the space the player is in. On confirm it rebuilds the current
 * SpaceTemplate's customImg list from each active CustomImg ObjectCtrl under the space object. It
 * then serializes the whole template data to JSON and sends it with the space id through an HTTP
 * update. The callback shows a success tip and closes the dialog.
 */
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class UISaveCustomImg : UIBase
{
    public Button btnConform;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();

        btnConform.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            // The save stops without feedback unless there is a local player whose MirrorPlayer
            // has entered a space; the dialog then stays open.
            Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;

            if (localPlayer == null) return;

            if (localPlayer.GetComponent<MirrorPlayer>() == null) return;

            if (!localPlayer.GetComponent<MirrorPlayer>().isEnterSpace) return;

            SpaceTemplate currSpaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>(); 
            string spaceId = currSpaceTemplate.spaceId;     

            // GetComponentsInChildren without an argument skips components on inactive objects and
            // includes the space object itself; the activeSelf check below filters again.
            ObjectCtrl[] allCustomImgObj = LocalData.currEnterSpaceObj.GetComponentsInChildren<ObjectCtrl>();
            // The list is cleared first so the saved data matches exactly what is in the scene
            // now; a space without custom images saves an empty list.
            currSpaceTemplate.templateData.customImg.Clear();
            if (allCustomImgObj.Length > 0)
            {
                for (int i = 0; i < allCustomImgObj.Length; i++)
                {
                    if (allCustomImgObj[i].gameObject.activeSelf
                            && allCustomImgObj[i].objectType == ObjectType.CustomImg)
                    {
                        CustomImgData customImgData = new CustomImgData();
                        customImgData.customImgID = allCustomImgObj[i].fileID;
                        customImgData.customImgName = allCustomImgObj[i].spaceObjName;
                        customImgData.objectType = allCustomImgObj[i].objectType;
                        customImgData.imgURL = allCustomImgObj[i].imgURL;
                        customImgData.openSeaURL = allCustomImgObj[i].openSeaURL;

                        // Local transform values are stored, relative to each object's parent;
                        // only localScale.x is kept, so a non-uniform scale is not saved.
                        customImgData.posData.posX = allCustomImgObj[i].transform.localPosition.x;
                        customImgData.posData.posY = allCustomImgObj[i].transform.localPosition.y;
                        customImgData.posData.posZ = allCustomImgObj[i].transform.localPosition.z;
                        customImgData.rotaData.rotaX = allCustomImgObj[i].transform.localEulerAngles.x;
                        customImgData.rotaData.rotaY = allCustomImgObj[i].transform.localEulerAngles.y;
                        customImgData.rotaData.rotaZ = allCustomImgObj[i].transform.localEulerAngles.z;
                        customImgData.scale = allCustomImgObj[i].transform.localScale.x;

                        if(allCustomImgObj[i].objectType == ObjectType.CustomImg)
                        {
                            customImgData.describe = allCustomImgObj[i].describe;
                            customImgData.url = allCustomImgObj[i].url;
                            customImgData.seo = allCustomImgObj[i].seo;
                            customImgData.productPrice = allCustomImgObj[i].productPrice;
                        }

                        // The template's own list, rebuilt from the space's images and then serialized in full.
                        currSpaceTemplate.templateData.customImg.Add(customImgData);
                    }
                }
            }

            string customImgDataJson = JsonConvert.SerializeObject(currSpaceTemplate.templateData);
            // The dialog stays open until the callback runs, so Cancel is still available while
            // the request is pending.
            ToolMgr.Ins.HttpUpdateSpaceDetailData(spaceId, customImgDataJson, HttpUpdateSpaceDetailDataCallBack);
        });
        btnCancel.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    private void HttpUpdateSpaceDetailDataCallBack(string spaceId)
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D,"Successfully saved the images!");
        Close();
    }
}
