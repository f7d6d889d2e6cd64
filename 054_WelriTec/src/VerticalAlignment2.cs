/// <summary>
/// Five values numbered zero to four, and an unset field holds Value0.
/// </summary>
internal enum VerticalAlignment2
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4
}
