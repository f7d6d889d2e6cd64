/// <summary>
/// Three state values, 0 to 2, with Value0 as the zero value.
/// </summary>
internal enum StateKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
