/// <summary>
/// Two values, 0 and 1, where Value0 is the default.
/// </summary>
internal enum SurfaceKind
{
	Value0,
	Value1
}
