/// <summary>
/// Five placement values, 0 to 4, read and set through IImageGenerator.
/// </summary>
internal enum PlacementKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4 
}
