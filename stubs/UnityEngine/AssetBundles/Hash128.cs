// Stand-in for UnityEngine's Hash128: a 128-bit bundle hash as the manifest gives it.
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128
    {
        private readonly ulong m_High;
        private readonly ulong m_Low;

        private Hash128(ulong high, ulong low)
        {
            m_High = high;
            m_Low = low;
        }

        // 32 hex digits; anything else gives the zero hash.
        internal static Hash128 Parse(string hex)
        {
            ulong high;
            ulong low;
            if (hex == null || hex.Length != 32
                || !ulong.TryParse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out high)
                || !ulong.TryParse(hex.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out low))
            {
                return default(Hash128);
            }
            return new Hash128(high, low);
        }
    }
}
