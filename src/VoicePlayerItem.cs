/*
 * Shows one voice-chat player's name in a text label.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class VoicePlayerItem : MonoBehaviour
{
   public Text txtVoicePlayerName;

    public void SetVoicePlayerInfo(string voicePlayerName)
    {
        txtVoicePlayerName.text = voicePlayerName;
    }
}
