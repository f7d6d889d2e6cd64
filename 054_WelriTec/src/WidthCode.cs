/// <summary>
/// Seven explicit codes that rise up to Value3, then start lower again at Value4.
/// </summary>
internal enum WidthCode
{
	Value0 = 534,
	Value1 = 980,
	Value2 = 1346,
	Value3 = 1760,
	Value4 = 1130,
	Value5 = 1538,
	Value6 = 1960
}
