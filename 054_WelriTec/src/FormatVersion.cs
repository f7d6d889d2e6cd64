/// <summary>
/// Explicit values; Value4 and Value5 equal Value2 and Value3, so each pair compares equal.
/// </summary>
internal enum FormatVersion
{
	Value0 = 65537,
	Value1 = 131074,
	Value2 = 131075,
	Value3 = 131076,
	Value4 = 131075,
	Value5 = 131076,
	Value6 = 196611,
	Value7 = 196612,
	Value8 = 262148
}
