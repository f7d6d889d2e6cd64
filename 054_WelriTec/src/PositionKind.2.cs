/// <summary>
/// Four position values, 0 to 3, shared by IImageGenerator and IRenderSettings.
/// </summary>
internal enum PositionKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3, 
}
