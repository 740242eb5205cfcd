// Stand-in for MHLab.PATCH (patcher library): zip extraction for builds and packs (via SharpZipLib).
using System;

namespace MHLab.PATCH.Compression.ZIP
{
    public static class ZIPCompressor
    {
        /// <summary>Raised with the zip path after each extraction (sic: the library's spelling).</summary>
        public static event Action<string> OnUnzipComple;

        /// <summary>Synchronously extracts <paramref name="zip"/> into <paramref name="outFolder"/>, creating it and overwriting files.</summary>
        public static void ExtractZipFile(string zip, string password, string outFolder)
        {
            Compressor.Extract(zip, password, outFolder, null);
            Action<string> handler = OnUnzipComple;
            if (handler != null)
            {
                handler(zip);
            }
        }
    }
}
