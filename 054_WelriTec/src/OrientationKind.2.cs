/// <summary>
/// Orientation values 0 to 2, with None at -1; default(OrientationKind) is Value0, not None.
/// </summary>
internal enum OrientationKind : int
{
	None = -1,
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
