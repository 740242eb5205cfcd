// Stand-in for the Unity engine: WWW (a GET on top of UnityWebRequest that can be yielded) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !m_Request.isDone; } }

        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { return Mathf.Max(0f, m_Request.downloadProgress); } }
        public int bytesDownloaded { get { return (int)m_Request.downloadedBytes; } }

        public string error
        {
            get
            {
                if (!m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400) return m_Request.responseCode + " " + m_Request.m_StatusText;
                return null;
            }
        }

        public byte[] bytes { get { return Ready() ? m_Request.downloadHandler.data : new byte[0]; } }
        public string text { get { return Ready() ? m_Request.downloadHandler.text : ""; } }

        public Texture2D texture
        {
            get
            {
                // If the request has not finished or the bytes are not an image, the result stays
                // a 2×2 texture of zeroed pixels and an error is logged, whereas Unity gives a
                // small question-mark image.
                Texture2D tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (Ready() && !texture.LoadImage(bytes)) Debug.LogError("Failed to load the downloaded data as an image: " + url);
        }

        bool Ready()
        {
            if (m_Request.isDone) return true;
            Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
            return false;
        }

        public void Dispose() { m_Request.Dispose(); }
    }

    /// <summary>Form fields: url-encoded, or multipart/form-data once binary data is added.</summary>
    public class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "standin" + Guid.NewGuid().ToString("N");
        bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            Add(fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            m_Names.Add(name);
            m_Values.Add(value);
            m_FileNames.Add(fileName);
            m_Types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (m_Multipart)
                        {
                            string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Names[i] + "\""
                                + (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"" : "")
                                + "\r\nContent-Type: " + m_Types[i] + "\r\n\r\n";
                            Write(ms, head);
                            ms.Write(m_Values[i], 0, m_Values[i].Length);
                            Write(ms, "\r\n");
                        }
                        else
                        {
                            if (i > 0) Write(ms, "&");
                            Write(ms, Escape(Encoding.UTF8.GetBytes(m_Names[i])) + "=" + Escape(m_Values[i]));
                        }
                    }
                    if (m_Multipart) Write(ms, "--" + m_Boundary + "--\r\n");
                    return ms.ToArray();
                }
            }
        }

        // Percent-encodes every byte but the unreserved characters (a space becomes %20).
        static string Escape(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length);
            foreach (byte b in bytes)
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
