// Stand-in for MHLab.PATCH (patcher library): unpacks a patch archive (zip, via SharpZipLib).
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace MHLab.PATCH.Compression
{
    public enum CompressionType
    {
        ZIP
    }

    public static class Compressor
    {
        /// <summary>Synchronously extracts <paramref name="archive"/> into <paramref name="outFolder"/>; onEntry (may be null) gets each extracted file.</summary>
        public static void Decompress(string outFolder, string archive, CompressionType type, Action<string> onEntry)
        {
            Extract(archive, "", outFolder, onEntry);
        }

        internal static void Extract(string archive, string password, string outFolder, Action<string> onEntry)
        {
            Directory.CreateDirectory(outFolder);
            FastZip zip = new FastZip(onEntry == null ? null : new FastZipEvents { ProcessFile = (s, e) => onEntry(e.Name) });
            zip.Password = string.IsNullOrEmpty(password) ? null : password;
            zip.CreateEmptyDirectories = true;
            zip.ExtractZip(archive, outFolder, FastZip.Overwrite.Always, null, null, null, true);
        }
    }
}
