/// <summary>
/// Two values, 0 and 1, with Value0 as the default.
/// </summary>
internal enum PenKind
{
	Value0,
	Value1
}
