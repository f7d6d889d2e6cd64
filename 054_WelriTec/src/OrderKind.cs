/// <summary>
/// Five members numbered explicitly 0 through 4, matching declaration order.
/// </summary>
internal enum OrderKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4
}
