// The cell sides a binary table sprm applies to (the bordersToApply / cell-spacing side bits of the .doc format).
// The table sprm readers and writers name it CellFlag (TableBinaryWriter, TableRowSprmWriter), CellAlign
// (TableRowWriter.3, TableReader.2) and, in CellAttributeCollector, CellEntry2 and TableSprmSerializer, BorderSide
// (a file alias there: elsewhere BorderSide is a shape's border side, ShapeAttributes, DocumentRenderer).
global using CellAlign = CellFlag;

/// <summary>
/// Sides of a table cell as the binary table sprms give them: top 1, left 2, bottom 4, right 8 (Box is all four;
/// the readers keep only left and right with 10), and the two diagonals.
/// </summary>
[System.Flags]
internal enum CellFlag
{
	None = 0,
	Top = 0x01,
	Left = 0x02,
	Bottom = 0x04,
	Right = 0x08,
	Box = Top | Left | Bottom | Right,
	DiagonalDown = 0x10,
	DiagonalUp = 0x20
}
