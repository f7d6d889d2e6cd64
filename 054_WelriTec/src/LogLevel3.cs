/// <summary>
/// Three values from 0 to 2, so comparing members follows their declaration order.
/// </summary>
internal enum LogLevel3
{
	Value0, Value1, Value2
}
