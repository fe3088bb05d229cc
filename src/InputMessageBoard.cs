/*
 * Grows the chat input field into a multi-line box and shrinks the menu content above it when the
 * field is clicked. It reverses this when the player clicks the mask, clicks outside the UI, or
 * clicks with nothing selected. Update checks every left click against the currently selected UI
 * object and calls ExpandInputField, which tweens both rects to fixed sizes.
 */
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class InputMessageBoard : MonoBehaviour {

    /// <summary>
    /// 输入框矩形变换
    /// </summary>
    public RectTransform rectInputField;
    /// <summary>
    /// 二级混合菜单内容矩形变换
    /// </summary>
    public RectTransform rectTwoLevelContent;
    /// <summary>
    /// 聊天输入集
    /// </summary>
    public InputField inputMessage;

    /// <summary>
    /// 刷新按钮对象
    /// </summary>
    public GameObject refreshBtnObj;
    /// <summary>
    /// 发送消息对象
    /// </summary>
    public GameObject sendMessageObj;
    /// <summary>
    /// 表情对象
    /// </summary>
    public GameObject emojiObj;

    /// <summary>
    /// 遮罩对象
    /// </summary>
    public GameObject maskObj;

    /// <summary>
    /// 动画时间
    /// </summary>
    float animTime = 0.05f;

    private Tween tweenInputFieldMove;
    private Tween tweenTwoLevelContentMove;

    private void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // Clicks on the refresh, send or emoji objects leave the layout as it is, so using
            // them does not collapse the box; selected objects not listed here also change
            // nothing.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                GameObject obj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                if (obj != null) {
                    Debugger.Log("obj.name=====" + obj.name);
                    if (obj == this.gameObject) {
                        Debugger.Log("Click in");
                        ExpandInputField(true);
                    } else if (obj == refreshBtnObj || obj == sendMessageObj || obj == emojiObj) {
                        //啥也不干
                    } else if (obj == maskObj) {
                        Debugger.Log("Click out");
                        ExpandInputField(false);
                    }
                } else {
                    Debugger.Log("Click out");
                    ExpandInputField(false);
                }
            } else {
                Debugger.Log("Click out");
                ExpandInputField(false);
            }
        }
    }

    public void ExpandInputField(bool isExpand) {
        // Running tweens are killed first, so a quick click in and then out does not leave two
        // size tweens running together.
        if (tweenInputFieldMove != null) {
            tweenInputFieldMove.Kill();
        }
        if (tweenTwoLevelContentMove != null) {
            tweenTwoLevelContentMove.Kill();
        }
        // Both rects are put back at fixed positions before resizing, so only their sizes animate.
        rectInputField.localPosition = new Vector3(-91f, -441f, 0f);
        rectTwoLevelContent.localPosition = new Vector3(0f, 373f, 0f);
        // When expanded, the field grows from 36 to 86 high while the content shrinks from 770 to
        // 717, and multi-line mode lets Enter insert a newline instead of submitting.
        if (isExpand) {
            inputMessage.lineType = InputField.LineType.MultiLineNewline;
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(315f, 86f), animTime);
            tweenTwoLevelContentMove = rectTwoLevelContent.DOSizeDelta(new Vector2(534f, 717f), animTime);
        } else {
            inputMessage.lineType = InputField.LineType.SingleLine;
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(315f, 36f), animTime);
            tweenTwoLevelContentMove = rectTwoLevelContent.DOSizeDelta(new Vector2(534f, 770), animTime);
        }
    }
}
