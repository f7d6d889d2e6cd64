/// <summary>
/// Holds shared integer and float constants, most of which hold the value their name says.
/// NumberTwelveThousand holds 12700 and NumberSixteenThousand holds 16891. SixtyThousand is 60000,
/// and SixtyFiveThousand is 2 &lt;&lt; 15 = 65536. NumberEight, NumberEightB, NumberEightC and
/// NumberEightD all equal 8.
/// </summary>
internal class NumericConstants
{
    public const int NumberTen = 10;

    public const int NumberFifteen = 15;

    public const int NumberTwenty = 20;

    public const int NumberEight = 8;

    public const float TwentyFloat = 20f;

    public const float TwoFloat = 2f;

    public const int NumberTwelveThousand = 12700;

    public const int NumberSixteenThousand = 16891;

    /// <summary>
    /// Percent base in file.
    /// </summary>
    internal const int Hundred = 100;

    internal const int Thousand = 1000;

    internal const int SixtyThousand = 60 * 1000;

    internal const int SixtyFiveThousand = 2 << 15;

    internal const int HundredThousand = 100000;

    internal const int NumberFour = 4;

    internal const int NumberTwo = 2;

    internal const int NumberEightB = 8;

    internal const int NumberSixteen = 16;

    internal const int NumberEightC = 8;

    internal const int NumberEightD = 8;
}
