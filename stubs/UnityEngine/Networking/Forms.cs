// Stand-in for the Unity engine: WWWForm, the multipart form sections and the legacy WWW class, which sends
// through UnityWebRequest (and so through HostRedirect).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        readonly string name;
        readonly byte[] body;
        readonly string type;

        public MultipartFormDataSection(string name, byte[] data, string contentType)
        {
            if (data == null || data.Length < 1) throw new ArgumentException("Cannot create a multipart form data section without body data");
            this.name = name;
            body = data;
            type = contentType;
        }
        public MultipartFormDataSection(string name, byte[] data) : this(name, data, null) { }
        public MultipartFormDataSection(byte[] data) : this(null, data) { }
        public MultipartFormDataSection(string name, string data, Encoding encoding, string contentType)
            : this(name, (encoding ?? Encoding.UTF8).GetBytes(data ?? ""), contentType ?? "text/plain; charset=" + (encoding ?? Encoding.UTF8).WebName) { }
        public MultipartFormDataSection(string name, string data, string contentType) : this(name, data, Encoding.UTF8, contentType) { }
        public MultipartFormDataSection(string name, string data) : this(name, data, "text/plain; encoding=utf8") { }
        public MultipartFormDataSection(string data) : this(null, data) { }

        public string sectionName => name;
        public byte[] sectionData => body;
        public string fileName => null;
        public string contentType => type;
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        readonly string name;
        readonly byte[] body;
        readonly string file;
        readonly string type;

        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            if (data == null || data.Length < 1) throw new ArgumentException("Cannot create a multipart form file section without body data");
            this.name = string.IsNullOrEmpty(name) ? "file" : name;
            body = data;
            file = string.IsNullOrEmpty(fileName) ? "file.dat" : fileName;
            type = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
        }
        public MultipartFormFileSection(byte[] data) : this(null, data, null, null) { }

        public string sectionName => name;
        public byte[] sectionData => body;
        public string fileName => file;
        public string contentType => type;
    }

    /// <summary>multipart/form-data bodies.</summary>
    internal static class Multipart
    {
        public static byte[] Build(List<(string name, string fileName, string contentType, byte[] data)> parts, string boundary)
        {
            using var ms = new MemoryStream();
            void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
            foreach (var p in parts)
            {
                Write("--" + boundary + "\r\n");
                string disposition = "Content-Disposition: form-data";
                if (!string.IsNullOrEmpty(p.name)) disposition += "; name=\"" + p.name + "\"";
                if (!string.IsNullOrEmpty(p.fileName)) disposition += "; filename=\"" + p.fileName + "\"";
                Write(disposition + "\r\n");
                if (!string.IsNullOrEmpty(p.contentType)) Write("Content-Type: " + p.contentType + "\r\n");
                Write("\r\n");
                if (p.data != null) ms.Write(p.data, 0, p.data.Length);
                Write("\r\n");
            }
            Write("--" + boundary + "--\r\n");
            return ms.ToArray();
        }
    }
}

namespace UnityEngine
{
    /// <summary>Fields alone are sent url-encoded; with binary data the form is multipart/form-data.</summary>
    public class WWWForm
    {
        readonly List<(string name, string fileName, string contentType, byte[] data)> fields = new List<(string, string, string, byte[])>();
        readonly string boundary = Encoding.ASCII.GetString(UnityWebRequest.GenerateBoundary());
        bool hasBinary;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) =>
            fields.Add((fieldName, null, "text/plain; charset=\"" + e.WebName + "\"", e.GetBytes(value ?? "")));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            hasBinary = true;
            if (string.IsNullOrEmpty(mimeType))
                mimeType = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 ? "image/png" : "application/octet-stream";
            fields.Add((fieldName, string.IsNullOrEmpty(fileName) ? fieldName + ".dat" : fileName, mimeType, contents ?? new byte[0]));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", hasBinary ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" },
        };

        public byte[] data
        {
            get
            {
                if (hasBinary) return Networking.Multipart.Build(fields, boundary);
                string s = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data))));
                return Encoding.UTF8.GetBytes(s);
            }
        }
    }

    /// <summary>The legacy downloader: starts at construction; a coroutine waits on it until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation op;

        public WWW(string url) : this(url, UnityWebRequest.Get(url)) { }
        public WWW(string url, WWWForm form) : this(url, UnityWebRequest.Post(url, form)) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, postData == null
                ? UnityWebRequest.Get(url)
                : new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" }),
                headers) { }

        WWW(string url, UnityWebRequest r, Dictionary<string, string> headers = null)
        {
            this.url = url;
            request = r;
            if (headers != null)
                foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            op = request.SendWebRequest();
        }

        public string url { get; }
        public bool isDone => op.isDone;
        public override bool keepWaiting => !isDone;
        public float progress => request.downloadProgress;
        public float uploadProgress => request.uploadProgress;

        /// <summary>Null when the transfer succeeded; otherwise the failure, e.g. "404 Not Found".</summary>
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (request.result == UnityWebRequest.Result.ProtocolError)
                    return request.error?.StartsWith("HTTP/1.1 ") == true ? request.error.Substring(9) : request.error;
                return request.result == UnityWebRequest.Result.Success ? null : request.error;
            }
        }
        public string text => isDone ? request.downloadHandler?.text ?? "" : "";

        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);

        public void Dispose() => request.Dispose();
    }
}
