// Stand-in for MHLab.PATCH (patcher library): file hashes, in the text form the indexes store.
using System.IO;
using System.Text;

namespace MHLab.PATCH.Utilities
{
    public static class Hashing
    {
        /// <summary>SHA-1 of a file's bytes as 40 lower-case hex digits.</summary>
        public static string SHA1(string file)
        {
            using (var sha = System.Security.Cryptography.SHA1.Create())
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return ToHex(sha.ComputeHash(stream));
            }
        }

        internal static string ToHex(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
