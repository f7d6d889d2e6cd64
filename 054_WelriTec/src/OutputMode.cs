/// <summary>
/// Two output modes, 0 and 1, read and set through IImageGenerator.
/// </summary>
internal enum OutputMode : int
{
	Value0 = 0,
	Value1 = 1 
}
