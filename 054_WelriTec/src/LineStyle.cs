/// <summary>
/// Values zero to three come in a row, then Value4 jumps to 0x13.
/// </summary>
internal enum LineStyle
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 0x13
}
