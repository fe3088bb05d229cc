/*
 * Vehicle picker window with tabs: each type toggle points the shared ScrollRect at the content
 * object with the same index. Any left click either closes the window or leaves it open. It stays
 * open when the click lands on UI and leaves a selected object, such as one of its toggles or
 * buttons. Every close path first sets UIMain's isOpenSelectVehicleWin flag when UIMain exists.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
using UnityEngine.EventSystems;

public class UISelectVehicle : UIBase
{
    public Button btnClose;

    public ScrollRect scrollRect;
    /// <summary>
    /// Parallel arrays: toggle i shows vehicleContentObjs[i], so both need the same order and
    /// length.
    /// </summary>
    public Toggle[] vehicleTypeToggles;
    public GameObject[] vehicleContentObjs;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
            }
            Close();
        });

        for (int i = 0; i < vehicleTypeToggles.Length; i++)
        {
            int temp = i;
            vehicleTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                // Only the toggle turning on swaps the scroll content. Its partner turning off
                // fires the same event with isOn false.
                if (isOn && vehicleTypeToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio();
                    scrollRect.content = vehicleContentObjs[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

    protected override void Update()
    {
        base.Update();
        // Checked every frame in Update, so it reacts to the frame the left button goes down.
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                // A click over UI that selects nothing counts as a click outside the window's
                // controls and closes it. Clicks on selectables keep it open.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
                    }
                    Close();
                }
            }
            else
            {
                // A click that misses all UI also closes the window.
                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                {
                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
                }
                Close();
            }
        }
    }
}
