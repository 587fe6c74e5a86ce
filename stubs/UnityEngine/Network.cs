// Stand-in for UnityEngine's WWW, WWWForm and Ping: requests go to in-process servers chosen by host name, never to the network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public interface IWebServer
    {
        WebResponse Handle(WebRequest request);
    }

    // Settings: host name -> in-process server; ping address -> the address that answers it.
    public static class WebHosts
    {
        public static readonly Dictionary<string, IWebServer> Table = new Dictionary<string, IWebServer>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, string> PingTable = new Dictionary<string, string>();
        internal static bool Reachable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
    }

    public class WebRequest
    {
        public string Method, Url, Host, Path;
        public byte[] Body;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static void Parse(string s, Dictionary<string, string> into)
        {
            foreach (var part in s.Split('&'))
            {
                if (part.Length == 0) continue;
                int i = part.IndexOf('=');
                into[WWW.UnEscapeURL(i < 0 ? part : part.Substring(0, i))] = i < 0 ? "" : WWW.UnEscapeURL(part.Substring(i + 1));
            }
        }
    }

    public class WebResponse
    {
        public int Status = 200;
        public byte[] Bytes = new byte[0];
        public string Error;
        public string Text { get { return Encoding.UTF8.GetString(Bytes); } set { Bytes = Encoding.UTF8.GetBytes(value ?? ""); } }
        public static WebResponse Ok(string text) { return new WebResponse { Text = text }; }
        public static WebResponse Ok(byte[] bytes) { return new WebResponse { Bytes = bytes ?? new byte[0] }; }
        public static WebResponse Fail(int status, string error) { return new WebResponse { Status = status, Error = error }; }
    }

    // The server handles the request when it is made; the answer shows from the next frame on.
    public class WWW : YieldInstruction, IDisposable
    {
        readonly int frame;
        readonly WebResponse response;
        readonly string fail;

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, form) { }
        public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

        WWW(string url, byte[] postData, IDictionary headers, WWWForm form)
        {
            this.url = url;
            frame = Time.frameCount;
            var req = new WebRequest { Method = postData == null ? "GET" : "POST", Url = url, Body = postData };
            if (headers != null) foreach (DictionaryEntry e in headers) req.Headers[e.Key.ToString()] = e.Value == null ? null : e.Value.ToString();
            string type;
            if (form != null) { form.CopyTo(req); }
            else if (postData != null && (!req.Headers.TryGetValue("Content-Type", out type) || type.Contains("urlencoded")))
                WebRequest.Parse(Encoding.UTF8.GetString(postData), req.Form);
            Uri uri;
            IWebServer server = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                req.Host = uri.Host;
                req.Path = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
                WebRequest.Parse(uri.Query.TrimStart('?'), req.Query);
                WebHosts.Table.TryGetValue(uri.Host, out server);
            }
            if (server == null || !WebHosts.Reachable) { fail = "Couldn't resolve host"; return; }
            try { response = server.Handle(req) ?? WebResponse.Fail(500, "Empty response"); }
            catch (Exception e) { response = WebResponse.Fail(500, e.Message); }
            if (response.Status >= 400) fail = response.Status + " " + (response.Error ?? "Error");
        }

        public string url { get; private set; }
        public bool isDone { get { return Time.frameCount > frame; } }
        /// <summary>
        /// Progress jumps from 0 to 1 at the next frame; Unity reports the downloaded fraction as
        /// it grows.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public string error { get { return isDone ? fail : null; } }
        public byte[] bytes { get { return isDone && response != null ? response.Bytes : new byte[0]; } }
        public string text { get { return isDone && response != null ? response.Text : ""; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        public void Dispose() { }
        protected internal override bool KeepWaiting { get { return !isDone; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
    }

    public class WWWForm
    {
        const string Boundary = "----FormBoundary7MA4YWxk";
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string head)> files = new List<(string, byte[], string)>();

        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public void AddBinaryData(string name, byte[] contents) { AddBinaryData(name, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string name, byte[] contents, string fileName) { AddBinaryData(name, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string name, byte[] contents, string fileName, string mimeType)
        {
            files.Add((name, contents ?? new byte[0], "Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName + "\"\r\nContent-Type: " + mimeType));
        }

        public Hashtable headers
        {
            get { return new Hashtable { { "Content-Type", files.Count > 0 ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded" } }; }
        }

        // URL-encoded fields, or multipart when binary data was added.
        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts.ToArray()));
                }
                var m = new MemoryStream();
                Action<string> put = s => { var b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
                foreach (var f in fields) put("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files)
                {
                    put("--" + Boundary + "\r\n" + f.head + "\r\n\r\n");
                    m.Write(f.data, 0, f.data.Length);
                    put("\r\n");
                }
                put("--" + Boundary + "--\r\n");
                return m.ToArray();
            }
        }

        internal void CopyTo(WebRequest req)
        {
            foreach (var f in fields) req.Form[f.Key] = f.Value;
            foreach (var f in files) req.Files[f.name] = f.data;
        }
    }

    // Answers only an address the ping table maps to this machine, at the next frame, while the network is there.
    public sealed class Ping
    {
        readonly int frame;
        readonly bool local;

        public Ping(string address)
        {
            ip = address;
            frame = Time.frameCount;
            string to;
            IPAddress a;
            local = WebHosts.PingTable.TryGetValue(address, out to)
                && (to == "localhost" || IPAddress.TryParse(to, out a) && IPAddress.IsLoopback(a));
        }

        public string ip { get; private set; }
        public bool isDone { get { return local && WebHosts.Reachable && Time.frameCount > frame; } }
        /// <summary>
        /// The time is a fixed 1 once the ping answers; Unity reports the measured round-trip time
        /// in milliseconds.
        /// </summary>
        public int time { get { return isDone ? 1 : -1; } }
        /// <summary>
        /// DestroyPing does nothing here; Unity frees the ping's resources.
        /// </summary>
        public void DestroyPing() { }
    }
}
