/*
 * Collects positioned elements, summing their OffsetY into totalWidth and keeping the largest
 * OffsetX, starting from zero, in minimumX; RenderItems then lays them out left to right.
 */
using System.Collections;
using System.Drawing;


internal class ItemLayoutGroup
{
	private ArrayList items;
	public float minimumX;
	public float totalWidth;

	public ItemLayoutGroup()
	{
		items = new ArrayList();
	}

	public void AddItem(PositionedElement item)
	{
		items.Add(item);
		totalWidth += item.OffsetY;

		if (minimumX < item.OffsetX)
		{
			minimumX = item.OffsetX;
		}
	}

	public void RenderItems(ref ShapeGroup context, PointF origin)
	{
		float x = origin.X;
		float y = 0f;

		foreach (PositionedElement item in items)
		{
			// Every item shares this same y.
			y = origin.Y + minimumX;
			item.Translate(ref context, new PointF(x, y));
			x += item.OffsetY;
		}
	}
}
