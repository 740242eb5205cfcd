// Stand-in for Octodiff (binary delta library): reads the binary delta format (see DeltaFormat).
using System;
using System.IO;

namespace Octodiff.Core
{
    public class BinaryDeltaReader : IDeltaReader
    {
        private readonly BinaryReader _reader;
        private readonly IProgressReporter _progress;
        private byte[] _expectedHash;
        private string _hashAlgorithm;

        public BinaryDeltaReader(Stream delta, IProgressReporter progressReporter)
        {
            _reader = new BinaryReader(delta);
            _progress = progressReporter;
        }

        public byte[] ExpectedHash
        {
            get { ReadMetadata(); return _expectedHash; }
        }

        public string HashAlgorithmName
        {
            get { ReadMetadata(); return _hashAlgorithm; }
        }

        public void Apply(Action<byte[]> writeData, Action<long, long> copy)
        {
            ReadMetadata();
            Stream stream = _reader.BaseStream;
            while (stream.Position < stream.Length)
            {
                byte command = _reader.ReadByte();
                if (_progress != null)
                {
                    _progress.ReportProgress("Applying delta", stream.Position, stream.Length);
                }
                if (command == DeltaFormat.CopyCommand)
                {
                    long start = _reader.ReadInt64();
                    long length = _reader.ReadInt64();
                    copy(start, length);
                }
                else if (command == DeltaFormat.DataCommand)
                {
                    long length = _reader.ReadInt64();
                    while (length > 0)
                    {
                        byte[] chunk = _reader.ReadBytes((int)Math.Min(length, 1 << 20));
                        if (chunk.Length == 0)
                        {
                            throw new InvalidDataException("The delta ends inside a data command.");
                        }
                        writeData(chunk);
                        length -= chunk.Length;
                    }
                }
                else
                {
                    throw new InvalidDataException("Unknown delta command 0x" + command.ToString("x2") + ".");
                }
            }
        }

        private void ReadMetadata()
        {
            if (_hashAlgorithm != null)
            {
                return;
            }
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);
            if (!Matches(_reader.ReadBytes(DeltaFormat.Header.Length), DeltaFormat.Header))
            {
                // A bad header throws InvalidDataException in this stub, where Octodiff throws its
                // own CorruptFileFormatException for a corrupt delta.
                throw new InvalidDataException("Not an Octodiff delta: the header is missing.");
            }
            byte version = _reader.ReadByte();
            if (version != DeltaFormat.Version)
            {
                throw new InvalidDataException("Unsupported delta version " + version + ".");
            }
            _hashAlgorithm = _reader.ReadString();
            _expectedHash = _reader.ReadBytes(_reader.ReadInt32());
            if (!Matches(_reader.ReadBytes(DeltaFormat.EndOfMetadata.Length), DeltaFormat.EndOfMetadata))
            {
                throw new InvalidDataException("Corrupt delta: the end of the metadata is missing.");
            }
        }

        private static bool Matches(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
