/*
 * Pairs a PointConverter item with an integer count in a plain struct.
 */
using System.Diagnostics.CodeAnalysis;

struct ItemCount
{
	public PointConverter Item;
	public int Count;
}
