/// <summary>
/// Only the values 1 and 2 exist, so the zero default has no member.
/// </summary>
internal enum ToggleState3
{
	Value0 = 1,
	Value1 = 2
}
