/// <summary>
/// Four values in a row from zero, and an unset field reads as Value0.
/// </summary>
internal enum BreakKind2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3
}
