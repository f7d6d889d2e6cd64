/// <summary>
/// Values are not ordered by member name, so comparisons by size do not follow declaration order.
/// </summary>
internal enum ListLevelKind
{
	Value0 = 0x216,
	Value1 = 0x3D4,
	Value2 = 0x542,
	Value3 = 0x6E0,
	Value4 = 0x46A,
	Value5 = 0x602,
	Value6 = 0x7A8
}
