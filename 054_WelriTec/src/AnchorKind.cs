/// <summary>
/// Four names over three values: Value3 is zero, so it equals Value0.
/// </summary>
internal enum AnchorKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 0
}
