/// <summary>
/// Default is 0 and Custom is 1, so default(CellStyle2) is Default.
/// </summary>
internal enum CellStyle2
{
    Default,
    Custom
}
