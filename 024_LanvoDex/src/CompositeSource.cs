/*
 * Joins a list of LayoutBase children into one indexed sequence, so that one global position
 * numbers items across all of them. The constructor records each child's length and starting
 * offset, and adds the lengths into TotalCount. FindChildIndex maps a global position to a child.
 * Each per-position getter or setter then forwards to that child, with the position made local by
 * subtracting the child's offset. GetValues and GetPositions walk several children to fill one
 * range, and Bounds, VisibleBounds, Measure and Path combine results from every child.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CompositeSource : LayoutBase
{
    /// <summary>
    /// Sum of the children's Length() values; this is the top of the global position range.
    /// </summary>
    internal int TotalCount;
    internal LayoutBase[] children;
    /// <summary>
    /// Item count per child; the last entry ends up one more than that child's Length().
    /// </summary>
    internal int[] childCounts;
    /// <summary>
    /// Global position of each child's first item, which is the running TotalCount before that
    /// child is added.
    /// </summary>
    internal int[] childOffsets;

    public CompositeSource(IList items)
    {
        int count = items.Count;
        children = new LayoutBase[count];
        childCounts = new int[count];
        childOffsets = new int[count];
        // Each item is cast to LayoutBase, so an item of any other type throws
        // InvalidCastException.
        IEnumerator enumerator = items.GetEnumerator();
        int index = 0;
        while (true)
        {
            if (!enumerator.MoveNext())
            {
                break;
            }
            // The offset is read before TotalCount grows, so child lengths 3 and 5 give offsets 0
            // and 3 and a TotalCount of 8.
            childOffsets[index] = TotalCount;
            LayoutBase child = (LayoutBase)enumerator.Current;
            children[index] = child;
            childCounts[index] = child.Length();
            TotalCount += childCounts[index];
            index++;
        }
        // With an empty list there is no last child to extend, and every array stays zero-length.
        if (index <= 0)
        {
            return;
        }
        // The last child's count grows by one (5 becomes 6 in the example), so the scan in
        // FindChildIndex also covers position TotalCount; TotalCount itself stays 8.
        childCounts[index - 1]++;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int Length()
    {
        return TotalCount;
    }

    /// <summary>
    /// The forwarding methods below share one pattern: find the child, subtract its offset and
    /// delegate. When no child holds the position they return a neutral value: -1, an empty path, a
    /// default point, an identity Matrix or false, and the setters do nothing.
    /// </summary>
    public virtual int FindSegmentIndex(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].FindSegmentIndex(position - childOffsets[index]);
        }
        return -1;
    }

    public virtual GraphicsPath GetShape(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].GetShape(position - childOffsets[index]);
        }
        return new GraphicsPath();
    }

    public virtual GraphicsPath GetPath(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].GetPath(position - childOffsets[index]);
        }
        return new GraphicsPath();
    }

    public virtual RectangleF GetBounds2(int position)
    {
        return GetPath(position).GetBounds();
    }

    public virtual PointF GetLocation(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].GetLocation(position - childOffsets[index]);
        }
        return default(PointF);
    }

    public virtual Matrix GetMatrix(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].GetMatrix(position - childOffsets[index]);
        }
        return new Matrix();
    }

    public virtual GraphicsPath GetOutline(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].GetOutline(position - childOffsets[index]);
        }
        return new GraphicsPath();
    }

    public virtual void SetLocation(int position, PointF location)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            children[index].SetLocation(position - childOffsets[index], location);
        }
    }

    public virtual void SetMatrix(int position, Matrix matrix)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            children[index].SetMatrix(position - childOffsets[index], matrix);
        }
    }

    public virtual void SetVisible(int position, bool visible)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            children[index].SetVisible(position - childOffsets[index], visible);
        }
    }

    public virtual bool IsVisible(int position)
    {
        int index = FindChildIndex(position);
        if (index >= 0)
        {
            return children[index].IsVisible(position - childOffsets[index]);
        }
        return false;
    }

    /// <summary>
    /// Fills count values from global position start, possibly across several children. The first
    /// slice goes straight into result from index 0, and later slices go through temp and are
    /// copied in at written. With lengths 3 and 5, start 2 and count 4 take 1 value from child 0 at
    /// offset 2, then 3 values from child 1 into result[1..3].
    /// </summary>
    public virtual int[] GetValues(int start, int count, int[] buffer)
    {
        int[] result;
        if (buffer != null)
        {
            result = buffer;
        }
        else
        {
            result = new int[count];
        }
        int[] temp = null;
        int index = FindChildIndex(start);
        int offset = 0;
        if (index >= 0)
        {
            offset = start - childOffsets[index];
        }
        int written = 0;
        // For a position no child holds, result comes back unfilled.
        if (index < 0)
        {
            return result;
        }
        while (count != 0)
        {
            int length;
            if (offset + count <= childCounts[index])
            {
                length = count;
            }
            else
            {
                length = childCounts[index] - offset;
            }
            LayoutBase child = children[index];
            if (written == 0)
            {
                child.GetValues(offset, length, result);
            }
            else
            {
                // temp is reused across children and is only reallocated when a slice needs more
                // room.
                if (temp == null || temp.Length < length)
                {
                    temp = new int[length];
                }
                child.GetValues(offset, length, temp);
                Array.Copy(temp, 0, result, written, length);
            }
            offset = 0;
            index++;
            count -= length;
            written += length;
        }
        return result;
    }

    /// <summary>
    /// Same walk as GetValues, but each item is two floats, so the sizes and written advance by
    /// length * 2.
    /// </summary>
    public virtual float[] GetPositions(int start, int count, float[] buffer)
    {
        float[] result;
        if (buffer != null)
        {
            result = buffer;
        }
        else
        {
            result = new float[count * 2];
        }
        float[] temp = null;
        int index = FindChildIndex(start);
        int offset = 0;
        if (index >= 0)
        {
            offset = start - childOffsets[index];
        }
        int written = 0;
        if (index < 0)
        {
            return result;
        }
        while (count != 0)
        {
            int length;
            if (offset + count <= childCounts[index])
            {
                length = count;
            }
            else
            {
                length = childCounts[index] - offset;
            }
            LayoutBase child = children[index];
            if (written == 0)
            {
                child.GetPositions(offset, length, result);
            }
            else
            {
                if (temp == null || temp.Length < length * 2)
                {
                    temp = new float[length * 2];
                }
                child.GetPositions(offset, length, temp);
                Array.Copy(temp, 0, result, written, length * 2);
            }
            offset = 0;
            index++;
            count -= length;
            written += length * 2;
        }
        return result;
    }

    /// <summary>
    /// Takes the first child bounds with positive size. A wider or taller child then grows the box
    /// through Inflate, which moves both edges outward, so a 10-wide box against a 14-wide child
    /// becomes 18 wide.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual RectangleF Bounds()
    {
        RectangleF bounds = default(RectangleF);
        int index = 0;
        while (index < children.Length)
        {
            RectangleF childBounds = children[index].Bounds();
            if (!bounds.IsEmpty)
            {
                if (childBounds.Width > bounds.Width)
                {
                    bounds.Inflate(childBounds.Width - bounds.Width, 0);
                }
                if (childBounds.Height > bounds.Height)
                {
                    bounds.Inflate(0, childBounds.Height - bounds.Height);
                }
            }
            else
            {
                bounds = childBounds;
            }
            index++;
        }
        return bounds;
    }

    /// <summary>
    /// connect false keeps the figures of neighbouring children separate.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual GraphicsPath Path()
    {
        GraphicsPath path = new GraphicsPath();
        int index = 0;
        while (index < children.Length)
        {
            GraphicsPath childPath = children[index].Path();
            path.AddPath(childPath, false);
            index++;
        }
        return path;
    }

    /// <summary>
    /// The temporary Matrix is disposed here, and the returned path belongs to the caller.
    /// </summary>
    public virtual GraphicsPath GetTranslatedPath(float dx, float dy)
    {
        GraphicsPath path = Path();
        Matrix matrix = new Matrix();
        matrix.Translate(dx, dy);
        path.Transform(matrix);
        matrix.Dispose();
        return path;
    }

    /// <summary>
    /// The canvas passed in only has GetLength called on it, and each child is measured against a
    /// new Canvas7. The first result with positive size is kept, and each later one inflates it by
    /// that child's full width and height.
    /// </summary>
    public virtual RectangleF Measure(Canvas7 canvas)
    {
        RectangleF bounds = default(RectangleF);
        canvas.GetLength();
        for (int index = 0; index < children.Length; index++)
        {
            RectangleF childBounds = children[index].Measure(new Canvas7());
            if (bounds.Height > 0f || bounds.Width > 0f)
            {
                bounds.Inflate(childBounds.Width, childBounds.Height);
            }
            else
            {
                bounds = childBounds;
            }
        }
        return bounds;
    }

    /// <summary>
    /// Uses the same combining rules as Bounds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual RectangleF VisibleBounds()
    {
        RectangleF bounds = default(RectangleF);
        int index = 0;
        while (index < children.Length)
        {
            RectangleF childBounds = children[index].VisibleBounds();
            if (!bounds.IsEmpty)
            {
                if (childBounds.Width > bounds.Width)
                {
                    bounds.Inflate(childBounds.Width - bounds.Width, 0);
                }
                if (childBounds.Height > bounds.Height)
                {
                    bounds.Inflate(0, childBounds.Height - bounds.Height);
                }
            }
            else
            {
                bounds = childBounds;
            }
            index++;
        }
        return bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IVector Vector()
    {
        return null;
    }

    /// <summary>
    /// Linear scan that returns -1 when no child holds the position. Position TotalCount maps to
    /// the last child, which gives -1 for an empty composite. With lengths 3 and 5, position 4
    /// fails the test 4 - 0 &lt; 3 and passes 4 - 3 &lt; 6, giving child 1.
    /// </summary>
    internal virtual int FindChildIndex(int position)
    {
        if (position > TotalCount)
        {
            return -1;
        }
        if (position == TotalCount)
        {
            return children.Length - 1;
        }
        int index = 0;
        while (index < childCounts.Length)
        {
            if (position - childOffsets[index] < childCounts[index])
            {
                return index;
            }
            index++;
        }
        return -1;
    }
}
