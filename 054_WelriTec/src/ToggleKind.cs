/// <summary>
/// Two-member enumeration whose members take the values 0 and 1.
/// </summary>
internal enum ToggleKind
{
	Value0,
	Value1
}
