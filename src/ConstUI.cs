/*
 * Empty class whose only constructor takes no arguments and does nothing.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class ConstUI
{
    public ConstUI()
    {
    }
}
