/*
 * Room list data with no fields of its own, plus its item view, which hooks a click trigger on its
 * own GameObject and switches its background sprite by loading a selected or default asset by
 * name.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UITListRoomData : TDataBase { }

public class UITListRoomItem : TItemBase<UITListRoomData>  
{
    public Image imageBackground;
    public Text textRoomName;

    protected override void Awake()
    {
        base.Awake();
        Trigger.Get(gameObject).onClick += ClickSelf;
    }

    protected override void RefreshUI()
    {
        base.RefreshUI();
    }

    public void SetSelected(bool selected)
    {
        string name = selected ? "RoomItemSelected" : "RoomItemDefault";
        Sprite sprite = AssetMgr.Ins.LoadAssetSync<Sprite>(name);
        imageBackground.sprite = sprite;
    }

    private void ClickSelf(GameObject sender)
    {

    }
}
