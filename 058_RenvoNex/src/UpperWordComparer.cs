/// <summary>
/// Orders long keys by bits 16 to 31 only; keys that differ just in their low 16 bits or above bit
/// 31 compare as equal.
/// </summary>
internal class UpperWordComparer : System.Collections.Generic.IComparer<long> {
    public static System.Collections.Generic.IComparer<long> GetInstance() {
        return new UpperWordComparer();
    }

    public int Compare(long x, long y) {
        if ((x & 4294901760L) >> 16 > (y & 4294901760L) >> 16) {
            return 1;
        }
        if ((x & 4294901760L) >> 16 < (y & 4294901760L) >> 16) {
            return -1;
        }
        return 0;
    }
}
