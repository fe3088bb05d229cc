/*
 * Tints this object's material and sets LocalData.isTouchOtherSpace to show whether its trigger
 * overlaps a collider tagged Space, SpaceObject or NetPlayer: translucent red while overlapping,
 * green after leaving. Each colour change kills the running tween first so only one tween drives
 * the material.
 */
using DG.Tweening;
using MS;
using UnityEngine;

public class CreateRangeCtrl : MonoBehaviour
{
    DG.Tweening.Tween tween = null;
    private void Awake()
    {
        // Starts from a cleared flag; the 0.01 s tween applies the initial tint almost at once.
        LocalData.isTouchOtherSpace = false;
        if (tween != null)
        {
            tween.Kill();
        }

        tween = GetComponent<MeshRenderer>().material.DOColor(new Color(0.44705883f, 0.89411765f, 1f, 0.39215687f), 0.01f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Space" || other.tag == "SpaceObject"|| other.tag == "NetPlayer")
        {

            if (tween != null)
            {
                tween.Kill();
            }

            tween = GetComponent<MeshRenderer>().material.DOColor(new Color(1, 0, 0, 0.39215687f), 0.3f);
            LocalData.isTouchOtherSpace = true;

        }


    }

    private void OnTriggerStay(Collider other)
    {

        if (other.tag == "Space" || other.tag == "SpaceObject" || other.tag == "NetPlayer")
        {


            // A red channel at or below 0.99 means the colour is not yet red, for example when one
            // collider's exit turned it green while another still overlaps, so the red tween
            // restarts and the flag is set again.
            if (GetComponent<MeshRenderer>().material.color.r <= 0.99f)
            {
                if (tween != null)
                {
                    tween.Kill();
                }
                tween = GetComponent<MeshRenderer>().material.DOColor(new Color(1, 0, 0, 0.39215687f), 0.3f);
            }




            LocalData.isTouchOtherSpace = true;

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Space" || other.tag == "SpaceObject" || other.tag == "NetPlayer")
        {

            if (tween != null)
            {
                tween.Kill();
            }
            tween = GetComponent<MeshRenderer>().material.DOColor(new Color(0f, 1, 0, 0.39215687f), 0.3f);
            LocalData.isTouchOtherSpace = false;

        }

    }



}
