/// <summary>
/// Values are 0, then 8 to 12, then 14 to 16, with 1 to 7 and 13 left unused.
/// </summary>
internal enum ColorModeKind
{
	Value0,
	Value1 = 8,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6 = 14,
	Value7,
	Value8
}
