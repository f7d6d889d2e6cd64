/*
 * Computes the bounding rectangle of what is drawn through it instead of rendering anything. Each
 * drawing override reduces its shape to a few points, and those points reach IncludePoint, which
 * widens four running extremes by a margin that is usually half the pen width. Rectangles
 * contribute two opposite corners, lines and polygons their vertices, arcs their endpoints plus
 * edge midpoints chosen by quadrant, and text the four corners of its measured box. Path, region,
 * fill-mode and embedded-image calls throw InvalidOperationException. Only IncludePoint writes the
 * extremes and nothing resets them, so one instance accumulates every call made on it until
 * GetBounds reads them.
 */
using System;
using System.Drawing;

internal class BoundsCalculatingGraphics : PdfGraphicsBase
{
    /// <summary>
    /// The extremes start inverted (minimums at float.MaxValue, maximums at its negative), so the
    /// first included point replaces all four with its own values.
    /// </summary>
    private float maxY = -3.4028235E+38f;
    private float minX = 3.4028235E+38f;
    private float maxX = -3.4028235E+38f;
    private float minY = 3.4028235E+38f;

    internal BoundsCalculatingGraphics(GifInfoReader A_0, bool A_1) : base(A_0, A_1)
    {
    }

    internal override void DrawString(PointF A_0, string A_1, SizeF[] A_2, 
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode A_3, float A_4, float A_5)
    {
        this.AddTextBounds(A_0, A_1, A_2, A_3, A_4, A_5);
    }

    internal override void DrawPointWithStyle(PointF A_0, Color2 A_1)
    {
        // A single point still counts with the half-pen margin on every side, so a dot drawn with
        // a pen of width 4 adds a 4 by 4 box.
        this.FillPoint(A_0, this.GetHalfPenWidth());
    }

    internal override void LineTo(PointF A_0)
    {
        // The segment's start comes from this.ᜏ().ᜂ(); both it and A_0 go through PaintPoints, so
        // the stroke's extent is covered by its two ends.
        float num = this.GetHalfPenWidth();
        this.PaintPoints(new PointF[]
        {
            this.ᜏ().ᜂ(),
            A_0
        }, num);
    }

    internal override void DrawRectangle(RectangleF A_0)
    {
        this.AddRectangle(A_0);
    }

    internal override void FillRectangle(RectangleF A_0)
    {
        this.AddRectangle(A_0);
    }

    internal override void OutlineRectangle(RectangleF A_0)
    {
        this.AddRectangle(A_0);
    }

    /// <summary>
    /// Only the rectangle returned by A_0.ᜃ() counts; the pen and third argument do not change the
    /// bounds.
    /// </summary>
    internal override void DrawImageBlock(ImageBlock A_0, Pen A_1, sprᾩ A_2)
    {
        this.AddRectangle(A_0.ᜃ());
    }

    internal override void DrawPolyline(PointF[] A_0)
    {
        this.PaintPoints(A_0, this.GetHalfPenWidth());
    }

    internal override void DrawLines(PointF[] A_0)
    {
        this.PaintPoints(A_0, this.GetHalfPenWidth());
    }

    internal override void DrawPolyPolyline(PointF[][] A_0)
    {
        this.PaintPolyPoints(A_0, this.GetHalfPenWidth());
    }

    internal override void FillPolyline(PointF[] A_0)
    {
        this.PaintPoints(A_0, this.GetHalfPenWidth());
    }

    internal override void FillPolyPolygon(PointF[][] A_0)
    {
        this.PaintPolyPoints(A_0, this.GetHalfPenWidth());
    }

    internal override void DrawArc(RectangleF A_0, PointF A_1, PointF A_2)
    {
        this.AddArc(A_0, A_1, A_2);
    }

    internal override void FrameRectangle(RectangleF A_0)
    {
        this.AddRectangle(A_0);
    }

    internal override void FillArc(RectangleF A_0, PointF A_1, PointF A_2)
    {
        this.AddArc(A_0, A_1, A_2);
    }

    internal override void DrawPie(RectangleF A_0, PointF A_1, PointF A_2)
    {
        this.AddArc(A_0, A_1, A_2);
    }

    internal override void DrawRoundRectangle(RectangleF A_0, SizeF A_1)
    {
        this.AddRectangle(A_0);
    }

    /// <summary>
    /// Only the second rectangle is recorded; the first rectangle and the byte data are ignored.
    /// </summary>
    internal override void DrawImage(RectangleF A_0, RectangleF A_1, byte[] A_2)
    {
        this.AddRectangle(A_1);
    }

