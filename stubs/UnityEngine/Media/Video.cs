// Stand-in for the Unity engine: VideoPlayer and VideoClip. Nothing is decoded: the player keeps its source and
// settings, is prepared on the frame after Prepare/Play (raising prepareCompleted), keeps a play position on game
// time, and raises loopPointReached at a clip's end. No stream is fetched; a missing source (no clip, no URL, a
// local file that isn't there) raises errorReceived instead.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

    public class VideoClip : Object
    {
        /// <summary>
        /// Every property of this clip can be set here, and a new clip claims 1920×1080. In Unity
        /// they are read-only and come from the imported video.
        /// </summary>
        public string originalPath { get; set; } = "";
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        [SerializeField] VideoSource m_DataSource;
        [SerializeField] string m_Url = "";
        [SerializeField] VideoClip m_VideoClip;
        [SerializeField] VideoRenderMode m_RenderMode = VideoRenderMode.MaterialOverride;
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] VideoAspectRatio m_AspectRatio = VideoAspectRatio.FitHorizontally;
        [SerializeField] bool m_Looping;
        [SerializeField] float m_PlaybackSpeed = 1f;

        readonly Dictionary<ushort, bool> mutes = new Dictionary<ushort, bool>();
        readonly Dictionary<ushort, float> volumes = new Dictionary<ushort, float>();
        bool playing, paused, prepared, preparing;
        double offset;
        float startedAt;
        int prepareToken, playToken;
        RenderTexture frameTexture;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public VideoSource source { get => m_DataSource; set { if (m_DataSource != value) { m_DataSource = value; Unprepare(); } } }
        public string url { get => m_Url; set { if (m_Url != value) { m_Url = value ?? ""; Unprepare(); } } }
        public VideoClip clip { get => m_VideoClip; set { if (!ReferenceEquals(m_VideoClip, value)) { m_VideoClip = value; Unprepare(); } } }
        public VideoRenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public VideoAspectRatio aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }
        public bool isLooping { get => m_Looping; set { m_Looping = value; if (playing && prepared) Schedule(); } }

        public bool isPlaying => playing && isActiveAndEnabled;

        VideoClip Clip => m_DataSource == VideoSource.VideoClip ? m_VideoClip : null;
        /// <summary>
        /// A URL source gives a length and frame count of 0 here even once prepared, so Schedule
        /// never raises loopPointReached for it. Unity reports the stream's real length after
        /// preparation.
        /// </summary>
        public double length => Clip?.length ?? 0.0;
        public ulong frameCount => Clip?.frameCount ?? 0UL;

        /// <summary>Play position in seconds.</summary>
        public double time
        {
            get
            {
                double t = playing ? offset + (Time.time - startedAt) * m_PlaybackSpeed : offset;
                double len = length;
                if (len <= 0.0) return t;
                return m_Looping ? t % len : Math.Min(t, len);
            }
            set
            {
                offset = Math.Max(0.0, value);
                startedAt = Time.time;
                if (playing && prepared) Schedule();
            }
        }

        /// <summary>The frame texture: the target texture in RenderTexture mode, else one of the video's size once prepared.</summary>
        public Texture texture
        {
            get
            {
                if (!prepared) return null;
                if (m_RenderMode == VideoRenderMode.RenderTexture && m_TargetTexture != null) return m_TargetTexture;
                if (frameTexture == null)
                    frameTexture = new RenderTexture((int)(Clip?.width ?? 1920u), (int)(Clip?.height ?? 1080u), 0) { name = "VideoTexture" };
                return frameTexture;
            }
        }

        public void SetDirectAudioMute(ushort trackIndex, bool mute) => mutes[trackIndex] = mute;
        public bool GetDirectAudioMute(ushort trackIndex) => mutes.TryGetValue(trackIndex, out bool m) && m;

        // ---- preparing and playing -------------------------------------------------------------------
        public void Prepare()
        {
            if (prepared || preparing) return;
            preparing = true;
            int token = prepareToken;
            EngineLoop.Delay(0f, () =>
            {
                if (!this || token != prepareToken) return;
                preparing = false;
                string problem = SourceProblem();
                if (problem != null)
                {
                    playing = false;
                    if (errorReceived != null) errorReceived(this, problem);
                    else Debug.LogError("VideoPlayer: " + problem);
                    return;
                }
                prepared = true;
                prepareCompleted?.Invoke(this);
                if (playing && prepared)
                {
                    startedAt = Time.time;
                    Schedule();
                    started?.Invoke(this);
                }
            });
        }

        string SourceProblem()
        {
            if (m_DataSource == VideoSource.VideoClip) return m_VideoClip == null ? "No video clip set" : null;
            if (string.IsNullOrEmpty(m_Url)) return "No URL set";
            if (Uri.TryCreate(m_Url, UriKind.Absolute, out Uri u) && !u.IsFile) return null;
            string path = u != null && u.IsFile ? u.LocalPath : m_Url;
            return File.Exists(path) ? null : "Can't play movie [" + m_Url + "]";
        }

        /// <summary>Plays from the current time; an unprepared player starts once prepared (next frame).</summary>
        public void Play()
        {
            if (!isActiveAndEnabled || playing) return;
            playing = true;
            paused = false;
            startedAt = Time.time;
            if (!prepared) { Prepare(); return; }
            Schedule();
            started?.Invoke(this);
        }

        public void Pause()
        {
            if (playing) offset = time;
            playing = false;
            paused = true;
            playToken++;
            if (!prepared) Prepare();
        }

        /// <summary>Stops, rewinds and releases the prepared source, as Unity does.</summary>
        public void Stop() => Unprepare();

        void Unprepare()
        {
            prepareToken++;
            playToken++;
            prepared = false;
            preparing = false;
            playing = false;
            paused = false;
            offset = 0.0;
            frameTexture = null;
        }

        /// <summary>Raises loopPointReached when the clip's end comes; a looping player goes on.</summary>
        void Schedule()
        {
            int token = ++playToken;
            double len = length;
            if (len <= 0.0 || m_PlaybackSpeed <= 0f) return;
            double now = playing ? offset + (Time.time - startedAt) * m_PlaybackSpeed : offset;
            double remaining = m_Looping ? len - now % len : len - now;
            EngineLoop.Delay((float)Math.Max(0.0, remaining / m_PlaybackSpeed), () =>
            {
                if (!this || token != playToken || !playing) return;
                if (m_Looping)
                {
                    offset = 0.0;
                    startedAt = Time.time;
                    loopPointReached?.Invoke(this);
                    if (playing && token == playToken) Schedule();
                }
                else
                {
                    offset = len;
                    playing = false;
                    loopPointReached?.Invoke(this);
                }
            });
        }
    }
}
