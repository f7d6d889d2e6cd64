/// <summary>
/// Values run 0 to 3, and the explicit 2 matches the implicit numbering.
/// </summary>
internal enum MessageKind
{
	Value0,
	Value1,
	Value2 = 2,
	Value3
}
