/// <summary>
/// Holds a cell range as four integer bounds and sorts ranges by their starting cell only, first by
/// row, then by column.
/// </summary>
internal struct CellRange5 : System.IComparable { public int StartRow;public int StartCol;public int EndRow;public int EndCol;
/// <summary>
/// The end fields are ignored, so two ranges with the same start cell compare as 0, and any
/// argument that is not a CellRange5 makes the cast throw.
/// </summary>
public int CompareTo(object A_0) { CellRange5 other = (CellRange5)A_0;
if (StartRow > other.StartRow) return 1; if (StartRow < other.StartRow) return -1;
if (StartCol > other.StartCol) return 1; if (StartCol < other.StartCol) return -1;
return 0; }
public CellRange5(RangeBounds A_0) { StartRow = A_0.FirstX; StartCol = A_0.FirstY; EndRow = A_0.LastX; EndCol = A_0.LastY; }
/// <summary>
/// A single-cell form that leaves both end fields at zero.
/// </summary>
public CellRange5(int A_0, int A_1) { StartRow = A_0; StartCol = A_1; EndRow = EndCol = 0; }
public CellRange5(int A_0, int A_1, int A_2, int A_3) { StartRow = A_0; StartCol = A_1; EndRow = A_2; EndCol = A_3; }
public override string ToString() { System.Text.StringBuilder builder = new System.Text.StringBuilder();
builder.Append(StartRow); builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)); builder.Append(StartCol);
builder.Append(' ');
builder.Append(EndRow); builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)); builder.Append(EndCol);
return builder.ToString(); } }
