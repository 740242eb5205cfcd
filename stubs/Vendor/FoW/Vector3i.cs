// Stand-in for the FoW fog-of-war package: an integer 3-D coordinate.
using System;

namespace FoW
{
    [Serializable]
    public struct Vector3i
    {
        public int x;
        public int y;
        public int z;

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
