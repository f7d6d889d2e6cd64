/// <summary>
/// Two values, zero and one, with the zero default as Value0.
/// </summary>
internal enum PositionKind
{
	Value0 = 0,
	Value1 = 1
}
