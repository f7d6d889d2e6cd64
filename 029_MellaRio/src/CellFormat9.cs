/// <summary>
/// Three members, 0 to 2. default(CellFormat9) is Format0.
/// </summary>
internal enum CellFormat9
{
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    // The sheet exporter's name for the value it gives the row and column styles it makes for page breaks (the
    // break-before value the style writer puts out for them; taken as the last of the three).
    Custom = Format2,
}
