/*
 * Drives one art placement point in a space. On enable it shows its placeholder art and captures
 * its starting transform on a zero-delay Invoke. After 0.8 s it loads a hint prefab, named by
 * artAssetName, under the ArtRoot child. When a collider tagged for art, video or e-book enters or
 * stays in its trigger in the map scenes or the editor scene, the point links itself and that
 * object's ObjectCtrl through touchObjectCtrlObj and touchArtCtrlObj, then deactivates. Disabling
 * cancels both pending Invokes, so re-enabling starts the sequence over.
 */
using UnityEngine;
using MS;
using System;
using DG.Tweening;
using MS.SpaceChain;
using MS.Npc;
using Mirror;
using MS.Racing;

public class ArtCtrl : MonoBehaviour
{
    /// <summary>
    /// Key passed to AssetMgr and also the name given to the spawned hint object; DelayDisableArt
    /// looks the hint up as "AddArt", so the default value keeps the two in step.
    /// </summary>
    public string artAssetName = "AddArt";
    public GameObject artObj;
    public GameObject artRootObj;
    public GameObject addArtObj;

    public string fileID;
    public string artObjID;                //贴图对象的ID

    public string artObjName;         //贴图使用的素材名称
    public ArtType artType;

    /// <summary>
    /// Only read when the delayed load fires; DisableAddArt clears it so later enables do not spawn
    /// a hint.
    /// </summary>
    public bool isNeedCreateAddArtObj = true;        //是否需要创建 添加贴图特效
    // 此艺术贴图想触发的Obj的特效
    public GameObject touchObjectCtrlObj;
    /// <summary>
    /// When set, a freshly loaded hint object is created hidden.
    /// </summary>
    public GameObject targetObj;

    public bool IsDeployed;

    public Vector3 uIInfoOffsetPos;
    /// <summary>
    /// Multiplier for the hint's uniform scale applied in LoadAddArtCompletedCallBack.
    /// </summary>
    public float artScale = 1;
    public Vector3 startPos;            //贴图启动坐标
    public Vector3 startEulerAngles;     //贴图启动旋转欧拉角
    public Vector3 startScale;               //贴图启动缩放大小

    public int drawBoardIndex;               //DrawBoard特殊处理
    public string artCtrlPointTag;         //不同的ArtCtrl索引

    /// <summary>
    /// Requires children named "Art" and "ArtRoot"; if either is missing, Find returns null and
    /// reading .gameObject throws.
    /// </summary>
    private void Awake()
    {
        artObj = transform.Find("Art").gameObject;
        artRootObj = transform.Find("ArtRoot").gameObject;
    }


    /// <summary>
    /// Each value is read from the transform only while it still equals Vector3.zero, so values set
    /// beforehand survive re-enables; a point whose real local position is the origin is re-read on
    /// every enable instead.
    /// </summary>
    void DelayGetArtCtrlPos_Rote_Scale()
    {

        if (startPos == Vector3.zero)
        {
            startPos = transform.localPosition;
        }

        if (startEulerAngles == Vector3.zero)
        {
            startEulerAngles = transform.localEulerAngles;
        }

        if (startScale == Vector3.zero)
        {
            startScale = transform.localScale;
        }
    }

    private void OnEnable()
    {
        // An "ArtPrefab" child under ArtRoot means real art is present, so the placeholder and
        // hint are left as they are.
        if (artRootObj.transform.Find("ArtPrefab") == null)
        {
            if (artObj.activeSelf == false)
            {
                artObj.SetActive(true);
            }
            if (addArtObj != null && addArtObj.activeSelf == false)
            {
                addArtObj.SetActive(true);
            }
        }


        // The hint is loaded at most once while addArtObj exists; the 0.8 s delay is cancelled by
        // OnDisable if the object is switched off first.
        if (addArtObj == null)
        {
            Invoke("DelayCreateAddArtObj", 0.8f);
        }
        Invoke("DelayGetArtCtrlPos_Rote_Scale", 0);
    }

    /// <summary>
    /// Must run after the start values are captured; before that they are zero and the transform
    /// would be set to the origin with zero scale.
    /// </summary>
    public void ResetPos_Euler_Scale()
    {

        if (transform.localPosition != startPos)
        {
            transform.localPosition = startPos;
        }

        if (transform.localEulerAngles != startEulerAngles)
        {
            transform.localEulerAngles = startEulerAngles;
        }

        if (transform.localScale != startScale)
        {
            transform.localScale = startScale;
        }


    }

    //延迟创建AddArtObj快速提示
    void DelayCreateAddArtObj()
    {

        // Loading is asynchronous; the instance is built later in LoadAddArtCompletedCallBack.
        if (isNeedCreateAddArtObj)
        {
            Debugger.Log("ArtCtrl  assetName==========" + artAssetName);
            AssetMgr.Ins.LoadAsset<GameObject>(artAssetName, LoadAddArtCompletedCallBack);
        }

    }

