/// <summary>
/// Values are not the alignment codes; LineLayout maps between the two.
/// </summary>
internal enum RangeFlags
{
	Left = 0,
	BottomLeft = 1,
	BottomRight = 2,
	None = 3,
	Bottom = 4,
	Top = 5,
	Right = 6,
	TopLeft = 7,
	TopRight = 8
}
