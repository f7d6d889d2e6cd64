/*
 * Joins several path providers into one numbered sequence of positions. The constructor records
 * where each child starts and how many positions it has. FindSegment maps a combined position to
 * the child whose range holds it, and each per-position method then subtracts that child's offset
 * and passes the call on. GetCodes and GetPositions walk across neighbouring children to fill one
 * output array. Properties such as Bounds and Outline combine every child's result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class CompositeShape : IPathProvider
{
    /// <summary>
    /// Sum of the children's own counts; the later increment to the last entry of counts is not
    /// added here.
    /// </summary>
    internal int totalCount;
    internal IPathProvider[] items;
    internal int[] counts;
    /// <summary>
    /// Start position of each child in the combined numbering; for child counts 3, 5 and 2 the
    /// offsets are 0, 3 and 8 and totalCount is 10.
    /// </summary>
    internal int[] offsets;

    /// <summary>
    /// Every list element must be an IPathProvider, or the cast throws InvalidCastException;
    /// children keep list order.
    /// </summary>
    public CompositeShape(IList list)
    {
        int count = list.Count;

        items = new IPathProvider[count];

        counts = new int[count];
        offsets = new int[count];
        IEnumerator enumerator = list.GetEnumerator();
        int len = 0;
        while (enumerator.MoveNext() == true)
        {
            offsets[len] = totalCount;
            IPathProvider current = (IPathProvider)enumerator.Current;
            items[len] = current;
            counts[len] = current.Count;
            totalCount += counts[len];
            len++;

        }

        // An empty list leaves all arrays empty and totalCount at zero, with no last entry to
        // adjust.
        if (!(len > 0)) return;
        // Lets the last child own one position past its range: counts 3, 5, 2 become 3, 5, 3, so
        // position 10 maps to the last child at local index 2.
        counts[len - 1]++;
    }

    public virtual int Count
    {
        get { return totalCount; }
    }

    public virtual int FindLocalIndex(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return -1;
        return items[index].FindLocalIndex(position - offsets[index]);
    }

    public virtual GraphicsPath GetOutline(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return new GraphicsPath();
        return items[index].GetOutline(position - offsets[index]);
    }

    public virtual GraphicsPath GetLogicalPath(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return new GraphicsPath();
        return items[index].GetLogicalPath(position - offsets[index]);
    }

    /// <summary>
    /// Bounds come from the outline path, so an unmapped position gives the bounds of an empty
    /// path.
    /// </summary>
    public virtual RectangleF GetBounds2(int position)
    {
        return GetOutline(position).GetBounds();
    }

    public virtual PointF GetPoint(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return new PointF();
        return items[index].GetPoint(position - offsets[index]);
    }

    public virtual Matrix GetMatrix(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return new Matrix();
        return items[index].GetMatrix(position - offsets[index]);
    }

    public virtual GraphicsPath GetPath(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return new GraphicsPath();
        return items[index].GetPath(position - offsets[index]);
    }

    public virtual void SetPoint(int position, PointF point)
    {
        int index = FindSegment(position);
        if (index < 0)
            return;
        items[index].SetPoint(position - offsets[index], point);
    }

    public virtual void SetMatrix(int position, Matrix matrix)
    {
        int index = FindSegment(position);
        if (index < 0)
            return;
        items[index].SetMatrix(position - offsets[index], matrix);
    }

    public virtual void SetFlag(int position, bool value)
    {
        int index = FindSegment(position);
        if (index < 0)
            return;
        items[index].SetFlag(position - offsets[index], value);
    }

    public virtual bool HasFlag(int position)
    {
        int index = FindSegment(position);
        if (index < 0)
            return false;
        return items[index].HasFlag(position - offsets[index]);
    }

    /// <summary>
    /// Fills result, or a new array of length entries when result is null, from consecutive
    /// children; the first child writes straight into the output, later ones through a scratch
    /// buffer copied in at the running write position.
    /// </summary>
    public virtual int[] GetCodes(int start, int length, int[] result)
    {
        int[] numArr = result;
        if (numArr == null)
            numArr = new int[length];

        int[] buffer = null;
        int index = FindSegment(start);
        int offset = 0;
        if (index >= 0)
            offset = start - offsets[index];
        int written = 0;
        if (index < 0)
            return numArr;

        // Counts 3 and 5, start 2, length 4: the first pass takes 1 code from child 0 at offset 2,
        // the second takes 3 from child 1 into slots 1 to 3; start plus length must stay within
        // the children.
        while (length != 0)
        {
            int len = length;
            if (offset + len > counts[index])
                len = counts[index] - offset;
            IPathProvider pth = items[index];
            if (written == 0)
            {
                pth.GetCodes(offset, len, numArr);
            }
            else
            {
                if (buffer == null || buffer.Length < len)
                    buffer = new int[len];
                pth.GetCodes(offset, len, buffer);
                Array.Copy(buffer, 0, numArr, written, len);
            }
            offset = 0;
            index++;
            length -= len;
            written += len;
        }
        return numArr;
    }

    /// <summary>
    /// Same walk as GetCodes with two floats per entry, so allocation, buffer size and write
    /// position are doubled.
    /// </summary>
    public virtual float[] GetPositions(int start, int length, float[] result)
    {
        float[] arra = result;
        if (arra == null)
            arra = new float[length * 2];

        float[] arrb = null;
        int index = FindSegment(start);
        int offset = 0;
        if (index >= 0)
            offset = start - offsets[index];
        int written = 0;
        if (index < 0)
            return arra;

        while (length != 0)
        {
            int len = length;
            if (offset + len > counts[index])
                len = counts[index] - offset;
            IPathProvider pth = items[index];
            if (written == 0)
            {
                pth.GetPositions(offset, len, arra);
            }
            else
            {
                if (arrb == null || arrb.Length < len * 2)
                    arrb = new float[len * 2];
                pth.GetPositions(offset, len, arrb);
                Array.Copy(arrb, 0, arra, written, len * 2);
            }
            offset = 0;
            index++;
            length -= len;
            written += len * 2;
        }
        return arra;
    }

    public virtual RectangleF Bounds
    {
        get
        {
            RectangleF rect = new RectangleF();
            // A box is taken whole while the running rectangle is empty, so earlier zero-width or
            // zero-height boxes are dropped, not merged.
            for (int i = 0; i < items.Length; i++)
            {
                RectangleF bbox = items[i].Bounds;
                // Later boxes are merged by taking the union with the current box.
                if (!rect.IsEmpty)
                    rect = RectangleF.Union(rect, bbox);
                else
                    rect = bbox;
            }
            return rect;
        }
    }

    public virtual GraphicsPath Outline
    {
        get
        {
            GraphicsPath ret = new GraphicsPath();
            for (int i = 0; i < items.Length; i++)
            {
                GraphicsPath pth = items[i].Outline;
                // Passing false for connect keeps each child's figures as separate subpaths.
                ret.AddPath(pth, false);
            }
            return ret;
        }
    }

    public virtual GraphicsPath GetTranslatedOutline(float dx, float dy)
    {
        GraphicsPath pth = this.Outline;
        Matrix mtx = new Matrix();
        mtx.Translate(dx, dy);
        pth.Transform(mtx);
        mtx.Dispose();
        return pth;
    }

    /// <summary>
    /// StartOffset runs once on the given cursor, but each child is measured with a new cursor;
    /// after the first box, each later one widens the result by its width and height on every side.
    /// </summary>
    public virtual RectangleF GetBounds(TextCursor cursor)
    {
        RectangleF rect = new RectangleF();
        cursor.StartOffset();
        for (int i = 0; i < items.Length; i++)
        {
            RectangleF bbox = items[i].GetBounds(new TextCursor());
            if (rect.Height <= 0 && rect.Width <= 0)
                rect = bbox;
            else
                rect.Inflate(bbox.Width, bbox.Height);
        }
        return rect;
    }

    public virtual RectangleF ContentBounds
    {
        get
        {
            RectangleF rect = new RectangleF();
            for (int i = 0; i < items.Length; i++)
            {
                RectangleF bbox = items[i].ContentBounds;
                if (!rect.IsEmpty)
                    rect = RectangleF.Union(rect, bbox);
                else
                    rect = bbox;
            }
            return rect;
        }
    }

    public virtual IFloatProvider FloatProvider
    {
        get { return null; }
    }

    /// <summary>
    /// Position equal to totalCount goes to the last child, or -1 when there are none. With offsets
    /// 0, 3, 8, position 4 fails child 0 and matches child 1 at local index 1; negative positions
    /// match the first child.
    /// </summary>
    internal virtual int FindSegment(int position)
    {
        if (position > totalCount)
            return -1;
        if (position == totalCount)
            return items.Length - 1;
        for (int i = 0; i < counts.Length; i++)
        {
            if (position - offsets[i] < counts[i])
                return i;
        }
        return -1;
    }
}
