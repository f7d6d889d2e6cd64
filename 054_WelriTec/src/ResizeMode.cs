/// <summary>
/// Three resize values, 0 to 2, read and set through IImageGenerator.
/// </summary>
internal enum ResizeMode : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2 
}
