// Stand-in for Octodiff (binary delta library): makes a delta by matching fixed-size blocks of the basis file.
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Octodiff.Core
{
    public static class DeltaBuilder
    {
        private const int BlockSize = 2048;

        /// <summary>
        /// Writes a delta that rebuilds <paramref name="newFile"/> from <paramref name="basis"/>: the basis is cut
        /// into aligned blocks indexed by a rolling checksum; the new file is scanned byte by byte, and each block
        /// found (and grown while bytes keep matching) becomes a Copy, everything else Data.
        /// </summary>
        public static void Build(Stream basis, Stream newFile, Stream deltaOutput)
        {
            // Both files are read whole into memory and compared directly, unlike Octodiff, whose
            // builder scans the new file against a signature file of the basis.
            byte[] oldBytes = ReadAll(basis);
            byte[] newBytes = ReadAll(newFile);
            var writer = new BinaryDeltaWriter(deltaOutput);
            using (SHA1 sha = SHA1.Create())
            {
                writer.WriteMetadata(DeltaFormat.HashAlgorithm, sha.ComputeHash(newBytes));
            }

            var blocks = new Dictionary<uint, List<int>>();
            for (int o = 0; o + BlockSize <= oldBytes.Length; o += BlockSize)
            {
                uint a, b;
                Checksum(oldBytes, o, out a, out b);
                uint key = Key(a, b);
                List<int> list;
                if (!blocks.TryGetValue(key, out list))
                {
                    blocks[key] = list = new List<int>();
                }
                list.Add(o);
            }

            var output = new CommandQueue(writer, newBytes);
            int i = 0;
            int literalStart = 0;
            uint sumA = 0, sumB = 0;
            if (newBytes.Length >= BlockSize)
            {
                Checksum(newBytes, 0, out sumA, out sumB);
            }
            while (blocks.Count > 0 && i + BlockSize <= newBytes.Length)
            {
                int match = -1;
                List<int> candidates;
                if (blocks.TryGetValue(Key(sumA, sumB), out candidates))
                {
                    foreach (int o in candidates)
                    {
                        if (Same(oldBytes, o, newBytes, i, BlockSize))
                        {
                            match = o;
                            break;
                        }
                    }
                }
                if (match < 0)
                {
                    if (i + BlockSize < newBytes.Length)
                    {
                        uint outByte = newBytes[i], inByte = newBytes[i + BlockSize];
                        sumA = sumA - outByte + inByte;
                        sumB = sumB - (uint)BlockSize * outByte + sumA;
                    }
                    i++;
                    continue;
                }
                int length = BlockSize;
                while (i + length < newBytes.Length && match + length < oldBytes.Length && newBytes[i + length] == oldBytes[match + length])
                {
                    length++;
                }
                int back = 0;
                while (i - back > literalStart && match - back > 0 && newBytes[i - back - 1] == oldBytes[match - back - 1])
                {
                    back++;
                }
                output.Data(literalStart, i - back - literalStart);
                output.Copy(match - back, length + back);
                i += length;
                literalStart = i;
                if (i + BlockSize <= newBytes.Length)
                {
                    Checksum(newBytes, i, out sumA, out sumB);
                }
            }
            output.Data(literalStart, newBytes.Length - literalStart);
            output.Flush();
        }

        private static void Checksum(byte[] data, int offset, out uint a, out uint b)
        {
            a = 0;
            b = 0;
            for (int k = 0; k < BlockSize; k++)
            {
                a += data[offset + k];
                b += (uint)(BlockSize - k) * data[offset + k];
            }
        }

        private static uint Key(uint a, uint b)
        {
            return (b << 16) | (a & 0xffff);
        }

        private static bool Same(byte[] x, int xo, byte[] y, int yo, int count)
        {
            for (int k = 0; k < count; k++)
            {
                if (x[xo + k] != y[yo + k])
                {
                    return false;
                }
            }
            return true;
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>Writes commands, joining a copy that continues the previous one.</summary>
        private sealed class CommandQueue
        {
            private readonly BinaryDeltaWriter _writer;
            private readonly byte[] _newBytes;
            private long _copyStart = -1;
            private long _copyLength;

            public CommandQueue(BinaryDeltaWriter writer, byte[] newBytes)
            {
                _writer = writer;
                _newBytes = newBytes;
            }

            public void Copy(long start, long length)
            {
                if (_copyStart >= 0 && _copyStart + _copyLength == start)
                {
                    _copyLength += length;
                    return;
                }
                FlushCopy();
                _copyStart = start;
                _copyLength = length;
            }

            public void Data(int offset, int count)
            {
                if (count <= 0)
                {
                    return;
                }
                FlushCopy();
                _writer.WriteDataCommand(_newBytes, offset, count);
            }

            public void Flush()
            {
                FlushCopy();
                _writer.Flush();
            }

            private void FlushCopy()
            {
                if (_copyStart >= 0)
                {
                    _writer.WriteCopyCommand(_copyStart, _copyLength);
                    _copyStart = -1;
                }
            }
        }
    }
}
