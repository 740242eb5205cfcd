// Stand-in for the FoW fog-of-war package: one saved chunk of fog data.
using System;

namespace FoW
{
    [Serializable]
    public class FogOfWarChunk
    {
        public Vector3i coordinate;
        public byte[] fogData;

        public FogOfWarChunk()
        {
        }
    }
}
