/*
 * Turns UGUI pointer, selection and drag callbacks into C# events. Most events pass the
 * GameObject, and the drag and drop events pass the PointerEventData. Begin-drag, drag and
 * end-drag are also forwarded to the ScrollRect found in Awake. Because this component handles
 * drags itself, a scroll view above it would otherwise stop receiving them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MS
{
/// <summary>
/// UGUI事件监听组件。
/// </summary>
public class Trigger : EventTrigger
{
	/// <summary>
	/// This is the ScrollRect on this object or the nearest ancestor, or null if there is none.
	/// Drag forwarding is then skipped.
	/// </summary>
	public ScrollRect scroll;
	void Awake()
	{
		scroll = GetComponentInParent<ScrollRect>();
	}
	/// <summary>
	/// 获取或增加UGUI事件监听组件。若挂载对象没有该组件则新增一个。
	/// </summary>
	static public Trigger Get(GameObject go) { return ToolThis.GetOrAddCom<Trigger>(go); }
	/// <summary>
	/// 单击时回调。(注：请委托使用TriggerClick函数)
	/// </summary>
	public event VoidDelegate onClick;

	/// <summary>
	/// 双击时回调。
	/// </summary>
	public event VoidDelegate onClickDouble;

	/// <summary>
	/// Public so a click can be raised from code. It does nothing when no handler is attached.
	/// </summary>
	public void TriggerClick()
	{
		if (this.onClick != null) this.onClick(gameObject);
	}

	/// <summary>
	///  点击时回调。
	/// </summary>
	public override void OnPointerClick(PointerEventData eventData)
	{
		// Only a clickCount of exactly 2 goes to onClickDouble. The first click of a double click
		// has already raised onClick, and counts of 3 or more raise onClick again.
		if (2 == eventData.clickCount)
		{
			if (null != onClickDouble) onClickDouble(gameObject);
		}
		else
		{
			TriggerClick();
		}
	}

	/// <summary>
	/// 鼠标按下时回调。
	/// </summary>
	public event VoidDelegate onDown;
	public override void OnPointerDown(PointerEventData eventData)
	{
		if (null != onDown) onDown(gameObject);
	}

	/// <summary>
	/// 鼠标移入时回调。
	/// </summary>
	public event VoidDelegate onEnter;
	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (null != onEnter) onEnter(gameObject);
	}

	/// <summary>
	/// 鼠标移除时回调。
	/// </summary>
	public event VoidDelegate onExit;
	public override void OnPointerExit(PointerEventData eventData)
	{
		if (null != onExit) onExit(gameObject);
	}

	/// <summary>
	/// 鼠标抬起时回调。
	/// </summary>
	public event VoidDelegate onUp;
	public override void OnPointerUp(PointerEventData eventData)
	{
		if (null != onUp) onUp(gameObject);
	}

	/// <summary>
	/// 选中后回调。
	/// </summary>
	public event VoidDelegate onSelect;
	public override void OnSelect(BaseEventData eventData)
	{
		if (null != onSelect) onSelect(gameObject);
	}

	/// <summary>
	/// 选中后更新时回调。
	/// </summary>
	public event VoidDelegate onUpdateSelect;
	public override void OnUpdateSelected(BaseEventData eventData)
	{
		if (null != onUpdateSelect) onUpdateSelect(gameObject);
	}


	/// <summary>
	/// 开始拖动时回调。
	/// </summary>
	public event PointerDelegate onBeginDrag;
	public override void OnBeginDrag(PointerEventData eventData)
	{
		if (onBeginDrag != null) onBeginDrag(eventData);
		// Handlers run before the ScrollRect sees the drag.
		if(scroll != null) scroll.OnBeginDrag(eventData);
	}

	/// <summary>
	/// 拖动时回调。
	/// </summary>
	public event PointerDelegate onDrag;
	public override void OnDrag(PointerEventData eventData)
	{
		if (null != onDrag) onDrag(eventData);
		if(scroll != null) scroll.OnDrag(eventData);
	}

	/// <summary>
	/// 结束拖动时回调。
	/// </summary>
	public event PointerDelegate onEndDrag;
	public override void OnEndDrag(PointerEventData eventData)
	{
		if (null != onEndDrag) onEndDrag(eventData);
		if(scroll != null) scroll.OnEndDrag(eventData);
	}

	/// <summary>
	/// 拖放时回调。
	/// </summary>
	public event PointerDelegate onDrop;
	public override void OnDrop(PointerEventData eventData)
	{
		// Drop is not forwarded to the ScrollRect.
		if (null != onDrop) onDrop(eventData);
	}
}
}
