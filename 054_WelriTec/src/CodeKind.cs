/// <summary>
/// Codes 1, 2, 3, 8 and 14; zero has no name here.
/// </summary>
internal enum CodeKind
{
	Code1 = 1,
	Code2 = 2,
	Code3 = 3,
	Code8 = 8,
	Code14 = 14
}
