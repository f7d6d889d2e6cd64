/// <summary>
/// Values run 0 to 4, and the explicit 2 and 3 match the implicit numbering.
/// </summary>
internal enum BreakKind
{
	Value0,
	Value1,
	Value2 = 2,
	Value3 = 3,
	Value4
}
