/// <summary>
/// Holds named integer constants, including masks for single hexadecimal digits.
/// </summary>
internal class NumericConstants
{
    /// <summary>
    /// The masks are 0xF, 0xF00, 0xF000 and 0xF0000, each covering one four-bit group.
    /// </summary>
    public const int Nibble0Mask = 15;

    public const int Nibble2Mask = 3840;

    public const int Nibble3Mask = 61440;

    public const int Nibble4Mask = 983040;

    public const int Zero = 0;

    public const int One = 1;

    public const int Value64 = 64;
    public const int Value32 = 32;
    public const int Value4 = 4;
    public const int Value88 = 88;
    public const int Value90 = 90;
    public const int Value4Alt = 4;
    public const uint MaxUInt = uint.MaxValue;
}
