/// <summary>
/// Name scopes numbered 0 to 3, with Maximum set to Int32.MaxValue.
/// </summary>
internal enum NameScope
{
  Workbook,
  Worksheet,
  Local,
  Unspecified,
  Maximum = 2147483647,
}
