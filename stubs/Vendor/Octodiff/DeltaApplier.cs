// Stand-in for Octodiff (binary delta library): rebuilds a file from its basis and a delta.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Octodiff.Core
{
    public class DeltaApplier
    {
        public bool SkipHashCheck { get; set; }

        public void Apply(Stream basisFileStream, IDeltaReader delta, Stream outputStream)
        {
            byte[] buffer = new byte[81920];
            delta.Apply(
                data => outputStream.Write(data, 0, data.Length),
                (start, length) =>
                {
                    basisFileStream.Seek(start, SeekOrigin.Begin);
                    // This stub throws when a copy runs past the end of the basis file, whereas
                    // Octodiff's applier stops copying quietly once the basis runs out.
                    while (length > 0)
                    {
                        int read = basisFileStream.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                        if (read <= 0)
                        {
                            throw new InvalidDataException("The delta copies past the end of the basis file.");
                        }
                        outputStream.Write(buffer, 0, read);
                        length -= read;
                    }
                });
            outputStream.Flush();
            if (!SkipHashCheck)
            {
                outputStream.Seek(0, SeekOrigin.Begin);
                using (HashAlgorithm hash = HashAlgorithm.Create(delta.HashAlgorithmName))
                {
                    byte[] actual = hash.ComputeHash(outputStream);
                    if (Convert.ToBase64String(actual) != Convert.ToBase64String(delta.ExpectedHash))
                    {
                        throw new InvalidDataException("The rebuilt file's hash does not match the delta.");
                    }
                }
            }
        }
    }
}
