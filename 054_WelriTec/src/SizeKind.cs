/// <summary>
/// Seven-member enumeration, numbered 0 through 6 by declaration order.
/// </summary>
internal enum SizeKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
