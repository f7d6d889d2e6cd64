/*
 * Pairs two integers with a hex string, and converts that string to an int only when the string is
 * short.
 */
using System.Globalization;

internal struct HexPair
{
    public int FirstPart;

    public int SecondPart;

    public string HexText;

    public HexPair(int firstPart, int secondPart, string hexText)
    {
        FirstPart = firstPart;
        SecondPart = secondPart;
        HexText = hexText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLongText()
    {
        return this.HexText.Length > 4;
    }

    public int ParseHexValue()
    {
        // At most four hex digits are parsed, so "00FF" gives 255 and any result lies in 0 to
        // 65535. Longer text gives 0.
        if (this.HexText.Length <= 4)
        {
            return int.Parse(this.HexText, NumberStyles.HexNumber);
        }
        return 0;
    }
}
