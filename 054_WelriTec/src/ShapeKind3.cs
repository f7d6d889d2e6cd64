/// <summary>
/// Two shape values; Last aliases Value1, the highest named value.
/// </summary>
internal enum ShapeKind3 : int
{
	Value0 = 0,
	Value1 = 1,
	Last = 1 
}
