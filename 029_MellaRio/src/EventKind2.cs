/// <summary>
/// Five placeholder members numbered zero to four in declaration order.
/// </summary>
internal enum EventKind2
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
