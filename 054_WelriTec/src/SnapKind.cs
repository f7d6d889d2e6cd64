/// <summary>
/// Values are 0, 1 and 2, then 4, 8 and 12, where Value5 = Value3 + Value4 = 12.
/// </summary>
internal enum SnapKind
{
	Value0,
	Value1,
	Value2,
	Value3 = 4,
	Value4 = 8,
	Value5 = 12
}
