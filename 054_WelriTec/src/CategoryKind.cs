/// <summary>
/// Seven-member enumeration, numbered 0 through 6 in declaration order.
/// </summary>
internal enum CategoryKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
