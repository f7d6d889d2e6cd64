/// <summary>
/// Three values numbered 0 to 2 in declaration order, with Value0 first.
/// </summary>
internal enum HoverState
{
	Value0,
	Value1,
	Value2
}
