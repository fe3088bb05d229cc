using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestUI : MonoBehaviour
{
    public List<InputField> inputFields = new List<InputField>();


    public void OnPointerClick(PointerEventData eventData)
    {
        Debugger.Log("OnPointerClick");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debugger.Log("OnPointerEnter");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debugger.Log("OnPointerExit");
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // GUIUtility.hotControl != 0 also counts clicks that an IMGUI control has grabbed as UI
        // clicks.
        if (Input.GetMouseButtonDown(0))
        {
            //判断是否选择ui
            if (EventSystem.current.IsPointerOverGameObject() || GUIUtility.hotControl != 0)
            {
                //获取当前选择的物体
                GameObject objName = EventSystem.current.currentSelectedGameObject;
                if (objName != null)
                {
                    for (int i = 0; i < inputFields.Count; i++)
                    {
                    }
                    // If the selected object has an InputField, it is activated and then
                    // selected so that it takes keyboard focus.
                    InputField inputField = objName.GetComponent<InputField>();
                    if (inputField != null)
                    {
                        inputField.ActivateInputField();
                        inputField.Select();
                    }
                    Debugger.Log("objName="+objName.name);
                }
                else
                {
                    Debugger.Log("没选中物体1");
                }
            }
            else
            {
                Debugger.Log("没选中物体2");
            }

        }
    }
}
