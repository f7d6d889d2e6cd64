/// <summary>
/// Four code sets with a short underlying type, valued 65 to 68; zero names none.
/// </summary>
internal enum CodeSet : short
{
	A = 65,
	B = 66,
	C = 67,
	D = 68
}
