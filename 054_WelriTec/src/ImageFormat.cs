/// <summary>
/// Values are 0, 1 and 2, and then Value3 sits apart at 255.
/// </summary>
internal enum ImageFormat
{
	Value0 = 0,
	Value1,
	Value2 = 2,
	Value3 = 255
}
