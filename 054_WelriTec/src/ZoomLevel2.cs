/// <summary>
/// Five consecutive values from 0 to 4, where Value0 is the default.
/// </summary>
internal enum ZoomLevel2
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
