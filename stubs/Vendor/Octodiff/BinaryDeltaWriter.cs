// Stand-in for Octodiff (binary delta library): writes the binary delta format (see DeltaFormat).
using System.IO;

namespace Octodiff.Core
{
    public class BinaryDeltaWriter
    {
        private readonly BinaryWriter _writer;

        public BinaryDeltaWriter(Stream stream)
        {
            _writer = new BinaryWriter(stream);
        }

        public void WriteMetadata(string hashAlgorithm, byte[] expectedNewFileHash)
        {
            _writer.Write(DeltaFormat.Header);
            _writer.Write(DeltaFormat.Version);
            _writer.Write(hashAlgorithm);
            _writer.Write(expectedNewFileHash.Length);
            _writer.Write(expectedNewFileHash);
            _writer.Write(DeltaFormat.EndOfMetadata);
        }

        public void WriteCopyCommand(long start, long length)
        {
            _writer.Write(DeltaFormat.CopyCommand);
            _writer.Write(start);
            _writer.Write(length);
        }

        /// <summary>
        /// This stub takes the data as a byte array, whereas Octodiff's writer copies it from a
        /// source stream by offset and length.
        /// </summary>
        public void WriteDataCommand(byte[] source, int offset, int count)
        {
            _writer.Write(DeltaFormat.DataCommand);
            _writer.Write((long)count);
            _writer.Write(source, offset, count);
        }

        public void Flush()
        {
            _writer.Flush();
        }
    }
}
