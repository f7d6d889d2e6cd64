/*
 * Keeps EditableShape items in an untyped ArrayList, casting on each read, and draws them in index
 * order by passing the same graphics and offset to each shape.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ShapeList : ElementBase3
{
	private readonly ArrayList shapes;

	internal ShapeList()
	{
		shapes = new ArrayList();
	}

	internal ShapeList(int capacity)
	{
		shapes = new ArrayList(capacity);
	}

	internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
		}
	}

	internal EditableShape this[int index]
	{
		get
		{
			// The cast holds because Add and the setter accept only EditableShape values.
			return (EditableShape)shapes[index];
		}
		set
		{
			int num = 9;
			// Only existing slots can be replaced; an index at or past Count throws, so new
			// entries must go through Add.
			if (index < Count)
			{
				shapes[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
	}

	internal void Add(EditableShape shape)
	{
		shapes.Add(shape);
	}

	internal void AddRange(ShapeList list)
	{
		foreach (EditableShape item in list.shapes)
		{
			Add(item);
		}
	}

	internal void RemoveAt(int index)
	{
		shapes.RemoveAt(index);
	}

	internal int Count
	{
		get
		{
			return shapes.Count;
		}
	}
}
