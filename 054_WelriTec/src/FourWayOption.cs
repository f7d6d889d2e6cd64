/// <summary>
/// Four option values, 0 to 3; the trailing comma adds no member.
/// </summary>
internal enum FourWayOption : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3, 
}
