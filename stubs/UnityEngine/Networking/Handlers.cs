// Stand-in for the Unity engine: UnityEngine.Networking download and upload handlers (buffer, file, raw bytes).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        volatile bool m_Done;

        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return null; }
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d == null ? null : Encoding.UTF8.GetString(d);
        }

        // Called on the request's worker thread.
        internal virtual void Receive(byte[] buffer, int count) { }
        internal virtual void Complete() { m_Done = true; }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream m_Buffer = new MemoryStream();

        protected override byte[] GetData() { lock (m_Buffer) return m_Buffer.ToArray(); }
        internal override void Receive(byte[] buffer, int count) { lock (m_Buffer) m_Buffer.Write(buffer, 0, count); }
    }

    /// <summary>Streams the body to a file: missing folders are created, and the file is appended to or replaced.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly object m_Lock = new object();
        FileStream m_Stream;

        public DownloadHandlerFile(string path) : this(path, false) { }
        public DownloadHandlerFile(string path, bool append)
        {
            string full = Path.GetFullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            m_Stream = new FileStream(full, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported"); }

        internal override void Receive(byte[] buffer, int count)
        {
            lock (m_Lock) if (m_Stream != null) m_Stream.Write(buffer, 0, count);
        }

        internal override void Complete()
        {
            Close();
            base.Complete();
        }

        void Close()
        {
            lock (m_Lock)
            {
                if (m_Stream != null) m_Stream.Dispose();
                m_Stream = null;
            }
        }

        public override void Dispose() { Close(); }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            // The array is kept as given, so changes made to it before the request runs change
            // what is sent, whereas Unity copies the data when the handler is made.
            m_Data = data;
            contentType = "application/octet-stream";
        }
    }
}
