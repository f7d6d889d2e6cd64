/// <summary>
/// Values 0, 1 and 2 run in sequence, while 255 stands apart.
/// </summary>
internal enum Alignment3
{
	Align0 = 0,
	Align1 = 1,
	Align2 = 2,
	Align255 = 255
}
