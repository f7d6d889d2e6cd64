/*
 * Holds a run of character mappings and answers per-index questions about them: character codes,
 * origins, transforms, paths and kerned layout items, with most out-of-range indices giving an
 * empty value instead of an exception. Per-segment paths, a combined path and two rectangles are
 * cached in fields; SetPointB, SetMatrix and SetSegmentVisibility replace those caches with fresh
 * empty objects and clear the affected segment slot, so GetSegmentPath rebuilds lazily through
 * BuildSegmentPaths. A visibility flag per mapping decides which segments take part in path
 * building and in the combined path. The position after the last mapping is kept separately as an
 * end point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The per-index arrays below are sized to the mapping count at construction, so one index
/// addresses the same character in all of them.
/// </summary>
internal class PathGroup : LayoutBase
{
    /// <summary>
    /// One flag per mapping, all true at first; hidden entries are skipped when segment paths and
    /// the combined path are built.
    /// </summary>
    private bool[] visibility;
    /// <summary>
    /// Pen position after the last mapping, reached through index == mapping count in
    /// PointBByIndex, GetPointsF and SetPointB.
    /// </summary>
    private PointF endPoint;
    /// <summary>
    /// Anchor from the previous CalcBoundingRect call, compared to detect a repeated request.
    /// </summary>
    private Anchor lastAnchor;
    private IVector vector;
    private CharacterMapping[] mappings;
    private ElementStyle style;
    /// <summary>
    /// Cached combined path; setters swap in a new empty GraphicsPath instead of null.
    /// </summary>
    private GraphicsPath allPaths;
    private RectangleF boundingRect;
    private RectangleF bounds;
    /// <summary>
    /// Lazily built per-segment paths; a null slot means not built yet or hidden.
    /// </summary>
    private GraphicsPath[] segmentPaths;

    public PathGroup(IVector vector, CharacterMapping[] mappings, ElementStyle style)
    {
        this.vector = vector;
        this.mappings = mappings;
        this.style = style;
        this.allPaths = new GraphicsPath();
        this.bounds = new RectangleF();
        this.boundingRect = new RectangleF();
        // mappings must not be null here, because Length is read directly, although GetCount
        // tolerates null.
        this.segmentPaths = new GraphicsPath[mappings.Length];
        this.visibility = new bool[mappings.Length];
        for (int i = 0; i < mappings.Length; i++)
        {
            this.visibility[i] = true;
        }
        // With no mappings the end point keeps its default of (0,0).
        if (mappings.Length > 0)
        {
            this.endPoint = mappings[mappings.Length - 1].GetOrigin();
            // Only the advance's X is added. For example, last origin (10,5) with advance X 7
            // gives an end point of (17,5).
            this.endPoint = new PointF(this.endPoint.X + mappings[mappings.Length - 1].GetAdvance().X, this.endPoint.Y);
        }
    }

    /// <summary>
    /// Returns the character code, or -1 when index is outside 0..count-1. With 3 mappings, index 3
    /// gives -1.
    /// </summary>
    public int GetItemX(int index)
    {
        if (index < 0)
        {
            return -1;
        }
        if (index > (this.mappings.Length - 1))
        {
            return -1;
        }
        return this.mappings[index].GetCharCode();
    }

    /// <summary>
    /// Copies codes of [start, start+count) into result starting at result[0]; a supplied array
    /// must hold count entries. With 5 mappings, start 2 count 3 copies indices 2..4, while start 3
    /// count 3 gives an empty array.
    /// </summary>
    public int[] GetItemsX(int start, int count, int[] result)
    {
        if (count < 0)
        {
            return new int[0];
        }
        if (start < 0)
        {
            return new int[0];
        }
        if ((start + count) > this.mappings.Length)
        {
            return new int[0];
        }
        if (result == null)
        {
            result = new int[count];
        }
        for (int i = start; i < (start + count); i++)
        {
            result[i - start] = this.mappings[i].GetCharCode();
        }
        return result;
    }

    /// <summary>
    /// index is not range-checked, so it must lie in 0..count-1. A build runs only for a visible,
    /// unbuilt slot, and a slot still null afterwards yields a new empty path, so the result is
    /// never null.
    /// </summary>
    public GraphicsPath GetSegmentPath(int index)
    {
        if ((this.segmentPaths[index] == null) && this.visibility[index])
        {
            this.BuildSegmentPaths();
        }
        if (this.segmentPaths[index] == null)
        {
            return new GraphicsPath();
        }
        return this.segmentPaths[index];
    }

    /// <summary>
    /// Out-of-range indices get a new identity Matrix; otherwise the mapping's Transform is
    /// returned.
    /// </summary>
    public Matrix GetMatrix(int index)
    {
        if (index < 0)
        {
            return new Matrix();
        }
        if (index > (this.mappings.Length - 1))
        {
            return new Matrix();
        }
        return this.mappings[index].Transform;
    }

    /// <summary>
    /// Returns the mapping's Path, the same value GetOffsetedSegment returns.
    /// </summary>
    public GraphicsPath GetArcPath(int index)
    {
        if (index < 0)
        {
            return new GraphicsPath();
        }
        if (index > (this.mappings.Length - 1))
        {
            return new GraphicsPath();
        }
        return this.mappings[index].Path;
    }

    /// <summary>
    /// FirstChar is called before the attribute is read. An anchor equal to the previous one takes
    /// the early return; otherwise the anchor is remembered and the same bounds field is returned.
    /// </summary>
    public RectangleF CalcBoundingRect(Canvas7 canvas)
    {
        canvas.FirstChar();
        Anchor anchor = (Anchor)canvas.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9));
        if (Anchor.AreEqual(anchor, this.lastAnchor))
        {
            return this.bounds;
        }
        if (this.bounds.IsEmpty)
        {
            this.bounds = new RectangleF();
        }
        this.lastAnchor = new Anchor(anchor);
        return this.bounds;
    }

    /// <summary>
    /// Works out a shared ascent and descent, then flags segments and, in whichever branch of the
    /// size test is taken, stretches each segment's rectangle to the union's full height or width,
    /// finally copying the array into segmentPaths.
    /// </summary>
    private void BuildSegmentPaths()
    {
        float ascent = 0f;
        float descent = 0f;
        // Ascent and descent come from Dimensions only when a vector is set.
        if (this.vector != null)
        {
            Dimensions dimensions = new Dimensions();
            ascent = dimensions.GetAscent();
            descent = dimensions.GetDescent();
            // Descent is stored as a positive distance, so -3 becomes 3.
            if (descent < 0f)
            {
                descent = -descent;
            }
        }
        // Fallback when no ascent is known: scan visible items' bounds, taking ascent as -Y and
        // descent as Height minus ascent. Bounds with Y -8 and height 11 give ascent 8 and descent
        // 3. The maxima start at 0, so negative values never win.
        if (ascent == 0f)
        {
            float maxAscent = 0f;
            float maxDescent = 0f;
            for (int i = 0; i < this.GetCount(); i++)
            {
                if (!this.visibility[i])
                {
                    continue;
                }
                LayoutItem item = this.GetSegmentPointA(i);
                if (item == null)
                {
                    continue;
                }
                RectangleF itemBounds = item.Bounds();
                ascent = -itemBounds.Y;
                descent = itemBounds.Height - ascent;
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

        // Scratch arrays indexed like the mappings; hidden entries stay null in pathArray.
        GraphicsPath[] pathArray = new GraphicsPath[this.GetCount()];
        bool[] flagArray = new bool[this.GetCount()];
        float width = -1f;
        float height = -1f;
        for (int j = 0; j < this.GetCount(); j++)
        {
            if (!this.visibility[j])
            {
                pathArray[j] = null;
                continue;
            }
            this.GetMatrix(j);
            LayoutItem item = this.GetSegmentPointA(j);
            // Rectangle spans from -ascent above the baseline to descent below it, with its width
            // taken from the item's Height().
            RectangleF rect = new RectangleF(0f, -ascent, item.Height(), ascent + descent);
            if ((rect.Y <= 0f) && (rect.X <= 0f))
            {
                // Flags form a leading run: the first entry sets true and later ones copy their
                // predecessor, while an entry failing the test keeps false and breaks the run.
                // Results T,T,F,T for the test give flags T,T,F,F.
                if (j <= 0)
                {
                    flagArray[j] = true;
                }
                else
                {
                    flagArray[j] = flagArray[j - 1];
                }
            }
        }

        GraphicsPath combined = new GraphicsPath();
        for (int k = 0; k < this.GetCount(); k++)
        {
            if (pathArray[k] != null)
            {
                combined.AddRectangle(pathArray[k].GetBounds());
            }
        }
        RectangleF union = combined.GetBounds();

        // Horizontal case: each unflagged, non-null segment gets a rectangle of the union's full
        // height.
        if (union.Height < (height * 1.5))
        {
            for (int v = 0; v < this.GetCount(); v++)
            {
                if (flagArray[v] || (pathArray[v] == null))
                {
                    continue;
                }
                RectangleF current = pathArray[v].GetBounds();
                float left = current.X;
                float segmentWidth = current.Width;
                if ((v < (this.GetCount() - 1)) && (pathArray[v + 1] != null))
                {
                    RectangleF next = pathArray[v + 1].GetBounds();
                    if (next.X > left)
                    {
                        float gap = next.X - left;
                        // A following segment whose start lies within 85% to 115% of this width
                        // splits the space between them. Width 10 with a gap of 11 gives half 0.5
                        // and width 10.5.
                        if ((gap < (segmentWidth * 1.15)) && (gap > (segmentWidth * 0.85)))
                        {
                            float half = (gap - segmentWidth) * 0.5f;
                            segmentWidth += half;
                        }
                    }
                }
                pathArray[v].AddRectangle(new RectangleF(left, union.Y, segmentWidth, union.Height));
            }
        }
        else if (union.Width < (width * 1.5))
        {
            // Vertical counterpart: segments get the union's full width, and height is adjusted by
            // the next segment's offset. Height 20 with a gap of 18 gives half -1, shrinking the
            // height to 19.
            for (int n = 0; n < this.GetCount(); n++)
            {
                if (flagArray[n] || (pathArray[n] == null))
                {
                    continue;
                }
                RectangleF current = pathArray[n].GetBounds();
                float top = current.Y;
                float segmentHeight = current.Height;
                if ((n < (this.GetCount() - 1)) && (pathArray[n + 1] != null))
                {
                    RectangleF next = pathArray[n + 1].GetBounds();
                    if (next.Y > top)
                    {
                        float gap = next.Y - top;
                        if ((gap < (segmentHeight * 1.15)) && (gap > (segmentHeight * 0.85)))
                        {
                            float half = (gap - segmentHeight) * 0.5f;
                            segmentHeight += half;
                        }
                    }
                }
                pathArray[n].AddRectangle(new RectangleF(union.X, top, union.Width, segmentHeight));
            }
        }

        // Overwrites every slot, so hidden segments end up null.
        Array.Copy(pathArray, 0, this.segmentPaths, 0, this.GetCount());
    }

    public IVector GetVector()
    {
        return this.vector;
    }

    public ElementStyle GetStyle()
    {
        return this.style;
    }

    /// <summary>
    /// The last mapping, or a group without a vector, gets the plain item. Otherwise the vector is
    /// queried with this code and the next code, and both values are passed to GetKernedItem.
    /// Out-of-range indices get a new LayoutItem.
    /// </summary>
    public LayoutItem GetSegmentPointA(int index)
    {
        if (index < 0)
        {
            return new LayoutItem();
        }
        if (index > (this.mappings.Length - 1))
        {
            return new LayoutItem();
        }
        if ((index >= (this.mappings.Length - 1)) || (this.vector == null))
        {
            return this.mappings[index].Item;
        }
        float offset = this.vector.GetOffset(this.mappings[index].GetCharCode(), this.mappings[index + 1].GetCharCode());
        float num = this.vector.Get(this.mappings[index].GetCharCode(), this.mappings[index + 1].GetCharCode());
        return this.mappings[index].GetKernedItem(offset, num);
    }

    public GraphicsPath GetOffsetedSegment(int index)
    {
        if (index < 0)
        {
            return new GraphicsPath();
        }
        if (index > (this.mappings.Length - 1))
        {
            return new GraphicsPath();
        }
        return this.mappings[index].Path;
    }

    /// <summary>
    /// May trigger a build through GetSegmentPath.
    /// </summary>
    public RectangleF GetSegmentBox(int index)
    {
        return this.GetSegmentPath(index).GetBounds();
    }

    /// <summary>
    /// index == count is checked before the range test, so the valid range is 0..count inclusive.
    /// With 4 mappings, index 4 gives endPoint and index 5 gives (0,0).
    /// </summary>
    public PointF PointBByIndex(int index)
    {
        if (index == this.mappings.Length)
        {
            return this.endPoint;
        }
        if (index < 0)
        {
            return new PointF();
        }
        if (index > (this.mappings.Length - 1))
        {
            return new PointF();
        }
        return this.mappings[index].GetOrigin();
    }

    /// <summary>
    /// Writes interleaved X,Y pairs, with the pair for start at result[0] and result[1]; a supplied
    /// array needs 2*count entries. Index count stands for the end point.
    /// </summary>
    public float[] GetPointsF(int start, int count, float[] result)
    {
        if (count < 0)
        {
            return new float[0];
        }
        if (start < 0)
        {
            return new float[0];
        }
        if ((start + count) > (this.mappings.Length + 1))
        {
            return new float[0];
        }
        if (result == null)
        {
            result = new float[count * 2];
        }
        // Handled before the loop because mappings[count] does not exist. With 3 mappings, start 2
        // and count 2, count drops to 1, the end point fills result[2..3] and mapping 2 fills
        // result[0..1].
        if ((start + count) == (this.mappings.Length + 1))
        {
            count--;
            result[count * 2] = this.endPoint.X;
            result[(count * 2) + 1] = this.endPoint.Y;
        }
        for (int index = start; index < (start + count); index++)
        {
            PointF point = this.mappings[index].GetOrigin();
            result[(index - start) * 2] = point.X;
            result[((index - start) * 2) + 1] = point.Y;
        }
        return result;
    }

    /// <summary>
    /// A non-empty cached rectangle is returned as is. The loop makes each segment path get built,
    /// and the rectangle is taken from the local path.
    /// </summary>
    public RectangleF BoundingRect()
    {
        if (!this.boundingRect.IsEmpty)
        {
            return this.boundingRect;
        }
        GraphicsPath path = new GraphicsPath();
        for (int num = 0; num < this.GetCount(); num++)
        {
            this.GetSegmentPath(num);
        }
        this.boundingRect = path.GetBounds();
        return this.boundingRect;
    }

    public int GetCount()
    {
        if (this.mappings != null)
        {
            return this.mappings.Length;
        }
        return 0;
    }

    /// <summary>
    /// While the field is non-null it is returned as is. Otherwise every visible mapping's non-null
    /// Path is appended.
    /// </summary>
    public GraphicsPath GetAllPaths()
    {
        if (this.allPaths != null)
        {
            return this.allPaths;
        }
        this.allPaths = new GraphicsPath();
        for (int num = 0; num < this.mappings.Length; num++)
        {
            if (!this.visibility[num])
            {
                continue;
            }
            GraphicsPath path = this.mappings[num].Path;
            if (path != null)
            {
                // connect false keeps each glyph's figure separate instead of joining it to the
                // previous figure.
                this.allPaths.AddPath(path, false);
            }
        }
        return this.allPaths;
    }

    /// <summary>
    /// Translates the cached field in place and returns that same object, so calls add up: dx 5
    /// twice shifts by 10.
    /// </summary>
    public GraphicsPath TransformedPath(float dx, float dy)
    {
        Matrix matrix = new Matrix();
        matrix.Translate(dx, dy);
        GraphicsPath path = this.allPaths;
        path.Transform(matrix);
        return path;
    }

    /// <summary>
    /// index is not range-checked. An unchanged value returns early and keeps the caches; a change
    /// resets them and clears only this segment's slot.
    /// </summary>
    public void SetSegmentVisibility(int index, bool visible)
    {
        if (visible == this.visibility[index])
        {
            return;
        }
        this.allPaths = new GraphicsPath();
        this.bounds = new RectangleF();
        this.boundingRect = new RectangleF();
        this.visibility[index] = visible;
        this.segmentPaths[index] = null;
    }

    public bool ItemIsVisible(int index)
    {
        return this.visibility[index];
    }

    /// <summary>
    /// Counts text length over the inclusive range, with start clamped to 0 and end to count-1.
    /// Entries with code -1 count as one. For texts "a" and "fi" plus one -1 entry the total is 4,
    /// and end &lt; start gives 0.
    /// </summary>
    public int TextLengthInAnnots(int start, int end)
    {
        int num = 0;
        if (start < 0)
        {
            start = 0;
        }
        if (end > (this.mappings.Length - 1))
        {
            end = this.mappings.Length - 1;
        }
        for (int index = start; index <= end; index++)
        {
            CharacterMapping item = this.mappings[index];
            if (item.GetCharCode() != -1)
            {
                string str = item.GetText();
                num += str.Length;
            }
            else
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Bounds of the combined path from GetAllPaths.
    /// </summary>
    public RectangleF BBox()
    {
        return this.GetAllPaths().GetBounds();
    }

    /// <summary>
    /// Setting the end point (index == count) touches no cache. A valid index resets the caches and
    /// clears that segment's slot. Other indices are ignored.
    /// </summary>
    public void SetPointB(int index, PointF point)
    {
        if (index == this.mappings.Length)
        {
            this.endPoint = point;
            return;
        }
        if (index < 0)
        {
            return;
        }
        if (index > (this.mappings.Length - 1))
        {
            return;
        }
        this.allPaths = new GraphicsPath();
        this.bounds = new RectangleF();
        this.mappings[index].SetOrigin(point);
        this.segmentPaths[index] = null;
        this.boundingRect = new RectangleF();
    }

    /// <summary>
    /// Out-of-range indices are ignored. Otherwise the caches are reset before the matrix is stored
    /// and the segment slot is cleared.
    /// </summary>
    public void SetMatrix(int index, Matrix matrix)
    {
        if (index < 0)
        {
            return;
        }
        if (index > (this.mappings.Length - 1))
        {
            return;
        }
        this.allPaths = new GraphicsPath();
        this.bounds = new RectangleF();
        this.boundingRect = new RectangleF();
        this.mappings[index].Transform = matrix;
        this.segmentPaths[index] = null;
    }
}
