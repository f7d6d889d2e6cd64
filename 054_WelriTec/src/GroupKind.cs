/// <summary>
/// Four-member enumeration numbered 0 to 3 by declaration order.
/// </summary>
internal enum GroupKind
{
	Value0,
	Value1,
	Value2,
	Value3
}
