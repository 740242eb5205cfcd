// Stand-in for MHLab.PATCH (patcher library): size formatting for the progress text.
using System.Globalization;

namespace MHLab.PATCH.Utilities
{
    public static class Utility
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

        /// <summary>Formats a byte count in powers of 1024, e.g. FormatSizeBinary(12940000, 2) = "12.34 MB".</summary>
        public static string FormatSizeBinary(long size, int decimals)
        {
            double value = size;
            int unit = 0;
            while (System.Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            string number = unit == 0 ? size.ToString(CultureInfo.InvariantCulture) : value.ToString("F" + decimals, CultureInfo.InvariantCulture);
            return number + " " + Units[unit];
        }
    }
}
