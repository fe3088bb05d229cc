// Stand-in for the YoutubePlayer package (namespace YoutubePlayer): takes a YouTube page URL and readies the
// VideoPlayer beside it. Nothing is fetched: the page URL stands in for the resolved stream.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Video;

namespace YoutubePlayer
{
    public class SimpleYoutubeVideo : MonoBehaviour
    {
        static readonly Regex IdPattern = new Regex(
            @"(?:youtube\.com/(?:watch\?(?:.*&)?v=|embed/|shorts/|v/)|youtu\.be/)([A-Za-z0-9_-]{11})",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// Checks that url names a YouTube video, points the VideoPlayer on this GameObject at it and prepares it,
        /// then on the next frame calls onPrepared with this GameObject. A URL that names no video only logs an error.
        /// </summary>
        public void VideoPreparePlay(string url, Action<GameObject> onPrepared)
        {
            Match match = IdPattern.Match(url ?? string.Empty);
            if (!match.Success)
            {
                Debug.LogError("SimpleYoutubeVideo: not a YouTube video URL: " + url);
                return;
            }
            VideoPlayer player = GetComponent<VideoPlayer>();
            if (player != null)
            {
                player.source = VideoSource.Url;
                player.url = url;
                player.Prepare();
            }
            GameObject target = gameObject;
            EngineLoop.Delay(0f, () =>
            {
                if (target != null)
                {
                    onPrepared?.Invoke(target);
                }
            });
        }
    }
}
