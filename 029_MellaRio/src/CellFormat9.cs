/// <summary>
/// Three members, 0 to 2. default(CellFormat9) is Format0.
/// </summary>
internal enum CellFormat9
{
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
}
