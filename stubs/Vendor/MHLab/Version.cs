// Stand-in for MHLab.PATCH (patcher library): a dotted version number such as "1.4.12".
using System;
using System.Collections.Generic;

namespace MHLab.PATCH
{
    public class Version : IComparable<Version>
    {
        private readonly string _text;
        private readonly List<string> _parts = new List<string>();

        public Version(string text)
        {
            _text = (text ?? "").Trim();
            if (_text.Length > 0)
            {
                foreach (string part in _text.Split('.'))
                {
                    _parts.Add(part.Trim());
                }
            }
            // Trailing zero parts do not change the value: 1.2 == 1.2.0.
            while (_parts.Count > 0 && IsZero(_parts[_parts.Count - 1]))
            {
                _parts.RemoveAt(_parts.Count - 1);
            }
        }

        public int CompareTo(Version other)
        {
            if (other == null)
            {
                return 1;
            }
            int count = Math.Max(_parts.Count, other._parts.Count);
            for (int i = 0; i < count; i++)
            {
                int c = ComparePart(i < _parts.Count ? _parts[i] : "0", i < other._parts.Count ? other._parts[i] : "0");
                if (c != 0)
                {
                    return c;
                }
            }
            // An empty text ("no version") equals only another empty text.
            return (_text.Length == 0).CompareTo(other._text.Length == 0) * -1;
        }

        public override bool Equals(object obj)
        {
            Version other = obj as Version;
            return other != null && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            int hash = _text.Length == 0 ? 1 : 0;
            foreach (string part in _parts)
            {
                long n;
                hash = hash * 31 + (long.TryParse(part, out n) ? n.GetHashCode() : StringComparer.Ordinal.GetHashCode(part));
            }
            return hash;
        }

        public override string ToString()
        {
            return _text;
        }

        private static bool IsZero(string part)
        {
            long n;
            return long.TryParse(part, out n) && n == 0;
        }

        private static int ComparePart(string a, string b)
        {
            long x, y;
            if (long.TryParse(a, out x) && long.TryParse(b, out y))
            {
                return x.CompareTo(y);
            }
            return string.CompareOrdinal(a, b);
        }
    }
}
