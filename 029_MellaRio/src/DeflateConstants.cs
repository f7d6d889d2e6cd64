/// <summary>
/// Deflate Huffman-coding limits and symbols: maximum code length 15, alphabet sizes, end-of-block
/// 256, and code-length repeat codes 16 to 18.
/// </summary>
internal static class DeflateConstants
{
    internal static readonly int MaxBits = 15;

    internal static readonly int CodeLengthCodeCount = 19;

    internal static readonly int DistanceCodeCount = 30;

    internal static readonly int EndOfBlock = 0x100;

    internal static readonly int LengthCodeCount = 29;

    /// <summary>
    /// 256 literals, one end-of-block and 29 lengths give 286 symbols.
    /// </summary>
    internal static readonly int LitLenCodeCount = EndOfBlock + 1 + LengthCodeCount;

    internal static readonly int MaxCodeLengthBits = 7;

    internal static readonly int RepeatPrevious = 16;

    internal static readonly int RepeatZeros3 = 17;

    internal static readonly int RepeatZeros11 = 18;
}
