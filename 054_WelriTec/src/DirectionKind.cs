/// <summary>
/// Two direction values, 0 and 1, taken by one IImageGenerator.Generate overload.
/// </summary>
internal enum DirectionKind : int
{
	Value0 = 0,
	Value1 = 1 
}
