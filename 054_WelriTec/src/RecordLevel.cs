/// <summary>
/// Five levels numbered 1 to 5, so the default zero names no level.
/// </summary>
internal enum RecordLevel
{
	Value0 = 1,
	Value1 = 2,
	Value2 = 3,
	Value3 = 4,
	Value4 = 5
}
