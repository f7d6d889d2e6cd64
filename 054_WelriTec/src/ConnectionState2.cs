/// <summary>
/// Seven consecutive values from 0 to 6, so a zeroed field reads as Value0.
/// </summary>
internal enum ConnectionState2
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
