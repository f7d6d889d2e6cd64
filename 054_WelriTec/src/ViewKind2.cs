/// <summary>
/// Three-member enumeration numbered 0 through 2.
/// </summary>
internal enum ViewKind2
{
	Value0,
	Value1,
	Value2
}
