/// <summary>
/// Holds a background and a secondary cell color, each paired with an index that starts at -1.
/// </summary>
internal class CellStyleInfo2
{
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor BackColor = null;
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor SecondaryColor;
    internal int BackColorIndex = -1;
    internal int SecondaryColorIndex = -1;
}
