/*
 * Ordered collection of ShapeRegion objects backed by an ArrayList, which is itself drawable: Draw
 * paints each region in index order with the same graphics and offset.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class SegmentList : DrawableElement
{
	private readonly ArrayList items;

	internal SegmentList()
	{
		items = new ArrayList();
	}

	internal SegmentList(int capacity)
	{
		items = new ArrayList(capacity);
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < Count(); i++)
		{
			GetItem(i).Draw(graphics, offset);
		}
	}

	[SpecialName]
	internal ShapeRegion GetItem(int index)
	{
		// Add accepts only ShapeRegion, so this cast holds for every stored item.
		return (ShapeRegion)items[index];
	}

	[SpecialName]
	internal void SetItem(int index, ShapeRegion region)
	{
		// Only existing slots can be replaced; an index at or past Count throws ArgumentException.
		if (index >= Count())
		{
			throw new ArgumentException(PdfNamedAction.b("", 3));
		}
		items[index] = region;
	}

	internal void Add(ShapeRegion region)
	{
		items.Add(region);
	}

	internal void AddRange(SegmentList other)
	{
		// Appends the other list's regions in order.
		foreach (ShapeRegion region in other.items)
		{
			Add(region);
		}
	}

	internal void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	[SpecialName]
	internal int Count()
	{
		return items.Count;
	}
}
