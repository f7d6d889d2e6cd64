/// <summary>
/// Five consecutive stage values, 0 through 4, with no aliases.
/// </summary>
internal enum StageKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4 
}
