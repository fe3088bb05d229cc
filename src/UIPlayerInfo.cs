/*
 * Empty panel derived from UIBase with only an explicit parameterless constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
using Mirror;

public class UIPlayerInfo : UIBase
{
    public UIPlayerInfo() { }
}
