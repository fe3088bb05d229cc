using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Click and drag area of a color picker (the saturation square or the hue strip). ClickPoint is
/// the pointer position relative to the area's center; onClick passes this component on.
/// </summary>
public class ColorPickClick : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    [Serializable]
    public class ColorPickEvent : UnityEvent<ColorPickClick> { }

    public ColorPickEvent onClick = new ColorPickEvent();

    public Vector2 ClickPoint { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        Pick(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Pick(eventData);
    }

    private void Pick(PointerEventData eventData)
    {
        // Screen point into the area's local space; the pivot is taken as its center.
        Vector3 local = transform.InverseTransformPoint(new Vector3(eventData.position.x, eventData.position.y, transform.position.z));
        ClickPoint = new Vector2(local.x, local.y);
        onClick.Invoke(this);
    }
}
