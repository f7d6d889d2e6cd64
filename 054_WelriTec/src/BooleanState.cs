/// <summary>
/// Two-member enumeration whose members take the implicit values 0 and 1.
/// </summary>
internal enum BooleanState
{
	Value0,
	Value1
}
