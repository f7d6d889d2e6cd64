/*
 * Presents a list of IGeometryProvider children as one continuous run of positions, as if it were
 * a single provider. The constructor lays the children end to end and records where each one
 * starts and how long it is. FindChildIndex maps an overall position to a child, and the
 * per-position methods subtract that child's offset and forward the call. GetIndices and
 * GetCoordinates read across child boundaries and stitch each child's slice into one output array.
 * The aggregate properties combine every child's bounds, extents or path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;

class CompositeShape : IGeometryProvider
{
	/// <summary>
	/// Sum of all child counts, which is also the value Count reports.
	/// </summary>
	internal int totalLength;

	internal IGeometryProvider[] children;

	/// <summary>
	/// Each child's count, except that the last entry is one larger than its child's count.
	/// </summary>
	internal int[] childLengths;

	/// <summary>
	/// Overall position where each child begins, which is the running total of the earlier
	/// children's counts.
	/// </summary>
	internal int[] childOffsets;

	public CompositeShape(System.Collections.IList shapes)
	{
		int count = shapes.Count;
		this.children = new IGeometryProvider[count];
		this.childLengths = new int[count];
		this.childOffsets = new int[count];
		IEnumerator enumerator = shapes.GetEnumerator();
		int index = 0;
		while (enumerator.MoveNext())
		{
			IGeometryProvider child = (IGeometryProvider)enumerator.Current;
			// The offset is taken before this child's count is added; for example, counts 3 and 4
			// give offsets 0 and 3 and a totalLength of 7.
			this.childOffsets[index] = this.totalLength;
			this.children[index] = child;
			this.childLengths[index] = child.Count;
			this.totalLength += this.childLengths[index];
			index++;
		}
		if (index > 0)
		{
			// This widens only the last stored length, not totalLength, so counts 3 and 4 become
			// lengths 3 and 5. A slice that starts at position totalLength, which FindChildIndex
			// maps to the last child, can then still take one element there.
			this.childLengths[index - 1]++;
		}
	}

	public virtual int Count
	{
		get
		{
			return this.totalLength;
		}
	}

	public virtual int GetLocalIndex(int position)
	{
		// Every per-position method follows this pattern: find the child, convert to a local
		// position, and forward the call; positions past every child get a neutral result, here
		// -1.
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetLocalIndex(position - this.childOffsets[index]);
		}
		return -1;
	}

	public virtual GraphicsPath GetOutline(int position)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetOutline(position - this.childOffsets[index]);
		}
		return new GraphicsPath();
	}

	public virtual GraphicsPath GetShape(int position)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetShape(position - this.childOffsets[index]);
		}
		return new GraphicsPath();
	}

	public virtual RectangleF GetChildBounds(int position)
	{
		// The bounds come from the child's outline path at that position.
		return this.GetOutline(position).GetBounds();
	}

	public virtual PointF GetPoint(int position)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetPoint(position - this.childOffsets[index]);
		}
		return default(PointF);
	}

	public virtual Matrix GetTransform(int position)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetTransform(position - this.childOffsets[index]);
		}
		return new Matrix();
	}

	public virtual GraphicsPath GetPath(int position)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			return this.children[index].GetPath(position - this.childOffsets[index]);
		}
		return new GraphicsPath();
	}

	public virtual void SetPoint(int position, PointF point)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			this.children[index].SetPoint(position - this.childOffsets[index], point);
		}
	}

	public virtual void SetTransform(int position, Matrix transform)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			this.children[index].SetTransform(position - this.childOffsets[index], transform);
		}
	}

	public virtual void SetVisible(int position, bool visible)
	{
		int index = this.FindChildIndex(position);
		if (index >= 0)
		{
			this.children[index].SetVisible(position - this.childOffsets[index], visible);
		}
	}

	public virtual bool IsVisible(int position)
	{
		int index = this.FindChildIndex(position);
		// Short-circuits, so a position outside every child reads as not visible.
		return index >= 0 && this.children[index].IsVisible(position - this.childOffsets[index]);
	}

	public virtual int[] GetIndices(int start, int count, int[] values)
	{
		// A caller-supplied array is filled from index 0; otherwise an array sized to count is
		// allocated.
		int[] array = values;
		if (array == null)
		{
			array = new int[count];
		}
		int[] buffer = null;
		int index = this.FindChildIndex(start);
		int localStart = 0;
		if (index >= 0)
		{
			localStart = start - this.childOffsets[index];
		}
		int written = 0;
		// A start beyond totalLength returns the array untouched.
		if (index < 0)
		{
			return array;
		}
		while (count != 0)
		{
			// Clips the slice to what remains of the current child. For example, with counts 3 and
			// 4, start 2 and count 4, child 0 gives 1 element from local 2, then child 1 gives 3
			// elements from local 0.
			int length = count;
			if (localStart + length > this.childLengths[index])
			{
				length = this.childLengths[index] - localStart;
			}
			IGeometryProvider child = this.children[index];
			// A child writes from index 0 of the array it is given, so only the first slice can go
			// straight into the result. Later slices go into a scratch buffer that is copied in at
			// offset written.
			if (written != 0)
			{
				// The buffer is reused across children and only regrown when a slice needs more
				// room.
				if (buffer == null || buffer.Length < length)
				{
					buffer = new int[length];
				}
				child.GetIndices(localStart, length, buffer);
				Array.Copy(buffer, 0, array, written, length);
			}
			else
			{
				child.GetIndices(localStart, length, array);
			}
			// Every child after the first is read from its beginning.
			localStart = 0;
			index++;
			count -= length;
			written += length;
		}
		return array;
	}

	public virtual float[] GetCoordinates(int start, int count, float[] values)
	{
		float[] array = values;
		if (array == null)
		{
			// Each element takes two floats, so a new array holds count * 2 values.
			array = new float[count * 2];
		}
		float[] buffer = null;
		int index = this.FindChildIndex(start);
		int localStart = 0;
		if (index >= 0)
		{
			localStart = start - this.childOffsets[index];
		}
		int written = 0;
		if (index < 0)
		{
			return array;
		}
		while (count != 0)
		{
			int length = count;
			if (localStart + length > this.childLengths[index])
			{
				length = this.childLengths[index] - localStart;
			}
			IGeometryProvider child = this.children[index];
			if (written != 0)
			{
				if (buffer == null || buffer.Length < length * 2)
				{
					buffer = new float[length * 2];
				}
				child.GetCoordinates(localStart, length, buffer);
				Array.Copy(buffer, 0, array, written, length * 2);
			}
			else
			{
				child.GetCoordinates(localStart, length, array);
			}
			localStart = 0;
			index++;
			count -= length;
			// written counts floats, not elements, because it serves as the copy offset into the
			// float array.
			written += length * 2;
		}
		return array;
	}

	public virtual RectangleF Bounds
	{
		get
		{
			RectangleF empty = RectangleF.Empty;
			for (int i = 0; i < this.children.Length; i++)
			{
				RectangleF rectangleF = this.children[i].Bounds;
				// An accumulated rectangle with zero or negative width or height counts as empty
				// and is replaced outright rather than unioned.
				if (!empty.IsEmpty)
				{
					// Union forms the smallest rectangle holding both, giving the children's
					// combined bounds.
					empty = RectangleF.Union(empty, rectangleF);
				}
				else
				{
					empty = rectangleF;
				}
			}
			return empty;
		}
	}

	public virtual GraphicsPath Path
	{
		get
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			for (int i = 0; i < this.children.Length; i++)
			{
				GraphicsPath graphicsPath2 = this.children[i].Path;
				// Passing false keeps each child's figures separate instead of joining them to the
				// previous figure.
				graphicsPath.AddPath(graphicsPath2, false);
			}
			return graphicsPath;
		}
	}

	public virtual GraphicsPath GetTranslatedPath(float x, float y)
	{
		// Path builds a new GraphicsPath on each call, so transforming it leaves the children's
		// own paths unchanged.
		GraphicsPath graphicsPath = this.Path;
		using (Matrix matrix = new Matrix())
		{
			matrix.Translate(x, y);
			graphicsPath.Transform(matrix);
		}
		return graphicsPath;
	}

	public virtual RectangleF Measure(TextBuffer textBuffer)
	{
		RectangleF empty = RectangleF.Empty;
		var startOffset = textBuffer.StartOffset;
		for (int i = 0; i < this.children.Length; i++)
		{
			// Each child is measured with a fresh TextBuffer rather than the one passed in.
			RectangleF rectangleF = this.children[i].Measure(new TextBuffer());
			// The first rectangle is taken while the accumulator has neither a positive width nor
			// a positive height. Each later rectangle inflates it, growing every side by that
			// child's width and height.
			if (empty.Width <= 0f && empty.Height <= 0f)
			{
				empty = rectangleF;
			}
			else
			{
				empty.Inflate(rectangleF.Width, rectangleF.Height);
			}
		}
		return empty;
	}

	public virtual RectangleF Extents
	{
		get
		{
			RectangleF empty = RectangleF.Empty;
			for (int i = 0; i < this.children.Length; i++)
			{
				RectangleF rectangleF = this.children[i].Extents;
				if (!empty.IsEmpty)
				{
					empty = RectangleF.Union(empty, rectangleF);
				}
				else
				{
					empty = rectangleF;
				}
			}
			return empty;
		}
	}

	public virtual IValueGrid ValueGrid
	{
		get
		{
			return null;
		}
	}

	internal virtual int FindChildIndex(int position)
	{
		// Positions from 0 to totalLength inclusive are accepted. totalLength maps to the last
		// child, which gives -1 when there are no children.
		if (position > this.totalLength)
		{
			return -1;
		}
		if (position == this.totalLength)
		{
			return this.children.Length - 1;
		}
		int i = 0;
		while (i < this.childLengths.Length)
		{
			// A linear scan finds the first child whose span holds the position. For example, with
			// counts 3 and 4 and position 5, the test 5-0<3 fails and 5-3=2<5 holds, so child 1 is
			// chosen.
			if (position - this.childOffsets[i] < this.childLengths[i])
			{
				return i;
			}
			i++;
		}
		return -1;
	}
}
