/// <summary>
/// Mutable record of layout numbers: mode, size and position fields, four three-slot uint arrays
/// and a cell array that starts as null.
/// </summary>
internal class CellLayout2
{
	public uint Mode;

	public uint Width;

	public uint Height;

	public uint Left;

	public uint Top;

	public uint Extent;

	public uint[] Values = new uint[3];

	public uint[] Weights = new uint[3];

	public uint[] Offsets = new uint[3];

	public uint[] Sizes = new uint[3];

	public TableCell[] Cells;

	public CellLayout2()
	{
		this.Mode = 0u;
		this.Width = 0u;
		this.Height = this.Left = this.Top = this.Extent = 0u;
		this.Cells = null;
	}
}
