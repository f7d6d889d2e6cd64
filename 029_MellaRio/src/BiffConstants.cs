/// <summary>
/// Named integer constants: a four-bit mask and limit of 15, small signed values, bit 14 and 1024.
/// </summary>
internal static class BiffConstants
{
    public const int NibbleMask = 15;
    public const int NibbleLimit = 15;
    public const int Zero = 0;
    public const int One = 1;
    public const int Two = 2;

    public const int NegativeTwo = -2;
    public const int NegativeThree = -3;
    public const int NegativeFive = -5;
    public const int Bit14 = 0x4000;
    public const int Kilobyte = 0x400;
}
