/// <summary>
/// Two-member enumeration holding the implicit values 0 and 1.
/// </summary>
internal enum FillKind2
{
	Value0,
	Value1
}
