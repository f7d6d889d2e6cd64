/*
 * Presents an ordered list of glyph sources as one source whose items are numbered consecutively
 * across the children. The constructor records each child's count and starting offset, and
 * FindChildIndex turns a combined index into a child and a local index, to which the per-item
 * getters and setters forward. GetCodes and GetPositions fill a span that may cross several
 * children, writing the first piece straight into the result and later pieces through a scratch
 * buffer. Bounds, ChildBounds and Path combine all children without regard to index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CompositeShape : IGlyphSource
{
	/// <summary>
	/// Sum of the children's Count values as read at construction; it is not updated afterwards.
	/// </summary>
	internal int TotalCount;

	internal IGlyphSource[] Children;

	internal int[] ChildCounts;

	/// <summary>
	/// Combined index of each child's first item: counts 3 and 4 give offsets 0 and 3 and a
	/// TotalCount of 7.
	/// </summary>
	internal int[] ChildOffsets;

	public CompositeShape(IList sources)
	{
		int count = sources.Count;
		Children = new IGlyphSource[count];
		ChildCounts = new int[count];
		ChildOffsets = new int[count];
		IEnumerator enumerator = sources.GetEnumerator();
		int index = 0;
		while (enumerator.MoveNext())
		{
			ChildOffsets[index] = TotalCount;
			IGlyphSource source = (IGlyphSource)enumerator.Current;
			Children[index] = source;
			ChildCounts[index] = source.Count;
			TotalCount += ChildCounts[index];
			index++;
		}
		// Only the last entry of ChildCounts ends up one larger than its child's Count, while
		// TotalCount and the offsets use the true counts; FindChildIndex and the clamps in
		// GetCodes and GetPositions read this enlarged value.
		if (index > 0)
		{
			ChildCounts[index - 1]++;
		}
	}

	public virtual int Count
	{
		get
		{
			return TotalCount;
		}
	}

	public virtual int GetAdvance(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetAdvance(index - ChildOffsets[child]);
		}
		// An unmatched index gives -1 here; the other getters likewise fall back to an empty path,
		// a zero point, an identity matrix or false, and the setters do nothing.
		return -1;
	}

	public virtual GraphicsPath GetOutline(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetOutline(index - ChildOffsets[child]);
		}
		return new GraphicsPath();
	}

	public virtual GraphicsPath GetSegment(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetSegment(index - ChildOffsets[child]);
		}
		return new GraphicsPath();
	}

	/// <summary>
	/// The rectangle is taken from the item's segment path, not from any bounds method of the
	/// child.
	/// </summary>
	public virtual RectangleF GetBounds2(int index)
	{
		return GetSegment(index).GetBounds();
	}

	public virtual PointF GetOrigin(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetOrigin(index - ChildOffsets[child]);
		}
		return default(PointF);
	}

	public virtual Matrix GetTransform(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetTransform(index - ChildOffsets[child]);
		}
		return new Matrix();
	}

	public virtual GraphicsPath GetPath(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].GetPath(index - ChildOffsets[child]);
		}
		return new GraphicsPath();
	}

	public virtual void SetOrigin(int index, PointF origin)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			Children[child].SetOrigin(index - ChildOffsets[child], origin);
		}
	}

	public virtual void SetTransform(int index, Matrix transform)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			Children[child].SetTransform(index - ChildOffsets[child], transform);
		}
	}

	public virtual void SetVisible(int index, bool visible)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			Children[child].SetVisible(index - ChildOffsets[child], visible);
		}
	}

	public virtual bool IsVisible(int index)
	{
		int child = FindChildIndex(index);
		if (child >= 0)
		{
			return Children[child].IsVisible(index - ChildOffsets[child]);
		}
		return false;
	}

	/// <summary>
	/// A null result gets a new array of count entries; a start index that maps to no child returns
	/// result unchanged.
	/// </summary>
	public virtual int[] GetCodes(int start, int count, int[] result)
	{
		if (result == null)
		{
			result = new int[count];
		}
		int[] buffer = null;
		int child = FindChildIndex(start);
		int offset = 0;
		if (child >= 0)
		{
			offset = start - ChildOffsets[child];
		}
		int written = 0;
		if (child < 0)
		{
			return result;
		}
		while (count != 0)
		{
			int length = count;
			// Each piece is clamped to what remains in the current child: counts 3 and 5 (last
			// enlarged) with start 2 and count 4 take 1 item from child 0, then 3 from child 1.
			if (offset + length > ChildCounts[child])
			{
				length = ChildCounts[child] - offset;
			}
			IGlyphSource source = Children[child];
			// The first piece goes straight into result from its index 0, so later pieces are read
			// into buffer and copied at position written; buffer is reused while it is large
			// enough.
			if (written == 0)
			{
				source.GetCodes(offset, length, result);
			}
			else
			{
				if (buffer == null || buffer.Length < length)
				{
					buffer = new int[length];
				}
				source.GetCodes(offset, length, buffer);
				Array.Copy(buffer, 0, result, written, length);
			}
			// Every piece after the first begins at the next child's first item.
			offset = 0;
			child++;
			count -= length;
			written += length;
		}
		return result;
	}

	/// <summary>
	/// Same walk as GetCodes, but each item takes two floats, so the sizes, the copy length and the
	/// write position are doubled.
	/// </summary>
	public virtual float[] GetPositions(int start, int count, float[] result)
	{
		if (result == null)
		{
			result = new float[count * 2];
		}
		float[] buffer = null;
		int child = FindChildIndex(start);
		int offset = 0;
		if (child >= 0)
		{
			offset = start - ChildOffsets[child];
		}
		int written = 0;
		if (child < 0)
		{
			return result;
		}
		while (count != 0)
		{
			int length = count;
			if (offset + length > ChildCounts[child])
			{
				length = ChildCounts[child] - offset;
			}
			IGlyphSource source = Children[child];
			if (written == 0)
			{
				source.GetPositions(offset, length, result);
			}
			else
			{
				if (buffer == null || buffer.Length < length * 2)
				{
					buffer = new float[length * 2];
				}
				source.GetPositions(offset, length, buffer);
				Array.Copy(buffer, 0, result, written, length * 2);
			}
			offset = 0;
			child++;
			count -= length;
			written += length * 2;
		}
		return result;
	}

	public virtual RectangleF Bounds
	{
		get
		{
			// The bounds are the union of the children's bounds.
			RectangleF bounds = default(RectangleF);
			for (int i = 0; i < Children.Length; i++)
			{
				RectangleF childBounds = Children[i].Bounds;
				if (!bounds.IsEmpty)
				{
					bounds = RectangleF.Union(bounds, childBounds);
				}
				else
				{
					bounds = childBounds;
				}
			}
			return bounds;
		}
	}

	/// <summary>
	/// A new path is built on each call; AddPath with connect false keeps each child's figures
	/// separate instead of joining them to the previous figure.
	/// </summary>
	public virtual GraphicsPath Path
	{
		get
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			for (int i = 0; i < Children.Length; i++)
			{
				GraphicsPath childPath = Children[i].Path;
				graphicsPath.AddPath(childPath, false);
			}
			return graphicsPath;
		}
	}

	/// <summary>
	/// The transform is applied in place to the freshly built composite path, and the matrix is
	/// disposed because it holds a GDI+ handle.
	/// </summary>
	public virtual GraphicsPath GetTranslatedPath(float x, float y)
	{
		GraphicsPath graphicsPath = Path;
		Matrix matrix = new Matrix();
		matrix.Translate(x, y);
		graphicsPath.Transform(matrix);
		matrix.Dispose();
		return graphicsPath;
	}

	public virtual RectangleF Measure(AttributedText text)
	{
		RectangleF result = default(RectangleF);
		text.GetLineCount();
		for (int i = 0; i < Children.Length; i++)
		{
			RectangleF childBounds = Children[i].Measure(new AttributedText());
			if (result.Height <= 0f && result.Width <= 0f)
			{
				result = childBounds;
			}
			else
			{
				result.Inflate(childBounds.Width, childBounds.Height);
			}
		}
		return result;
	}

	public virtual RectangleF ChildBounds
	{
		get
		{
			RectangleF bounds = default(RectangleF);
			for (int i = 0; i < Children.Length; i++)
			{
				RectangleF childBounds = Children[i].ChildBounds;
				if (!bounds.IsEmpty)
				{
					bounds = RectangleF.Union(bounds, childBounds);
				}
				else
				{
					bounds = childBounds;
				}
			}
			return bounds;
		}
	}

	/// <summary>
	/// The composite offers no label of its own, so this is always null.
	/// </summary>
	public virtual IScalableLabel Label
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Maps a combined index to a child: with offsets 0 and 3 and counts 3 and 5, index 5 fails
	/// child 0 (5 &lt; 3 is false) and matches child 1 (2 &lt; 5), giving local index 2; index 7,
	/// equal to TotalCount, goes straight to the last child.
	/// </summary>
	internal virtual int FindChildIndex(int index)
	{
		if (index > TotalCount)
		{
			return -1;
		}
		if (index == TotalCount)
		{
			return Children.Length - 1;
		}
		// Children are tested in order and the first whose range still holds the index is
		// returned, which relies on the offsets increasing.
		for (int i = 0; i < ChildCounts.Length; i++)
		{
			if (index - ChildOffsets[i] < ChildCounts[i])
			{
				return i;
			}
		}
		return -1;
	}
}
