/// <summary>
/// Five consecutive values from 0 to 4, with Value0 as the default.
/// </summary>
internal enum ListKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
