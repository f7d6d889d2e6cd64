/*
 * Pack = 2 places the doubles at offsets 16 and 24 and the final ushort at 32, giving 34 bytes
 * instead of the 40 that 8-byte alignment would produce.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct PageSetupRecord
{
	public ushort FormatFlags;

	public ushort RowCount;

	public ushort ColumnCount;

	public ushort FirstRow;

	public ushort FirstColumn;

	public ushort LastRow;

	public ushort LastColumn;

	public ushort Reserved;

	public double ScaleX;

	public double ScaleY;

	public ushort Flags;
}
