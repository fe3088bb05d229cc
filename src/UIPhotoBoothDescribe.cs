/*
 * Shows and edits the description and introduction of a photo booth object. Open takes the
 * ObjectCtrl and a play mode, closes the object module panel if it is showing, registers its input
 * fields with UIMgr, fills both the editable inputs and the read-only labels, then polls
 * UpdateDescribeObj to choose which of the two views is on screen. Confirm writes the inputs back
 * to the ObjectCtrl and its describe component. Close stops the polling and moves both views out
 * of place.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIPhotoBoothDescribe : UIBase
{
    public Button btnClose;
    public InputField inputDescribe;
    public InputField inputIntroduct;
    public Button btnConform;

    public ObjectCtrl objectCtrl;
    private PlayMapsMode playMapsMode;

    public Transform setDescribeTf;
    public Transform browseDescribeTf;
    public Text txtBrowseDescribe;
    public Text txtBrowseIntroduct;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });

        // Stores both texts on the ObjectCtrl, mirrors them into the browse labels and pushes them
        // to photBootDescribe when it exists, all before closing.
        btnConform.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            objectCtrl.photoBoothDescribe = inputDescribe.text;
            objectCtrl.photoBoothIntroduct = inputIntroduct.text;
            txtBrowseDescribe.text = inputDescribe.text;
            txtBrowseIntroduct.text = inputIntroduct.text;

            if (objectCtrl.photBootDescribe != null)
            {
                objectCtrl.photBootDescribe.SetPhotoBoothDescribeInfo(inputDescribe.text, inputIntroduct.text);
            }

            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        if (SingletonMono<UIMgr>.Ins.GetUI<UIObjectModule>() != null && SingletonMono<UIMgr>.Ins.GetUI<UIObjectModule>().gameObject.activeSelf)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIObjectModule);
        }
        // Each child input field is added to UIMgr.inputFieldsList only if absent, so opening the
        // dialog again adds no duplicates.
        InputField[] inputFields = GetComponentsInChildren<InputField>();
        if (inputFields.Length != 0)
        {
            for (int i = 0; i < inputFields.Length; i++)
            {
                if (!SingletonMono<UIMgr>.Ins.inputFieldsList.Contains(inputFields[i]))
                {
                    SingletonMono<UIMgr>.Ins.inputFieldsList.Add(inputFields[i]);
                }
            }
        }

        // args must hold an ObjectCtrl at index 0 and a PlayMapsMode at index 1.
        objectCtrl = args[0] as ObjectCtrl;
        playMapsMode = (PlayMapsMode)args[1];

        // Falls back to the object's general describe text when no booth-specific description is
        // stored; the introduction has no fallback.
        if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
        {
            txtBrowseDescribe.text = objectCtrl.photoBoothDescribe;
        }
        else
        {
            txtBrowseDescribe.text = objectCtrl.describe;
        }
        txtBrowseIntroduct.text = objectCtrl.photoBoothIntroduct;

        if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
        {
            inputDescribe.text = objectCtrl.photoBoothDescribe;
        }
        else
        {
            inputDescribe.text = objectCtrl.describe;
        }
        inputIntroduct.text = objectCtrl.photoBoothIntroduct;

        // Polls after 0.1 s and then every 0.2 s; the string must match the method name, and Close
        // cancels by that same name.
        InvokeRepeating("UpdateDescribeObj", 0.1f, 0.2f);
    }

    /// <summary>
    /// A view is shown by placing it at local y 0 and hidden at y -300. Nothing runs until a UIMain
    /// exists; Run mode always shows the browse view, Look mode decides by ownership, and any other
    /// mode leaves both positions unchanged.
    /// </summary>
    private void UpdateDescribeObj()
    {
        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() == null)
        {
            return;
        }
        if (LocalData.currPlayMode == PlayMapsMode.Run)
        {
            setDescribeTf.localPosition = Vector3.up * -300f;
            browseDescribeTf.localPosition = Vector3.up * 0f;
        }

        if (LocalData.currPlayMode == PlayMapsMode.Look)
        {
            // In Look mode the owner comes from the ObjectCtrl on artRootPar's parent. With no
            // artRootPar, no ObjectCtrl there, an empty owner userID or an owner equal to the
            // current user, the edit view is shown.
            if (objectCtrl.artRootPar != null)
            {
                if (objectCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                {
                    ObjectCtrl tempObjectCtrl = objectCtrl.artRootPar.parent.GetComponent<ObjectCtrl>();
                    if (string.IsNullOrEmpty(tempObjectCtrl.userID))
                    {
                        setDescribeTf.localPosition = Vector3.up * 0f;
                        browseDescribeTf.localPosition = Vector3.up * -300f;
                        return;
                    }
                    if (tempObjectCtrl.userID.Equals(GameStart.CurrentUserId))
                    {
                        setDescribeTf.localPosition = Vector3.up * 0f;
                        browseDescribeTf.localPosition = Vector3.up * -300f;
                        return;
                    }
                    else
                    {
                        // For another user's parent that allows media upload, the edit view
                        // appears unless this object has a userID of a different user: an empty or
                        // own userID gives edit, someone else's gives browse. Without upload
                        // permission the browse view is shown.
                        if (tempObjectCtrl.isAllowUploadMedia)
                        {
                            if (!string.IsNullOrEmpty(objectCtrl.userID) && !objectCtrl.userID.Equals(GameStart.CurrentUserId))
                            {
                                setDescribeTf.localPosition = Vector3.up * -300f;
                                browseDescribeTf.localPosition = Vector3.up * 0f;
                            }
                            else
                            {
                                setDescribeTf.localPosition = Vector3.up * 0f;
                                browseDescribeTf.localPosition = Vector3.up * -300f;
                            }
                        }
                        else
                        {
                            setDescribeTf.localPosition = Vector3.up * -300f;
                            browseDescribeTf.localPosition = Vector3.up * 0f;
                        }
                    }
                }
                else
                {
                    setDescribeTf.localPosition = Vector3.up * 0f;
                    browseDescribeTf.localPosition = Vector3.up * -300f;
                }
            }
            else
            {
                setDescribeTf.localPosition = Vector3.up * 0f;
                browseDescribeTf.localPosition = Vector3.up * -300f;
            }
        }
    }

    /// <summary>
    /// Both views end at -300, so nothing shows until the first poll after the next Open places the
    /// right one.
    /// </summary>
    public override void Close()
    {
        base.Close();
        CancelInvoke("UpdateDescribeObj");
        setDescribeTf.localPosition = Vector3.up * -300f;
        browseDescribeTf.localPosition = Vector3.up * -300f;
    }
}
