using UnityEngine;

/// <summary>
/// Marks an AI role placed in a space; entering a space that holds one shows the AI talk button.
/// </summary>
public class AIPlayerCtrl : MonoBehaviour
{
}
