/*
 * Holds two shared label strings and a default tick count in static fields, set once by the static
 * constructor before the type is first used.
 */
using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

public struct DefaultLabels
{
    public static string PrimaryLabel;
    public static string SecondaryLabel;
    public static long DefaultTimeoutTicks;
    static DefaultLabels()
    {
        int key = 12;
        PrimaryLabel = ExcelStyle.CellsColor.b("", key);
        SecondaryLabel = ExcelStyle.CellsColor.b("", key);
        DefaultTimeoutTicks = 10L;
    }
}