    internal override void DrawEmbeddedImage(RectangleF A_0, RectangleF A_1, TransformMatrix A_2, byte[] A_3)
    {
        // This and the path, region and fill-mode overrides below all throw, so callers of this
        // class must not route those operations here.
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void EndPath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void BeginPath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void CloseFigure()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void StrokePath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void FillPath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void FlattenPath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void WidenPath()
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void SetRegionMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode A_0)
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode A_0)
    {
        BoundsCalculatingGraphics.ThrowInvalidOperation();
    }

    /// <summary>
    /// Deliberately empty: enabling or disabling has no effect on bound collection.
    /// </summary>
    public override void SetEnabled(bool A_0)
    {
    }

    private static void ThrowInvalidOperation()
    {
        throw new InvalidOperationException();
    }

    private void AddTextBounds(PointF A_0, string A_1, SizeF[] A_2, 
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode A_3, float A_4, float A_5)
    {
        // Without per-character sizes, the box comes from measuring the whole string through
        // this.ᜏ().ᜁ().ᜀ; with them, SumSizes adds them up.
        SizeF sizeF = (A_2 == null) ? this.ᜏ().ᜁ().ᜀ(A_1) : this.SumSizes(A_2);
        SizeF sizeF2 = sizeF;
        // The four corners of a box anchored at the origin are passed through the matrix built
        // from the position, size, mode and the two float arguments.
        TransformMatrix matrix = this.ᜏ().ᜁ().ᜀ(A_0, sizeF2, A_3, A_4, A_5);
        PointF[] array = new PointF[]
        {
            new PointF(0f, 0f),
            new PointF(sizeF2.Width, 0f),
            new PointF(0f, sizeF2.Height),
            new PointF(sizeF2.Width, sizeF2.Height)
        };
        matrix.ᜀ(array);
        // StrokePoints is used with margin 0, so text adds no pen width and skips the per-point
        // call that PaintPoints applies; the corners are recorded as the matrix left them.
        this.StrokePoints(array, 0f);
    }

    /// <summary>
    /// Adds widths and heights of every entry, then adds one extra value from
    /// this.ᜏ().ᜁ().jmv().ᜇ() to the height only. For sizes (5,10) and (7,10) the result is (12, 20
    /// + that value); an empty array gives (0, that value).
    /// </summary>
    private SizeF SumSizes(SizeF[] A_0)
    {
        SizeF[] array = A_0;
        SizeF sizeF = new SizeF(0f, 0f);
        for (int i = 0; i < array.Length; i++)
        {
            SizeF sizeF2 = array[i];
            sizeF += sizeF2;
        }
        return new SizeF(sizeF.Width, sizeF.Height + this.ᜏ().ᜁ().jmv().ᜇ());
    }

    /// <summary>
    /// The top-left and bottom-right corners are enough, because the running minimums and maximums
    /// span the whole rectangle between them.
    /// </summary>
    private void AddRectangle(RectangleF A_0)
    {
        float num = this.GetHalfPenWidth();
        this.PaintPoints(new PointF[]
        {
            new PointF(A_0.X, A_0.Y),
            new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height)
        }, num);
    }

    /// <summary>
    /// The endpoints alone miss an arc that bulges past them, so after recording them the method
    /// adds the midpoints of the rectangle's edges that the switch below selects.
    /// </summary>
    private void AddArc(RectangleF A_0, PointF A_1, PointF A_2)
    {
        float num = this.GetHalfPenWidth();
        this.PaintPoints(new PointF[]
        {
            A_1,
            A_2
        }, num);
        // pointF and pointF2 are the rectangle's opposite corners and pointF3 its center; the four
        // candidate extra points are the edge midpoints (right, bottom, left, top) built from
        // these.
        PointF pointF = new PointF(A_0.X, A_0.Y);
        PointF pointF2 = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height);
        PointF pointF3 = new PointF((pointF.X + pointF2.X) / 2f, (pointF.Y + pointF2.Y) / 2f);
        // Start and end are shifted to be relative to the center so GetQuadrant can classify them
        // by sign alone; the recorded endpoints above used the original values.
        A_1 = new PointF(A_1.X - pointF3.X, A_1.Y - pointF3.Y);
        A_2 = new PointF(A_2.X - pointF3.X, A_2.Y - pointF3.Y);
        int num2 = BoundsCalculatingGraphics.GetQuadrant(A_1);
        int num3 = BoundsCalculatingGraphics.GetQuadrant(A_2);
        // The outer switch is on the start quadrant and the inner on the end quadrant; each case
        // adds a fixed set of one to four edge midpoints. GetQuadrant only returns 1 to 4, so the
        // default branches are not reached.
        switch (num2)
        {
            case 1:
                switch (num3)
                {
                    case 1:
                        // When both ends share quadrant 1 and this coordinate test holds, only the
                        // endpoints count; otherwise all four edge midpoints are added. The other
                        // same-quadrant cases follow the same pattern with their own comparison
                        // directions.
                        if (A_2.X < A_1.X && A_2.Y < A_1.Y)
                        {
                            return;
                        }
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        return;
                    case 2:
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        return;
                    case 3:
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        return;
                    case 4:
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        return;
                    default:
                        BoundsCalculatingGraphics.ThrowInvalidOperation();
                        return;
                }
            case 2:
                switch (num3)
                {
                    case 1:
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        return;
                    case 2:
                        if (A_2.X < A_1.X && A_2.Y > A_1.Y)
                        {
                            return;
                        }
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        return;
                    case 3:
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        return;
                    case 4:
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        return;
                    default:
                        BoundsCalculatingGraphics.ThrowInvalidOperation();
                        return;
                }
            case 3:
                switch (num3)
                {
                    case 1:
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        return;
                    case 2:
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        return;
                    case 3:
                        if (A_2.X > A_1.X && A_2.Y > A_1.Y)
                        {
                            return;
                        }
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        return;
                    case 4:
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        return;
                    default:
                        BoundsCalculatingGraphics.ThrowInvalidOperation();
                        return;
                }
            case 4:
                switch (num3)
                {
                    case 1:
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        return;
                    case 2:
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        return;
                    case 3:
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        return;
                    case 4:
                        if (A_2.X > A_1.X && A_2.Y < A_1.Y)
                        {
                            return;
                        }
                        this.FillPoint(new PointF(pointF3.X, pointF2.Y), num);
                        this.FillPoint(new PointF(pointF.X, pointF3.Y), num);
                        this.FillPoint(new PointF(pointF3.X, pointF.Y), num);
                        this.FillPoint(new PointF(pointF2.X, pointF3.Y), num);
                        return;
                    default:
                        BoundsCalculatingGraphics.ThrowInvalidOperation();
                        return;
                }
            default:
                BoundsCalculatingGraphics.ThrowInvalidOperation();
                return;
        }
    }

    /// <summary>
    /// Classifies a center-relative point by the signs of X and Y, with boundary points assigned as
    /// follows: (5,0) is quadrant 1, (0,5) quadrant 2, (-5,0) quadrant 3 and (0,-5) quadrant 4.
    /// </summary>
    private static int GetQuadrant(PointF A_0)
    {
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
        // Everything not matched above lands here, including the center itself at (0,0).
        return 4;
    }

    /// <summary>
    /// With no pen from this.ᜏ().ᜁ().jms() the margin is 0; otherwise it is half of pen.ᜀ(), so a
    /// value of 4 widens each side by 2.
    /// </summary>
    private float GetHalfPenWidth()
    {
        Pen pen = this.ᜏ().ᜁ().jms();
        if (pen == null)
        {
            return 0f;
        }
        return pen.ᜀ() / 2f;
    }

    /// <summary>
    /// The point is wrapped in a one-element array for this.ᜏ().ᜁ().ᜌ().ᜀ and read back from that
    /// array, so whatever that call leaves in the array is what gets recorded.
    /// </summary>
    internal void FillPoint(PointF A_0, float A_1)
    {
        PointF[] array = new PointF[1];
        array[0] = A_0;
        this.ᜏ().ᜁ().ᜌ().ᜀ(array);
        A_0 = array[0];
        this.IncludePoint(A_0, A_1);
    }

    /// <summary>
    /// The call runs on the caller's array itself, so any change it makes to the elements stays
    /// visible to the caller afterwards.
    /// </summary>
    internal void PaintPoints(PointF[] A_0, float A_1)
    {
        this.ᜏ().ᜁ().ᜌ().ᜀ(A_0);
        for (int i = 0; i < A_0.Length; i++)
        {
            this.IncludePoint(A_0[i], A_1);
        }
    }

    /// <summary>
    /// Each inner array goes through PaintPoints in turn with the same margin.
    /// </summary>
    internal void PaintPolyPoints(PointF[][] A_0, float A_1)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            this.PaintPoints(A_0[i], A_1);
        }
    }

    /// <summary>
    /// Unlike PaintPoints, the points are recorded exactly as given, without the this.ᜏ().ᜁ().ᜌ().ᜀ
    /// call.
    /// </summary>
    internal void StrokePoints(PointF[] A_0, float A_1)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            this.IncludePoint(A_0[i], A_1);
        }
    }

    /// <summary>
    /// The margin grows the box in all four directions: point (10,20) with margin 2 ensures the
    /// bounds cover x 8 to 12 and y 18 to 22.
    /// </summary>
    private void IncludePoint(PointF A_0, float A_1)
    {
        this.minX = Math.Min(this.minX, A_0.X - A_1);
        this.minY = Math.Min(this.minY, A_0.Y - A_1);
        this.maxX = Math.Max(this.maxX, A_0.X + A_1);
        this.maxY = Math.Max(this.maxY, A_0.Y + A_1);
    }

    /// <summary>
    /// If nothing was ever included, the inverted start values give left float.MaxValue and right
    /// its negative, so width and height overflow to negative infinity.
    /// </summary>
    internal RectangleF GetBounds()
    {
        return RectangleF.FromLTRB(this.minX, this.minY, this.maxX, this.maxY);
    }
}
