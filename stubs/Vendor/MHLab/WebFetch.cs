// Stand-in for MHLab.PATCH (patcher library): its HTTP downloads, sent to WEB_STANDIN_ROOT when that is set.
using System;
using System.IO;
using System.Net;
using MHLab.PATCH.Settings;
using UnityEngine.Networking;

namespace MHLab.PATCH
{
    internal static class WebFetch
    {
        private static HttpWebResponse Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UnityWebRequest.Target(url, Environment.GetEnvironmentVariable("WEB_STANDIN_ROOT")));
            request.Method = "GET";
            request.Timeout = 30000;
            request.KeepAlive = false;
            if (SettingsManager.ENABLE_FTP)
            {
                request.Credentials = new NetworkCredential(SettingsManager.FTP_USERNAME, SettingsManager.FTP_PASSWORD);
            }
            return (HttpWebResponse)request.GetResponse();
        }

        internal static string GetText(string url)
        {
            using (HttpWebResponse response = Get(url))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Downloads to <paramref name="file"/> (folders created), retrying connection failures up to PATCH_DOWNLOAD_RETRY_ATTEMPTS times in all.</summary>
        internal static void GetFile(string url, string file, Action<long, long> progress)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (HttpWebResponse response = Get(url))
                    using (Stream input = response.GetResponseStream())
                    using (var output = new FileStream(file, FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            done += read;
                            if (progress != null)
                            {
                                progress(done, response.ContentLength);
                            }
                        }
                    }
                    return;
                }
                catch (WebException e) when (e.Status != WebExceptionStatus.ProtocolError && attempt + 1 < SettingsManager.PATCH_DOWNLOAD_RETRY_ATTEMPTS)
                {
                }
            }
        }

        /// <summary>Escapes each segment of a relative path for use in a URL.</summary>
        internal static string EscapePath(string relativePath)
        {
            string[] segments = relativePath.Split('/');
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = Uri.EscapeDataString(segments[i]);
            }
            return string.Join("/", segments);
        }
    }
}
