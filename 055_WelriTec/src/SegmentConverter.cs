/*
 * Converts a shape element into layout info made of polyline paths by acting as a path visitor.
 * Convert first picks the geometry to trace with CreateOutline, then makes the outline accept this
 * visitor: Initialize opens a fresh path and hull-index list for each path node, WriteRun and
 * WriteRuns append points, and Finish prunes the path before adding it to the shared layoutInfo. A
 * child element is converted by a separate instance, and its first path becomes the inner path.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentConverter : LineEndingBase
{
    /// <summary>
    /// Path indices of the second control point of each Bezier segment in the current path, in
    /// ascending order; filled by WriteRuns and read when the path is pruned.
    /// </summary>
    private ArrayList hullIndices;
    private PolylinePath path;
    private LayoutInfo layoutInfo;
    private GeometryBuilder geometry;

    public SegmentConverter()
    {
        this.geometry = new GeometryBuilder();
    }

    internal static LayoutInfo Create(ShapeElement element)
    {
        // A new instance per call keeps path, hull indices and layoutInfo separate, which the
        // recursive child conversion in Convert relies on.
        SegmentConverter converter = new SegmentConverter();
        return converter.Convert(element);
    }

    public override void Initialize(PathNode node)
    {
        this.path = new PolylinePath();
        this.hullIndices = new ArrayList();
    }

    public override void Finish(PathNode node)
    {
        this.Cleanup();
        this.layoutInfo.AddPath(this.path);
    }

    public override void WriteRun(BorderElement element)
    {
        this.path.AddPoints(element.Points, true);
    }

    public override void WriteRuns(CubicBezierCommand command)
    {
        BezierSegment2 curve = command.Curve;
        PathSegment[] array = curve.GetSegments();
        int i = 0;

        while (i < array.Length)
        {
            // Control points are stored as path vertices, and each second control point's index is
            // recorded so Cleanup can test its turn against its neighbours.
            this.path.AddPoint(array[i].ControlPoint1);
            this.path.AddPoint(array[i].ControlPoint2);
            this.hullIndices.Add(this.path.Count - 1);
            i++;
        }
        // Only the last segment's end point is written; end points between segments are not added
        // by this loop.
        this.path.AddPoint(array[array.Length - 1].EndPoint);
    }

    private LayoutInfo Convert(ShapeElement element)
    {
        this.layoutInfo = new LayoutInfo();
        ShapeElement outline = this.CreateOutline(element);

        if (!SegmentConverter.IsVisible(outline))
        {
            // An outline with neither a visible pen nor a visible fill yields a layout holding one
            // empty path, returned without calling SetValid.
            return new LayoutInfo(new PolylinePath());
        }

        ((IGraphicsNode)outline).Accept(this);

        if (element.Child != null)
        {
            LayoutInfo childInfo = SegmentConverter.Create(element.Child);
            PolylinePath childPath = null;

            if (childInfo.PathCount > 0)
            {
                childPath = childInfo.GetPath(0);
            }

            if (childPath != null)
            {
                this.layoutInfo.SetInnerPath(childPath);
            }
        }

        if (TransformMatrix.NotEquals(element.Transform, null))
        {
            this.layoutInfo.SetTransform(element.Transform);
        }

        this.layoutInfo.SetValid(true);
        return this.layoutInfo;
    }

    private ShapeElement CreateOutline(ShapeElement element)
    {
        if (element.Pen == null)
        {
            return element;
        }

        ShapeElement outline = this.geometry.Build(element, false, false);
        outline.Pen = new CurveProfile(ColorKind.Default);
        outline.Pen.SetScale(1f);

        bool filled = element.Fill != null || element.IsClosed;

        float num;
        // A zero pen width falls back to 0.75 for the inner offset; the outer offset in Combine
        // still uses the pen's own width.
        if (element.Pen.Width == 0f)
        {
            num = 0.75f;
        }
        else
        {
            num = element.Pen.Width;
        }

        // A filled shape with a zero-width pen keeps the built outline without any offset.
        if (filled && element.Pen.Width == 0f)
        {
            return outline;
        }

        // Example: width 2 gives an inner offset of -1 and, for an unfilled shape, an outer offset
        // of +1 in Combine.
        ShapeElement inner = OutlineBuilder.Offset(outline, -num * 0.5f);

        if (filled)
        {
            return inner;
        }

        return SegmentConverter.Combine(element.Pen.Width, outline, inner);
    }

    private static ShapeElement Combine(float width, ShapeElement outline, ShapeElement inner)
    {
        ShapeElement outer = OutlineBuilder.Offset(outline, width * 0.5f);
        outer = ShapeUtil.Normalize(outer);

        for (int i = 0; i < ((ElementCollection)outer).Count; i++)
        {
            // All outer pieces except the last are appended to inner; the last outer piece's items
            // overwrite the first inner piece's items index by index.
            if (i != ((ElementCollection)outer).Count - 1)
            {
                ((ElementCollection)inner).Add(((ElementCollection)outer).GetItem(i));
            }
            else
            {
                PathNode last = (PathNode)((ElementCollection)outer).GetItem(i);
                PathNode first = (PathNode)((ElementCollection)inner).GetItem(0);

                for (int j = 0; j < ((ElementCollection)last).Count; j++)
                {
                    ((ElementCollection)first).SetItem(j, ((ElementCollection)last).GetItem(j));
                }
            }
        }
        return inner;
    }

    /// <summary>
    /// Hull points go first so the recorded hull indices still match the unpruned path.
    /// </summary>
    private void Cleanup()
    {
        this.RemoveHullPoints();
        this.RemoveDuplicatePoints();
    }

    private void RemoveHullPoints()
    {
        ArrayList arrayList = this.FindRemovableHullPoints();
        int num = 0;

        while (num < arrayList.Count)
        {
            // Indices are ascending, so each earlier removal shifts later ones down by one:
            // recorded 4 and 7 remove positions 4 then 6.
            this.path.RemoveAt(((int)arrayList[num]) - num);
            num++;
        }
    }

    private ArrayList FindRemovableHullPoints()
    {
        ArrayList arrayList = new ArrayList();
        int num = 0;

        while (num < this.hullIndices.Count)
        {
            int num2 = (int)this.hullIndices[num];

            // num2 - 1 is the first control point and num2 + 1 the next point written, which
            // exists because WriteRuns always ends with an end point.
            if (SegmentConverter.IsRemovableTurn(
                    this.path.GetVertex(num2 - 1).Position,
                    this.path.GetVertex(num2).Position,
                    this.path.GetVertex(num2 + 1).Position,
                    this.path.IsClosed))
            {
                arrayList.Add(num2);
            }
            num++;
        }
        return arrayList;
    }

    /// <summary>
    /// For a closed path the result is below XOR reversed; for an open path it is the negation, so
    /// the same turn is removed in one case and kept in the other.
    /// </summary>
    private static bool IsRemovableTurn(PointF start, PointF middle, PointF end, bool closed)
    {
        Line2D line = new Line2D(start, end);

        bool below = !line.IsAbove(middle);

        bool reversed = (start.X - end.X) > 0f;

        if (closed)
        {
            return below ^ reversed;
        }

        if (reversed)
        {
            return below;
        }
        return !below;
    }

    private void RemoveDuplicatePoints()
    {
        if (this.path.Count < 2)
        {
            return;
        }

        ArrayList arrayList = new ArrayList();
        int num = this.path.Count;
        int num2 = 1;

        // Each point from index 1 to Count - 2 is compared with its predecessor, so the last point
        // stays even if it repeats the one before it.
        while (num2 < num - 1)
        {
            if (GeometryHelper.ArePointsEqual(this.path.GetVertex(num2 - 1).Position,
                this.path.GetVertex(num2).Position))
            {
                arrayList.Add(num2);
            }
            num2++;
        }

        int num3 = 0;

        while (num3 < arrayList.Count)
        {
            this.path.RemoveAt(((int)arrayList[num3]) - num3);
            num3++;
        }

        // A trailing point equal to the first is dropped only when more than two points remain.
        if (this.path.Count > 2 &&
            GeometryHelper.ArePointsEqual(this.path.GetVertex(0).Position,
                this.path.GetVertex(this.path.Count - 1).Position))
        {
            this.path.RemoveAt(this.path.Count - 1);
        }
    }

    private static bool IsVisible(ShapeElement element)
    {
        if (element.Pen != null &&
            SegmentConverter.HasVisibleColor(element.Pen.Brush))
        {
            return true;
        }

        return SegmentConverter.HasVisibleColor(element.Fill);
    }

    private static bool HasVisibleColor(BrushData brush)
    {
        if (brush == null)
        {
            return false;
        }

        SolidBrushData solid = brush as SolidBrushData;

        if (solid == null)
        {
            // Brushes other than solid ones count as visible; a solid brush counts only when its
            // alpha is nonzero.
            return true;
        }

        return solid.Color.Alpha != 0;
    }
}
