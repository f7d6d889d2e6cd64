/// <summary>
/// Code19 stands alone; Code121 to Code127 follow 120 by implicit increments.
/// </summary>
internal enum MarkerCode
{
	Code19 = 19,
	Code120 = 120,
	Code121,
	Code122,
	Code123,
	Code124,
	Code125,
	Code126,
	Code127
}
