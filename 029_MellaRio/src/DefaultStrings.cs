/// <summary>
/// Holds one shared string, computed once by the static constructor from a CellsColor.b call.
/// </summary>
internal class DefaultStrings
{
    public static string SharedText;

    static DefaultStrings()
    {
        DefaultStrings.SharedText = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
    }
}
