/*
 * Drives the edit panel for the object that is currently selected in the scene. Its sliders and
 * input fields change the object's local position, its Y rotation, its uniform scale and the X
 * scale of its first child. Its buttons reset those values, save the object to the server or
 * delete it. A selection arrives through SetCurrSelectedObj or OnEnable, which use the scene name
 * and the ownership fields of the object's ObjectCtrl to decide whether the controls are editable
 * or the panel closes. After that, Update copies the transform back into the controls every frame
 * and picks which button group is visible. SaveObject and DeleteObject post form data and, when
 * the reply carries status "200", keep the GlobalObjectInWorldManagerCom and GameMgr registries in
 * step with the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Battlehub.RTHandles;
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ObjectInfo : MonoBehaviour
{
    //设置好的物体，用于修改参数
    public GameObject setScaleObj;

    /// <summary>
    /// The reset button puts the object at local (0, 3, 0), not at the origin, and writes "0.00"
    /// and "3.00" into the position fields. OnEnable makes it non-interactable in the PlayerMaps
    /// scenes.
    /// </summary>
    [Header("Set positon")]
    public Button btnResetPos;
    /// <summary>
    /// Each position slider is paired with the input field of the same axis. The slider handler
    /// writes the field text only in EditorSpace. The field handler parses that text, clamps it to
    /// -100..100 in EditorSpace, sets the slider and moves the object.
    /// </summary>
    public Slider sliderPosX;
    public Slider sliderPosY;
    public Slider sliderPosZ;
    /// <summary>
    /// The input fields are the side that actually moves the object. A slider move reaches the
    /// transform only through the text it writes into its field, so outside EditorSpace a position
    /// slider changes nothing on the object.
    /// </summary>
    public InputField inputFieldPosX;
    public InputField inputFieldPosY;
    public InputField inputFieldPosZ;

    /// <summary>
    /// Rotation edits only the local Y Euler angle. The field handler strips minus signs and caps
    /// the value at 359.99, so the value it applies stays between 0 and 359.99.
    /// </summary>
    [Header("Set rotation")]
    public Button btnResetRotate;
    public Slider sliderRotate;
    public InputField inputFieldRotate;

    /// <summary>
    /// Scale is uniform: one parsed value goes to all three axes of localScale. Minus signs are
    /// stripped, and values of 10 or more are capped at 10.
    /// </summary>
    [Header("Set scale")]
    public Button btnResetScale;
    public Slider sliderScale;
    public InputField inputFieldScale;
    /// <summary>
    /// This group scales only the first child of the selected object along X, with that child's Y
    /// and Z fixed at 1. UpdateObjectInfo shows the group in the PlayerMaps scenes only for
    /// PhotoBooth objects whose isCanSetObjLength is set, and always hides it in EditorSpace.
    /// </summary>
    [Header("Set scaleX")] 
    //相机展示墙
    public GameObject setScaleXObj;
    /// <summary>
    /// Start, WhetherActiveComponents and UpdateObjectInfo all check these controls for null, so a
    /// panel without the X-scale group still works.
    /// </summary>
    public Button btnResetScaleX;
    public Slider sliderScaleX;
    public InputField inputFieldScaleX;
    

    /// <summary>
    /// SwitchButtonGroup, called every frame from Update, shows OnlyDelete in EditorSpace and
    /// SaveDelete in every other scene.
    /// </summary>
    [Header("Two ButtonGroup")]
    public GameObject OnlyDelete;
    public GameObject SaveDelete;
    public GameObject InputDelete;

    /// <summary>
    /// UpdateObjectInfo moves this delete button vertically instead of hiding it: up 100 units for
    /// chairs, down 80 for AIManager objects and to 0 for everything else. This happens only while
    /// a UISetSpaceInfo UI exists.
    /// </summary>
    [Header("OnlyDelete ButtonGroup")]
    public Button btnDelete;

    /// <summary>
    /// The save button's interactable state is recomputed every frame by SwitchButtonGroup, so any
    /// value set elsewhere is overwritten on the next Update.
    /// </summary>
    [Header("SaveDelete ButtonGroup")]
    public Button save_duplicate;
    /// <summary>
    /// This button shares DeleteObject with btnDelete. WhetherActiveComponents toggles this one, so
    /// a read-only viewer cannot delete through it.
    /// </summary>
    public Button btnDelete_duplicate;
    /// <summary>
    /// Opens the asset-bundle update dialog. UpdateObjectInfo shows it only for AssetBundle objects
    /// that are already deployed, and only in the PlayerMaps scenes.
    /// </summary>
    public Button btnUpdate;
    public GameObject autoRotateObj;
    public Toggle toggleAutoRotate;
    /// <summary>
    /// 当前被选中的物体
    /// </summary>
    public GameObject currSelectedObj;

    /// <summary>
    /// 是否允许访客上传媒体数据
    /// </summary>
    public GameObject allowUploadMediaObj;
    /// <summary>
    /// The listener for this toggle writes straight into the selected
    /// ObjectCtrl.isAllowUploadMedia, and SaveObject also copies the toggle state into the saved
    /// record. OnEnable and SetCurrSelectedObj load the toggle from the object in the PlayerMaps
    /// scenes.
    /// </summary>
    public Toggle toggleAllowUploadMedia;

    /// <summary>
    /// Transform of the local player, filled lazily by Update and SaveObject from
    /// PlayerRolesMaster. While it is null, Update does nothing else, SaveObject only plays the
    /// click sound and DeleteObject returns at once.
    /// </summary>
    private Transform player;
    
    /// <summary>
    /// Fetched from player at the start of SaveObject and DeleteObject. DeleteObject later checks
    /// its clone object to switch back to fly mode.
    /// </summary>
    private MirrorPlayer mirrorPlayer;

    /// <summary>
    /// Cached scene name, set in OnEnable and SetCurrSelectedObj. UpdateObjectInfo reads this field
    /// instead of asking SceneMgr, so its scene-specific visibility rules apply only after one of
    /// those two has run.
    /// </summary>
    private string currSceneName;

    private void Awake()
    {
        
    }
    /// <summary>
    /// OnDisable clears currSelectedObj, so this method only does work when an object was assigned
    /// while the panel was inactive. It repeats the permission cascade of SetCurrSelectedObj and
    /// then applies the scene rules last. As a result, in the PlayerMaps scenes the position
    /// sliders and the reset-position button stay disabled even when WhetherActiveComponents(true)
    /// has just re-enabled that button.
    /// </summary>
    private void OnEnable()
    {
        
        if (currSelectedObj == null)
        {
            return;
        }

        // The scene name is cached before UpdateObjectInfo runs, because that method branches on
        // the field.
        currSceneName = SceneMgr.Ins.GetCurrSceneName();
        Debugger.Log("currSelectedObj======11111" + currSelectedObj.name);
        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            var objCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            
            // In the editor scene every object is editable, with no ownership checks.
            if (currSceneName == "EditorSpace")
            {
                UpdateObjectInfo(currSelectedObj);
                WhetherActiveComponents(true);
            }
            
            // Permission cascade, first match wins. Undeployed objects, objects with no owner id
            // and objects owned by the current user get full editing. Objects of another owner
            // that allow media upload are shown read-only. Anything else closes the panel.
            if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
            {
                // The toggle is loaded before the cascade, so even a read-only viewer sees the
                // owner's setting.
                toggleAllowUploadMedia.isOn = objCtrl.isAllowUploadMedia;
                if (objCtrl.isDeployed == false)
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if(string.IsNullOrEmpty(objCtrl.userID))
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if (objCtrl.userID.Equals(GameStart.CurrentUserId))
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if (objCtrl.isAllowUploadMedia)
                {
                    // Read-only mode: the values are still shown, but
                    // WhetherActiveComponents(false) disables the rotation and scale sliders,
                    // every input field, the reset buttons, the duplicate delete button, the
                    // update button and the upload toggle.
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(false);
                }
                else
                {
                    // Closing the panel is how another user's object that does not allow media
                    // upload is refused.
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                }
            }
        }

        // These scene rules run even when the object has no ObjectCtrl, because they sit outside
        // the block above.
        if (currSceneName == "EditorSpace")
        {
            
            // WhetherActiveComponents never touches the position sliders, so they are switched
            // here per scene. In EditorSpace they are editable, and in the PlayerMaps scenes they
            // are locked.
            sliderPosX.interactable = true;
            sliderPosY.interactable = true;
            sliderPosZ.interactable = true;
            btnResetPos.interactable = true;
            WhetherActiveComponents(true);
            Debugger.Log("currSelectedObj======222222" + currSelectedObj.name);
        }
        
        if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
        {
            sliderPosX.interactable = false;
            sliderPosY.interactable = false;
            sliderPosZ.interactable = false;
            btnResetPos.interactable = false;
        }
    }
    

    /// <summary>
    /// Entry point for a new selection. It ignores null, caches the scene name, seeds the rotation
    /// and scale text from the transform (and the X-scale text from the first child for a
    /// PhotoBooth), then runs the same permission cascade as OnEnable. Unlike OnEnable, it leaves
    /// the position sliders' interactable state as it was.
    /// </summary>
    public void SetCurrSelectedObj(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        currSelectedObj = obj;
        // The scene name is cached here as well, because UpdateObjectInfo below and on every later
        // frame reads the field rather than SceneMgr.
        currSceneName = SceneMgr.Ins.GetCurrSceneName();
        Debugger.Log("currSelectedObj======11111" + currSelectedObj.name);
        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            // When this text changes, the input handlers fire at once: they set the matching
            // slider and apply the same rotation or scale back to the object. Seeding the text
            // therefore does not move anything. Example: a Y angle of 90 writes "90", and
            // OnInputFieldChangeRotate sets Y to 90 again.
            inputFieldRotate.text = currSelectedObj.transform.eulerAngles.y.ToString();
            inputFieldScale.text = currSelectedObj.transform.localScale.x.ToString();
            var objCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            if (objCtrl.objectType == ObjectType.PhotoBooth)
            {
                // A PhotoBooth's adjustable wall is its first child, so the X-scale text is read
                // from GetChild(0) rather than from the root.
                inputFieldScaleX.text = currSelectedObj.transform.GetChild(0).localScale.x.ToString();
            }

            if (currSceneName == "EditorSpace")
            {
                UpdateObjectInfo(currSelectedObj);
                WhetherActiveComponents(true);
            }
            
            // Same cascade as in OnEnable. Both copies must be changed together to keep the rules
            // consistent.
            if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
            {
                toggleAllowUploadMedia.isOn = objCtrl.isAllowUploadMedia;
                if (objCtrl.isDeployed == false)
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if(string.IsNullOrEmpty(objCtrl.userID))
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if (objCtrl.userID.Equals(GameStart.CurrentUserId))
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(true);
                }
                else if (objCtrl.isAllowUploadMedia)
                {
                    UpdateObjectInfo(currSelectedObj);
                    WhetherActiveComponents(false);
                }
                else
                {
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                }
            }

        }
    }

    /// <summary>
    /// Wires every listener once. Sliders and fields are linked in both directions, and the loop
    /// settles because setting a Unity slider to its current value raises no event.
    /// </summary>
    void Start()
    {
        // Position listeners: slider to text (EditorSpace only), then text to slider and
        // transform.
        sliderPosX.onValueChanged.AddListener(OnSliderChangePosX);
        inputFieldPosX.onValueChanged.AddListener(OnInputFieldChangePosX);

        sliderPosY.onValueChanged.AddListener(OnSliderChangePosY);
        inputFieldPosY.onValueChanged.AddListener(OnInputFieldChangePosY);

        sliderPosZ.onValueChanged.AddListener(OnSliderChangePosZ);
        inputFieldPosZ.onValueChanged.AddListener(OnInputFieldChangePosZ);

        // Rotation and scale sliders write their text in every scene, unlike the position sliders.
        sliderRotate.onValueChanged.AddListener(OnSliderChangeRotate);
        inputFieldRotate.onValueChanged.AddListener(OnInputFieldChangeRotate);

        sliderScale.onValueChanged.AddListener(OnSliderChangeScale);
        inputFieldScale.onValueChanged.AddListener(OnInputFieldChangeScale);

        // The X-scale controls and the optional buttons are checked for null so that panel
        // variants without them work. The core sliders, fields and reset buttons are dereferenced
        // directly and must be assigned.
        if (sliderScaleX != null)
        {
            sliderScaleX.onValueChanged.AddListener(OnSliderChangeScaleX);
        }

        if (inputFieldScaleX != null)
        {
            inputFieldScaleX.onValueChanged.AddListener(OnInputFieldChangeScaleX);
        }
        
        // The order matters. The slider assignments raise their handlers, which write text in
        // EditorSpace. The text assignments then run the field handlers, which move single axes.
        // The last line overwrites the whole local position, so X and Z end at 0 and Y at 3
        // whatever the intermediate steps did.
        btnResetPos.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            sliderPosX.value = 0;
            sliderPosY.value = 3;
            sliderPosZ.value = 0;
            inputFieldPosX.text = "0.00";
            inputFieldPosY.text = "3.00";
            inputFieldPosZ.text = "0.00";
            if (currSelectedObj != null)
            {
                // The position comes from the slider's value after assignment. If the slider's
                // range excludes 3, Unity clamps it and Y follows the clamped value.
                currSelectedObj.transform.localPosition = Vector3.up * sliderPosY.value;
            }
        });

        // This resets all three Euler angles to zero, not just the Y angle that the slider edits.
        btnResetRotate.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            sliderRotate.value = 0;
            inputFieldRotate.text = "0.00";
            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localEulerAngles = Vector3.zero;
            }
        });

        // The "1.00" text also runs OnInputFieldChangeScale, which applies the same scale of 1
        // before this handler sets Vector3.one.
        btnResetScale.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            sliderScale.value = 1;
            inputFieldScale.text = "1.00";
            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localScale = Vector3.one;
            }
        });

        if (btnResetScaleX != null)
        {
            // Resets only the first child's scale, the part that OnInputFieldChangeScaleX
            // stretches. Any wallScaleX already written to the camera-view detection cube is left
            // as it is.
            btnResetScaleX.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                sliderScaleX.value = 1;
                inputFieldScaleX.text = "1.00";

                if (currSelectedObj != null)
                {
                    currSelectedObj.transform.GetChild(0).localScale = Vector3.one;
                }
            });
        }

        if (btnDelete != null)
        {
            // Both delete buttons run the same handler, which reads currSelectedObj at click time.
            btnDelete.onClick.AddListener(DeleteObject);
        }

        if (btnDelete_duplicate != null)
        {
            btnDelete_duplicate.onClick.AddListener(DeleteObject);
        }

        if (btnUpdate != null)
        {
            // Only AssetBundle objects open the update dialog, with their ObjectCtrl passed in.
            // For any other type the click just plays the sound.
            btnUpdate.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                if (currSelectedObj != null && currSelectedObj.GetComponent<ObjectCtrl>() != null)
                {
                    ObjectCtrl obj = currSelectedObj.GetComponent<ObjectCtrl>();
                    if (obj.objectType == ObjectType.AssetBundle)
                    {
                        UIMgr.Ins.Open2DUI(UIType.UIUpdateABObj, obj);
                    }
                }
            });
        }

        if (save_duplicate != null)
        {
            save_duplicate.onClick.AddListener(SaveObject);
        }

        if (toggleAllowUploadMedia != null)
        {
            toggleAllowUploadMedia.onValueChanged.AddListener((isOn) =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                if (currSelectedObj != null && currSelectedObj.GetComponent<ObjectCtrl>() != null)
                {
                    currSelectedObj.GetComponent<ObjectCtrl>().isAllowUploadMedia = isOn;
                }
            });
        }
    }

    private void OnSliderEndDrag()
    {
    }
    
    /// <summary>
    /// Sets interactable to isAuthor on a fixed set of controls, skipping any that are null: the
    /// rotation and scale sliders, every input field, all reset buttons, the duplicate delete
    /// button, the update button and the upload toggle. The position sliders, btnDelete and the
    /// save button are not in that set. OnEnable handles the position sliders, and
    /// SwitchButtonGroup handles the save button.
    /// </summary>
    public void WhetherActiveComponents(bool isAuthor)
    {
        if (isAuthor)
        {
            if (sliderRotate != null)
            {
                sliderRotate.interactable = true;
            }

            if (sliderScale != null)
            {
                sliderScale.interactable = true;
            }

            if (sliderScaleX != null)
            {
                sliderScaleX.interactable = true;
            }

            if (inputFieldPosX != null)
            {
                inputFieldPosX.interactable = true;
            }

            if (inputFieldPosY != null)
            {
                inputFieldPosY.interactable = true;
            }

            if (inputFieldPosZ != null)
            {
                inputFieldPosZ.interactable = true;
            }

            if (inputFieldRotate != null)
            {
                inputFieldRotate.interactable = true;
            }

            if (inputFieldScale != null)
            {
                inputFieldScale.interactable = true;
            }

            if (inputFieldScaleX != null)
            {
                inputFieldScaleX.interactable = true;
            }
            
            if (btnResetPos != null)
            {
                btnResetPos.interactable = true;
            }
            
            if (btnResetRotate != null)
            {
                btnResetRotate.interactable = true;
            }
            
            if (btnResetScale != null)
            {
                btnResetScale.interactable = true;
            }
            
            if (btnResetScaleX != null)
            {
                btnResetScaleX.interactable = true;
            }
            
            if (btnDelete_duplicate != null)
            {
                btnDelete_duplicate.interactable = true;
            }

            if (btnUpdate != null)
            {
                btnUpdate.interactable = true;
            }
            if (toggleAllowUploadMedia != null)
            {
                toggleAllowUploadMedia.interactable = true;
            }
        }
        else
        {
            if (sliderRotate != null)
            {
                sliderRotate.interactable = false;
            }

            if (sliderScale != null)
            {
                sliderScale.interactable = false;
            }

            if (sliderScaleX != null)
            {
                sliderScaleX.interactable = false;
            }

            if (inputFieldPosX != null)
            {
                inputFieldPosX.interactable = false;
            }

            if (inputFieldPosY != null)
            {
                inputFieldPosY.interactable = false;
            }

            if (inputFieldPosZ != null)
            {
                inputFieldPosZ.interactable = false;
            }

            if (inputFieldRotate != null)
            {
                inputFieldRotate.interactable = false;
            }

            if (inputFieldScale != null)
            {
                inputFieldScale.interactable = false;
            }

            if (inputFieldScaleX != null)
            {
                inputFieldScaleX.interactable = false;
            }
            
            if (btnResetPos != null)
            {
                btnResetPos.interactable = false;
            }
            
            if (btnResetRotate != null)
            {
                btnResetRotate.interactable = false;
            }
            
            if (btnResetScale != null)
            {
                btnResetScale.interactable = false;
            }
            
            if (btnResetScaleX != null)
            {
                btnResetScaleX.interactable = false;
            }

            if (btnDelete_duplicate != null)
            {
                btnDelete_duplicate.interactable = false;
            }
            
            if (btnUpdate != null)
            {
                btnUpdate.interactable = false;
            }
            if (toggleAllowUploadMedia != null)
            {
                toggleAllowUploadMedia.interactable = false;
            }
        }
    }

    /// <summary>
    /// async void click handler. It turns the selected object into a
    /// SingleObjectTemplateDataInWorldMap, posts it and updates the local registries. Objects
    /// marked Deployed, or every object when TypeOfAllGlobalObjects is null, go through an update
    /// request. All others are added as new records. Because the method is async void, the button
    /// does not wait for it, and a second click can start a second request.
    /// </summary>
    async void SaveObject()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        // Falls back to the manager if Update has not cached the local player yet. With no local
        // player at all, the save is skipped silently after the click sound.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }

        if (player != null)
        {
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
            if (currSelectedObj != null)
            {
                // The previous tip is closed before the wait hint opens. The hint is closed again
                // at the end, after both the update and the add branches.
                UIMgr.Ins.Close(UIType.UIAnimTip2D);
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading data .....");
                // isUploadSucceeed and objInWorldId are filled only when a reply carries status
                // "200", and the success blocks below read them.
                bool isUploadSucceeed = false;
                var objInWorldId = "";
                Debugger.Log("当前选中物体：" + currSelectedObj.name);
                var objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

                double longitude = 0d;
                double latitude = 0d;
                double altitude = 0d;
                // Coordinates come from the Cesium globe anchor unless the Mapbox map is in use.
                // The anchor component must be present on the object in that case.
                if (!GameStart.isMapbox)
                {
                    CesiumGlobeAnchor globeAnchor = objectCtrl.gameObject.GetComponent<CesiumGlobeAnchor>();
                    // CesiumGlobeAnchor.longitudeLatitudeHeight holds longitude, latitude and
                    // height in x, y and z, so the values map straight across.
                    longitude = globeAnchor.longitudeLatitudeHeight.x;
                    latitude = globeAnchor.longitudeLatitudeHeight.y;
                    altitude = globeAnchor.longitudeLatitudeHeight.z;
                }
                else
                {
                    // Mapbox returns latitude in x and longitude in y, hence the swap. Example:
                    // geo (30.5, 104.1) gives longitude 104.1 and latitude 30.5. Altitude is
                    // always 0 on this path.
                    Vector2d geoPosition = AbstractMap.Instance.WorldToGeoPosition(objectCtrl.transform.position);
                    longitude = geoPosition.y;
                    latitude = geoPosition.x;
                    altitude = 0d;
                }

                // One container holds a list of records. AssetBundle objects contribute one record
                // per file, and every other type contributes exactly one.
                SingleObjectTemplateDataInWorldMap data = new SingleObjectTemplateDataInWorldMap();
                Debugger.Log("获取物体控制器组件为空：" + (objectCtrl == null));
                // Every file of the bundle gets the same rotation and scale from the root object.
                // Position is not stored in these records; the object's location travels only in
                // the coordinate string.
                if (objectCtrl.objectType == ObjectType.AssetBundle)
                {
                    Debugger.Log("物体控制器组件的数据为空：" + objectCtrl.fileDataList.Count);
                    foreach (var fileData in objectCtrl.fileDataList)
                    {
                        SingleObjectInWorld newData = new SingleObjectInWorld();

                        newData.fileID = fileData.id;
                        newData.fileName = fileData.fileName;
                        newData.displayName = fileData.name;
                        newData.fileSize = fileData.fileSize;
                        newData.objectType = objectCtrl.objectType.ToString();
                        newData.describe = fileData.description;
                        newData.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                        newData.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                        newData.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                        // Only localScale.x is saved, which matches the uniform scale that the
                        // scale field applies.
                        newData.scale = objectCtrl.transform.localScale.x;


                        data.singleObjectsData.Add(newData);
                    }
                }
                else
                {
                    SingleObjectInWorld newData = new SingleObjectInWorld();
                    // A PhotoBooth saves one record for the booth, with one nested entry for each
                    // media child placed on it.
                    if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        // An empty fileID is replaced by a fixed literal, so the record always has
                        // a fileID to send as materialId.
                        if (string.IsNullOrEmpty(objectCtrl.fileID))
                        {
                            newData.fileID = "00000";
                        }
                        else
                        {
                            newData.fileID = objectCtrl.fileID;
                        }

                        newData.fileName = objectCtrl.fileName;
                        newData.displayName = objectCtrl.spaceObjName;
                        newData.fileSize = objectCtrl.fileSize;
                        newData.objectType = objectCtrl.objectType.ToString();
                        newData.describe = objectCtrl.describe;
                        newData.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                        newData.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                        newData.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                        newData.scale = objectCtrl.transform.localScale.x;
                        List<ObjectCtrl> childObjectCtrls = new List<ObjectCtrl>();

                        // GetComponentsInChildren includes the booth's own ObjectCtrl. More than
                        // one hit means there are media children, and the loop filters out the
                        // booth itself.
                        ObjectCtrl[] goChildComponets = objectCtrl.GetComponentsInChildren<ObjectCtrl>();
                        if (goChildComponets.Length > 1)
                        {
                            for (int i = 0; i < goChildComponets.Length; i++)
                            {
                                if (goChildComponets[i] != objectCtrl.GetComponent<ObjectCtrl>())
                                    childObjectCtrls.Add(goChildComponets[i]);
                            }
                        }

                        if (childObjectCtrls.Count > 0)
                        {
                            for (int i = 0; i < childObjectCtrls.Count; i++)
                            {
                                PhotoBoothObjData photoBoothObjData = new PhotoBoothObjData();

                                // Children carry their own owner id, so media added to a booth by
                                // different users keep their owners in the saved data.
                                photoBoothObjData.userID = childObjectCtrls[i].userID;
                                photoBoothObjData.fileID = childObjectCtrls[i].fileID;
                                photoBoothObjData.fileName = childObjectCtrls[i].spaceObjName;
                                photoBoothObjData.fileSize = childObjectCtrls[i].fileSize;
                                photoBoothObjData.objectType = childObjectCtrls[i].objectType.ToString();
                                photoBoothObjData.describe = childObjectCtrls[i].describe;
                                photoBoothObjData.url = childObjectCtrls[i].url;
                                photoBoothObjData.seo = childObjectCtrls[i].seo;
                                photoBoothObjData.photoBoothDescribe = childObjectCtrls[i].photoBoothDescribe;
                                photoBoothObjData.photoBoothIntroduct = childObjectCtrls[i].photoBoothIntroduct;
                                // Each child's position and rotation come from its grandparent,
                                // the slot it sits in. Its scale comes from the child itself.
                                photoBoothObjData.posData.posX =
                                    childObjectCtrls[i].transform.parent.parent.localPosition.x;
                                photoBoothObjData.posData.posY =
                                    childObjectCtrls[i].transform.parent.parent.localPosition.y;
                                photoBoothObjData.posData.posZ =
                                    childObjectCtrls[i].transform.parent.parent.localPosition.z;
                                photoBoothObjData.rotaData.rotaX =
                                    childObjectCtrls[i].transform.parent.parent.localEulerAngles.x;
                                photoBoothObjData.rotaData.rotaY =
                                    childObjectCtrls[i].transform.parent.parent.localEulerAngles.y;
                                photoBoothObjData.rotaData.rotaZ =
                                    childObjectCtrls[i].transform.parent.parent.localEulerAngles.z;
                                photoBoothObjData.scale = childObjectCtrls[i].transform.localScale.x;
                                // Painting and video children are linked to the booth by the index
                                // of their slot's ArtCtrl in the booth's artCtrlsList, for example
                                // 2 for the third slot. When the slot is not in that list, the
                                // child's artCtrlPointTag is stored instead. With an empty list
                                // neither is set, but the entry is still added.
                                if (childObjectCtrls[i].objectType == ObjectType.Painting
                                    || childObjectCtrls[i].objectType == ObjectType.Video ||
                                    childObjectCtrls[i].objectType == ObjectType.YoutubeVideo)
                                {
                                    List<ArtCtrl> artCtrls = objectCtrl.artCtrlsList;
                                    int index = 0;
                                    if (artCtrls.Count > 0)
                                    {
                                        Debugger.Log("artCtrlsList.Count=====" + artCtrls.Count.ToString());
                                        ArtCtrl artCtrl =
                                            childObjectCtrls[i].transform.parent.parent.GetComponent<ArtCtrl>();
                                        if (artCtrls.Contains(artCtrl))
                                        {
                                            index = artCtrls.IndexOf(artCtrl);
                                            photoBoothObjData.artCtrlIndex = index;
                                        }
                                        else
                                        {
                                            photoBoothObjData.artCtrlPointTag = childObjectCtrls[i].artCtrlPointTag;
                                        }
                                    }

                                    newData.photoBoothObjsData.data.Add(photoBoothObjData);
                                }

                                // Text children store the index of their slot's TextCtrl in
                                // textCtrlsList. The index stays 0 when the list is empty or does
                                // not contain the slot. Children of any type other than these four
                                // are not added to the booth record.
                                if (childObjectCtrls[i].objectType == ObjectType.Text)
                                {
                                    List<TextCtrl> textCtrls = objectCtrl.textCtrlsList;
                                    int index = 0;
                                    if (textCtrls.Count > 0)
                                    {
                                        Debugger.Log("textCtrlsList.Count=====" + textCtrls.Count.ToString());
                                        TextCtrl textCtrl =
                                            childObjectCtrls[i].transform.parent.parent.GetComponent<TextCtrl>();
                                        if (textCtrls.Contains(textCtrl))
                                        {
                                            index = textCtrls.IndexOf(textCtrl);
                                        }
                                    }

                                    photoBoothObjData.textCtrlIndex = index;
                                    newData.photoBoothObjsData.data.Add(photoBoothObjData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other type gets the same base record, plus an optional nested
                        // EBook or art record. That nested record is taken from the first
                        // ObjectCtrl found under a direct child named ArtRoot.
                        if (string.IsNullOrEmpty(objectCtrl.fileID))
                        {
                            newData.fileID = "00000";
                        }
                        else
                        {
                            newData.fileID = objectCtrl.fileID;
                        }

                        newData.fileName = objectCtrl.fileName;
                        newData.displayName = objectCtrl.spaceObjName;
                        newData.fileSize = objectCtrl.fileSize;
                        newData.objectType = objectCtrl.objectType.ToString();
                        newData.describe = objectCtrl.describe;
                        newData.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                        newData.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                        newData.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                        newData.scale = objectCtrl.transform.localScale.x;
                        // Transform.Find with a plain name looks only at direct children. Without
                        // an ArtRoot child the record has no nested data.
                        Transform artRoot = objectCtrl.transform.Find("ArtRoot");
                        if (artRoot != null)
                        {
                            // From here to the end of this block, objectCtrl refers to the art
                            // piece, not to the selected object.
                            objectCtrl = artRoot.GetComponentInChildren<ObjectCtrl>();
                            if (objectCtrl != null)
                            {
                                if (objectCtrl.objectType == ObjectType.EBook)
                                {
                                    Debugger.Log(" ObjectType.EBook fileID：" + objectCtrl.fileID + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);
                                    EBookObjData ebookObjData = new EBookObjData();
                                    ebookObjData.fileID = objectCtrl.fileID;
                                    ebookObjData.fileName = objectCtrl.fileName;
                                    ebookObjData.fileSize = objectCtrl.fileSize;
                                    ebookObjData.objectType = objectCtrl.objectType.ToString();
                                    ebookObjData.describe = objectCtrl.describe;
                                    ebookObjData.seo = objectCtrl.seo;
                                    ebookObjData.url = objectCtrl.url;
                                    ebookObjData.allUrl = objectCtrl.allUrl;
                                    ebookObjData.spaceObjID = objectCtrl.spaceObjID;
                                    ebookObjData.spaceObjName = objectCtrl.spaceObjName;
                                    // A plain EBook stores its own local position and rotation,
                                    // and its scale undoubled.
                                    ebookObjData.posData.posX = objectCtrl.transform.localPosition.x;
                                    ebookObjData.posData.posY = objectCtrl.transform.localPosition.y;
                                    ebookObjData.posData.posZ = objectCtrl.transform.localPosition.z;
                                    ebookObjData.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                                    ebookObjData.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                                    ebookObjData.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                                    ebookObjData.scale = objectCtrl.transform.localScale.x;

                                    newData.eBookObjData = ebookObjData;
                                }
                                else if (objectCtrl.objectType == ObjectType.ArtEBook)
                                {
                                    Debugger.Log(" ObjectType.EBook fileID：" + objectCtrl.fileID + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);
                                    EBookObjData ebookObjData = new EBookObjData();
                                    ebookObjData.fileID = objectCtrl.fileID;
                                    ebookObjData.fileName = objectCtrl.fileName;
                                    ebookObjData.fileSize = objectCtrl.fileSize;
                                    ebookObjData.objectType = objectCtrl.objectType.ToString();
                                    ebookObjData.describe = objectCtrl.describe;
                                    ebookObjData.seo = objectCtrl.seo;
                                    ebookObjData.url = objectCtrl.url;
                                    ebookObjData.allUrl = objectCtrl.allUrl;
                                    ebookObjData.spaceObjID = objectCtrl.spaceObjID;
                                    ebookObjData.spaceObjName = objectCtrl.spaceObjName;
                                    // ArtEBook position is the sum of the parent's and the
                                    // grandparent's local positions. Example: grandparent (1, 0,
                                    // 2) plus parent (0, 1.5, 0) gives (1, 1.5, 2).
                                    ebookObjData.posData.posX = objectCtrl.transform.parent.parent.localPosition.x +
                                                                objectCtrl.transform.parent.localPosition.x;
                                    ebookObjData.posData.posY = objectCtrl.transform.parent.parent.localPosition.y +
                                                                objectCtrl.transform.parent.localPosition.y;
                                    ebookObjData.posData.posZ = objectCtrl.transform.parent.parent.localPosition.z +
                                                                objectCtrl.transform.parent.localPosition.z;
                                    // The rotation is read from the parent's local Euler angles
                                    // after that parent is set under the art object. The parent is
                                    // then put back under roomTransform, its original parent.
                                    var parentOfArtFabulor = objectCtrl.transform.parent;
                                    var roomTransform = objectCtrl.transform.parent.parent;
                                    parentOfArtFabulor.transform.parent = objectCtrl.transform;
                                    ebookObjData.rotaData.rotaX = parentOfArtFabulor.localEulerAngles.x;
                                    ebookObjData.rotaData.rotaY = parentOfArtFabulor.localEulerAngles.y;
                                    ebookObjData.rotaData.rotaZ = parentOfArtFabulor.localEulerAngles.z;
                                    parentOfArtFabulor.transform.parent = roomTransform;
                                    // The saved scale is twice the local X scale, so 0.5 is stored
                                    // as 1.
                                    ebookObjData.scale = objectCtrl.transform.localScale.x * 2;

                                    newData.eBookObjData = ebookObjData;
                                    Debugger.Log(" ObjectType.EBook objectType：" + ebookObjData.objectType + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);
                                }
                                else
                                {
                                    ArtData artData = new ArtData();
                                    artData.artID = objectCtrl.fileID;
                                    artData.artName = objectCtrl.spaceObjName;
                                    var objTpe = objectCtrl.objectType.ToString();
                                    // Enum.Parse maps the ObjectType name onto ArtType by name.
                                    // ArtType must therefore have a member named like every
                                    // non-EBook type that can appear under ArtRoot, otherwise
                                    // Parse throws outside any try block.
                                    ArtType artType = (ArtType)System.Enum.Parse(typeof(ArtType), objTpe);
                                    Debugger.Log("artType              Name" + artType.ToString());
                                    artData.artType = artType;
                                    artData.imgURL = objectCtrl.imgURL;
                                    artData.openSeaURL = objectCtrl.openSeaURL;
                                    // Uses the same summed-position and doubled-scale convention
                                    // as the ArtEBook branch. Here the rotation is read from the
                                    // parent without reparenting it first.
                                    artData.posData.posX = objectCtrl.transform.parent.parent.localPosition.x +
                                                           objectCtrl.transform.parent.localPosition.x;
                                    artData.posData.posY = objectCtrl.transform.parent.parent.localPosition.y +
                                                           objectCtrl.transform.parent.localPosition.y;
                                    artData.posData.posZ = objectCtrl.transform.parent.parent.localPosition.z +
                                                           objectCtrl.transform.parent.localPosition.z;
                                    var parentOfArtFabulor = objectCtrl.transform.parent;
                                    var roomTransform = objectCtrl.transform.parent.parent;
                                    artData.rotaData.rotaX = parentOfArtFabulor.localEulerAngles.x;
                                    artData.rotaData.rotaY = parentOfArtFabulor.localEulerAngles.y;
                                    artData.rotaData.rotaZ = parentOfArtFabulor.localEulerAngles.z;
                                    parentOfArtFabulor.transform.parent = roomTransform;
                                    artData.scale = objectCtrl.transform.localScale.x * 2;
                                    artData.describe = objectCtrl.describe;
                                    artData.url = objectCtrl.url;
                                    artData.seo = objectCtrl.seo;
                                    artData.productPrice = objectCtrl.productPrice;
                                    artData.drawBoardIndex = objectCtrl.drawBoardIndex;
                                    newData.artData = artData;
                                }
                            }
                        }
                        objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>(); // the object's own again, after its art child's
                    }

                    // The toggle state is written into the record for every non-bundle type, not
                    // only for PhotoBooths.
                    newData.isAllowUploadMedia = toggleAllowUploadMedia.isOn;
                    if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        // The booth's wall length is the X scale of its first child, the same
                        // value the X-scale slider edits.
                        newData.wallScaleX = currSelectedObj.transform.GetChild(0).localScale.x;
                    }
                    data.singleObjectsData.Add(newData);
                }

                // Comma-joined longitude, latitude and altitude. Example: 104.1, 30.5 and 0 give
                // "104.1,30.5,0". The doubles are formatted with the current culture.
                var coordinate = $"{longitude},{latitude},{altitude}";
                GlobalObjectsInWorldNetData globalObjectsInWorldNetData = null;
                // Takes the update route when the manager has no type table or the object is
                // marked Deployed. Otherwise the object is added as new in the else branch further
                // down.
                if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects == null ||
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] ==
                    ObjectInWorldType.Deployed)
                {
                    // ThreeDLibrary update: posts to the update endpoint keyed by the object's
                    // objInWorldId, under the object's owner id or under the current user when it
                    // has none.
                    if (objectCtrl.objectType ==  ObjectType.ThreeDLibrary)
                    {
                        try
                        {
                            GameEditorMaterialInfo info = null;
                            // Linear search of the cached server records for the one whose value
                            // is this ObjectCtrl. info stays null if none matches.
                            foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                            {
                                if (objectCtrl == pair.Value)
                                {
                                    info = pair.Key;
                                    break;
                                }
                            }
                            //编辑已保存到服务器的物体
                            string url = "https://www.worldhub.example/api/v1/game/editor/material/updateInfo";
                            var userId = "";
                            if (!string.IsNullOrEmpty(objectCtrl.userID))
                            {
                                userId = objectCtrl.userID;
                            }
                            else
                            {
                                userId = GameStart.CurrentUserId;
                            }
                            Dictionary<string, string> postData = new Dictionary<string, string>();
                            postData.Add("id", objectCtrl.objInWorldId);
                            postData.Add("userId", userId);
                            postData.Add("sessionId", GameStart.SessionId);
                            // materialId is the first record's fileID. For bundles that is the
                            // first file in fileDataList.
                            postData.Add("materialId", data.singleObjectsData.First().fileID);
                            // The whole container is sent as JSON in one form field, next to the
                            // separate id, user, session and coordinate fields.
                            postData.Add("json", JsonConvert.SerializeObject(data));
                            postData.Add("coordinate", coordinate);


                            // Every request in this class uses the same header set, a custom
                            // certificate handler and an auth header built by
                            // CommonFunction.RSAEncrypt from NetData's key values.
                            using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                            {
                                request.certificateHandler = new WebRequestCertHandle();
                                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                request.SetRequestHeader("Access-Control-Allow-Headers",
                                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                // Awaiting lets Unity frames keep running, so Update keeps
                                // refreshing the panel while the request is in flight.
                                await request.SendWebRequest();

                                if (request.result == UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" +
                                                     request.downloadHandler.text);

                                    globalObjectsInWorldNetData =
                                        JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                            request.downloadHandler.text);
                                    // Only status "200" in the reply body counts as success. An
                                    // HTTP success with any other status leaves isUploadSucceeed
                                    // false and leads to the failure tip.
                                    if (globalObjectsInWorldNetData.status == "200")
                                    {
                                        isUploadSucceeed = true;
                                        objInWorldId = globalObjectsInWorldNetData.data.id;

                                        // The old cache entries are dropped because the shared
                                        // success block below re-adds the returned record with
                                        // Dictionary.Add, which throws on an existing key.
                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);
                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(
                                            info.id);

                                        Debugger.Log("解析返回信息成功成功！");
                                    }
                                }
                                else
                                {
                                    Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                                      request.error);
                                }
                            }
                        }
                        catch (Exception error)
                        {
                            // A thrown exception is only logged. The shared block below then sees
                            // isUploadSucceeed false and shows the failure tip.
                            Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " +
                                              error.Message);
                        }
                    }
                    else  if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        // PhotoBooth updates take one of two endpoints. A booth owned by someone
                        // else goes to the all-user endpoint, with the owner as userId and the
                        // current user as loginUserId. A booth owned by the current user, or with
                        // no owner, goes to the normal update endpoint under the current user's
                        // id.
                        if (!string.IsNullOrEmpty(objectCtrl.userID))
                        {
                            if (!objectCtrl.userID.Equals(GameStart.CurrentUserId))
                            {
                                string url = "https://www.worldhub.example/api/v1/game/editor/material/updateMaterialAllUser";
                                Debugger.Log("1objectCtrl.name==========" + objectCtrl.name);
                                Debugger.Log("1objectCtrl.id==========" + objectCtrl.objInWorldId);
                                Debugger.Log("userId==========" + GameStart.CurrentUserId);
                                Debugger.Log("1objectCtrl.materialId==========" +
                                             data.singleObjectsData.First().fileID);
                                Debugger.Log("1objectCtrl.json==========" + JsonConvert.SerializeObject(data));
                                Debugger.Log("1objectCtrl.coordinate==========" + coordinate);

                                GameEditorMaterialInfo info = null;
                                foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                                {
                                    if (objectCtrl == pair.Value)
                                    {
                                        info = pair.Key;
                                        break;
                                    }
                                }

                                //编辑已保存到服务器的物体
                                Dictionary<string, string> postData = new Dictionary<string, string>();
                                postData.Add("id", objectCtrl.objInWorldId);
                                // The owner's id, not the viewer's, is sent as userId here, so the
                                // record keeps its original owner. loginUserId identifies who made
                                // the change.
                                postData.Add("userId", objectCtrl.userID);
                                postData.Add("sessionId", GameStart.SessionId);
                                postData.Add("materialId", data.singleObjectsData.First().fileID);
                                postData.Add("json", JsonConvert.SerializeObject(data));
                                postData.Add("coordinate", coordinate);
                                postData.Add("loginUserId", GameStart.CurrentUserId);

                                Debugger.Log("loginUserId   url==========" + url);
                                Debugger.Log("loginUserId   singleObjectTemplateData.singleObjectsData.First().fileID==========" + data.singleObjectsData.First().fileID);
                                Debugger.Log("loginUserId   postData==========" + postData);
                                using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                                {
                                    request.certificateHandler = new WebRequestCertHandle();
                                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    await request.SendWebRequest();

                                    if (request.result == UnityWebRequest.Result.Success)
                                    {
                                        Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                                        globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                                        if (globalObjectsInWorldNetData.status == "200")
                                        {
                                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);
                                            isUploadSucceeed = true;
                                            objInWorldId = globalObjectsInWorldNetData.data.id;
                                            // The removals are guarded by a null check on info and
                                            // by ContainsKey, so a booth with no cached record
                                            // still completes the save.
                                            if (info != null)
                                            {
                                                if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(info))
                                                {
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);

                                                }
                                                if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(info.id))
                                                {
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(info.id);

                                                }
                                            }
                                            // The booth is registered here and again in the shared
                                            // success block. The ContainsKey checks make the
                                            // second registration a no-op.
                                            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
                                            {
                                                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                                            }

                                            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                                            {
                                                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, currSelectedObj);
                                            }
                                            Debugger.Log("解析返回信息成功成功！");
                                        }
                                    }

                                    else
                                    {
                                        Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " + request.error);
                                    }
                                }
                            }
                            else
                            {
                                string url = "https://www.worldhub.example/api/v1/game/editor/material/updateInfo";
                                Debugger.Log("1objectCtrl.name==========" + objectCtrl.name);
                                Debugger.Log("1objectCtrl.id==========" + objectCtrl.objInWorldId);
                                Debugger.Log("userId==========" + GameStart.CurrentUserId);
                                Debugger.Log("1objectCtrl.materialId==========" +
                                             data.singleObjectsData.First().fileID);
                                Debugger.Log("1objectCtrl.json==========" + JsonConvert.SerializeObject(data));
                                Debugger.Log("1objectCtrl.coordinate==========" + coordinate);

                                GameEditorMaterialInfo info = null;
                                foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                                {
                                    if (objectCtrl == pair.Value)
                                    {
                                        info = pair.Key;
                                        break;
                                    }
                                }

                                //编辑已保存到服务器的物体
                                Dictionary<string, string> postData = new Dictionary<string, string>();
                                postData.Add("id", objectCtrl.objInWorldId);
                                // On this route the current user's id is sent even when the booth
                                // has no owner yet.
                                postData.Add("userId", GameStart.CurrentUserId);
                                postData.Add("sessionId", GameStart.SessionId);
                                postData.Add("materialId", data.singleObjectsData.First().fileID);
                                postData.Add("json", JsonConvert.SerializeObject(data));
                                postData.Add("coordinate", coordinate);
                               
                                using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                                {
                                    request.certificateHandler = new WebRequestCertHandle();
                                    request.SetRequestHeader("Access-Control-Allow-Methods",
                                        "POST, GET, OPTIONS, DELETE");
                                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    request.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    await request.SendWebRequest();

                                    if (request.result == UnityWebRequest.Result.Success)
                                    {
                                        Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" +
                                                     request.downloadHandler.text);

                                        globalObjectsInWorldNetData =
                                            JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                                request.downloadHandler.text);
                                        if (globalObjectsInWorldNetData.status == "200")
                                        {
                                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" +
                                                         request.downloadHandler.text);
                                            isUploadSucceeed = true;
                                            objInWorldId = globalObjectsInWorldNetData.data.id;
                                            if (info != null)
                                            {
                                                if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals
                                                    .ContainsKey(info))
                                                {
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals
                                                        .Remove(info);
                                                }


                                                if (LocalData.GlobalObjectInWorldManagerCom
                                                    .SrvPlayerNearbyGlobalsWithID.ContainsKey(info.id))
                                                {
                                                    LocalData.GlobalObjectInWorldManagerCom
                                                        .SrvPlayerNearbyGlobalsWithID.Remove(info.id);
                                                }
                                            }

                                            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
                                            {
                                                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId,
                                                    currSelectedObj);
                                            }

                                            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                                            {
                                                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, currSelectedObj);
                                            }

                                            Debugger.Log("解析返回信息成功成功！");
                                        }
                                    }

                                    else
                                    {
                                        Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                                          request.error);
                                    }
                                }
                            }
                        }
                        else
                        {
                            string url = "https://www.worldhub.example/api/v1/game/editor/material/updateInfo";
                            Debugger.Log("1objectCtrl.name==========" + objectCtrl.name);
                            Debugger.Log("1objectCtrl.id==========" + objectCtrl.objInWorldId);
                            Debugger.Log("userId==========" + GameStart.CurrentUserId);
                            Debugger.Log("1objectCtrl.materialId==========" + data.singleObjectsData.First().fileID);
                            Debugger.Log("1objectCtrl.json==========" + JsonConvert.SerializeObject(data));
                            Debugger.Log("1objectCtrl.coordinate==========" + coordinate);

                            GameEditorMaterialInfo info = null;
                            foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                            {
                                if (objectCtrl == pair.Value)
                                {
                                    info = pair.Key;
                                    break;
                                }
                            }

                            //编辑已保存到服务器的物体
                            Dictionary<string, string> postData = new Dictionary<string, string>();
                            postData.Add("id", objectCtrl.objInWorldId);
                            postData.Add("userId", GameStart.CurrentUserId);
                            postData.Add("sessionId", GameStart.SessionId);
                            postData.Add("materialId", data.singleObjectsData.First().fileID);
                            postData.Add("json", JsonConvert.SerializeObject(data));
                            postData.Add("coordinate", coordinate);
                            

                            using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                            {
                                request.certificateHandler = new WebRequestCertHandle();
                                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                request.SetRequestHeader("Access-Control-Allow-Headers",
                                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                await request.SendWebRequest();

                                if (request.result == UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                                    globalObjectsInWorldNetData =
                                        JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                            request.downloadHandler.text);
                                    if (globalObjectsInWorldNetData.status == "200")
                                    {
                                        Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" +
                                                     request.downloadHandler.text);
                                        isUploadSucceeed = true;
                                        objInWorldId = globalObjectsInWorldNetData.data.id;
                                        if (info != null)
                                        {
                                            if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(
                                                info))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(
                                                    info);
                                            }


                                            if (LocalData.GlobalObjectInWorldManagerCom
                                                .SrvPlayerNearbyGlobalsWithID.ContainsKey(info.id))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID
                                                    .Remove(info.id);
                                            }
                                        }

                                        if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
                                        {
                                            GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                                        }

                                        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                                        {
                                            GameMgr.Ins.objsInWorldDict.Add(objInWorldId, currSelectedObj);
                                        }

                                        Debugger.Log("解析返回信息成功成功！");
                                    }
                                }
                                else
                                {
                                    Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " + request.error);
                                }
                            }
                        }

                       
                    }
                    else
                    {
                        // All other types use the cached record's id, info.id, rather than
                        // objInWorldId, so this route expects the lookup above to have found the
                        // object's record.
                        try
                        {
                            GameEditorMaterialInfo info = null;
                            foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                            {
                                if (objectCtrl == pair.Value)
                                {
                                    info = pair.Key;
                                    break;
                                }
                            }
                            string url = "https://www.worldhub.example/api/v1/game/editor/material/updateInfo";
                            var userId = "";
                            // The owner id on the object takes priority, and the current user is
                            // used only when it is empty.
                            if (!string.IsNullOrEmpty(objectCtrl.userID))
                            {
                                userId = objectCtrl.userID;
                            }
                            else
                            {
                                userId = GameStart.CurrentUserId;
                            }
                            Debugger.Log("update  userId1======" + userId);
                            Debugger.Log("update  url1======" + url);
                            Debugger.Log("update  json1======" + JsonConvert.SerializeObject(data));
                            Dictionary<string, string> postData = new Dictionary<string, string>();
                            postData.Add("id", info.id);
                            postData.Add("userId", userId);
                            postData.Add("sessionId", GameStart.SessionId);
                            postData.Add("materialId", data.singleObjectsData.First().fileID);
                            postData.Add("json", JsonConvert.SerializeObject(data));
                            postData.Add("coordinate", coordinate);


                            using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                            {
                                request.certificateHandler = new WebRequestCertHandle();
                                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                request.SetRequestHeader("Access-Control-Allow-Headers",
                                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                await request.SendWebRequest();

                                if (request.result == UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" +
                                                     request.downloadHandler.text);

                                    globalObjectsInWorldNetData =
                                        JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                            request.downloadHandler.text);
                                    if (globalObjectsInWorldNetData.status == "200")
                                    {
                                        isUploadSucceeed = true;
                                        objInWorldId = globalObjectsInWorldNetData.data.id;

                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);
                                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(
                                            info.id);

                                        Debugger.Log("解析返回信息成功成功！");
                                    }
                                }
                                else
                                {
                                    Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                                      request.error);
                                }
                            }
                        }
                        catch (Exception error)
                        {
                            Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " +
                                              error.Message);
                        }
                    }
                    
                    //保存数据成功
                    if (isUploadSucceeed)
                    {
                        // Shared success block for every update route. It marks the object
                        // Deployed, re-caches the returned record under both the record and its
                        // id, and registers the object under its server id in the GameMgr
                        // dictionaries.
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] =
                            ObjectInWorldType.Deployed;

                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(
                            globalObjectsInWorldNetData.data, objectCtrl);
                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(
                            globalObjectsInWorldNetData.data.id, objectCtrl);

                        // isDeployed feeds the permission cascade in SetCurrSelectedObj and the
                        // update-button rule in UpdateObjectInfo.
                        objectCtrl.isDeployed = true;
                        
                        if (objectCtrl.objectType == ObjectType.ThreeDLibrary)
                        {
                            if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objInWorldId))
                            {
                                GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                            }
                        }
                        if (objectCtrl.objectType == ObjectType.PhotoBooth)
                        {
                            objectCtrl.isAllowUploadMedia = toggleAllowUploadMedia.isOn;
                            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
                            {
                                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                            }
                            
                            objectCtrl.ShowOrHideAddTextObjs(false);
                        }

                        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                        {
                            GameMgr.Ins.objsInWorldDict.Add(objInWorldId, currSelectedObj);
                        }

                        // The camera-view detection cube moves from the undeployed list to the
                        // deployed list. Each step is guarded, so repeated saves never duplicate
                        // it.
                        if (objectCtrl.camViewDetectCubeObj != null)
                        {
                            GameObject camViewDetectCubeObj = objectCtrl.camViewDetectCubeObj;
                            if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
                            {
                                GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
                            }

                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
                            {
                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObj);
                            }
                        }

                        // Clearing the selection stops Update's per-frame refresh before the panel
                        // closes.
                        currSelectedObj = null;
                        LocalData.isClickObject = false;
                        UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                        Debugger.Log("更新一个全局游戏物体的信息到服务器成功！");
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Successfully !");
                    }
                    else
                    {
                        // On failure the selection and panel stay as they are, so the user can try
                        // again.
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Failed !");
                    }
                }
                else
                {
                    //保存新的物体到服务器
                    try
                    {
                        // New object: the add request carries no id. The id the server assigns
                        // comes back in data.id and is stored on the object below.
                        string url = "https://www.worldhub.example/api/v1/game/editor/material/addInfo";
                        var userId = "";
                        if (!string.IsNullOrEmpty(objectCtrl.userID))
                        {
                            userId = objectCtrl.userID;
                        }
                        else
                        {
                            userId = GameStart.CurrentUserId;
                        }
                        Dictionary<string, string> postData = new Dictionary<string, string>();
                        postData.Add("userId", userId);
                        postData.Add("sessionId", GameStart.SessionId);
                        postData.Add("materialId", data.singleObjectsData.First().fileID);
                        postData.Add("json", JsonConvert.SerializeObject(data));
                        postData.Add("coordinate", coordinate);
                        
                        

                        using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                        {
                            request.certificateHandler = new WebRequestCertHandle();
                            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            request.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request.SetRequestHeader("Access-Control-Allow-Headers",
                                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            await request.SendWebRequest();

                            if (request.result == UnityWebRequest.Result.Success)
                            {
                                Debugger.Log("添加一个全局游戏物体的信息发送到服务器成功：" +
                                             request.downloadHandler.text);

                                globalObjectsInWorldNetData =
                                    JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                        request.downloadHandler.text);
                                if (globalObjectsInWorldNetData.status == "200")
                                {
                                    isUploadSucceeed = true;
                                    objInWorldId = globalObjectsInWorldNetData.data.id;


                                    Debugger.Log("解析返回信息成功成功！");
                                }
                            }
                            else
                            {
                                Debugger.LogError("添加一个全局游戏物体的信息到服务器网络出错: " + request.error);
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        Debugger.LogError("添加一个全局游戏物体的信息到服务器出错: " + error.Message);
                    }

                    //保存数据成功
                    if (isUploadSucceeed)
                    {
                        // The selected object must carry a GlobalObjectItem. It is initialised
                        // with the server id and owner id from the reply, which SwitchButtonGroup
                        // later compares with the current user.
                        currSelectedObj.GetComponent<GlobalObjectItem>().Init(globalObjectsInWorldNetData.data.id,
                            globalObjectsInWorldNetData.data.userId);

                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] =
                            ObjectInWorldType.Deployed;

                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(
                            globalObjectsInWorldNetData.data, objectCtrl);
                        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(
                            globalObjectsInWorldNetData.data.id, objectCtrl);

                        // The object leaves the local-only table now that the server holds it.
                        // DeleteObject relies on this to choose between server and local deletion.
                        LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(objectCtrl);
                        objectCtrl.objInWorldId = objInWorldId;
                        objectCtrl.isDeployed = true;
                        // An object saved without an owner becomes owned by the current user. The
                        // permission cascade checks this field on later selections.
                        if (string.IsNullOrEmpty(objectCtrl.userID))
                        {
                            objectCtrl.userID = GameStart.CurrentUserId;
                        }

                        if (objectCtrl.uIInfoObj != null)
                        {
                            var objInfo = objectCtrl.uIInfoObj.GetComponent<ObjUIInfo>();

                            // The message board is shown only when the object has a server id and
                            // a non-empty fileID that differs from the literal checked here.
                            if (!string.IsNullOrEmpty(objectCtrl.objInWorldId) &&
                                !string.IsNullOrEmpty(objectCtrl.fileID) && !objectCtrl.fileID.Equals("0000"))
                            {
                                objInfo.showMessageBoardObj.SetActive(true);
                            }
                        }

                        if (objectCtrl.objectType == ObjectType.ThreeDLibrary)
                        {
                            if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objInWorldId))
                            {
                                GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                            }
                        }

                        if (objectCtrl.objectType == ObjectType.PhotoBooth)
                        {
                            objectCtrl.isAllowUploadMedia = toggleAllowUploadMedia.isOn;
                            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
                            {
                                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, currSelectedObj);
                            }
                            objectCtrl.ShowOrHideAddTextObjs(false);
                            // Each media child placed on the booth gets the booth's new server id
                            // and shows its message board, but only when the child has a UI info
                            // object. Slots without a targetObj are skipped.
                            List<ArtCtrl> artCtrls = objectCtrl.artCtrlsList;
                            if (artCtrls.Count > 0)
                            {
                                for (int j = 0; j < artCtrls.Count; j++)
                                {
                                    if (artCtrls[j].targetObj != null)
                                    {
                                        ObjectCtrl childOobjectCtrl =
                                            artCtrls[j].targetObj.GetComponent<ObjectCtrl>();
                                        // The child's ObjectCtrl is dereferenced directly, so
                                        // every targetObj is expected to carry one.
                                        if (childOobjectCtrl.uIInfoObj != null)
                                        {
                                            childOobjectCtrl.objInWorldId = objInWorldId;
                                            childOobjectCtrl
                                                .uIInfoObj.GetComponent<ObjUIInfo>()
                                                .showMessageBoardObj.SetActive(true);
                                        }
                                    }
                                }
                            }
                        }

                        // objectItem.obj is cleared, so the list item no longer refers to this
                        // scene object.
                        if (objectCtrl.objectItem != null)
                        {
                            objectCtrl.objectItem.obj = null;
                        }

                        // Bundles get a likes-and-views object created on their first save. If one
                        // already exists, it is pointed at the new server id instead.
                        if (objectCtrl.objectType == ObjectType.AssetBundle)
                        {
                            if (objectCtrl.ABObjLikesAndViewsObj == null)
                            {
                                objectCtrl.CreateABObjLikesAndViewsObj();
                            }
                            else
                            {
                                objectCtrl.ABObjLikesAndViewsObj.GetComponent<ABObjLikesAndViews>()
                                    .UpdateUIABObjId(objInWorldId);
                            }

                        }

                        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
                        {
                            GameMgr.Ins.objsInWorldDict.Add(objInWorldId, currSelectedObj);
                        }

                        if (objectCtrl.camViewDetectCubeObj != null)
                        {
                            GameObject camViewDetectCubeObj = objectCtrl.camViewDetectCubeObj;
                            if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
                            {
                                GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
                            }

                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
                            {
                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObj);
                            }
                        }

                        // Same cleanup as the update path, and in addition the ObjectCtrl is
                        // enabled and the runtime editor selection is cleared before
                        // currSelectedObj is dropped.
                        LocalData.isClickObject = false;
                        UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                        objectCtrl.enabled = true;
                        RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                        currSelectedObj = null;
                        Debugger.Log("添加一个全局游戏物体的信息到服务器成功！");
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Successfully !");
                    }
                    else
                    {
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
                    }
                }

                // Reached after both the update and the add paths, whatever their outcome.
                UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            }
        }
    }

    /// <summary>
    /// Waits for the local player first. Then, every frame, it copies the selected object's
    /// transform into the controls and reselects the button group. This refresh keeps the sliders
    /// in step with moves made elsewhere and lets SwitchButtonGroup react to ownership changes
    /// after a save.
    /// </summary>
    void Update()
    {
        if (player == null)
        {
            if (PlayerRolesMaster.Ins.localPlayer != null)
            {
                player = PlayerRolesMaster.Ins.localPlayer;
            }

            // The frame on which the player is found still returns, so the refresh starts one
            // frame later.
            return;
        }

        // Both branches log every frame while the panel is enabled.
        if (currSelectedObj != null)
        {
            Debugger.Log("currSelectedObj======    " + currSelectedObj.name);
            UpdateObjectInfo(currSelectedObj);
            SwitchButtonGroup(currSelectedObj);
        }
        else
        {
            Debugger.Log("currSelectedObj======    Null");
        }
    }

    /// <summary>
    /// async void click handler. In EditorSpace it destroys the object locally. In other scenes it
    /// first deletes the server record when the object is Deployed, and only on success removes the
    /// object from every registry and list UI, deletes its uploaded clips and destroys it. The wait
    /// hint is closed three seconds later whatever the outcome.
    /// </summary>
    async void DeleteObject()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (player == null)
        {
            return;
        }

        mirrorPlayer = player.GetComponent<MirrorPlayer>();
        if (currSelectedObj != null)
        {
            if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
            {
                // Deleting the AI manager resets the editor's AI player count to 0. The object
                // must have an ObjectCtrl for this check.
                if (currSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.AIManager)
                {
                    EditorSpaceMgr.Ins.aiPlayersCount = 0;
                }

                Destroy(currSelectedObj);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete space object successfully !");
                LocalData.isClickObject = false;
                // Both the current and the last selection held in LocalData are cleared, so no
                // later code refers to the destroyed object.
                LocalData.currSelectedObj = null;
                LocalData.lastSelectedObj = null;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
            }
            else
            {
                UIMgr.Ins.Close(UIType.UIAnimTip2D);
                // A pending delayed close of the wait hint is stopped, so it cannot close the hint
                // opened on the next line.
                GameMgr.Ins.StopIEDelayCloseUIOperateWaitHint();
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Deleting data .....");
                bool isDeleteSucceeed = false;
                ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

                // An object missing from TypeOfAllGlobalObjects is not deleted on the server or
                // locally, and the failure tip is shown.
                if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl) == true)
                {
                    if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] ==
                        ObjectInWorldType.Deployed)
                    {
                        // ThreeDLibrary and PhotoBooth objects are deleted by their objInWorldId.
                        // Other types are deleted by the id of their cached server record, which
                        // is found by a linear search.
                        if (objectCtrl.objectType == ObjectType.ThreeDLibrary || objectCtrl.objectType == ObjectType.PhotoBooth)
                        {
                            string url = "https://www.worldhub.example/api/v1/game/editor/material/deleteInfo";
                            Dictionary<string, string> postData = new Dictionary<string, string>();
                            postData.Add("userId", GameStart.CurrentUserId);
                            postData.Add("sessionId", GameStart.SessionId);
                            postData.Add("id", objectCtrl.objInWorldId);
                            
                            try
                            {
                                using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                                {
                                    request.certificateHandler = new WebRequestCertHandle();
                                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    request.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    await request.SendWebRequest();

                                    if (request.result == UnityWebRequest.Result.Success)
                                    {
                                        Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                                        var globalObjectsInWorldNetData =
                                            JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                                        // For this branch the cached server records are left in
                                        // place. Only the other branch removes them on success.
                                        if (globalObjectsInWorldNetData.status == "200")
                                        {
                                            isDeleteSucceeed = true;
                                            Debugger.Log("被选中的全局物体从服务器删除成功！");
                                        }
                                        else
                                        {
                                            Debugger.LogError("被选中的全局物体从服务器删除失败！");
                                        }
                                    }
                                    else
                                    {
                                        Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " + request.error);
                                    }
                                }
                            }
                            catch (Exception error)
                            {
                                Debugger.LogError("删除一个全局游戏物体时出错: " + error.Message);
                            }
                        }
                        else
                        {
                            Debugger.Log("被删除物体存在于服务器，需删除服务器数据");
                            GameEditorMaterialInfo info = null;
                            foreach (var pair in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                            {
                                if (objectCtrl == pair.Value)
                                {
                                    info = pair.Key;
                                    break;
                                }
                            }

                            // With no cached record nothing is sent, and the delete counts as
                            // failed.
                            if (info == null)
                            {
                                Debugger.Log("获取该物体对应的全局物体记录信息失败，内容为null！");
                            }
                            else
                            {
                                string url = "https://www.worldhub.example/api/v1/game/editor/material/deleteInfo";
                                Dictionary<string, string> postData = new Dictionary<string, string>();
                                postData.Add("userId", GameStart.CurrentUserId);
                                postData.Add("sessionId", GameStart.SessionId);
                                postData.Add("id", info.id);
                                try
                                {
                                    using (UnityWebRequest request = UnityWebRequest.Post(url, postData))
                                    {
                                        request.certificateHandler = new WebRequestCertHandle();
                                        request.SetRequestHeader("Access-Control-Allow-Methods",
                                            "POST, GET, OPTIONS, DELETE");
                                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                        request.SetRequestHeader("Access-Control-Allow-Headers",
                                            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                        await request.SendWebRequest();

                                        if (request.result == UnityWebRequest.Result.Success)
                                        {
                                            Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" +
                                                             request.downloadHandler.text);

                                            var globalObjectsInWorldNetData =
                                                JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                                    request.downloadHandler.text);
                                            if (globalObjectsInWorldNetData.status == "200")
                                            {
                                                isDeleteSucceeed = true;
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(
                                                    info);
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID
                                                    .Remove(info.id);
                                                Debugger.Log("被选中的全局物体从服务器删除成功！");
                                            }
                                            else
                                            {
                                                Debugger.LogError("被选中的全局物体从服务器删除失败！");
                                            }
                                        }
                                        else
                                        {
                                            Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " +
                                                              request.error);
                                        }
                                    }
                                }
                                catch (Exception error)
                                {
                                    Debugger.LogError("删除一个全局游戏物体时出错: " + error.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The object was never saved to the server, so the delete succeeds locally
                        // and the object leaves the local-only table.
                        isDeleteSucceeed = true;
                        if (LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(
                                objectCtrl))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(
                                objectCtrl);
                        }

                        Debugger.Log("被删除物体未在服务器保存，可直接删除");
                    }
                }

                if (isDeleteSucceeed)
                {
                    // The selection is cleared and the panel closed before the awaits below, so
                    // Update stops touching the object while its clips are deleted.
                    currSelectedObj = null;
                    LocalData.isClickObject = false;
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                    RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                    if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl) == true)
                    {
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(objectCtrl);
                    }

                    // The registries keyed by server id are touched only when the object has an
                    // id.
                    if (!string.IsNullOrEmpty(objectCtrl.objInWorldId))
                    {
                        //防止objInWorldId为空时，资产包字典会删除id为空的资产包
                        if (GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            GameMgr.Ins.photoBoothObjsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (GameMgr.Ins.objsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            GameMgr.Ins.objsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }
                    }

                    // Rows for this id are destroyed in both the all-objects list and the
                    // my-objects list of UIMySpaces, when that UI exists.
                    if (UIMgr.Ins.GetUI<UIMySpaces>() != null)
                    {
                        UIMySpaces uiMySpaces = UIMgr.Ins.GetUI<UIMySpaces>();
                        if (uiMySpaces.allObejctsContent.objectItemInWorldsDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            Destroy(uiMySpaces.allObejctsContent.objectItemInWorldsDict[objectCtrl.objInWorldId]);
                            uiMySpaces.allObejctsContent.objectItemInWorldsDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (uiMySpaces.myObejctsContent.objectItemInWorldsDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            Destroy(uiMySpaces.myObejctsContent.objectItemInWorldsDict[objectCtrl.objInWorldId]);
                            uiMySpaces.myObejctsContent.objectItemInWorldsDict.Remove(objectCtrl.objInWorldId);
                        }
                        
                    }
                    // GetUI<UIMain>() is dereferenced directly, so UIMain must exist when a delete
                    // succeeds.
                    UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
                    // The cached model prefab and the tile bounds are both keyed by fileID, so
                    // they are released with the object.
                    LocalData.modelPrefabsCachePool.RemoveModelPrefab(objectCtrl.fileID);
                    MathCalc.customTileBounds.Remove(objectCtrl.fileID);
                    Debugger.Log("被选中的全局物体从本地删除成功！");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Successfully !");
                    LocalData.isClickObject = false;
                    LocalData.currSelectedObj = null;
                    LocalData.lastSelectedObj = null;
                    // Uploaded clips are deleted before the object is destroyed. The object must
                    // carry a ModelViewTrigger.
                    await objectCtrl.GetComponent<ModelViewTrigger>().DeleteUploadClipVideos();
                    Destroy(objectCtrl.gameObject);
                    UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Failed !");
                }

                // Runs after both success and failure. If the clone player object is active, the
                // player is switched to fly mode.
                if (mirrorPlayer.clonePlayerObj.activeSelf)
                {
                    mirrorPlayer.SwitchToFlyMode();
                }

                // Invoke finds the method by its name, so renaming DelayCloseUIOperateWaitHint
                // breaks this call without a compile error.
                Invoke("DelayCloseUIOperateWaitHint", 3f);
            }
        }
    }

    void DelayCloseUIOperateWaitHint()
    {
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Only in EditorSpace does a slider move reach the text field, and through it the object.
    /// </summary>
    void OnSliderChangePosX(float value)
    {
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            inputFieldPosX.text = ((float)sliderPosX.value).ToString();
        }
    }

    /// <summary>
    /// Parses the typed X value and applies it. A lone "-" returns early, so a negative number can
    /// be typed without parsing "-". In EditorSpace the value is clamped: "150" becomes "100" and
    /// "-250" becomes "-100". Other scenes apply it unclamped. When the slider changes, its handler
    /// rewrites this field with the slider's value, which re-enters this method once with the same
    /// value.
    /// </summary>
    void OnInputFieldChangePosX(string str)
    {
        string currInputFieldValue = str;

        if (currInputFieldValue.Contains("-") && currInputFieldValue.Length == 1)
        {
            return;
        }

        
        // The text passes through ToolMgr.Ins.SwitchPointStr before float.Parse, which reads it
        // with the current culture.
        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);

        float value = float.Parse(currInputFieldValue);

        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (value >= 100)
            {
                currInputFieldValue = "100";
            }

            if (value <= -100)
            {
                currInputFieldValue = "-100";
            }
        }

        sliderPosX.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            // Only X changes; Y and Z are copied from the current local position.
            currSelectedObj.transform.localPosition = new Vector3(float.Parse(currInputFieldValue),
                currSelectedObj.transform.localPosition.y,
                currSelectedObj.transform.localPosition.z);
        }
    }

    void OnSliderChangePosY(float value)
    {
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            inputFieldPosY.text = ((float)sliderPosY.value).ToString();
        }
    }

    /// <summary>
    /// Same rules as OnInputFieldChangePosX, applied to the Y axis.
    /// </summary>
    void OnInputFieldChangePosY(string str)
    {
        string currInputFieldValue = str;
        if (currInputFieldValue.Contains("-") && currInputFieldValue.Length == 1)
        {
            return;
        }

        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);
        float value = float.Parse(currInputFieldValue);

        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (value >= 100)
            {
                currInputFieldValue = "100";
            }

            if (value <= -100)
            {
                currInputFieldValue = "-100";
            }
        }

        sliderPosY.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            currSelectedObj.transform.localPosition = new Vector3(currSelectedObj.transform.localPosition.x,
                float.Parse(currInputFieldValue), currSelectedObj.transform.localPosition.z);
        }
    }

    void OnSliderChangePosZ(float value)
    {
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            inputFieldPosZ.text = ((float)sliderPosZ.value).ToString();
        }
    }

    /// <summary>
    /// Same rules as OnInputFieldChangePosX, applied to the Z axis.
    /// </summary>
    void OnInputFieldChangePosZ(string str)
    {
        string currInputFieldValue = str;
        if (currInputFieldValue.Contains("-") && currInputFieldValue.Length == 1)
        {
            return;
        }

        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);
        float value = float.Parse(currInputFieldValue);

        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (value >= 100)
            {
                currInputFieldValue = "100";
            }

            if (value <= -100)
            {
                currInputFieldValue = "-100";
            }
        }

        sliderPosZ.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            currSelectedObj.transform.localPosition = new Vector3(currSelectedObj.transform.localPosition.x,
                currSelectedObj.transform.localPosition.y,
                float.Parse(currInputFieldValue));
        }
    }

    /// <summary>
    /// Writes the text in every scene, which in turn applies the angle through
    /// OnInputFieldChangeRotate.
    /// </summary>
    void OnSliderChangeRotate(float value)
    {

        inputFieldRotate.text = ((float)sliderRotate.value).ToString();
    }

    /// <summary>
    /// Minus signs are removed, not negated, so "-90" becomes "90". Values of 360 or more become
    /// "359.99", for example "400" gives 359.99. Only the local Y angle changes; X and Z are kept.
    /// </summary>
    void OnInputFieldChangeRotate(string str)
    {
        string currInputFieldValue = str;
        
        if (currInputFieldValue.Contains("-"))
        {
            currInputFieldValue = currInputFieldValue.Replace("-", "");
        }
        
        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);
        
        if (float.Parse(currInputFieldValue) >= 360)
        {
            currInputFieldValue = "359.99";
        }

        sliderRotate.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            currSelectedObj.transform.localEulerAngles = new Vector3(currSelectedObj.transform.localEulerAngles.x,
                float.Parse(currInputFieldValue),
                currSelectedObj.transform.localEulerAngles.z);
        }
    }

    void OnSliderChangeScale(float value)
    {
      
        inputFieldScale.text = ((float)sliderScale.value).ToString();
    }

    /// <summary>
    /// Minus signs are removed, and values of 10 or more become "10". So "-2" scales every axis by
    /// 2 and "15" scales it by 10. Zero passes through unchanged.
    /// </summary>
    void OnInputFieldChangeScale(string str)
    {
        string currInputFieldValue = str;
        if (currInputFieldValue.Contains("-"))
        {
            currInputFieldValue = currInputFieldValue.Replace("-", "");
        }

        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);
        if (float.Parse(currInputFieldValue) >= 10)
        {
            currInputFieldValue = "10";
        }

        sliderScale.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            currSelectedObj.transform.localScale = Vector3.one * float.Parse(currInputFieldValue);
        }
    }

    void OnSliderChangeScaleX(float value)
    {
      
        inputFieldScaleX.text = ((float)sliderScaleX.value).ToString();
    }

    /// <summary>
    /// Stretches the first child along X to the parsed value, with minus signs removed and a cap of
    /// 10, and resets its Y and Z scale to 1. For a PhotoBooth whose length can be set, the
    /// camera-view detection cube's wallScaleX gets the same value.
    /// </summary>
    void OnInputFieldChangeScaleX(string str)
    {
        string currInputFieldValue = str;
        if (currInputFieldValue.Contains("-"))
        {
            currInputFieldValue = currInputFieldValue.Replace("-", "");
        }

        currInputFieldValue = ToolMgr.Ins.SwitchPointStr(currInputFieldValue);
        if (float.Parse(currInputFieldValue) >= 10)
        {
            currInputFieldValue = "10";
        }

        sliderScaleX.value = float.Parse(currInputFieldValue);
        if (currSelectedObj != null)
        {
            currSelectedObj.transform.GetChild(0).gameObject.transform.localScale =
                new Vector3(float.Parse(currInputFieldValue), 1, 1);
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            if (objectCtrl != null)
            {
                if (objectCtrl.camViewDetectCubeObj != null && objectCtrl.objectType == ObjectType.PhotoBooth &&
                    objectCtrl.isCanSetObjLength)
                {
                    objectCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>().wallScaleX = float.Parse(currInputFieldValue);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes which panel parts are visible for the object's type and scene, then copies its
    /// transform into the controls. Update calls it every frame, so it changes an active state only
    /// when it differs and avoids overwriting a field the user is typing in.
    /// </summary>
    public void UpdateObjectInfo(GameObject selectObj)
    {
        if (selectObj == null)
        {
            return;
        }

        // This local hides the field of the same name, so the method works on selectObj only and
        // never changes the panel's selection.
        GameObject currSelectedObj = selectObj;
        ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
        if (objectCtrl != null)
        {
            // Chairs hide the scale panel, and the delete button is moved up 100 units instead of
            // being hidden.
            if (objectCtrl.objectType == ObjectType.Chair)
            {
                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                {
                    if (setScaleObj.activeSelf)
                    {
                        setScaleObj.SetActive(false);
                    }

                    btnDelete.transform.localPosition = Vector3.up * 100;
                }
            }
            else
            {
                if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
                {
                    if (setScaleObj.activeSelf == false)
                    {
                        setScaleObj.SetActive(true);
                    }

                    if (objectCtrl.objectType == ObjectType.AIManager)
                    {
                        btnDelete.transform.localPosition = -Vector3.up * 80;
                    }
                    else
                    {
                        btnDelete.transform.localPosition = -Vector3.up * 0;
                    }
                }

                // In the editor the upload toggle, the update button and the X-scale group are
                // always hidden.
                if (currSceneName == "EditorSpace")
                {
                    if (allowUploadMediaObj != null)
                    {
                        if (allowUploadMediaObj.activeSelf)
                        {
                            allowUploadMediaObj.SetActive(false);
                        }
                    }

                    if (btnUpdate != null)
                    {
                        if (btnUpdate.gameObject.activeSelf)
                        {
                            btnUpdate.gameObject.SetActive(false);
                        }
                    }

                    if (setScaleXObj != null)
                    {
                        if (setScaleXObj.activeSelf)
                        {
                            setScaleXObj.SetActive(false);
                        }
                    }
                }

                if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
                {
                    // The upload toggle is shown only for PhotoBooths, and the X-scale group only
                    // when the booth allows its length to be set.
                    if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        if (allowUploadMediaObj != null)
                        {
                            if (allowUploadMediaObj.activeSelf == false)
                            {
                                allowUploadMediaObj.SetActive(true);
                            }
                        }

                        if (objectCtrl.isCanSetObjLength)
                        {
                            if (setScaleXObj != null)
                            {
                                if (setScaleXObj.activeSelf == false)
                                {
                                    setScaleXObj.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            if (setScaleXObj != null)
                            {
                                if (setScaleXObj.activeSelf)
                                {
                                    setScaleXObj.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (allowUploadMediaObj != null)
                        {
                            if (allowUploadMediaObj.activeSelf)
                            {
                                allowUploadMediaObj.SetActive(false);
                            }
                        }

                        if (setScaleXObj != null)
                        {
                            if (setScaleXObj.activeSelf)
                            {
                                setScaleXObj.SetActive(false);
                            }
                        }
                    }


                    // The update button appears only for AssetBundle objects that are already
                    // deployed.
                    if (objectCtrl.objectType == ObjectType.AssetBundle)
                    {
                        if (objectCtrl.isDeployed == true)
                        {
                            if (btnUpdate != null)
                            {
                                if (btnUpdate.gameObject.activeSelf == false)
                                {
                                    btnUpdate.gameObject.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            if (btnUpdate != null)
                            {
                                if (btnUpdate.gameObject.activeSelf)
                                {
                                    btnUpdate.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (btnUpdate != null)
                        {
                            if (btnUpdate.gameObject.activeSelf)
                            {
                                btnUpdate.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        Vector3 pos = currSelectedObj.transform.localPosition;
        Vector3 rota = currSelectedObj.transform.localEulerAngles;
        Vector3 scale = currSelectedObj.transform.localScale;
        // Stays zero for objects that are not PhotoBooths, which the X-scale slider then reflects
        // as 0.
        Vector3 wallScale = Vector3.zero;
        if (objectCtrl != null && objectCtrl.objectType == ObjectType.PhotoBooth)
        {
            wallScale = currSelectedObj.transform.GetChild(0).localScale;
        }

        // Slider values go through StringToDecimalNumber, while the text fields get the plain
        // ToString of each coordinate.
        float xValue = StringToDecimalNumber(pos.x.ToString());
        float yValue = StringToDecimalNumber(pos.y.ToString());
        float zValue = StringToDecimalNumber(pos.z.ToString());

        //设置位置
        sliderPosX.value = xValue;
        sliderPosY.value = yValue;
        sliderPosZ.value = zValue;

        // The three position fields are rewritten together, and only when none of them has focus,
        // so typing in one is not overwritten on the next frame.
        if (!inputFieldPosX.isFocused && !inputFieldPosY.isFocused && !inputFieldPosZ.isFocused)
        {
            inputFieldPosX.text = pos.x.ToString();
            inputFieldPosY.text = pos.y.ToString();
            inputFieldPosZ.text = pos.z.ToString();
        }

        // Rotation and scale write only the slider here. When the value changed, the slider
        // handler rewrites the text, and the field handler applies it back to the object.
        if (!inputFieldRotate.isFocused)
        {
            sliderRotate.value = rota.y;
        }

        //设置缩放
        if (!inputFieldScale.isFocused)
        {
            sliderScale.value = scale.x;
        }

        //设置缩放x
        if (inputFieldScaleX != null)
        {
            // For objects that are not PhotoBooths, wallScale is zero, so this slider is set to 0.
            if (!inputFieldScaleX.isFocused)
            {
                sliderScaleX.value = wallScale.x;
            }
        }
    }

    /// <summary>
    /// Drops a trailing decimal point before parsing: "3." becomes "3", and "3.25" is parsed
    /// unchanged as 3.25. Text with more than one "." is passed through as given, because only the
    /// second piece is checked.
    /// </summary>
    float StringToDecimalNumber(string str)
    {
        string currInput = str;
        if (currInput.Contains("."))
        {
            string[] arrValue = currInput.Split('.');
            if (string.IsNullOrEmpty(arrValue[1]))
            {
                currInput = arrValue[0];
            }
            else
            {
                currInput = str;
            }
        }

        // float.Parse uses the current culture, the same as the input handlers.
        return float.Parse(currInput);
    }

    /// <summary>
    /// Coroutine that waits 0.1 s and then writes the selected object's local position into the
    /// three position fields, if a selection still exists at that point.
    /// </summary>
    IEnumerator IEDelayUpdateInputFieldPos()
    {
        yield return new WaitForSeconds(0.1f);
        if (currSelectedObj != null)
        {
            Vector3 pos = currSelectedObj.transform.localPosition;
            inputFieldPosX.text = pos.x.ToString();
            inputFieldPosY.text = pos.y.ToString();
            inputFieldPosZ.text = pos.z.ToString();
        }
    }

    /// <summary>
    /// Picks which button group is visible. Outside EditorSpace, the save button is enabled only
    /// when the object's GlobalObjectItem owner matches the current user or when its name contains
    /// "Art". A null obj disables it.
    /// </summary>
    public void SwitchButtonGroup(GameObject obj)
    {
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (OnlyDelete != null)
            {
                OnlyDelete.SetActive(true);
            }

            if (SaveDelete != null)
            {
                SaveDelete.SetActive(false);
            }
        }
        else
        {
            if (OnlyDelete != null)
            {
                OnlyDelete.SetActive(false);
            }

            if (SaveDelete != null)
            {
                SaveDelete.SetActive(true);

                if (obj != null &&
                    ((obj.GetComponent<GlobalObjectItem>() != null &&
                      obj.GetComponent<GlobalObjectItem>().UserID == GameStart.CurrentUserId) ||
                     obj.name.Contains("Art")))
                {
                    save_duplicate.interactable = true;
                }
                else
                {
                    save_duplicate.interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Clearing the selection here means the next OnEnable returns early unless a selection is set
    /// first. A pending delayed close of the wait hint is also stopped.
    /// </summary>
    void OnDisable()
    {
        currSelectedObj = null;
        GameMgr.Ins.StopIEDelayCloseUIOperateWaitHint();
    }

    /// <summary>
    /// EventMgr.Ins is checked first, because the manager may already be gone when this component
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (EventMgr.Ins != null)
        {
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateObjectInfo);
        }
    }
}
