// Stand-in for the Unity engine: UnityWebRequest's download, upload and certificate handlers, and the
// texture and multimedia request shortcuts.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] bytes;
        string charset;

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => bytes;
        protected virtual string GetText()
        {
            byte[] d = GetData();
            if (d == null) return null;
            Encoding enc = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try { enc = Encoding.GetEncoding(charset); } catch (ArgumentException) { }
            }
            int skip = enc is UTF8Encoding && d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return enc.GetString(d, skip, d.Length - skip);
        }

        /// <summary>Called on the worker once the response arrives: a stream to write the body to, or null to keep it in memory.</summary>
        internal virtual Stream OpenSink() => null;

        /// <summary>Called on the main thread with the body; returns an error text when the content can't be used.</summary>
        internal string Finish(byte[] body, string contentType, bool failed)
        {
            bytes = body;
            charset = CharsetOf(contentType);
            string failure = Process(failed);
            error = failure;
            isDone = true;
            return failure;
        }

        internal virtual string Process(bool failed) => null;

        static string CharsetOf(string contentType)
        {
            if (string.IsNullOrEmpty(contentType)) return null;
            foreach (string part in contentType.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith("charset=", StringComparison.OrdinalIgnoreCase)) return p.Substring(8).Trim('"', ' ');
            }
            return null;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        Texture2D tex;

        public DownloadHandlerTexture() : this(true) { }
        public DownloadHandlerTexture(bool readable) => this.readable = readable;

        public Texture2D texture => tex;

        internal override string Process(bool failed)
        {
            byte[] d = GetData();
            if (failed || d == null || d.Length == 0) return null;
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(d, !readable)) return "Failed to decode texture";
            tex = t;
            return null;
        }

        public static Texture2D GetContent(UnityWebRequest www) =>
            (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    /// <summary>Writes the body to a file as it arrives.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        readonly bool append;

        public DownloadHandlerFile(string path) : this(path, false) { }
        public DownloadHandlerFile(string path, bool append)
        {
            this.path = path;
            this.append = append;
        }

        public bool removeFileOnAbort { get; set; }

        internal override Stream OpenSink()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            return new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }

        internal override string Process(bool failed)
        {
            if (failed && removeFileOnAbort && File.Exists(path)) File.Delete(path);
            return null;
        }

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");
        protected override string GetText() => throw new NotSupportedException("String access is not supported");
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        readonly AudioType type;
        AudioClip clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            this.url = url;
            type = audioType;
        }

        public AudioClip audioClip => clip;

        internal override string Process(bool failed)
        {
            byte[] d = GetData();
            if (failed || d == null || d.Length == 0) return null;
            clip = AudioClips.FromBytes(d, url, type);
            return null;
        }

        public static AudioClip GetContent(UnityWebRequest www) =>
            (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data => GetData();
        public string contentType { get; set; }
        public float progress { get; internal set; }

        protected virtual byte[] GetData() => null;
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        readonly byte[] body;
        public UploadHandlerRaw(byte[] data) => body = data;
        protected override byte[] GetData() => body;
    }

    /// <summary>Sends the file's contents, read when the request is sent.</summary>
    public sealed class UploadHandlerFile : UploadHandler
    {
        readonly string path;
        public UploadHandlerFile(string filePath) => path = filePath;
        protected override byte[] GetData() => File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
    }

    public class CertificateHandler : IDisposable
    {
        /// <summary>Return true to accept the server's certificate (DER bytes).</summary>
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        internal bool Validate(byte[] certificateData) => ValidateCertificate(certificateData);
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}
