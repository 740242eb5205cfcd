// Stand-in for Octodiff (binary delta library): the constants of its binary delta format.
namespace Octodiff.Core
{
    /// <summary>
    /// Binary delta layout (little-endian, BinaryWriter conventions):
    /// "OCTODELTA" (9 ASCII bytes), version byte 0x01, hash algorithm name (length-prefixed string, "SHA1"),
    /// int32 hash length + hash bytes (SHA-1 of the file the delta produces), ">>>" (3 ASCII bytes);
    /// then commands to the end: 0x60 Copy(int64 start, int64 length) from the basis file,
    /// 0x80 Data(int64 length, bytes).
    /// </summary>
    internal static class DeltaFormat
    {
        internal static readonly byte[] Header = System.Text.Encoding.ASCII.GetBytes("OCTODELTA");
        internal static readonly byte[] EndOfMetadata = System.Text.Encoding.ASCII.GetBytes(">>>");
        internal const byte Version = 0x01;
        internal const byte CopyCommand = 0x60;
        internal const byte DataCommand = 0x80;
        internal const string HashAlgorithm = "SHA1";
    }
}
