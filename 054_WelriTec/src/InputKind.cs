/// <summary>
/// Values run 0 to 4, and Value5 is 3, so it equals Value3.
/// </summary>
internal enum InputKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5 = 3
}
