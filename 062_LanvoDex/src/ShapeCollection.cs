/*
 * Keeps HighlightShape items in an ArrayList in insertion order, and paints each one with the same
 * offset when drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

internal class ShapeCollection : DrawableBase
{
	private readonly ArrayList shapes;

	internal ShapeCollection()
	{
		shapes = new ArrayList();
	}

	internal ShapeCollection(int capacity)
	{
		shapes = new ArrayList(capacity);
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		int i = 0;
		while (i < Count)
		{
			this[i].Paint(graphics, offset);
			i++;
		}
	}

	internal HighlightShape this[int index]
	{
		get
		{
			return (HighlightShape)shapes[index];
		}
		set
		{
			// The setter only replaces an existing entry. An index at or beyond Count throws
			// ArgumentException, so new items must be added through Add.
			if (index < Count)
			{
				shapes[index] = value;
				return;
			}
			throw new ArgumentException("Value must be non-null");
		}
	}

	internal void Add(HighlightShape shape)
	{
		shapes.Add(shape);
	}

	/// <summary>
	/// Copies the references from the other collection's list in order, casting each item back to
	/// HighlightShape.
	/// </summary>
	internal void AddRange(ShapeCollection other)
	{
		IEnumerator enumerator = other.shapes.GetEnumerator();
		using (enumerator as IDisposable)
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Add((HighlightShape)current);
			}
		}
	}

	internal void RemoveAt(int index)
	{
		shapes.RemoveAt(index);
	}

	internal int Count
	{
		get { return shapes.Count; }
	}
}
