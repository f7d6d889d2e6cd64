/// <summary>
/// Two placeholder members: Value0 is zero and Value1 is one.
/// </summary>
internal enum ChoiceKind
{
	Value0,
	Value1
}
