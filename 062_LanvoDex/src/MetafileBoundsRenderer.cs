/*
 * Computes the bounding rectangle of what a metafile would draw, without drawing anything. The
 * player calls the drawing overrides, and each one reduces its shape to a few key points. Those
 * points are mapped through the current renderer transform and padded by half the current pen
 * width. ExtendBounds then grows four running extremes, which Bounds reads back as a rectangle.
 * Save/restore, transform reset, path, clip and fill-mode calls are not tracked: they throw, so a
 * metafile that uses them ends the pass with an exception.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

class MetafileBoundsRenderer : MetafileRenderer
{
    /// <summary>
    /// The running extremes start at opposite float limits, so the first recorded point sets all
    /// four. If nothing is ever recorded, Bounds returns a rectangle with negative width and
    /// height.
    /// </summary>
    private float maxY = float.MinValue;
    private float minX = float.MaxValue;
    private float maxX = float.MinValue;
    private float minY = float.MaxValue;
    internal MetafileBoundsRenderer(MetafileImage A_0, bool A_1) : 
        base(A_0, A_1)
    {
    }
    internal RectangleF Bounds
    {
        get
        {
            // The extremes are read as left, top, right and bottom. They are already in renderer
            // space and already include the pen padding.
            return RectangleF.FromLTRB(this.minX, this.minY, this.maxX, this.maxY);
        }
    }
    internal override void DrawString(PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5)
    {
        this.AddStringBounds(A_0, A_1, A_2, A_3, A_4, A_5);
    }
    internal override void DrawText(PointF A_0, ArgbColor A_1)
    {
        // Only this single point is recorded, padded by half the pen width. The extent of any text
        // is not added here.
        this.DrawPoint(A_0, this.GetHalfPenWidth());
    }
    internal override void MoveTo(PointF A_0)
    {
        float pen = this.GetHalfPenWidth();
        // The segment from the player's current position to the target is recorded, so both of its
        // ends count toward the bounds.
        this.DrawPointsWithWidth(new PointF[] { this.Player().Position, A_0 }, pen);
    }
    internal override void DrawEllipse(RectangleF A_0)
    {
        // An ellipse lies inside its box, so the box's two opposite corners are enough.
        this.AddRectangleBounds(A_0);
    }
    internal override void FillRectangle(RectangleF A_0)
    {
        this.AddRectangleBounds(A_0);
    }
    internal override void DrawRectangle(RectangleF A_0)
    {
        this.AddRectangleBounds(A_0);
    }
    internal override void DrawImage(RegionObject A_0, PenOptions A_1, PsBrush A_2)
    {
        // Only the region's bounding rectangle counts; the pen and brush arguments are ignored.
        this.AddRectangleBounds(A_0.Bounds());
    }
    internal override void FillPolygon(PointF[] A_0)
    {
        this.DrawPointsWithWidth(A_0, this.GetHalfPenWidth());
    }
    internal override void DrawPolygon(PointF[] A_0)
    {
        this.DrawPointsWithWidth(A_0, this.GetHalfPenWidth());
    }
    internal override void FillPaths(PointF[][] A_0)
    {
        // Each subpath is recorded separately, and all subpaths share the same half pen width.
        this.DrawPolyPolygonWidth(A_0, this.GetHalfPenWidth());
    }
    internal override void DrawLines(PointF[] A_0)
    {
        this.DrawPointsWithWidth(A_0, this.GetHalfPenWidth());
    }
    internal override void DrawPaths(PointF[][] A_0)
    {
        this.DrawPolyPolygonWidth(A_0, this.GetHalfPenWidth());
    }
    internal override void DrawArc(RectangleF A_0, PointF A_1, PointF A_2)
    {
        // Chords and pies below reuse the same arc bounds logic.
        this.AddArcBounds(A_0, A_1, A_2);
    }
    internal override void FillEllipse(RectangleF A_0)
    {
        this.AddRectangleBounds(A_0);
    }
    internal override void DrawChord(RectangleF A_0, PointF A_1, PointF A_2)
    {
        this.AddArcBounds(A_0, A_1, A_2);
    }
    internal override void DrawPie(RectangleF A_0, PointF A_1, PointF A_2)
    {
        this.AddArcBounds(A_0, A_1, A_2);
    }
    internal override void DrawRoundRect(RectangleF A_0, SizeF A_1)
    {
        // The rounded corners lie inside the rectangle, so the full rectangle is used and the
        // corner size is ignored.
        this.AddRectangleBounds(A_0);
    }
    internal override void DrawBitmap(RectangleF A_0, RectangleF A_1, byte[] A_2)
    {
        // Only the second rectangle extends the bounds; the first rectangle and the pixel data are
        // ignored.
        this.AddRectangleBounds(A_1);
    }
    internal override void DrawBitmapBrush(RectangleF A_0, RectangleF A_1, TransformMatrix A_2, byte[] A_3)
    {
        // This call and the state, transform-reset, path, clip and fill-mode calls that follow
        // throw InvalidOperationException instead of being tracked.
        ThrowUnsupported();
    }
    internal override void SaveState()
    {
        ThrowUnsupported();
    }
    internal override void RestoreState()
    {
        ThrowUnsupported();
    }
    internal override void BeginPath()
    {
        ThrowUnsupported();
    }
    internal override void ResetTransform()
    {
        ThrowUnsupported();
    }
    internal override void ClosePath()
    {
        ThrowUnsupported();
    }
    internal override void StrokePath()
    {
        ThrowUnsupported();
    }
    internal override void FillPath()
    {
        ThrowUnsupported();
    }
    internal override void SetClipRegion(GdiRegionMode A_0)
    {
        ThrowUnsupported();
    }
    internal override void SetFillMode(GdiFillMode A_0)
    {
        ThrowUnsupported();
    }
    /// <summary>
    /// Anti-aliasing does not change geometry, so it has no effect on the bounds.
    /// </summary>
    public override void SetAntiAlias(bool A_0)
    {
    }
    private static void ThrowUnsupported()
    {
        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 6));
    }
    private void AddStringBounds(PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5)
    {
        // With no per-glyph sizes, the current state measures the whole string. Otherwise the
        // given sizes are summed.
        SizeF s = ((A_2 == null) ? this.Player().CurrentState.MeasureText(A_1) : this.SumSizes(A_2));
        // The text box is built at the origin with size s. Its four corners are then mapped
        // through the transform that BuildTransform derives from the position, the graphics mode
        // and both float arguments.
        TransformMatrix e = this.Player().CurrentState.BuildTransform(A_0, s, A_3, A_4, A_5);
        PointF[] points = new PointF[] { new PointF(0f, 0f), new PointF(s.Width, 0f), new PointF(0f, s.Height), new PointF(s.Width, s.Height) };
        e.TransformPoints(points);
        // These corners go straight to ExtendBounds with zero width. Unlike every other shape,
        // they skip the renderer transform and get no pen padding.
        this.DrawPolygonWidth(points, 0f);
    }
    private SizeF SumSizes(SizeF[] A_0)
    {
        // Both widths and heights are added up, and the current font's descent is added to the
        // total height. For example, sizes (5,10) and (7,10) give (12, 20 + descent).
        SizeF s = new SizeF(0f, 0f);
        for (int i = 0; i < A_0.Length; i++)
        {
            s += A_0[i];
        }
        return new SizeF(s.Width, s.Height + this.Player().CurrentState.CurrentFont.Descent);
    }
    private void AddRectangleBounds(RectangleF A_0)
    {
        float pen = this.GetHalfPenWidth();
        // Both corners are transformed and padded by half the pen width.
        this.DrawPointsWithWidth(new PointF[] { new PointF(A_0.X, A_0.Y), new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height) }, pen);
    }
    private void AddArcBounds(RectangleF A_0, PointF A_1, PointF A_2)
    {
        float pen = this.GetHalfPenWidth();
        // The start and end points always count. PointF is a struct, so the array holds copies,
        // and A_1 and A_2 keep their untransformed values for the quadrant tests below.
        this.DrawPointsWithWidth(new PointF[] { A_1, A_2 }, pen);
        PointF upperLeft = new PointF(A_0.X, A_0.Y);
        PointF lowerRight = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height);
        // This is the center of the ellipse's box; for example, box (0,0,10,20) gives center
        // (5,10).
        PointF center = new PointF((upperLeft.X + lowerRight.X) / 2f, (upperLeft.Y + lowerRight.Y) / 2f);
        // Shifting the endpoints makes the center the origin, so GetQuadrant can classify them by
        // sign alone.
        A_1 = new PointF(A_1.X - center.X, A_1.Y - center.Y);
        A_2 = new PointF(A_2.X - center.X, A_2.Y - center.Y);
        int num = GetQuadrant(A_1);
        int num2 = GetQuadrant(A_2);
        // Each start/end quadrant pair selects which of the box's four edge midpoints the arc
        // reaches: right-middle, bottom-middle, left-middle and top-middle. These midpoints are
        // the ellipse's axis extremes. DrawPoint transforms and records them. For example, start
        // in quadrant 1 and end in quadrant 3 adds the left-middle and top-middle points.
        switch (num)
        {
            case 1:
                switch (num2)
                {
                    case 1:
                        // Here both ends are in quadrant 1. If the end has a smaller X and a
                        // smaller Y than the start, the arc stays inside the quadrant and the
                        // endpoints are enough. Otherwise the arc wraps around and all four
                        // extremes are added.
                        if (A_2.X < A_1.X && A_2.Y < A_1.Y)
                        {
                            return;
                        }
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        return;
                    case 2:
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        return;
                    case 3:
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        return;
                    case 4:
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        return;
                    default:
                        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0x13));
                }

            case 2:
                switch (num2)
                {
                    case 1:
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        return;
                    case 2:
                        // This uses the same-quadrant test as above, with the direction for
                        // quadrant 2: a smaller X and larger Y means no extremes are passed.
                        if (A_2.X < A_1.X && A_2.Y > A_1.Y)
                        {
                            return;
                        }
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        return;
                    case 3:
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        return;
                    case 4:
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        return;
                    default:
                        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0x13));
                }

            case 3:
                switch (num2)
                {
                    case 1:
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        return;
                    case 2:
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        return;
                    case 3:
                        // In quadrant 3, a larger X and larger Y means the arc stays inside the
                        // quadrant.
                        if (A_2.X > A_1.X && A_2.Y > A_1.Y)
                        {
                            return;
                        }
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        return;
                    case 4:
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        return;
                    default:
                        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0x13));
                }

            case 4:
                switch (num2)
                {
                    case 1:
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        return;
                    case 2:
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        return;
                    case 3:
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        return;
                    case 4:
                        // In quadrant 4, a larger X and smaller Y means the arc stays inside the
                        // quadrant.
                        if (A_2.X > A_1.X && A_2.Y < A_1.Y)
                        {
                            return;
                        }
                        this.DrawPoint(new PointF(center.X, lowerRight.Y), pen);
                        this.DrawPoint(new PointF(upperLeft.X, center.Y), pen);
                        this.DrawPoint(new PointF(center.X, upperLeft.Y), pen);
                        this.DrawPoint(new PointF(lowerRight.X, center.Y), pen);
                        return;
                    default:
                        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0x13));
                }

            default:
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0x13));
        }
    }
    private static int GetQuadrant(PointF A_0)
    {
        // Quadrant 1 is X>0, Y>=0; quadrant 2 is X<=0, Y>0; quadrant 3 is X<0, Y<=0; everything
        // else is 4, including the origin. Mixing strict and non-strict tests puts each axis point
        // in exactly one quadrant: (5,0) is 1, (0,5) is 2, (-5,0) is 3 and (0,-5) is 4.
        if (A_0.X > 0f && A_0.Y >= 0f)
        {
            return 1;
        }
        if (A_0.X <= 0f && A_0.Y > 0f)
        {
            return 2;
        }
        if (A_0.X < 0f && A_0.Y <= 0f)
        {
            return 3;
        }
        return 4;
    }
    private float GetHalfPenWidth()
    {
        PenOptions s = this.Player().CurrentState.CurrentPen;
        // With no pen selected, shapes get no padding. A pen of width 4 pads each side by 2.
        if (s == null)
        {
            return 0f;
        }
        return (s.Width / 2f);
    }
    internal void DrawPoint(PointF A_0, float A_1)
    {
        PointF[] points = new PointF[] { A_0 };
        // The point is wrapped in an array for TransformPoints, and the mapped value is read back
        // from that array before the bounds grow.
        this.Player().CurrentState.Renderer.TransformPoints(points);
        A_0 = points[0];
        this.ExtendBounds(A_0, A_1);
    }
    internal void DrawPointsWithWidth(PointF[] A_0, float A_1)
    {
        // The caller's array is handed to the current renderer's TransformPoints without being
        // copied first. Each point then extends the bounds.
        this.Player().CurrentState.Renderer.TransformPoints(A_0);
        for (int index = 0; index < A_0.Length; index++)
        {
            this.ExtendBounds(A_0[index], A_1);
        }
    }
    internal void DrawPolyPolygonWidth(PointF[][] A_0, float A_1)
    {
        // Subpaths are handled one at a time, so an empty outer array records nothing.
        for (int index = 0; index < A_0.Length; index++)
        {
            this.DrawPointsWithWidth(A_0[index], A_1);
        }
    }
    internal void DrawPolygonWidth(PointF[] A_0, float A_1)
    {
        // No renderer transform is applied here. Its caller, AddStringBounds, passes corners that
        // its text transform has already mapped.
        for (int index = 0; index < A_0.Length; index++)
        {
            this.ExtendBounds(A_0[index], A_1);
        }
    }
    private void ExtendBounds(PointF A_0, float A_1)
    {
        // Each point grows the box by A_1 on every side. For example, point (10,20) with half
        // width 2 makes the box reach at least 8 to 12 in X and 18 to 22 in Y.
        this.minX = Math.Min(this.minX, A_0.X - A_1);
        this.minY = Math.Min(this.minY, A_0.Y - A_1);
        this.maxX = Math.Max(this.maxX, A_0.X + A_1);
        this.maxY = Math.Max(this.maxY, A_0.Y + A_1);
    }
}
