/// <summary>
/// Two values separating inner from outer: zero and one.
/// </summary>
internal enum Region
{
	Inner,
	Outer
}
