/*
 * Builds end-cap decorations for the figures of a path element. For each figure it visits the
 * first and last segment as a PathVisitor, and isStart tells the visit methods which end's
 * settings in ᜏ to read. Each visit pulls the segment's end point back by a clip length and works
 * out a rotation from the segment's final direction. DrawEnd then places a unit shape from the
 * static tables, scaled and rotated, on the original tip. Caps are added to one of two elements, a
 * filled one and an outlined one with a solid, round-capped pen, and both are returned together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class LineEndDecorator : PathVisitor
{
    /// <summary>
    /// Triangle outline as x,y pairs, with the tip at the origin and the base on y = 3; like the
    /// other point tables it is filled in the static constructor.
    /// </summary>
    private static float[] drawingContext;
    /// <summary>
    /// Stealth outline: the triangle's three points followed by one more pair.
    /// </summary>
    private static float[] pathStack;
    /// <summary>
    /// Arrow outline, wider than the triangle at x ±1.75.
    /// </summary>
    private static float[] currentIndex;
    /// <summary>
    /// Diamond outline: four points on the axes at distance 1.5, centred on the origin rather than
    /// tipped there.
    /// </summary>
    private static float[] instance;
    /// <summary>
    /// Scale per PsLineEndSize, indexed by its integer value, so that value must be 0, 1 or 2.
    /// </summary>
    private static float[] SizeFactors;
    /// <summary>
    /// Arrow scale pairs indexed [width][length]: Width grows with the row (0.7, 1, 1.42) and
    /// Height with the column (0.65, 1, 1.5).
    /// </summary>
    private static SizeF[][] ArrowSizeFactors;

    private IElement filledCaps;
    /// <summary>
    /// Its pen also supplies the arrow scale and tip offset, so it is set up in BuildEndCaps before
    /// any segment is visited.
    /// </summary>
    private IElement outlinedCaps;
    /// <summary>
    /// Set by BuildEndCaps around each visit; the visitors and the getters read it to choose
    /// between the start and end settings of ᜏ.
    /// </summary>
    private bool isStart;

    #region Entry

    internal static IElement[] GetEndCaps(IElement element, LineEndSource source)
    {
        if (source == null)
        {
            return null;
        }

        LineEndDecorator decorator = new LineEndDecorator();
        return decorator.BuildEndCaps(element, source);
    }

    private IElement[] BuildEndCaps(IElement element, LineEndSource source)
    {
        ᜏ = source.ᜁ();
        // Nothing is drawn when the cap type is Flat and neither end has a decoration.
        if (ᜏ.ᜂ() == PsLineEndingCapType.Flat
            && ᜏ.ᜃ().ᜃ() == PsLineEndType.None
            && ᜏ.ᜀ().ᜃ() == PsLineEndType.None)
        {
            return null;
        }

        filledCaps = new IElement();
        filledCaps.ᜀ(element.ᜀ().ᜌ());
        outlinedCaps = new IElement(element.ᜀ().ᜈ());

        var pen = outlinedCaps.ᜀ();
        // The outline pen is at least 0.75 wide: a ᜏ.ᜄ() of 0.5 gives 0.75, and 2 stays 2.
        float penWidth = ᜏ.ᜄ() <= 0.75f ? 0.75f : ᜏ.ᜄ();
        pen.ᜂ(penWidth);
        outlinedCaps.ᜀ().ᜀ(DashStyle.Solid);
        outlinedCaps.ᜀ().ᜀ(LineJoin.Miter);
        outlinedCaps.ᜀ().ᜁ(LineCap.Round);
        outlinedCaps.ᜀ().ᜀ(LineCap.Round);

        __n4c53b721deecb154456dac8d figures = (__n4c53b721deecb154456dac8d)element;
        for (int i = 0; i < figures.ᜋ(); i++)
        {
            IImageElement figure = (IImageElement)(object)figures.ᜀ(i);
            // Figures where ᜁ() is true are skipped, as are figures with no segments.
            if (figure.ᜁ())
            {
                continue;
            }

            __n4c53b721deecb154456dac8d segments = (__n4c53b721deecb154456dac8d)figure;
            if (segments.ᜋ() == 0)
            {
                continue;
            }

            // Only the first and last segments are visited, so a figure with one segment is
            // visited twice, once for each end.
            isStart = true;
            segments.ᜀ(0).ᜀ((PathVisitor)this);
            isStart = false;
            segments.ᜀ(segments.ᜋ() - 1).ᜀ((PathVisitor)this);
        }

        return new IElement[] { filledCaps, outlinedCaps };
    }

    #endregion

    #region Visitor

    public override void DecorateLine(ILineElement line)
    {
        PsLineEndType endType = GetEndType();
        PsLineEndSize widthSize = GetEndWidth();
        PsLineEndSize lengthSize = GetEndLength();
        float clipLength;

        // Clip length depends on the shape. For Triangle or Stealth with ᜏ.ᜄ() = 2 and medium
        // length, it is 1.5 × 2 × 1 = 3. Diamond and Oval sit centred on the tip, so nothing is
        // clipped, and any other type, None included, draws nothing.
        switch (endType)
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
                clipLength = 1.5f * ᜏ.ᜄ() * SizeFactors[(int)lengthSize];
                break;

            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                clipLength = 0f;
                break;

            case PsLineEndType.Arrow:
                clipLength = ᜏ.ᜄ() * ArrowSizeFactors[(int)widthSize][(int)lengthSize].Height;
                // The small-width, large-length arrow is pulled back further (2.5 rather than
                // 1.3), matching the larger offset GetTipOffset gives the same combination.
                if (lengthSize == PsLineEndSize.Large && widthSize == PsLineEndSize.Small)
                {
                    clipLength *= 2.5f;
                }
                else
                {
                    clipLength *= 1.3f;
                }
                break;

            default:
                return;
        }

        int tipIndex;
        int nextIndex;
        PsLineEndSize capWidth;
        PsLineEndSize capLength;
        // The start uses the first point and its successor; the end uses the last point and its
        // predecessor.
        if (isStart)
        {
            tipIndex = 0;
            nextIndex = 1;
            capWidth = ᜏ.ᜃ().ᜂ();
            capLength = ᜏ.ᜃ().ᜀ();
        }
        else
        {
            tipIndex = line.ᜀ().Count - 1;
            nextIndex = tipIndex - 1;
            capWidth = ᜏ.ᜀ().ᜂ();
            capLength = ᜏ.ᜀ().ᜀ();
        }

        PointF tip = (PointF)line.ᜀ()[tipIndex];
        PointF next = (PointF)line.ᜀ()[nextIndex];
        // Only the stored point moves; tip keeps the original position, which is where the cap is
        // drawn and what the angle is measured from.
        if (clipLength > 0f)
        {
            line.ᜀ()[tipIndex] = PointAlong(tip, next, clipLength);
        }

        // The angle is taken from the negative Y axis: (0,-1) gives acos(1) = 0 and (1,0) gives
        // acos(0). A negative X turns the result into 360 minus it to cover the full turn, and a
        // zero direction leaves 0.
        PointF direction = new PointF(tip.X - next.X, tip.Y - next.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            angle = (float)MathUtil.ᜃ(Math.Acos(cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }

        DrawEnd(tip, angle, capWidth, capLength);
    }

    /// <summary>
    /// Same steps for a Bezier segment, except that all three pointed shapes clip by ᜏ.ᜄ() and the
    /// tip is pulled toward its neighbouring control point.
    /// </summary>
    public override void DecoratePoint(BezierCommand curve)
    {
        float clipLength;

        switch (GetEndType())
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
            case PsLineEndType.Arrow:
                clipLength = ᜏ.ᜄ();
                break;

            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                clipLength = 0f;
                break;

            default:
                return;
        }

        PointF tip;
        PointF control;
        PsLineEndSize capWidth;
        PsLineEndSize capLength;
        // At the start the tip is ᜂ() and its control ᜄ(); the rebuilt shape moves only the tip,
        // copies the other three points and is assigned back through curve.ᜀ(clipped).
        if (isStart)
        {
            tip = curve.ᜀ().ᜂ();
            control = curve.ᜀ().ᜄ();
            if (clipLength > 0f)
            {
                ArrowShape clipped = default(ArrowShape);
                clipped.ᜁ(PointAlong(tip, control, clipLength));
                clipped.ᜃ(curve.ᜀ().ᜄ());
                clipped.ᜂ(curve.ᜀ().ᜃ());
                clipped.ᜀ(curve.ᜀ().ᜀ());
                curve.ᜀ(clipped);
            }
            capWidth = ᜏ.ᜃ().ᜂ();
            capLength = ᜏ.ᜃ().ᜀ();
        }
        else
        {
            // At the end the roles are swapped: ᜀ() is the tip and ᜃ() its control point.
            tip = curve.ᜀ().ᜀ();
            control = curve.ᜀ().ᜃ();
            if (clipLength > 0f)
            {
                ArrowShape clipped = default(ArrowShape);
                clipped.ᜀ(PointAlong(tip, control, clipLength));
                clipped.ᜃ(curve.ᜀ().ᜄ());
                clipped.ᜂ(curve.ᜀ().ᜃ());
                clipped.ᜁ(curve.ᜀ().ᜂ());
                curve.ᜀ(clipped);
            }
            capWidth = ᜏ.ᜀ().ᜂ();
            capLength = ᜏ.ᜀ().ᜀ();
        }

        // As in DecorateLine, a zero-length direction leaves the angle at 0.
        PointF direction = new PointF(tip.X - control.X, tip.Y - control.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            angle = (float)MathUtil.ᜃ(Math.Acos(cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }

        DrawEnd(tip, angle, capWidth, capLength);
    }

    #endregion

    #region Internal

    /// <summary>
    /// Gives the point the given distance from 'from' toward 'to'. From (0,0) to (3,4) with
    /// distance 2, the factor is 0.4 and the result (1.2,1.6). Coincident points give factor 0 and
    /// return 'from', and a distance beyond the length goes past 'to'.
    /// </summary>
    private static PointF PointAlong(PointF from, PointF to, float distance)
    {
        double dx = to.X - from.X;
        double dy = to.Y - from.Y;
        double length = Math.Sqrt(Sqr(dx) + Sqr(dy));
        double factor = 0d;

        if (length != 0d)
        {
            factor = distance / length;
        }

        return new PointF((float)(from.X + dx * factor), (float)(from.Y + dy * factor));
    }

    private void DrawEnd(PointF tip, float angle, PsLineEndSize widthSize, PsLineEndSize lengthSize)
    {
        PsLineEndType endType = GetEndType();
        IImageElement cap = new IImageElement();
        ArrayList segments = new ArrayList();

        // The scale is ᜏ.ᜄ() with a floor of 2, times the size factors. With ᜏ.ᜄ() = 1 and medium
        // width and length, the triangle's base lands at (-3,6) and (3,6) before rotation.
        float scale = ᜏ.ᜄ() <= 2d ? 2f : ᜏ.ᜄ();
        cap.ᜀ(true);
        float scaleX = SizeFactors[(int)widthSize];
        float scaleY = SizeFactors[(int)lengthSize];

        switch (endType)
        {
            case PsLineEndType.None:
                break;

            case PsLineEndType.Triangle:
                segments.Add(new ILineElement(drawingContext));
                break;

            case PsLineEndType.Stealth:
                segments.Add(new ILineElement(pathStack));
                break;

            case PsLineEndType.Diamond:
                segments.Add(new ILineElement(instance));
                break;

            // The oval is a 3 × 3 ellipse centred on the origin; each ArrowShape piece from the
            // arc becomes one BezierCommand.
            case PsLineEndType.Oval:
                ArcParameters arc = new ArcParameters();
                arc.ᜀ(new PointF(-1.5f, -1.5f));
                arc.ᜀ(new SizeF(3f, 3f));
                arc.ᜃ(0d);
                arc.ᜂ(360d);
                ArrowShape[] curves = arc.ᜃ();
                for (int i = 0; i < curves.Length; i++)
                {
                    BezierCommand bezier = new BezierCommand();
                    bezier.ᜀ(curves[i]);
                    segments.Add(bezier);
                }
                break;

            // The arrow replaces the floor-of-2 scale with the outline pen's ᜀ() value and takes
            // both factors from ArrowSizeFactors. For example, width index 2 with length index 1
            // scales that value by 1.42 and 1.
            case PsLineEndType.Arrow:
                segments.Add(new ILineElement(currentIndex));
                cap.ᜀ(false);
                scale = outlinedCaps.ᜀ().ᜀ();
                SizeF factors = ArrowSizeFactors[(int)widthSize][(int)lengthSize];
                scaleX = factors.Width;
                scaleY = factors.Height;
                break;
        }

        // None adds no segments, so no cap is stored.
        if (segments.Count == 0)
        {
            return;
        }

        scaleX *= scale;
        scaleY *= scale;

        // The appended steps scale the unit shape, shift it along Y by GetTipOffset, rotate it by
        // angle and then move the origin to the tip; any other order would rotate or move the
        // wrong thing.
        AffineTransform transform = new AffineTransform();
        transform.ᜁ(scaleX, scaleY, MatrixOrder.Prepend);
        transform.ᜀ(0f, GetTipOffset(endType, widthSize, lengthSize), MatrixOrder.Append);
        transform.ᜀ(angle, MatrixOrder.Append);
        transform.ᜀ(tip.X, tip.Y, MatrixOrder.Append);

        for (int i = 0; i < segments.Count; i++)
        {
            ShapeSegment segment = (ShapeSegment)segments[i];
            segment.ᜀ(transform);
            ((__n4c53b721deecb154456dac8d)cap).ᜁ((sprΆ)(object)segment);
        }

        // cap.ᜁ() decides whether filledCaps or outlinedCaps receives the cap.
        if (cap.ᜁ())
        {
            ((__n4c53b721deecb154456dac8d)filledCaps).ᜁ((sprΆ)cap);
        }
        else
        {
            ((__n4c53b721deecb154456dac8d)outlinedCaps).ᜁ((sprΆ)cap);
        }
    }

    /// <summary>
    /// Only arrows are offset along the shape's Y axis: by the outline pen's ᜀ() value, or 2.5
    /// times it for small width with large length.
    /// </summary>
    private float GetTipOffset(PsLineEndType endType, PsLineEndSize widthSize, PsLineEndSize lengthSize)
    {
        if (endType != PsLineEndType.Arrow)
        {
            return 0f;
        }

        if (widthSize == PsLineEndSize.Small && lengthSize == PsLineEndSize.Large)
        {
            return outlinedCaps.ᜀ().ᜀ() * 2.5f;
        }

        return outlinedCaps.ᜀ().ᜀ();
    }

    /// <summary>
    /// This getter and the two below read start or end settings according to isStart, so they
    /// reflect the end currently being visited.
    /// </summary>
    private PsLineEndType GetEndType()
    {
        return isStart ? ᜏ.ᜃ().ᜃ() : ᜏ.ᜀ().ᜃ();
    }

    private PsLineEndSize GetEndLength()
    {
        return isStart ? ᜏ.ᜃ().ᜀ() : ᜏ.ᜀ().ᜀ();
    }

    private PsLineEndSize GetEndWidth()
    {
        return isStart ? ᜏ.ᜃ().ᜂ() : ᜏ.ᜀ().ᜂ();
    }

    private static double Sqr(double value)
    {
        return value * value;
    }

    #endregion

    static LineEndDecorator()
    {
        drawingContext = new float[] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };
        pathStack = new float[] { -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, transformStack };
        currentIndex = new float[] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };
        instance = new float[] { 0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
        SizeFactors = new float[] { 0.65f, 1f, 1.68f };
        ArrowSizeFactors = new SizeF[][]
        {
            new SizeF[] { new SizeF(0.7f, 0.65f), new SizeF(0.7f, 1f), new SizeF(0.7f, 1.5f) },
            new SizeF[] { new SizeF(1f, 0.65f), new SizeF(1f, 1f), new SizeF(1f, 1.5f) },
            new SizeF[] { new SizeF(1.42f, 0.65f), new SizeF(1.42f, 1f), new SizeF(1.42f, 1.5f) }
        };
    }
}
