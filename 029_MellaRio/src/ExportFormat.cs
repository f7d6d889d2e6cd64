/// <summary>
/// The numeric values are fixed at 0 to 2. Stored or cast integers must keep them.
/// </summary>
internal enum ExportFormat : int
{
    Format0 = 0,
    Format1 = 1,
    Format2 = 2
}
