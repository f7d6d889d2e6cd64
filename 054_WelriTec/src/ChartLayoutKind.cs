/// <summary>
/// Nine consecutive layout values, 0 through 8, returned by IChartLayoutSource.
/// </summary>
internal enum ChartLayoutKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8 
}
