/*
 * Edits the text attached to a selected scene object. Open fills the title and input field and
 * records the object. On Confirm, an empty input clears the object's text art and shows its
 * placeholder art. Non-empty input swaps in a freshly loaded "TextPrefab" instance. The instance
 * is set up by LoadArtAssetCompletedCallBack, which copies TextCtrl sizing into the new ObjectCtrl
 * and writes the text into either a 3D text or a TextMeshPro child. UpdateTextContent mirrors a
 * selected object's 3D text into the field, and OnDisable hands player control back.
 */
using System;
using AYellowpaper.SerializedCollections;
using Mapbox.Unity.Map;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISetObjTextContent : UIBase
{
    public Text txtTitle;
    public InputField inputTextContent;
    public Button btnConfirm;
    public Button btnRefresh;

    private GameObject textObj;
    /// <summary>
    /// Last text accepted or opened with. Refresh restores the input field to it.
    /// </summary>
    public string content;
    public GameObject currSelectedObj;
    private GameObject loadTargetObj;

    private GameObject currSelectObj;
    private GameObject lastSelectObj;

    /// <summary>
    /// Counts refreshes of the input field for the current selection. It is reset when the
    /// selection changes or becomes null.
    /// </summary>
    private int UpdateIndex = 0;

    public override void Open(params object[] args)
    {
        base.Open(args);

        // Expects args as title, content and the target GameObject, in that order. A GameObject in
        // args[2] is required for Confirm to act, because a null object makes Confirm do nothing.
        UpdateCurrSelectedObj(args[0].ToString(), args[1].ToString(), args[2] as GameObject);
    }

    public void UpdateCurrSelectedObj(string title, string content, GameObject currSelectedObj)
    {
        txtTitle.text = title;
        inputTextContent.text = content;
        this.content = content;
        this.currSelectedObj = currSelectedObj;
    }

    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (currSelectedObj != null)
            {
                if (currSelectedObj.GetComponent<TextCtrl>() != null)
                {
                    // Empty input removes the text: every art child is hidden, the target is
                    // cleared and the placeholder art objects are shown again.
                    if (string.IsNullOrEmpty(inputTextContent.text))
                    {
                        TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();

                        if (textCtrl.artRootObj != null && textCtrl.artRootObj.transform.childCount > 0)
                        {
                            for (int i = 0; i < textCtrl.artRootObj.transform.childCount; i++)
                            {
                                textCtrl.artRootObj.transform.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                        textCtrl.targetObj = null;

                        if (textCtrl.artObj != null)
                        {
                            textCtrl.artObj.SetActive(true);
                        }

                        if (textCtrl.addTextObj != null)
                        {
                            textCtrl.addTextObj.SetActive(true);
                        }

                        // The TextCtrl description is set to the empty input.
                        textCtrl.describe = inputTextContent.text;

                        content = inputTextContent.text;
                    }
                    else
                    {
                        string name = "TextPrefab";

                        // Both art markers are hidden and any earlier text instance is destroyed
                        // before the new prefab loads, so the object ends up with only one text
                        // child.
                        if (currSelectedObj.transform.Find("ArtRoot/AddArt") != null)
                        {
                            currSelectedObj.transform.Find("ArtRoot/AddArt").gameObject.SetActive(false);
                        }

                        if (currSelectedObj.transform.Find("Art") != null)
                        {
                            currSelectedObj.transform.Find("Art").gameObject.SetActive(false);
                        }

                        if (currSelectedObj.transform.Find(name) != null)
                        {
                            Destroy(currSelectedObj.transform.Find(name).gameObject);
                        }

                        // The target is kept in a field because the load finishes later through
                        // the callback.
                        loadTargetObj = currSelectedObj;
                        AssetMgr.Ins.LoadAsset<GameObject>(name, LoadArtAssetCompletedCallBack);
                    }
                }

                // This check runs separately from the TextCtrl branch. An object with a Text-type
                // ObjectCtrl gets its 3D text written at once, with no prefab load.
                if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
                {
                    ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

                    if (objectCtrl.objectType == ObjectType.Text)
                    {
                        objectCtrl.describe = inputTextContent.text;
                        objectCtrl.GetComponentInChildren<MText.Modular3DText>().Text = inputTextContent.text;
                    }
                }
            }
        });

        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Clearing first and then assigning puts the field back to the stored content, which
            // throws away unconfirmed edits.
            inputTextContent.text = "";
            inputTextContent.text = content;
        });
    }


    /// <summary>
    /// Uses the object selected when Confirm was clicked, and reads the input field when the load
    /// completes. OnDisable clears currSelectedObj, so the object is kept in loadTargetObj.
    /// </summary>
    private void LoadArtAssetCompletedCallBack(UnityEngine.Object assetObj)
    {
        GameObject currSelectedObj = loadTargetObj;
        // The new instance is kept in textObj, which is later assigned as the TextCtrl target.
        textObj = Instantiate(assetObj as GameObject);
        textObj.name = assetObj.name;

        if (currSelectedObj.GetComponent<TextCtrl>() != null)
        {
            if (currSelectedObj.GetComponent<MeshRenderer>() != null)
            {
                currSelectedObj.GetComponent<MeshRenderer>().enabled = false;
            }

            TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();

            if (textCtrl.artRootObj != null && textCtrl.artRootObj.transform.childCount > 0)
            {
                for (int i = 0; i < textCtrl.artRootObj.transform.childCount; i++)
                {
                    textCtrl.artRootObj.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            // The instance is parented under artRootObj, whose other children were just hidden,
            // and then scaled by artScale.
            textObj.transform.parent = textCtrl.artRootObj.transform;
            textObj.transform.localPosition = Vector3.zero;
            textObj.transform.localEulerAngles = Vector3.zero;
            textObj.transform.localScale = Vector3.one * textCtrl.artScale;

            // The new text object is placed on the TextChildren layer.
            textObj.layer = (int)ObjectLayers.TextChildren;

            ObjectCtrl objectCtrl = textObj.GetComponent<ObjectCtrl>();
            objectCtrl.objectType = ObjectType.Text;
            objectCtrl.describe = inputTextContent.text;
            // Both owner fields are set to the current user.
            objectCtrl.userID = GameStart.CurrentUserId;
            objectCtrl.authorID = GameStart.CurrentUserId;

            string textType = textCtrl.textType;
            float TMPWidth = textCtrl.TMPWidth;
            float TMPHeight = textCtrl.TMPHeight;
            objectCtrl.textType = textType;
            objectCtrl.TMPWidth = TMPWidth;
            objectCtrl.TMPHeight = TMPHeight;
            // Type, box size and draw-board index are copied from the TextCtrl. The text type
            // picks which text component receives the input below.
            objectCtrl.drawBoardIndex = textCtrl.drawBoardIndex;
            if (textType == "3DText")
            {//3DText
                textObj.GetComponentInChildren<MText.Modular3DText>().Text = inputTextContent.text;
            }

            if (textType == "TextMeshPro")
            {//TextMeshPro
                textObj.GetComponent<BoxCollider>().enabled = true;
                textObj.GetComponent<BoxCollider>().center = new Vector3(0.1f, 0.0f, 0.0f);
                textObj.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 1);
                textObj.name = "MediaObj-Text";

                // The rect is divided by artScale so that the world size matches TMPWidth and
                // TMPHeight after the parent scale. For example, width 2 with artScale 0.5 gives a
                // sizeDelta of 4, and 4 × 0.5 = 2.
                float TMPWidthScale = (float)(TMPWidth / textCtrl.artScale);
                float TMPHeightScale = (float)(TMPHeight / textCtrl.artScale);

                var artTMPText = textObj.GetComponentInChildren<TMPro.TextMeshPro>();
                artTMPText.GetComponent<RectTransform>().sizeDelta = new Vector2(TMPWidthScale, TMPHeightScale);
                artTMPText.text = inputTextContent.text;

                textObj.GetComponentInChildren<Light>().enabled = false;
            }
        }

        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            if (objectCtrl.objectType == ObjectType.Text)
            {
                objectCtrl.describe = inputTextContent.text;
                objectCtrl.GetComponentInChildren<MText.Modular3DText>().Text = inputTextContent.text;
            }
        }

        if (currSelectedObj.GetComponent<TextCtrl>() != null)
        {
            TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();

            // The target and description are taken over only when the TextCtrl's art type is Text.
            if (textCtrl.artType == ArtType.Text)
            {
                textCtrl.targetObj = textObj;

                textCtrl.describe = inputTextContent.text;
            }
        }

        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

            if (objectCtrl.objectType == ObjectType.Text)
            {
                objectCtrl.describe = inputTextContent.text;
            }
        }

        // Saving the applied text lets a later Refresh return to it.
        content = inputTextContent.text;
    }

    /// <summary>
    /// Copies the selected object's 3D text into the input field at most twice per selection. For
    /// example, on the same object the index goes 0 then 1 then 2, after which calls stop writing.
    /// Picking another object or passing null starts the count again.
    /// </summary>
    public void UpdateTextContent(GameObject selectObj)
    {
        if (selectObj == null)
        {
            UpdateIndex = 0;
            return;
        }
        currSelectObj = selectObj;
        if(lastSelectObj != null && lastSelectObj != currSelectObj)
        {
            UpdateIndex = 0;
        }

        if(UpdateIndex <= 1)
        {
            UpdateIndex++;
            // The selected object must carry an ObjectCtrl, or this lookup fails.
            if (selectObj.GetComponent<ObjectCtrl>().objectType == ObjectType.Text)
            {
                MText.Modular3DText modular3DText = selectObj.GetComponentInChildren<MText.Modular3DText>();

                // Skipped while the user is typing, so their edits are not overwritten.
                if (!inputTextContent.isFocused)
                {
                    inputTextContent.text = modular3DText.Text;
                }
            }
        }

        lastSelectObj = selectObj;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing the selection here is why the load callback reads loadTargetObj instead.
        currSelectedObj = null;

        // This reverses what the tool selection set: local flags first, then the same values
        // through MirrorPlayer.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }
        }
    }
}
