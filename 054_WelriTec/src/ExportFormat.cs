/// <summary>
/// Three values in a row from 100, so a zero default names no member.
/// </summary>
internal enum ExportFormat
{
	Value0 = 100,
	Value1 = 101,
	Value2 = 102
}
