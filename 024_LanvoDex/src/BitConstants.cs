/// <summary>
/// Groups integer constants: nibble masks, font style flags, other numeric values and an all-ones
/// font id.
/// </summary>
internal class BitConstants
{
    /// <summary>
    /// The masks cover bits 0-3, 8-11, 12-15 and 16-19; bits 4-7 have no mask here.
    /// </summary>
    public const int Nibble0Mask = 0x000F;
    public const int Nibble1Mask = 0x0F00;
    public const int Nibble2Mask = 0xF000;
    public const int Nibble3Mask = 0xF0000;
    public const int NormalStyle = 0;
    /// <summary>
    /// The style flags use distinct bits, so they combine with OR: bold plus underlined is 0x40 | 1
    /// = 0x41.
    /// </summary>
    public const int UnderlinedStyle = 1;
    public const int BoldStyle = 0x40;
    public const int ItalicStyle = 0x20;
    public const int StrikeOutStyle = 4;
    public const int Value88 = 88;
    public const int Value90 = 90;
    public const int Value4 = 4;
    public const uint NoFontId = 0xFFFFFFFF;
}
