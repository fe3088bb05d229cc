// Stand-in for Photon Realtime/Voice (Photon.Realtime, Photon.Voice.Unity, ExitGames.Client.Photon): settings only; nothing connects.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    /// <summary>Application ids and server settings.</summary>
    public class AppSettings
    {
        public string AppIdVoice;
    }
}

namespace Photon.Voice.Unity
{
    /// <summary>The voice client component; it keeps its settings and never connects.</summary>
    public class VoiceConnection : MonoBehaviour
    {
        public AppSettings Settings = new AppSettings();
    }
}

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: object keys to object values.</summary>
    public class Hashtable : Dictionary<object, object>
    {
    }
}
