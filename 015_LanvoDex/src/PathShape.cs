/*
 * Keeps a run of curve points in Curve and lays them out along one axis. It shifts them when the
 * position moves, spreads them by spacing, offset and spread values, and scales them about the
 * first point. IsVisible picks that axis: Y when true, X otherwise. isLaidOut is shared state:
 * SetScale clears it and Offsets, so the next GetLocation or GetOffsets reruns UpdateAnchor, which
 * calls ComputeEndPoint and then ApplyScale once. SegmentIndices maps segments to source indices,
 * each segment owning GetPointValue(segment, segment) entries; BuildPath, FindNextIndex and
 * FindPreviousIndex walk it that way.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
class PathShape : PathElementBase
{
    /// <summary>
    /// Distance of each curve point from the first point along the layout axis. Null means it is
    /// stale and GetOffsets rebuilds it.
    /// </summary>
    internal float[] Offsets;

    /// <summary>
    /// SetScale forces either this or ScaleY to 1, depending on IsVisible, so scaling only acts
    /// along the layout axis.
    /// </summary>
    internal float ScaleX = 1f;

    internal float ScaleY = 1f;

    /// <summary>
    /// The constructor replaces this with null, so readers such as GetSegment, GetPointCount and
    /// GetOutline fall back to empty results.
    /// </summary>
    internal SegmentPathCache Curve = new SegmentPathCache(null, new GlyphRun[0], new LocaleSettings());

    internal PathMeasure Path;

    /// <summary>
    /// The static constructor fills this using the current Count as each key. The keys are
    /// therefore consecutive ints from 0 in insertion order: 0 to 2 are FourthHandle to
    /// SixthHandle, and 3 to 5 are FirstHandle to ThirdHandle.
    /// </summary>
    internal static Hashtable HandleTypes;

    /// <summary>
    /// Keyed the same way as HandleTypes: 0 is StartCursor and 1 is RotateCursor.
    /// </summary>
    internal static Hashtable CursorTypes;

    internal int[] SegmentIndices;

    /// <summary>
    /// Same epsilon that AreEqual writes out inline.
    /// </summary>
    public const float Tolerance = 1E-05f;

    /// <summary>
    /// End point produced by UpdateAnchor and returned by GetLocation. ApplyScale multiplies it
    /// about (0,0), not about the first curve point.
    /// </summary>
    internal System.Drawing.PointF Anchor;

    internal bool IsVisible = true;

    /// <summary>
    /// When false, UpdateAnchor asks ApplyScale to scale each segment's matrix as well as the point
    /// positions.
    /// </summary>
    internal bool IsUniform = true;

    internal System.Drawing.PointF Position;

    internal System.Drawing.PointF EmptyOrigin = new System.Drawing.PointF();

    /// <summary>
    /// Together with isLaidOut, this decides whether SetPosition moves the existing curve points.
    /// </summary>
    private bool isArranged;

    /// <summary>
    /// Set once UpdateAnchor has run, so later calls return at once. Only SetScale clears it.
    /// </summary>
    private bool isLaidOut;

    private bool isMeasured;

    internal TextCursor Source;

    static readonly TextCursor FirstHandle;

    static readonly TextCursor SecondHandle;

    static readonly TextCursor ThirdHandle;

    static readonly TextCursor FourthHandle;

    public static readonly TextCursor FirstMarker;

    public static readonly TextCursor SecondMarker;

    public static readonly TextCursor ThirdMarker;

    public static readonly TextCursor FourthMarker;

    static readonly TextCursor FifthHandle;

    static readonly TextCursor SixthHandle;

    static readonly TextCursor SeventhHandle;

    public static readonly TextCursor StartCursor;

    public static readonly TextCursor MidCursor;

    public static readonly TextCursor EndCursor;

    public static readonly TextCursor RotateCursor;

    static readonly TextCursor SpareCursor;

    static readonly TextCursor VisibleMarker;

    static PathShape()
    {
        {
            HandleTypes = new Hashtable();
            CursorTypes = new Hashtable();
            FirstHandle = new TextCursor(spr3486.zqin);
            SecondHandle = new TextCursor(spr3486.zqin);
            ThirdHandle = new TextCursor(spr3486.zqin);
            FourthHandle = new TextCursor(spr3486.zqin);
            FirstMarker = new TextCursor(spr3486.zqin);
            SecondMarker = new TextCursor(spr3486.zqin);
            ThirdMarker = new TextCursor(spr3486.zqin);
            FourthMarker = new TextCursor(spr3486.zqin);
            FifthHandle = new TextCursor(spr3486.zqin);
            SixthHandle = new TextCursor(spr3486.zqin);
            SeventhHandle = new TextCursor(spr3486.zqin);
            StartCursor = new TextCursor(spr3486.zqin);
            MidCursor = new TextCursor(spr3486.zqin);
            EndCursor = new TextCursor(spr3486.zqin);
            RotateCursor = new TextCursor(spr3486.zqin);
            SpareCursor = new TextCursor(spr3486.zqin);
            VisibleMarker = new TextCursor(spr3486.zqin);
            HandleTypes.Add(HandleTypes.Count, FourthHandle);
            HandleTypes.Add(HandleTypes.Count, FifthHandle);
            HandleTypes.Add(HandleTypes.Count, SixthHandle);
            CursorTypes.Add(CursorTypes.Count, StartCursor);
            CursorTypes.Add(CursorTypes.Count, RotateCursor);
            HandleTypes.Add(HandleTypes.Count, FirstHandle);
            HandleTypes.Add(HandleTypes.Count, SecondHandle);
            HandleTypes.Add(HandleTypes.Count, ThirdHandle);
        }
    }

    /// <summary>
    /// Stores the source, position and index map and drops the curve. IsVisible is true only when
    /// the stored property is the very VisibleMarker instance, because the cast to object makes ==
    /// a reference comparison. Path wraps a new empty GraphicsPath when the zqit property is
    /// absent.
    /// </summary>
    public PathShape(TextCursor source, int[] indices, System.Drawing.PointF position, LocaleSettings settings)
    {
        Source = source;
        Position = position;
        SegmentIndices = indices;
        Curve = null;
        if (Source != null)
        {
            // FirstChar is called before properties are read here, as in IsHidden, GetAngle and
            // UpdateAnchor.
            Source.FirstChar();
        }
        IsVisible = source.GetProperty(spr3486.zqiq) == (object)VisibleMarker;
        if (source.GetProperty(spr3486.zqit) == null)
        {
            Path = new PathMeasure(new GraphicsPath());
        }
        else
        {
            Path = (PathMeasure)source.GetProperty(spr3486.zqiq);
        }
    }

    [SpecialName]
    public virtual SegmentPathCache GetCurve()
    {
        return Curve;
    }

    [SpecialName]
    public virtual System.Drawing.PointF GetAnchorPoint()
    {
        return Position;
    }

    [SpecialName]
    public virtual void SetPosition(System.Drawing.PointF position)
    {
        // Exact float comparison; an unchanged position returns early and leaves isMeasured as it
        // is.
        if (position.X == Position.X && position.Y == Position.Y)
        {
            return;
        }
        // Points are moved only once layout has placed them. Every one of the count+1 points gets
        // the same delta: moving from (10,5) to (12,5) adds 2 to each X.
        if (isArranged || isLaidOut)
        {
            float offsetX = position.X - Position.X;
            float offsetY = position.Y - Position.Y;
            int count = Curve.Count();
            // The copied array interleaves x and y per point, which is why point i sits at 2*i and
            // 2*i+1.
            float[] points = Curve.CopySegmentPoints(0, count + 1, (float[])null);
            System.Drawing.PointF point = new System.Drawing.PointF();
            for (int index = 0; index <= count; ++index)
            {
                point.X = points[2 * index] + offsetX;
                point.Y = points[2 * index + 1] + offsetY;
                Curve.SetSegmentPoint(index, point);
            }
        }
        Position = position;
        isMeasured = false;
    }

    public virtual void SetScale(float scaleX, float scaleY, bool uniform)
    {
        // With IsVisible true, SetScale(2, 3, true) stores ScaleX = 1 and ScaleY = 3.
        if (IsVisible)
        {
            scaleX = 1f;
        }
        else
        {
            scaleY = 1f;
        }
        if (scaleX == ScaleX && scaleY == ScaleY && uniform == IsUniform)
        {
            return;
        }
        // Clearing the layout flag and the cached offsets makes the next GetLocation or GetOffsets
        // run UpdateAnchor again, which applies the new scale.
        isLaidOut = false;
        Offsets = null;
        isMeasured = false;
        ScaleX = scaleX;
        ScaleY = scaleY;
        IsUniform = uniform;
    }

    public virtual PaddedBox GetSegment(int index)
    {
        return (Curve != null) ? Curve.BuildSegmentGeometry(index) : new PaddedBox();
    }

    [SpecialName]
    public virtual CharMetrics GetState()
    {
        return new CharMetrics();
    }

    [SpecialName]
    public virtual int GetPointCount()
    {
        return (Curve != null) ? Curve.Count() : 0;
    }

    public virtual int GetPointValue(int start, int end)
    {
        return (Curve != null) ? Curve.GetTotalTextLength(start, end) : 0;
    }

    [SpecialName]
    internal bool IsHidden()
    {
        int flags;
        Source.FirstChar();
        flags = 0;
        if (Source.GetProperty(spr3486.zqit) != null)
        {
            flags = (int)Source.GetProperty(spr3486.zqit);
        }
        // Hidden when bit 0 of the zqit value is clear, which includes the property being absent
        // (flags stays 0).
        return ((flags & 1) == 0);
    }

    [SpecialName]
    public virtual System.Drawing.PointF GetLocation()
    {
        // Lays the curve out on first use, so the anchor reflects spacing and scale.
        UpdateAnchor();
        return Anchor;
    }

    [SpecialName]
    public virtual System.Drawing.Drawing2D.GraphicsPath GetOutline()
    {
        return (Curve != null) ? Curve.GetOutlinePath() : new GraphicsPath();
    }

    [SpecialName]
    public virtual float[] GetOffsets()
    {
        // Built lazily and cached. An absent curve yields a cached empty array, not null.
        if (Offsets == null)
        {
            if (!isLaidOut)
            {
                UpdateAnchor();
            }
            Offsets = new float[0];
            if (Curve != null)
            {
                int count = Curve.Count();
                float[] points = Curve.CopySegmentPoints(0, count + 1, (float[])null);
                Offsets = new float[count + 1];
                // Axis 1 selects the Y components. With IsVisible true and point Y values 4, 7,
                // 12, the offsets are 0, 3, 8.
                int axis = IsVisible ? 1 : 0;
                float origin = points[axis];
                for (int index = 0; index < count + 1; ++index)
                {
                    Offsets[index] = points[2 * index + axis] - origin;
                }
            }
        }
        return Offsets;
    }

    public virtual GraphicsPath CreateSegmentPath(int index)
    {
        GraphicsPath path = new GraphicsPath();
        return path;
    }

    [SpecialName]
    public virtual System.Drawing.RectangleF GetBounds4()
    {
        return (Curve != null) ? Curve.ComputeBounds(Source) : new System.Drawing.RectangleF();
    }

    public virtual float GetSegmentAngle(int index)
    {
        // The index is ignored, so every segment reports the same snapped angle.
        return GetAngle();
    }

    public virtual System.Drawing.Drawing2D.GraphicsPath BuildPath(int start, int end)
    {
        int swap;
        // Swapping makes the inclusive range work whichever order the bounds arrive in.
        if (start > end)
        {
            swap = start;
            start = end;
            end = swap;
        }
        GraphicsPath path = null;
        int count = GetPointCount();
        int position = 0;
        for (int segment = 0; segment < count; ++segment)
        {
            // Each segment is tested only by the first index entry it owns. The position then
            // advances past all entries that segment owns.
            int value = SegmentIndices[position];
            if (value >= start && value <= end && Curve.IsSegmentActive(segment))
            {
                GraphicsPath segmentPath = Curve.GetSegmentOutline(segment);
                if (segmentPath != null)
                {
                    if (path == null)
                    {
                        path = new GraphicsPath();
                    }
                    path.AddPath(segmentPath, false);
                }
            }
            position += GetPointValue(segment, segment);
            // Clamped to the last entry, so later segments are tested against that entry instead
            // of reading past the array.
            if (position >= SegmentIndices.Length)
            {
                position = SegmentIndices.Length - 1;
            }
        }
        // Null when no active segment in range had an outline.
        return path;
    }

    public static bool AreEqual(float first, float second)
    {
        // Strictly within 1e-5 either way: 1.0 and 1.000005 are equal, while 1.0 and 1.00002 are
        // not.
        return first + 1e-05f > second && first - 1e-05f < second;
    }

    [SpecialName]
    internal virtual int GetAngle()
    {
        int angle = 0;
        Source.FirstChar();
        float rotation = 0f;
        // The zqis property is consulted only when IsVisible is true; otherwise, or when it is
        // absent, the zqit value is used.
        if (Source.GetProperty(spr3486.zqis) != null && IsVisible)
        {
            rotation = (int)Source.GetProperty(spr3486.zqis);
        }
        else if (Source.GetProperty(spr3486.zqit) != null)
        {
            rotation = (int)Source.GetProperty(spr3486.zqit);
        }
        if (rotation != 0f)
        {
            angle = (int)rotation;
        }
        // Normalizes into [0, 360), so -100 becomes 260.
        while (angle < 0)
        {
            angle += 360;
        }
        while (angle >= 360)
        {
            angle -= 360;
        }
        // Snaps to a quadrant with upper bounds inclusive: 45 gives 0, 46 and 135 give 90, 225
        // gives 180, 226 and 315 give 270, and 316 gives 0. For example, 260 gives 270.
        if (angle <= 45 || angle > 315)
        {
            return 0;
        }
        if (angle <= 135)
        {
            return 90;
        }
        if (angle <= 225)
        {
            return 180;
        }
        return 270;
    }

    public virtual bool ContainsIndex(int index)
    {
        for (int position = 0; position < SegmentIndices.Length; ++position)
        {
            {
                if (index == SegmentIndices[position])
                {
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public static void MergePaths(GraphicsPath target, GraphicsPath[] paths, int count)
    {
        int merged;
        int index;
        // Merges pairwise: each pass appends odd slots into the even slot before them, compacts
        // the survivors to the front and halves count. With count 5, the first pass leaves (0+1)
        // and (2+3+4), because the unpaired last path joins the last merged slot; the second pass
        // joins those two. The array is modified and slots are nulled; a count of 0 leaves target
        // unchanged.
        while (count > 1)
        {
            for (merged = 0, index = 1; index < count; index += 2)
            {
                paths[index - 1].AddPath(paths[index], false);
                paths[merged++] = paths[index - 1];
                paths[index] = null;
            }
            if ((count & 1) == 1)
            {
                paths[merged - 1].AddPath(paths[count - 1], false);
            }
            count /= 2;
        }
        if (count == 1)
        {
            target.AddPath(paths[0], false);
        }
    }

    internal virtual void UpdateAnchor()
    {
        bool hasSpacing;
        // Layout runs once until SetScale clears the flag.
        if (isLaidOut)
        {
            return;
        }
        Source.FirstChar();
        hasSpacing = false;
        if (Source.GetProperty(spr3486.zqim) != null)
        {
            hasSpacing = (bool)Source.GetProperty(spr3486.zqim);
        }
        // ComputeEndPoint runs only when the zqim property is true. It then needs the three other
        // properties to hold boxed floats for the unboxing casts.
        if (hasSpacing)
        {
            Anchor = ComputeEndPoint((float)Source.GetProperty(spr3486.zqin), (float)Source.GetProperty(spr3486.zqio), (float)Source.GetProperty(spr3486.zqip));
            isArranged = false;
        }
        // Scaling comes after spacing, so spacing is applied in unscaled units.
        ApplyScale(!IsUniform);
        isLaidOut = true;
        isMeasured = false;
    }

    internal virtual System.Drawing.PointF ComputeEndPoint(float spacing, float offset, float spread)
    {
        bool noSpacing = true;
        bool hasSpread = false;
        bool hasOffset = false;
        float spacingValue = 0f;
        float offsetValue = 0f;
        // A zero argument is treated as absent for that adjustment.
        if (spacing != 0f)
        {
            spacingValue = spacing;
            noSpacing = false;
        }
        if (offset != 0f)
        {
            offsetValue = offset;
            hasOffset = true;
        }
        if (spread != 0f)
        {
            hasSpread = true;
        }
        if (Curve == null)
        {
            return new System.Drawing.PointF();
        }
        int count = Curve.Count();
        float stepX;
        float stepY;
        System.Drawing.PointF[] points = new System.Drawing.PointF[count + 1];
        System.Drawing.PointF previous = Curve.GetPoint(0);
        Curve.GetSegmentValue(0);
        float x = previous.X;
        float y = previous.Y;
        System.Drawing.PointF last = Curve.GetPoint(count - 1);
        // Starts from the current Anchor minus the span from the first point to point count-1.
        System.Drawing.PointF origin = new System.Drawing.PointF(Anchor.X - (last.X - x), Anchor.Y - (last.Y - y));
        try
        {
            // First pass: each step along the layout axis grows by spacing + offset, and point 0
            // stays fixed. With IsVisible false, spacing 2, offset 1 and X values 0, 10, 20 (count
            // 2), the new X values are 0, 13, 26.
            if (count > 1 && (hasOffset || !noSpacing))
            {
                for (int index = 1; index <= count; ++index)
                {
                    System.Drawing.PointF current = Curve.GetPoint(index);
                    if (index != count)
                    {
                        Curve.GetSegmentValue(index);
                    }
                    stepX = current.X - previous.X;
                    stepY = current.Y - previous.Y;
                    if (IsVisible)
                    {
                        stepY += spacingValue + offsetValue;
                    }
                    else
                    {
                        stepX += spacingValue + offsetValue;
                    }
                    x += stepX;
                    y += stepY;
                    points[index] = new System.Drawing.PointF(x, y);
                    previous = current;
                }
                for (int index = 1; index <= count; ++index)
                {
                    Curve.SetSegmentPoint(index, points[index]);
                }
            }
            // The origin moves by the added amount only once, not once per step.
            if (IsVisible)
            {
                origin.Y = origin.Y + spacingValue + offsetValue;
            }
            else
            {
                origin.X = origin.X + spacingValue + offsetValue;
            }
            previous = Curve.GetPoint(0);
            x = previous.X;
            y = previous.Y;
            // Second pass: a run of consecutive segments that are narrower than 0.01 or hidden is
            // spread evenly over the distance to the run's last point, plus the spread amount.
            if (count > 1 && hasSpread)
            {
                int index = 1;
                while (index < count)
                {
                    System.Drawing.PointF current = Curve.GetPoint(index);
                    bool collapsed = false;
                    int first = index;
                    int lastIndex = index;
                    PaddedBox box = Curve.BuildSegmentGeometry(index);
                    while (true)
                    {
                        System.Drawing.RectangleF bounds = box.Bounds();
                        if (!(bounds.Width < 0.01 || box.IsHidden()))
                        {
                            break;
                        }
                        collapsed = true;
                        // The run stops at count-1, so GetPoint and BuildSegmentGeometry never go
                        // past the final segment.
                        if (index == count - 1)
                        {
                            break;
                        }
                        index++;
                        lastIndex++;
                        current = Curve.GetPoint(index);
                        box = Curve.BuildSegmentGeometry(index);
                    }
                    if (!collapsed)
                    {
                        stepX = current.X - previous.X;
                        stepY = current.Y - previous.Y;
                        x += stepX;
                        y += stepY;
                        points[index] = new System.Drawing.PointF(x, y);
                    }
                    else
                    {
                        // For example, if segments 2 and 3 collapse with previous X 10 and current
                        // X 10 and spread 6, then gaps is 1 and each step is 0/2 + 3. Points 2 and
                        // 3 land at X 13 and 16.
                        int gaps = lastIndex - first;
                        stepX = (current.X - previous.X) / (gaps + 1);
                        stepY = (current.Y - previous.Y) / (gaps + 1);
                        if (IsVisible)
                        {
                            stepY += spread / (gaps + 1);
                        }
                        else
                        {
                            stepX += spread / (gaps + 1);
                        }
                        for (int target = first; target <= lastIndex; ++target)
                        {
                            x += stepX;
                            y += stepY;
                            points[target] = new System.Drawing.PointF(x, y);
                        }
                    }
                    previous = current;
                    index++;
                }
                // The final point keeps its original distance from the last point handled.
                System.Drawing.PointF end = Curve.GetPoint(count);
                x += end.X - previous.X;
                y += end.Y - previous.Y;
                points[count] = new System.Drawing.PointF(x, y);
                for (int target = 1; target <= count; ++target)
                {
                    Curve.SetSegmentPoint(target, points[target]);
                }
            }
        }
        catch (Exception)
        {
        }
        // Any exception in either pass is discarded. The result is the origin plus the span from
        // point 0 to point count-1 as the curve now holds them.
        System.Drawing.PointF lastPoint = Curve.GetPoint(count - 1);
        System.Drawing.PointF firstPoint = Curve.GetPoint(0);
        return new System.Drawing.PointF((lastPoint.X - firstPoint.X) + origin.X, (lastPoint.Y - firstPoint.Y) + origin.Y);
    }

    internal virtual void ApplyScale(bool scaleSegments)
    {
        System.Drawing.Drawing2D.Matrix scale;
        float[] points;
        float originX, originY;
        System.Drawing.PointF point;
        // Nothing to do at unit scale.
        if (ScaleX == 1f && ScaleY == 1f)
        {
            return;
        }
        scale = new Matrix();
        scale.Scale(ScaleX, ScaleY);
        if (Curve == null)
        {
            return;
        }
        int count = Curve.Count();
        points = Curve.CopySegmentPoints(0, count + 1, (float[])null);
        // Scaling is about the first point, which stays fixed: with ScaleY 2, first Y 5 and a
        // point at Y 8, that point moves to 11.
        originX = points[0];
        originY = points[1];
        point = new System.Drawing.PointF();
        for (int index = 0; index <= count; ++index)
        {
            float offsetX = points[2 * index] - originX;
            float offsetY = points[2 * index + 1] - originY;
            point.X = originX + offsetX * ScaleX;
            point.Y = originY + offsetY * ScaleY;
            Curve.SetSegmentPoint(index, point);
            // The final endpoint has no segment of its own, so it gets no matrix. A segment
            // without a matrix receives the scale matrix; an existing matrix is scaled and set
            // back.
            if (scaleSegments && index != count)
            {
                Matrix matrix = Curve.GetSegmentMatrix(index);
                if (matrix == null)
                {
                    Curve.SetSegmentMatrix(index, scale);
                }
                else
                {
                    matrix.Scale(ScaleX, ScaleY);
                    Curve.SetSegmentMatrix(index, matrix);
                }
            }
        }
        isArranged = false;
        Anchor = new System.Drawing.PointF(Anchor.X * ScaleX, Anchor.Y * ScaleY);
    }

    [SpecialName]
    public virtual System.Drawing.RectangleF GetInflatedBounds()
    {
        if (Curve != null)
        {
            System.Drawing.RectangleF bounds = Curve.Bounds();
            System.Drawing.RectangleF margin = CreateSegmentPath(1).GetBounds();
            // The curve bounds grow on each side by the width and height of CreateSegmentPath(1)'s
            // bounds.
            bounds.Inflate(margin.Width, margin.Height);
            return bounds;
        }
        return new System.Drawing.RectangleF();
    }

    [SpecialName]
    public virtual System.Drawing.PointF GetStartPoint()
    {
        // When Path is set, the result is the (0,0) EmptyOrigin; otherwise it is the laid-out
        // location.
        return (Path != null) ? EmptyOrigin : GetLocation();
    }

    public virtual int FindNextIndex(int index)
    {
        int count = GetPointCount();
        int position = 0;
        // Walks SegmentIndices forward, each segment owning GetPointValue entries. With lengths 2
        // and 1 and entries [7, 9, 9], index 9 yields segment 0.
        for (int segment = 0; segment < count; ++segment)
        {
            int length = GetPointValue(segment, segment);
            for (int step = 0; step < length; ++step)
            {
                int value = SegmentIndices[position++];
                if (value == index)
                {
                    return segment;
                }
                // Returns -1 once the entries run out, before any read past the end.
                if (position >= SegmentIndices.Length)
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    public virtual int FindPreviousIndex(int index)
    {
        int count = GetPointCount();
        int position = SegmentIndices.Length - 1;
        // The same walk runs backwards, so a duplicated index resolves to the last segment owning
        // it: [7, 9, 9] with lengths 2 and 1 gives segment 1 for index 9.
        for (int segment = count - 1; segment >= 0; --segment)
        {
            int length = GetPointValue(segment, segment);
            for (int step = 0; step < length; ++step)
            {
                int value = SegmentIndices[position--];
                if (value == index)
                {
                    return segment;
                }
                if (position < 0)
                {
                    return -1;
                }
            }
        }
        return -1;
    }
}
