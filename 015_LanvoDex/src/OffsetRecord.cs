/*
 * Records an unsigned offset, a PointConverter item and an integer length in one struct.
 */
using System.Diagnostics.CodeAnalysis;

struct OffsetRecord
{
	public uint Offset;
	public PointConverter Item;
	public int Length;
}
