/*
 * Fills a rectangle with 5-unit grid template cells, one per whole cell that fits, keyed by their
 * centre coordinates. A rebuild coroutine keeps existing cells that still fit, destroys those that
 * no longer do, and creates only the missing ones, one every 0.02 s. It then hides the template
 * container, so SetGridContainer must be called before a rebuild.
 */
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridTempl_FloorContainer : MonoBehaviour
{
    public Transform gridTemplContainer;
    public Transform gridFloorContainer;
    public float rowLength;   //宽
    public float columnLength;   //长
    float gridLength = 5f;      //网格边长

    public Dictionary<string, GameObject> gridTemplatesDict = new Dictionary<string, GameObject>();
    public List<GameObject> gridTemplist = new List<GameObject>();

    public List<GameObject> floorModelsList = new List<GameObject>();

    public void SetGridContainer(Transform gridTemplate, Transform gridFloor)
    {
        gridTemplContainer = gridTemplate;
        gridFloorContainer = gridFloor;
    }

    /// <summary>
    /// Makes the area square; both sides get the same length.
    /// </summary>
    public void SetRow_ColumnLength(float distance)
    {
        rowLength = distance;
        columnLength = distance;
    }

    #region 网格生成放置地板编辑器

    /// <summary>
    /// Stopping by the same string first means a second call restarts the rebuild instead of
    /// running two at once.
    /// </summary>
    public void StartUpdateGridTemplates()
    {
        StopCoroutine("IEUpdateGridTemplates");
        StartCoroutine("IEUpdateGridTemplates");


    }

    public void StopUpdateGridTemplates()
    {
        StopCoroutine("IEUpdateGridTemplates");
    }


    IEnumerator IEUpdateGridTemplates()
    {
        yield return new WaitForSeconds(0);
        // Counts truncate: a length of 12 gives 2 cells per side, centred at 2.5 and 7.5, so the
        // leftover 2 units stay empty.
        int rowGridCount = (int)(rowLength / gridLength);
        int columnGridCount = (int)(columnLength / gridLength);

        Dictionary<string, GameObject> newDict = new Dictionary<string, GameObject>();

        gridTemplist.Clear();

        if (gridTemplatesDict.Count > 0)
        {
            foreach (var pair in gridTemplatesDict)
            {
                var key = pair.Key;
                var s1 = pair.Value;
                if (s1 != null)
                {
                    float s1_x = s1.transform.localPosition.x;
                    float s1_z = s1.transform.localPosition.z;

                    // A cell is kept while its far edge fits: at centre 7.5 the edge is 10, kept
                    // for length 12, destroyed after shrinking to 8. Null entries are dropped from
                    // the new dictionary.
                    if (s1_x + gridLength / 2 > rowLength || s1_z + gridLength / 2 > columnLength)
                    {
                        //长度或宽度减少时，刷新网格
                        Destroy(s1);
                    }
                    else
                    {
                        //长度宽度增加时，只创建新的网格；将已存在的Templates放到新的字典里
                        newDict.Add(key, s1);
                        gridTemplist.Add(s1);
                    }
                }

            }
        }

        gridTemplatesDict.Clear();
        gridTemplatesDict = newDict;



        for (int i = 0; i < rowGridCount; i++)
        {
            for (int j = 0; j < columnGridCount; j++)
            {
                float posX = i * gridLength + gridLength / 2;
                float posZ = j * gridLength + gridLength / 2;
                // Keys use the same centre formula as the cells' positions, for example "7.5×2.5",
                // so a kept cell is found here and not created twice.
                string keyName = posX.ToString() + "×" + posZ.ToString();
                if (gridTemplatesDict.ContainsKey(keyName) == false)
                {
                    Vector3 pos = new Vector3(posX, 0, posZ);

                    GameObject GHC = Instantiate(PutFloorOnGridMgr.Ins.gridTemplatePrefab);
                    Transform GHContainer = null;
                    // New cells go under the manager's current container's template container when
                    // one is set, otherwise under this object.
                    if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer != null)
                    {
                        GHContainer = PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.gridTemplContainer;
                        GHC.transform.parent = GHContainer.transform;
                    }
                    else
                    {
                        GHC.transform.parent = this.transform;
                    }

                    GHC.transform.localPosition = pos;
                    GHC.transform.localEulerAngles = Vector3.zero;
                    GHC.transform.localScale = Vector3.one;
                    GHC.name = keyName;
                    GHC.tag = "GridTemplate";
                    gridTemplatesDict.Add(keyName, GHC);
                    gridTemplist.Add(GHC);

                    // Waits only after creating a cell, so a rebuild with nothing new finishes
                    // right after the first wait.
                    yield return new WaitForSeconds(0.02f);
                }
            }
        }


        gridTemplContainer.gameObject.SetActive(false);
    }
    #endregion
}
