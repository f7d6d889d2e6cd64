/// <summary>
/// Two-member enumeration with the implicit values 0 and 1.
/// </summary>
internal enum SwitchState2
{
	Value0,
	Value1
}
