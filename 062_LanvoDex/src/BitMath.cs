// The flag test 024 Os2Table2 calls as BitMath.abrf(value, mask) (held by no folder): whether any of the mask's
// bits is set in the value (fsSelection USE_TYPO_METRICS, the code-page and Unicode-range bits of the OS/2 table).
internal static partial class BitMath
{
    internal static bool abrf(uint value, uint mask)
    {
        return (value & mask) != 0;
    }
}
