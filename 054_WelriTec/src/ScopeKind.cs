/// <summary>
/// Three-member enumeration numbered 0 to 2 in declaration order.
/// </summary>
internal enum ScopeKind
{
	Value0,
	Value1,
	Value2
}
