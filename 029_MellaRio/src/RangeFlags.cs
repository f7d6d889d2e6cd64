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
	TopRight = 8,
	// the callers' numbered names alias the placeholders of the same number
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 6,
	Value7 = 7,
	Value8 = 8,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	All = 9,
	Center = 10,
	Outer = 11
}
