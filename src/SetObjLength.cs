/*
 * Keeps a row of ArtCtrl control points in step with the length of the wall under this object.
 * Awake takes the first child as the wall, reads its BoxCollider and polls CreateArtCtrlsByLength
 * every 0.1 s. Each poll turns the wall's scaled half-length into a slot count, creates or
 * reactivates eight points per slot, then hides every cached point beyond the current length.
 * Points are cached in createdArtCtrlsDict by a text tag and are only toggled, never destroyed, so
 * a wall that shrinks and grows again reuses the same objects.
 */
using System;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using cfg;
using UIShapes;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SetObjLength : MonoBehaviour
{
     
        
        //通过序列化字典存储已创建的艺术品控制点（指示UI展示的控制点）
        public SerializedDictionary<string, ArtCtrl> createdArtCtrlsDict = new SerializedDictionary<string, ArtCtrl>();
        /// <summary>
        /// Cloned for every control point; it must carry an ArtCtrl component, because the tag is
        /// written straight into the GetComponent result with no null check.
        /// </summary>
        public GameObject artCtrlPrefab;


        /// <summary>
        /// Spacing in local x between slots: slot i sits at x = ±i·6, and the hide threshold at the
        /// end of CreateArtCtrlsByLength uses the same value.
        /// </summary>
        private float distance = 6;
        /// <summary>
        /// Slots start at minIndex + 1 = 3, so no point is placed closer than 18 units to the
        /// centre, and nothing is created until the half-length reaches 24 (index 4).
        /// </summary>
        private int minIndex = 2;
        /// <summary>
        /// Half-length seen on the previous poll; it starts at 0, so a wall whose half-length is
        /// exactly 0 is skipped even on the first poll.
        /// </summary>
        public float lastLength;
        public float currLength;

        /// <summary>
        /// Overwritten in Awake with the first child, so a value set in the Inspector does not
        /// survive; that child must hold the BoxCollider read below.
        /// </summary>
        public Transform wallTf;
        
        private BoxCollider boxCollider;
        private void Awake()
        {
                wallTf = transform.GetChild(0);
                boxCollider = wallTf.GetComponent<BoxCollider>();
                // InvokeRepeating finds the method by its name string, so renaming
                // CreateArtCtrlsByLength stops the polling without any compile error.
                InvokeRepeating("CreateArtCtrlsByLength",0,0.1f);
                
        }

        /// <summary>
        /// Each call rebuilds the visible set for the current length: create or reactivate every
        /// slot below index, then hide everything at or beyond index·6 − 3. Worked case: collider
        /// size.x 1 and localScale.x 60 give currLength 30, index 5, slots 3 and 4 at x = ±18 and
        /// ±24, sixteen points, and a threshold of 27 that keeps them all visible.
        /// </summary>
        public void CreateArtCtrlsByLength()
        {
               // size.x times the child's localScale.x is the wall length in this object's local
               // space, the same space the points are placed in; it is halved because slots are
               // mirrored at ±x around the centre.
               currLength = (float)(boxCollider.size.x * this.wallTf.localScale.x) / 2;
               // Exact float comparison: any change in size or scale, however small, triggers a
               // full pass.
               if (lastLength == currLength)
               {
                       return;
               }
               // Whole 6-unit steps in the half-length; floor keeps a partial step from gaining a
               // slot.
               int index = (int)Math.Floor(currLength/distance);
               List<int> indexList = new List<int>();

               // With index 3 or less nothing is created or reactivated, but the hide pass below
               // still runs, so a half-length under 24 (threshold at most 15) hides every existing
               // point.
               if (index > minIndex + 1)
               {
                       // Collects slot numbers minIndex + 1 up to index − 1 in ascending order.
                       for (int i = minIndex + 1; i < index; i++)
                       {
                               if (!indexList.Contains(i))
                               {
                                       indexList.Add(i);
                               }
                       }

                       //缺少的控制点创建:
                       if (indexList.Count > 0)
                       {
                                //创建新的控制点
                                for (int i = 0; i < indexList.Count; i++)
                                {
                                        //正向的控制点
                                        float cp = indexList[i] * distance;
                                        //控制点坐标
                                        float spacePos = -(float)(cp);
                                        // Tags read side_x_height, e.g. Forward_-18_Up for slot 3;
                                        // the field between the first and second underscores is
                                        // parsed back as x in the hide pass, so it must stay the
                                        // position value.
                                        string tagForward_Up = "Forward_" + spacePos + "_Up";
                                        // An existing tag is reactivated instead of rebuilt, so
                                        // each tag maps to exactly one object for this component's
                                        // life.
                                        if (!createdArtCtrlsDict.ContainsKey(tagForward_Up))
                                        {
                                           GameObject controlPoint = Instantiate(artCtrlPrefab);
                                           controlPoint.name = "ArtCtrl_" + tagForward_Up;
                                           // Parented to this object rather than to the wall
                                           // child, so localPosition is in the same space as
                                           // currLength.
                                           controlPoint.transform.parent = this.transform;
                                           // Forward points sit at z +0.26 facing −90° about y; Up
                                           // points are at y 10.26 and Down points at 3.8.
                                           controlPoint.transform.localPosition = new Vector3(spacePos, 10.26f, 0.26f);
                                           controlPoint.transform.localEulerAngles = new Vector3(0, -90, 0);
                                           controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                           // Layer 17 is applied to every new point in all eight
                                           // branches.
                                           ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                           ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                           // The tag stored on ArtCtrl is also the dictionary key,
                                           // so the two stay aligned.
                                           artCtrl.artCtrlPointTag = tagForward_Up;
                                           // Add throws on a duplicate key; the ContainsKey check
                                           // above keeps that from happening.
                                           createdArtCtrlsDict.Add(tagForward_Up, artCtrl);

                                        }
                                        else
                                        {
                                                // Reactivation brings back points hidden by an
                                                // earlier, shorter wall.
                                                createdArtCtrlsDict[tagForward_Up].gameObject.SetActive(true);
                                        }
                                        
                                        // Lower point of the same slot: only y (3.8) and the Down
                                        // suffix differ.
                                        string tagForward_Down = "Forward_" + spacePos + "_Down";
                                        if (!createdArtCtrlsDict.ContainsKey(tagForward_Down))
                                        {
                                                
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagForward_Down;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos, 3.8f, 0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, -90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagForward_Down;
                                                createdArtCtrlsDict.Add(tagForward_Down, artCtrl);

                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagForward_Down].gameObject.SetActive(true);
                                        }
                                        
                                        //反向的控制点
                                        float cpOpposite = (float)cp;
                                        //控制点的反向坐标
                                        float spacePos_ = cpOpposite;
                                        // Mirror slot on the positive x side; it keeps the Forward
                                        // prefix, z and rotation of the negative-x Forward points.
                                        string tagBack_Up = "Forward_" + spacePos_.ToString() + "_Up";
                                        if (!createdArtCtrlsDict.ContainsKey(tagBack_Up))
                                        {
                                              
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagBack_Up;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_, 10.26f, 0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, -90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagBack_Up;
                                                createdArtCtrlsDict.Add(tagBack_Up, artCtrl);

                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagBack_Up].gameObject.SetActive(true);
                                        }


                                        string tagBack_Down = "Forward_" + spacePos_ + "_Down";
                                        if (!createdArtCtrlsDict.ContainsKey(tagBack_Down))
                                        {
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagBack_Down;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_, 3.8f, 0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, -90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagBack_Down;
                                                createdArtCtrlsDict.Add(tagBack_Down, artCtrl);
                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagBack_Down].gameObject.SetActive(true);
                                        }

                                        //负向的控制点
                                        float cpNegtive = -(float)cp;
                                        //控制点的反向坐标
                                        float spacePos_Nega = cpNegtive;
                                        // The Back prefix marks the opposite face: z −0.26 and
                                        // +90° about y, again at x = −cp and x = +cp with Up and
                                        // Down heights.
                                        string tagNegForward_Up = "Back_" + spacePos_Nega.ToString() + "_Up";
                                        if (!createdArtCtrlsDict.ContainsKey(tagNegForward_Up))
                                        {
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagNegForward_Up;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_Nega, 10.26f, -0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, 90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagNegForward_Up;
                                                createdArtCtrlsDict.Add(tagNegForward_Up, artCtrl);
                                               
                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagNegForward_Up].gameObject.SetActive(true);
                                        }


                                        string tagNegForward_Down = "Back_" + spacePos_Nega + "_Down";
                                        if (!createdArtCtrlsDict.ContainsKey(tagNegForward_Down))
                                        {
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagNegForward_Down;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_Nega, 3.8f, -0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, 90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagNegForward_Down;
                                                createdArtCtrlsDict.Add(tagNegForward_Down, artCtrl);
                                                
                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagNegForward_Down].gameObject.SetActive(true);

                                        }

                                        //负向——正的控制点
                                        float cpNP = (float)cp;
                                        //控制点的反向坐标
                                        float spacePos_NP = cpNP;
                                        // Last pair of the eight points for this slot: Back face,
                                        // positive x.
                                        string tagNPBack_Up = "Back_" + spacePos_NP.ToString() + "_Up";
                                        if (!createdArtCtrlsDict.ContainsKey(tagNPBack_Up))
                                        {
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagNPBack_Up;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_NP, 10.26f, -0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, 90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagNPBack_Up;
                                                createdArtCtrlsDict.Add(tagNPBack_Up, artCtrl);
                                                
                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagNPBack_Up].gameObject.SetActive(true);
                                        }

                                        string tagNPBack_Down = "Back_" + spacePos_NP + "_Down";
                                        if (!createdArtCtrlsDict.ContainsKey(tagNPBack_Down))
                                        {
                                                GameObject controlPoint = Instantiate(artCtrlPrefab);
                                                controlPoint.name = "ArtCtrl_" + tagNPBack_Down;
                                                controlPoint.transform.parent = this.transform;
                                                controlPoint.transform.localPosition = new Vector3(spacePos_NP, 3.8f, -0.26f);
                                                controlPoint.transform.localEulerAngles = new Vector3(0, 90, 0);
                                                controlPoint.transform.localScale = new Vector3(5.8f, 5.8f, 5.8f);
                                                ToolMgr.Ins.ChangeLayer(controlPoint, 17);
                                                ArtCtrl artCtrl = controlPoint.GetComponent<ArtCtrl>();
                                                artCtrl.artCtrlPointTag = tagNPBack_Down;
                                                createdArtCtrlsDict.Add(tagNPBack_Down, artCtrl);
                                              
                                        }
                                        else
                                        {
                                                createdArtCtrlsDict[tagNPBack_Down].gameObject.SetActive(true);
                                        }
                                        
                                }
                       }
                        
               }

               // Second pass: every cached point whose |x| is at or beyond index·6 − 3 is
               // collected and deactivated. The −3 margin falls halfway between slots, so the
               // outermost created slot at (index − 1)·6 is always kept.
               List<GameObject> waitList = new List<GameObject>();
               if (createdArtCtrlsDict.Count > 0)
               {
                       foreach (var item in createdArtCtrlsDict)
                       {
                               string tagKey = item.Key;
                               //对应的gameobject
                               var tagGameObj = item.Value.gameObject;
                               // Split('_')[1] is the x text, e.g. "-24" from Forward_-24_Up.
                               // Worked case: index 4 gives threshold 21, so ±24 points left by a
                               // longer wall are hidden while ±18 stay.
                               if (Math.Abs(float.Parse(tagKey.Split('_')[1])) >= (index) * distance - 3)
                               {
                                       // Stops the same GameObject from being listed twice.
                                       if (!waitList.Contains(tagGameObj))
                                       {
                                               waitList.Add(tagGameObj);
                                       }
                               }
                       }
               }

               if (waitList.Count > 0)
               {
                       for (int i = 0; i < waitList.Count; i++)
                       {
                               // Points are only deactivated, never destroyed or removed from the
                               // dictionary.
                               waitList[i].SetActive(false);
                       }
               }
               waitList.Clear();

               // Stored last, so the next poll with an unchanged length returns at the early
               // check.
               lastLength = currLength;
        }
}
