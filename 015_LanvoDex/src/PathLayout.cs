/*
 * Exposes a fixed array of font entries as an indexed layout source: codes, positions, transforms,
 * outlines and placed segments, each looked up by entry index. Index n, one past the last entry,
 * stands for an end point that follows the last entry. Per-entry hit paths are built together by
 * BuildPaths the first time GetPath needs a missing one for a selected entry. The combined path
 * and the union and arranged bounds are cached in fields. SetSelected, SetPoint and SetTransform
 * reset those caches and clear the changed entry's cached path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PathLayout : ILayoutSource
{
    /// <summary>
    /// One flag per entry, all true at construction; unselected entries get no built path and are
    /// left out of CombinedPath.
    /// </summary>
    private bool[] selected;
    /// <summary>
    /// Position returned for index n, one past the last entry, by GetPoint and CopyPoints.
    /// </summary>
    private PointF endPoint;
    private DocumentProperties properties;
    private Measurer measurer;
    private FontEntry[] entries;
    private LayoutHost host;
    private GraphicsPath combinedPath;
    private RectangleF unionBounds;
    private RectangleF arrangedBounds;
    /// <summary>
    /// Per-entry paths filled by BuildPaths; a null slot means not built yet or unselected.
    /// </summary>
    private GraphicsPath[] cachedPaths;

    public PathLayout(Measurer measurer, FontEntry[] entries, LayoutHost host)
    {
        this.measurer = measurer;
        this.entries = entries;
        this.host = host;
        combinedPath = new GraphicsPath();
        arrangedBounds = new RectangleF();
        unionBounds = new RectangleF();
        cachedPaths = new GraphicsPath[entries.Length];
        selected = new bool[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            selected[i] = true;
        }
        // With no entries, endPoint keeps its default (0,0).
        if (entries.Length > 0)
        {
            endPoint = entries[entries.Length - 1].GetPosition();
            // The end point is the last entry's position moved right by its X advance, e.g.
            // position (10,5) with advance (4,0) gives (14,5).
            endPoint = new PointF(endPoint.X + entries[entries.Length - 1].GetAdvance().X,
                endPoint.Y);
        }
    }

    public int GetItemValue(int index)
    {
        // Out-of-range indexes give -1 rather than throwing.
        if (index < 0 || index > entries.Length - 1)
        {
            return -1;
        }
        return entries[index].GetCode();
    }

    int ILayoutSource.GetItemValue(int index)
    {
        return GetItemValue(index);
    }

    public int[] CopyValues(int start, int count, int[] values)
    {
        // Each rejection returns a new empty array, so a caller's buffer is left untouched; for a
        // negative start or an overlong range the buffer may already have been allocated.
        if (count < 0)
        {
            return new int[0];
        }
        if (values == null)
        {
            values = new int[count];
        }
        if (start < 0)
        {
            return new int[0];
        }
        // For example, with 5 entries, start 3 and count 2 pass this check, while start 4 and
        // count 2 are rejected.
        if (start + count > entries.Length)
        {
            return new int[0];
        }
        for (int i = start; i < start + count; i++)
        {
            // Codes go to the front of the buffer, so values[0] holds the code of entry start.
            values[i - start] = entries[i].GetCode();
        }
        return values;
    }

    public virtual GraphicsPath GetPath(int index)
    {
        // A missing path for a selected entry triggers a rebuild of every entry's path, not just
        // this one.
        if (cachedPaths[index] == null && selected[index])
        {
            BuildPaths();
        }
        // Unselected entries, or entries that were still not built, get a fresh empty path each
        // call; the index is not range-checked here.
        if (cachedPaths[index] == null)
        {
            return new GraphicsPath();
        }
        return cachedPaths[index];
    }

    GraphicsPath ILayoutSource.GetPath(int index)
    {
        return GetPath(index);
    }

    public Matrix GetTransform(int index)
    {
        if (index < 0 || index > entries.Length - 1)
        {
            return new Matrix();
        }
        return entries[index].Transform;
    }

    Matrix ILayoutSource.GetTransform(int index)
    {
        return GetTransform(index);
    }

    public GraphicsPath GetOutline(int index)
    {
        if (index < 0 || index > entries.Length - 1)
        {
            return new GraphicsPath();
        }
        return entries[index].Outline;
    }

    GraphicsPath ILayoutSource.GetOutline(int index)
    {
        return GetOutline(index);
    }

    public RectangleF ArrangeBounds(LayoutContext context)
    {
        // Prepare runs before the context value is read.
        context.Prepare();
        DocumentProperties current = (DocumentProperties)context.GetValue(LanvoDex.Actions.PdfNamedAction.b("D", 3));

        // The properties are copied only when they differ, so an equal value keeps the existing
        // copy.
        if (!DocumentProperties.AreEqual(current, properties))
        {
            properties = new DocumentProperties(current);
        }
        // This returns the cached arranged bounds; setters reset them to an empty rectangle.
        return arrangedBounds;
    }

    private void BuildPaths()
    {
        float ascent = 0f;
        float descent = 0f;
        if (measurer != null)
        {
            GlyphMetrics metrics = new GlyphMetrics();
            ascent = metrics.GetAdvance();
            descent = metrics.GetOriginX();
            if (descent < 0f)
            {
                descent = -descent;
            }
        }
        // Without a nonzero ascent, the largest ascent and descent over the selected segments are
        // used; a segment with Bounds Y -8 and Height 11 gives ascent 8 and descent 3.
        if (ascent == 0f)
        {
            float maxAscent = 0f;
            float maxDescent = 0f;
            for (int i = 0; i < Count; i++)
            {
                if (!selected[i])
                {
                    continue;
                }
                PositionedElement element = GetSegment(i);
                if (element == null)
                {
                    continue;
                }
                RectangleF bounds = element.Bounds;
                ascent = -bounds.Y;
                descent = bounds.Height - ascent;
                if (ascent > maxAscent)
                {
                    maxAscent = ascent;
                }
                if (descent > maxDescent)
                {
                    maxDescent = descent;
                }
            }
            ascent = maxAscent;
            descent = maxDescent;
        }

        GraphicsPath[] built = new GraphicsPath[Count];
        bool[] continued = new bool[Count];
        float minWidth = -1f;
        float minHeight = -1f;
        for (int i = 0; i < Count; i++)
        {
            if (selected[i])
            {
                PositionedElement element = GetSegment(i);
                // The band spans from -ascent above the baseline to +descent below it, as wide as
                // the element.
                RectangleF rect = new RectangleF(0f, -ascent, element.Width, ascent + descent);
                // An entry whose band starts at or above and left of the origin is marked
                // continued; index 0 is marked true, and later entries copy the previous flag.
                if (rect.Y <= 0f && rect.X <= 0f)
                {
                    if (i <= 0)
                    {
                        continued[i] = true;
                    }
                    else
                    {
                        continued[i] = continued[i - 1];
                    }
                }
            }
            else
            {
                built[i] = null;
            }
        }

        // Only non-null built paths add to the union, and their bounds are used rather than their
        // exact outlines.
        GraphicsPath union = new GraphicsPath();
        for (int i = 0; i < Count; i++)
        {
            if (built[i] != null)
            {
                union.AddRectangle(built[i].GetBounds());
            }
        }
        RectangleF unionRect = union.GetBounds();

        // When the union is under 1.5 times minHeight tall, the run is treated as horizontal; each
        // non-continued path gets a band spanning the union's full height.
        if (unionRect.Height < minHeight * 1.5)
        {
            for (int i = 0; i < Count; i++)
            {
                if (continued[i] || built[i] == null)
                {
                    continue;
                }
                RectangleF current = built[i].GetBounds();
                float left = current.X;
                float width = current.Width;
                if (i < Count - 1 && built[i + 1] != null)
                {
                    RectangleF next = built[i + 1].GetBounds();
                    if (next.X > left)
                    {
                        float gap = next.X - left;
                        // When the next entry's left edge is within 85% to 115% of this width, the
                        // width moves halfway toward that gap; width 10 and gap 11 give 10.5.
                        if (gap < width * 1.15 && gap > width * 0.85)
                        {
                            width += (gap - width) * 0.5f;
                        }
                    }
                }
                built[i].AddRectangle(new RectangleF(left, unionRect.Y, width, unionRect.Height));
            }
        }
        else if (unionRect.Width < minWidth * 1.5)
        {
            for (int i = 0; i < Count; i++)
            {
                if (continued[i] || built[i] == null)
                {
                    continue;
                }
                RectangleF current = built[i].GetBounds();
                float top = current.Y;
                float height = current.Height;
                if (i < Count - 1 && built[i + 1] != null)
                {
                    RectangleF next = built[i + 1].GetBounds();
                    if (next.Y > top)
                    {
                        float gap = next.Y - top;
                        if (gap < height * 1.15 && gap > height * 0.85)
                        {
                            height += (gap - height) * 0.5f;
                        }
                    }
                }
                built[i].AddRectangle(new RectangleF(unionRect.X, top, unionRect.Width, height));
            }
        }

        // Slots are overwritten for all Count entries, including nulls for unselected ones.
        Array.Copy(built, 0, cachedPaths, 0, Count);
    }

    public Measurer Metrics
    {
        get
        {
            return measurer;
        }
    }

    Measurer ILayoutSource.Metrics
    {
        get
        {
            return Metrics;
        }
    }

    public LayoutHost Host
    {
        get
        {
            return host;
        }
    }

    public PositionedElement GetSegment(int index)
    {
        if (index >= 0 && index <= entries.Length - 1)
        {
            // The last entry, or any entry when there is no measurer, uses its plain element;
            // other entries are placed with offsets from the measurer for the pair made of this
            // code and the next.
            if (index >= entries.Length - 1 || measurer == null)
            {
                return entries[index].Element;
            }
            return entries[index].Place(measurer.GetHorizontalOffset(entries[index].GetCode(), entries[index + 1].GetCode()), measurer.GetVerticalOffset(entries[index].GetCode(), entries[index + 1].GetCode()));
        }
        // Out-of-range indexes get a new empty element.
        return new PositionedElement();
    }

    public GraphicsPath GetRawPath(int index)
    {
        if (index < 0 || index > entries.Length - 1)
        {
            return new GraphicsPath();
        }
        return entries[index].Outline;
    }

    GraphicsPath ILayoutSource.GetRawPath(int index)
    {
        return GetRawPath(index);
    }

    public RectangleF GetPathBounds(int index)
    {
        return GetPath(index).GetBounds();
    }

    RectangleF ILayoutSource.GetPathBounds(int index)
    {
        return GetPathBounds(index);
    }

    public PointF GetPoint(int index)
    {
        if (index >= 0 && index <= entries.Length - 1)
        {
            return entries[index].GetPosition();
        }
        // Index n returns the stored end point; any other out-of-range index gives (0,0).
        if (index == entries.Length)
        {
            return endPoint;
        }
        return new PointF();
    }

    public float[] CopyPoints(int start, int count, float[] points)
    {
        if (count < 0)
        {
            return new float[0];
        }
        if (points == null)
        {
            points = new float[count * 2];
        }
        if (start < 0)
        {
            return new float[0];
        }
        // A range may reach index n, one past the last entry, to include the end point.
        if (start + count > entries.Length + 1)
        {
            return new float[0];
        }
        // When the range ends at index n, the end point fills the last X/Y pair and count drops by
        // one so the loop reads only real entries; with 3 entries, start 2 and count 2 give
        // points[2..3] from endPoint and points[0..1] from entry 2.
        if (start + count == entries.Length + 1)
        {
            PointF[] array = new PointF[] { endPoint };
            count--;
            points[count * 2] = (float)array[0].X;
            points[count * 2 + 1] = (float)array[0].Y;
        }
        for (int i = start; i < start + count; i++)
        {
            PointF[] array = new PointF[] { entries[i].GetPosition() };
            points[(i - start) * 2] = (float)array[0].X;
            points[(i - start) * 2 + 1] = (float)array[0].Y;
        }
        return points;
    }

    public RectangleF UnionBounds
    {
        get
        {
            // An empty rectangle counts as not yet computed, so bounds that really are empty are
            // recomputed on each call.
            if (unionBounds.IsEmpty)
            {
                using (GraphicsPath graphicsPath = new GraphicsPath())
                {
                    for (int i = 0; i < Count; i++)
                    {
                        // Calling GetPath here can trigger BuildPaths.
                        graphicsPath.AddPath(GetPath(i), false);
                    }
                    unionBounds = graphicsPath.GetBounds();
                }
            }
            return unionBounds;
        }
    }

    RectangleF ILayoutSource.UnionBounds
    {
        get
        {
            return UnionBounds;
        }
    }

    public int Count
    {
        get
        {
            if (entries != null)
            {
                return entries.Length;
            }
            return 0;
        }
    }

    int ILayoutSource.Count
    {
        get
        {
            return Count;
        }
    }

    public GraphicsPath CombinedPath
    {
        get
        {
            // Only a null field triggers filling from the selected entries' outlines; the
            // constructor and the setters store a new empty path instead of null.
            if (combinedPath == null)
            {
                combinedPath = new GraphicsPath();
                for (int i = 0; i < entries.Length; i++)
                {
                    if (selected[i])
                    {
                        GraphicsPath graphicsPath = entries[i].Outline;
                        if (graphicsPath != null)
                        {
                            combinedPath.AddPath(graphicsPath, false);
                        }
                    }
                }
            }
            return combinedPath;
        }
    }

    public GraphicsPath TranslatePath(float offsetX, float offsetY)
    {
        Matrix matrix = new Matrix();
        matrix.Translate(offsetX, offsetY);
        // The stored combined path itself is transformed and returned, so the offset accumulates
        // over calls and applies to every later reader of the field.
        GraphicsPath path = combinedPath;
        path.Transform(matrix);
        return path;
    }

    public void SetSelected(int index, bool value)
    {
        // An unchanged value returns early and keeps all caches.
        if (value == this.selected[index])
        {
            return;
        }
        // All cached shapes derived from the entry set are reset; only this entry's cached path is
        // cleared, and other slots keep their built paths.
        this.combinedPath = new GraphicsPath();
        this.arrangedBounds = new RectangleF();
        this.unionBounds = new RectangleF();
        this.selected[index] = value;
        this.cachedPaths[index] = null;
    }

    public bool IsSelected(int index)
    {
        return selected[index];
    }

    bool ILayoutSource.IsSelected(int index)
    {
        return IsSelected(index);
    }

    public int MeasureLength(int start, int end)
    {
        int num = 0;
        FontEntry entry;

        // The range is clamped to the entries, and both ends are inclusive.
        if (start < 0)
        {
            start = 0;
        }

        if (end > this.entries.Length - 1)
        {
            end = this.entries.Length - 1;
        }

        for (int i = start; i <= end; i++)
        {
            entry = this.entries[i];
            // An entry with code -1 counts as one unit; any other adds the length of its text.
            if (entry.GetCode() != -1)
            {
                num += entry.GetText().Length;
            }
            else
            {
                num++;
            }
        }
        return num;
    }

    public RectangleF PathBounds
    {
        get
        {
            return CombinedPath.GetBounds();
        }
    }

    RectangleF ILayoutSource.PathBounds
    {
        get
        {
            return PathBounds;
        }
    }

    public void SetPoint(int index, PointF point)
    {
        if (index <= this.entries.Length - 1 && index >= 0)
        {
            this.combinedPath = new GraphicsPath();
            this.arrangedBounds = new RectangleF();
            this.entries[index].SetPosition(point);
            this.cachedPaths[index] = null;
            this.unionBounds = new RectangleF();
            return;
        }
        // Setting index n only moves the end point and leaves the caches as they are.
        if (index == this.entries.Length)
        {
            endPoint = point;
        }
    }

    public void SetTransform(int index, Matrix transform)
    {
        // Out-of-range indexes are ignored, and the stored transform is the caller's Matrix
        // object.
        if (index >= 0 && index <= entries.Length - 1)
        {
            combinedPath = new GraphicsPath();
            arrangedBounds = new RectangleF();
            unionBounds = new RectangleF();
            entries[index].Transform = transform;
            cachedPaths[index] = null;
        }
    }
}
