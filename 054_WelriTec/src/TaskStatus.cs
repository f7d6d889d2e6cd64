/// <summary>
/// Six consecutive values from Value0 = 0 to Value5 = 5.
/// </summary>
internal enum TaskStatus
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
