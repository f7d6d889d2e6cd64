/// <summary>
/// Value1 is 1. A default field is Value0.
/// </summary>
internal enum ToggleKind
{
	Value0 = 0,
	Value1
}
