/*
 * Carries the server id and owner id of a global object, and keeps its runtime editor handle
 * permissions in step with the play mode. After Start caches the UI, ExposeToEditor and ObjectCtrl
 * components, UpdateObjAxis polls every 0.2 seconds. It decides whether the current user may move
 * the object, and it always leaves the selection gizmo visible.
 */
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using MS;
using UnityEngine;

public class GlobalObjectItem : MonoBehaviour
{
    /// <summary>
    /// Serialized, so the value comes from either the inspector or a later Init call.
    /// </summary>
    [SerializeField]private string id;
    [SerializeField]private string userId;
    public string ID { get { return id; } }
    public string UserID { get { return userId; } }

    public ObjectCtrl objectCtrl;

    private UIMain uIMain;

    private ExposeToEditor expose;

    public bool lockExpose = false;

    public void Init(string id,string userId)
    {
        this.id = id;
        this.userId = userId;
    }
    void Start()
    {
        uIMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
        expose = gameObject.GetComponent<ExposeToEditor>();
        objectCtrl = gameObject.GetComponent<ObjectCtrl>();
        // The first poll runs 0.1 seconds after Start, then every 0.2 seconds, so permission
        // changes can lag by up to that interval.
        InvokeRepeating(nameof(UpdateObjAxis), 0.1f, 0.2f);
    }

    public void UpdateObjAxis()
    {
        if (expose == null)
        {
            return;
        }

        // lockExpose overrides every mode and prevents all transforms.
        if (lockExpose)
        {
            expose.CanTransform = false;
            expose.ShowSelectionGizmo = true;
            return;
        }

        switch (LocalData.currPlayMode)
        {
            // In Edit mode, an object with no owner, or one owned by the current user, can be
            // transformed; anyone else's object can only be selected. Ownership comes from
            // ObjectCtrl.userID, not from this component's userId field.
            case PlayMapsMode.Edit:

                if (string.IsNullOrEmpty(objectCtrl.userID))
                {
                    expose.CanTransform = true;
                    expose.ShowSelectionGizmo = true;
                }
                else if(objectCtrl.userID.Equals(GameStart.CurrentUserId))
                {
                    expose.CanTransform = true;
                    expose.ShowSelectionGizmo = true;
                }
                else
                {
                    expose.CanTransform = false;
                    expose.ShowSelectionGizmo = true;
                }
                
                break;
            // Run mode disables transforming for everyone. Any other mode leaves the previous
            // settings unchanged.
            case PlayMapsMode.Run:
                expose.CanTransform = false;
                expose.ShowSelectionGizmo = true;
                break;

        }
    }

    void OnDestroy()
    {
        // Stops the repeating poll when the object is destroyed.
        CancelInvoke(nameof(UpdateObjAxis));
    }
}