    /// <summary>
    /// Assigning transform.parent keeps the world pose, then the local values overwrite it.
    /// Example: with artScale 2 the hint gets local scale 1.9 on every axis, sits 0.006 along
    /// ArtRoot's local x and is turned -90 degrees about y.
    /// </summary>
    void LoadAddArtCompletedCallBack(UnityEngine.Object assetObj)
    {
        addArtObj = Instantiate(assetObj as GameObject);
        addArtObj.name = assetObj.name;
        addArtObj.transform.parent = artRootObj.transform;
        addArtObj.transform.localPosition = new Vector3(0.006f, 0, 0);
        addArtObj.transform.localEulerAngles = new Vector3(0, -90, 0);
        addArtObj.transform.localScale = Vector3.one * 0.95f * artScale;
        // The new object is already a child here, so a count above one means ArtRoot held
        // something else first, such as placed art, and the hint is hidden.
        if (artRootObj.transform.childCount > 1)
        {
            addArtObj.SetActive(false);
        }

        if (targetObj != null)
        {
            addArtObj.SetActive(false);
        }

    }
    public void SetArtInfo(string id, string name, ArtType artType)
    {
        fileID = id;
        artObjName = name;
        this.artType = artType;
    }

    /// <summary>
    /// Marks the point as used: IsDeployed goes true and the placeholder and hint are hidden at
    /// once.
    /// </summary>
    public void DisableAddArt()
    {
        isNeedCreateAddArtObj = false;
        IsDeployed = true;
        DelayDisableArt();
    }

    /// <summary>
    /// Hides by child name, so a hint spawned under another artAssetName is not found here; an
    /// "AddLogo" child is hidden too when present.
    /// </summary>
    public void DelayDisableArt()
    {
        Transform obj1 = this.artObj.transform;
        if (obj1 != null)
        {
            obj1.gameObject.SetActive(false);
        }

        Transform artRoot = this.artRootObj.transform;
        if (artRoot != null)
        {
            Transform obj2 = artRoot.Find("AddArt");


            if (obj2 != null)
            {
                obj2.gameObject.SetActive(false);
            }

            Transform logo = artRoot.Find("AddLogo");
            if (logo != null)
            {
                logo.gameObject.SetActive(false);
            }

        }
    }

    //触发艺术模块创建目标艺术效果
    private void OnTriggerEnter(Collider other)
    {



        Debugger.Log("ArtCtrl OnTriggerEnter!  other.gameObject:" + other.gameObject);
                // Map scenes accept Art, YoutubeVideo and ArtEBook tags and link and deactivate
                // only for objects with ObjectCtrl whose name lacks "ArtPrefab"; the editor scene
                // accepts just the first two tags and deactivates even when no ObjectCtrl is
                // found.
                string currSceneName = SceneMgr.Ins.GetCurrSceneName();
                if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")        //在模块化地图里触发贴图效果
                {
                    if (other.tag == "Art" || other.tag == "YoutubeVideo" || other.tag == "ArtEBook")
                    {

                        GameObject objObj = other.gameObject;

                        Debugger.Log("ArtCtrl OnTriggerEnter!  other.tag:" + other.tag);
                        if (objObj.GetComponent<ObjectCtrl>() != null)
                        {
                            if (objObj.name.Contains("ArtPrefab") == false)
                            {

                                touchObjectCtrlObj = objObj;
                                // Links both ways before SetActive(false), because deactivation
                                // runs OnDisable and ends this component's trigger callbacks.
                                objObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;

                                this.gameObject.SetActive(false);
                            }

                        }

                    }
                }

                if (currSceneName == "EditorSpace")       //在编辑器里编辑贴图
                {
                    if (other.tag == "Art" || other.tag == "YoutubeVideo")
                    {
                        GameObject objObj = other.gameObject;
                        if (objObj.GetComponent<ObjectCtrl>() != null)
                        {
                            touchObjectCtrlObj = objObj;
                            objObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                        }
                        this.gameObject.SetActive(false);
                    }
                }
            }

            /// <summary>
            /// Repeats the linking while an overlap persists; unlike OnTriggerEnter, the map-scene
            /// branch deactivates for any matching tag, even without ObjectCtrl or with an
            /// "ArtPrefab" name.
            /// </summary>
            private void OnTriggerStay(Collider other)
            {
                string currSceneName = SceneMgr.Ins.GetCurrSceneName();
                if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
                {
                    if (other.tag == "Art" || other.tag == "YoutubeVideo" || other.tag == "ArtEBook")
                    {
                        GameObject objObj = other.gameObject;

                        if (objObj.GetComponent<ObjectCtrl>() != null)
                        {
                            if (objObj.name.Contains("ArtPrefab") == false)
                            {

                                touchObjectCtrlObj = objObj;
                                objObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                            }

                        }

                        if (this.gameObject.activeSelf)
                        {
                            this.gameObject.SetActive(false);
                        }
                    }
                }

                if (currSceneName == "EditorSpace")       //在编辑器里编辑贴图
                {
                    if (other.tag == "Art" || other.tag == "YoutubeVideo")
                    {
                        GameObject objObj = other.gameObject;
                        if (objObj.GetComponent<ObjectCtrl>() != null)
                        {
                            touchObjectCtrlObj = objObj;
                            objObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                        }

                        if (this.gameObject.activeSelf)
                        {
                            this.gameObject.SetActive(false);
                        }
                    }
                }
            }


            /// <summary>
            /// Cancels by method name, matching the string-based Invoke calls in OnEnable.
            /// </summary>
            void OnDisable()
            {

                CancelInvoke("DelayCreateAddArtObj");
                CancelInvoke("DelayGetArtCtrlPos_Rote_Scale");
            }
            private void OnDestroy()
            {

            }

        }
