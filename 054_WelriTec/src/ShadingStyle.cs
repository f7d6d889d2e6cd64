/// <summary>
/// Five values in a row from zero to four, with the zero default as Value0.
/// </summary>
internal enum ShadingStyle
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4
}
