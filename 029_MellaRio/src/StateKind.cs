/// <summary>
/// Six placeholder members numbered zero through five in declaration order.
/// </summary>
internal enum StateKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
