/// <summary>
/// Seven consecutive values, running from Value0 = 0 to Value6 = 6.
/// </summary>
internal enum CursorMode2
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
