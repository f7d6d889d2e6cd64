// Written from its callers for WT166 (session 26): the NumberFormatter members (FormatHelper.cs, out, is a rendering of this class)
// this class lacked, by their places in FormatHelper.cs/FormatHelper.2.cs; ToName from EmbeddedObjectExporter.AddPart (part index as text).
internal partial class ValueConverter2
{
    public static string FormatIntegerSix(int value) { return FormatIntegerWidthEight(value); }
    public static string FormatDoubleNoDecimals(double value) { return FormatDoubleWidthEighteen(value); }
    public static string ToName(int value) { return FormatIntegerInvariant(value); }
}
