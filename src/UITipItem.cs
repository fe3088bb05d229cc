/*
 * Shows one animated tip. Show copies the text and color into two stacked labels and starts
 * WaitShow. WaitShow fades the item in, pops it to 1.2 scale, settles it back to 1, holds for
 * info.time seconds and then fades it out. UITipInfo carries the text, color and hold time.
 */
using System.Collections;
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UITipItem : Entity  
{
    public CanvasGroup canvas;
    public Image background;
    public Text textBottomTip;
    public Text textTopTip;

    private UIAnimTip2D uiTip;
    private UITipInfo info;

    public void Init(UIAnimTip2D uiTip)
    {
        this.uiTip = uiTip;
    }

    public void Show(UITipInfo info)
    {
        this.info = info;
        textBottomTip.text = info.tip;
        textTopTip.text = info.tip;
        textBottomTip.color = info.color;
        textTopTip.color = info.color;
        this.StopAndStartCor("WaitShow");
    }

    private IEnumerator WaitShow()
    {
        canvas.alpha = 0;
        // DOKill stops any scale tween still running on this transform, so a repeated Show does
        // not fight the previous pop animation.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.SetAsLastSibling();
        canvas.DOFade(1, 0.5f);
        transform.DOScale(1.2f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        transform.DOScale(1, 0.25f);
        yield return new WaitForSeconds(0.25f);
        // Total visible time is 0.5 + info.time + 0.5 seconds. With time 2 that is 3 seconds. The
        // two-argument constructor leaves time at 0, so only the pop and the fades play.
        yield return new WaitForSeconds(info.time);
        canvas.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        info = null;
    }
}

public class UITipInfo
{
    public string tip;
    public Color color;
    public float time;

    public UITipInfo() { }

    public UITipInfo(string tip, Color color) 
    {
        this.tip = tip;
        this.color = color;
    }
}
