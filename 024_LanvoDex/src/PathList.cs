/*
 * PathList holds shapes in a Hashtable keyed by insertion count 0, 1, 2 and so on. Split sorts
 * each shape into an upper and a lower PathList around a y value. A shape whose split call returns
 * a group contributes pieces to both lists, and any other shape is placed by comparing its
 * rectangle with y. SplitResult turns an empty side into null, so callers must check each side
 * before using it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathList
{
	internal class SplitResult
	{
		internal readonly PathList UpperPart;

		internal readonly PathList LowerPart;

		public virtual PathList Upper()
		{
			return UpperPart;
		}

		public virtual PathList Lower()
		{
			return LowerPart;
		}

		/// <summary>
		/// A side that is null or has no shapes is stored as null.
		/// </summary>
		public SplitResult(PathList upper, PathList lower)
		{
			if (upper != null && upper.GetCount() > 0)
			{
				UpperPart = upper;
			}
			else
			{
				UpperPart = null;
			}
			if (lower != null && lower.GetCount() > 0)
			{
				LowerPart = lower;
			}
			else
			{
				LowerPart = null;
			}
		}
	}

	internal Hashtable Shapes = new Hashtable();

	public PathList()
	{
	}

	public PathList(GraphicsPath path)
	{
		// Count as key keeps keys unique only while nothing is removed, since a duplicate key
		// makes Hashtable.Add throw.
		Shapes.Add(Shapes.Count, path);
	}

	public virtual RectangleF Bounds()
	{
		IEnumerator enumerator = GetShapes();
		if (!enumerator.MoveNext())
		{
			return default(RectangleF);
		}
		RectangleF result = default(RectangleF);
		while (enumerator.MoveNext())
		{
			_ = (ShapeItem2)((DictionaryEntry)enumerator.Current).Value;
		}
		return result;
	}

	public virtual void Add(Shape2 shape)
	{
		Shapes.Add(Shapes.Count, shape);
	}

	public virtual SplitResult Split(float y)
	{
		// Hashtable enumeration order is unspecified, so shapes land in upper and lower in no set
		// order.
		IEnumerator enumerator = Shapes.GetEnumerator();
		PathList upper = new PathList();
		PathList lower = new PathList();
		while (enumerator.MoveNext())
		{
			Shape2 shape = (Shape2)((DictionaryEntry)enumerator.Current).Value;
			ShapeGroup group = shape.__n5feceb66ffc86f38d952786c(y);
			if (group != null)
			{
				Shape2[] array = group.asef();
				foreach (Shape2 obj in array)
				{
					upper.Add(obj);
				}
				Shape2[] array2 = group.asee();
				for (int j = 0; j < array2.Length; j++)
				{
					lower.Add(array2[j]);
				}
			}
			else
			{
				// A top below y goes lower and a top above y goes upper. A top exactly at y goes
				// upper only when the height is zero.
				RectangleF rectangleF = default(RectangleF);
				if (rectangleF.Y > y)
				{
					lower.Add(shape);
					continue;
				}
				if (rectangleF.Y != y)
				{
					upper.Add(shape);
					continue;
				}
				if (rectangleF.Height == 0f)
				{
					upper.Add(shape);
				}
				else
				{
					lower.Add(shape);
				}
			}
		}
		return new SplitResult(upper, lower);
	}

	public virtual IEnumerator GetShapes()
	{
		return Shapes.GetEnumerator();
	}

	public virtual int GetCount()
	{
		return Shapes.Count;
	}
}
