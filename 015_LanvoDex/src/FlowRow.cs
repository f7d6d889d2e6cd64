/*
 * Places items one after another along x within a single row. Each added item gets a new
 * TransformMatrix2 set from the running offset as x and 0 as y, and the row's size tracks the
 * total width and the tallest height.
 */
using System;
using System.Drawing;

internal class FlowRow
{
	internal FlowRow()
	{
		items = new ContentStream();
	}

	internal ContentStream Items
	{
		get
		{
			return items;
		}
	}

	internal SizeF Size
	{
		get
		{
			return size;
		}
	}

	/// <summary>
	/// For example, adding a 30×10 item and then a 20×15 item passes offsets 0 and 30, and Size
	/// becomes 50×15.
	/// </summary>
	internal void AddItem(ContentStream item, SizeF itemSize)
	{
		item.ᜀ = new TransformMatrix2();
		item.ᜀ.ᜀ(offset, 0f);
		items.ᜁ(item);
		offset += itemSize.Width;
		size = new SizeF(offset, Math.Max(size.Height, itemSize.Height));
	}

	private readonly ContentStream items;

	private float offset;

	private SizeF size = SizeF.Empty;
}
