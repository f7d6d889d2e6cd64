/// <summary>
/// Cell colors
/// </summary>
internal class CellColorInfo
{
    /// <summary>
    /// Cell background color.
    /// </summary>
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor backgroundColor;

    /// <summary>
    /// Cell foreground color.
    /// </summary>
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor foregroundColor;

    /// <summary>
    /// Cell background color index.
    /// </summary>
    internal int backgroundIndex = -1;

    /// <summary>
    /// Cell foreground color index.
    /// </summary>
    internal int foregroundIndex = -1;
}
