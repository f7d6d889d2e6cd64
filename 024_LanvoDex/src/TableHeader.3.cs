/// <summary>
/// Data holder for a table's offsets, length, stride, row and column counts and its tile, cell and
/// block arrays; each uint starts at zero and the arrays start null.
/// </summary>
internal class TableHeader {
	public uint StartOffset;

	public uint EndOffset;

	public uint Length;

	public uint Stride;

	public uint Rows;

	public uint Columns;

	public uint Reserved;

	public TableEntry[] Tiles;

	public TableEntry[] Cells;

	public SegmentData[] Blocks;

	public TableHeader()
	{
		this.StartOffset = (this.EndOffset = (this.Length = (this.Stride = 0u)));
		this.Rows = (this.Columns = 0u);
		this.Reserved = 0u;
	}
}
