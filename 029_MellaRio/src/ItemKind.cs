/// <summary>
/// Values run from 0 to 9 in declaration order, so keep new members at the end.
/// </summary>
internal enum ItemKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	// the cell alignment names, on the codes CodeConverter.ResolveSpecial gives the file's alignment codes
	// (horizontal 0 general, 1 left, 2 center, 3 right, 4 fill, 5 justify, 6 center across, 7 distributed;
	// vertical 0 top, 1 center, 2 bottom, 3 justify, 4 distributed)
	Bottom = Value0,
	Center = Value1,
	Centered = Center,
	CenterAcrossSelection = Value2,
	CenterAcross = CenterAcrossSelection,
	CenterSelection = CenterAcrossSelection,
	Distributed = Value3,
	Fill = Value4,
	General = Value5,
	Justify = Value6,
	Left = Value7,
	Right = Value8,
	Top = Value9
}
