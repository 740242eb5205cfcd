// Stand-in for MHLab.PATCH (patcher library): one line of a product's patches/versions.txt.
using System;
using MHLab.PATCH.Compression;

namespace MHLab.PATCH
{
    /// <summary>
    /// Line format (fields separated by '|', a trailing '\r' tolerated):
    /// <c>from|to|indexerName|archiveName|patchName|type</c>, e.g.
    /// <c>1.0.0|1.0.1|1.0.0_1.0.1.index|1.0.0_1.0.1.zip|1.0.0_1.0.1|ZIP</c>.
    /// The index and the archive are served beside each other under the product's patches/ folder.
    /// </summary>
    public class Patch
    {
        public const char Separator = '|';

        public Version From { get; private set; }
        public Version To { get; private set; }
        public string IndexerName { get; private set; }
        public string ArchiveName { get; private set; }
        public string PatchName { get; private set; }
        public CompressionType Type { get; private set; }

        public Patch(string line)
        {
            string[] fields = (line ?? "").Trim().Split(Separator);
            From = new Version(fields[0]);
            To = new Version(fields.Length > 1 ? fields[1] : "");
            IndexerName = fields.Length > 2 ? fields[2].Trim() : "";
            ArchiveName = fields.Length > 3 ? fields[3].Trim() : "";
            PatchName = fields.Length > 4 ? fields[4].Trim() : "";
            Type = CompressionType.ZIP;
            if (fields.Length > 5 && fields[5].Trim().Length > 0)
            {
                Type = (CompressionType)Enum.Parse(typeof(CompressionType), fields[5].Trim(), true);
            }
        }

        public Patch(string from, string to, string indexerName, string archiveName, string patchName, CompressionType type)
            : this(string.Join(Separator.ToString(), from, to, indexerName, archiveName, patchName, type.ToString()))
        {
        }

        public override string ToString()
        {
            return string.Join(Separator.ToString(), From, To, IndexerName, ArchiveName, PatchName, Type.ToString());
        }
    }
}
