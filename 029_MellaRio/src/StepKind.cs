/// <summary>
/// Four placeholder members numbered zero through three in declaration order.
/// </summary>
internal enum StepKind
{
	Value0,
	Value1,
	Value2,
	Value3
}
