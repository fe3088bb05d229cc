using UnityEngine;

/// <summary>
/// The slide screen of a meeting space: its canvas and the buttons to create and to invite to a
/// meeting. The space's meeting button shows and hides it.
/// </summary>
public class IntroScreen : MonoBehaviour
{
    public Canvas mainCanvas;
    public GameObject createBtnObj;
    public GameObject inviteBtnObj;
}
