// Written from its callers: the NumberFormatter members and the InvariantConverter one (DocumentFormatHelper)
// this class lacked, mapped by their places in FormatHelper.cs/FormatHelper.2.cs (out, renderings of this class); ToName from
// EmbeddedObjectExporter.AddPart (the part index as text).
internal partial class ValueConverter2
{
    public static string FormatIntegerSix(int value) { return FormatIntegerWidthEight(value); }
    public static string FormatIntegerSixDigits(int value) { return FormatIntegerWidthFiveAlt(value); }
    public static string FormatDoubleNoDecimals(double value) { return FormatDoubleWidthEighteen(value); }
    public static string ToName(int value) { return FormatIntegerInvariant(value); }
}
