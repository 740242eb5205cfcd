// Stand-in for Octodiff (binary delta library): a source of delta commands.
using System;

namespace Octodiff.Core
{
    public interface IDeltaReader
    {
        /// <summary>Hash of the file the delta produces.</summary>
        byte[] ExpectedHash { get; }

        string HashAlgorithmName { get; }

        /// <summary>Replays the commands in order: writeData(bytes) for Data, copy(start, length) for Copy.</summary>
        void Apply(Action<byte[]> writeData, Action<long, long> copy);
    }
}
