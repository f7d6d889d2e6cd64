/// <summary>
/// Two values, zero and one, and an unset field reads as Value0.
/// </summary>
internal enum CaseKind
{
	Value0 = 0,
	Value1 = 1
}
