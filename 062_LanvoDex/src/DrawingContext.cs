/*
 * Builds a Glyph's contour store from points, markers, curves and segments, and tags each new
 * element with the current TokenRuleCollection. The constructor creates that collection and Flush
 * hands it to the glyph's metrics, which ends the tagging. The range methods append existing
 * elements without tagging them.
 */
using System;

internal class DrawingContext
{
    private TokenRuleCollection tokenRules;
    private Glyph glyph;

    public DrawingContext(Glyph glyph)
    {
        // Every element added before Flush gets this same instance as its Tag.
        tokenRules = new TokenRuleCollection();
        this.glyph = glyph;
        glyph.Flags(1000);
    }

    public Glyph Surface
    {
        get
        {
            return glyph;
        }
    }

    public void SetPosition(double x, double y)
    {
        glyph.MinX(x);
        glyph.MinY(y);
    }

    public void SetScale(double advance, double ascent)
    {
        glyph.Advance(advance);
        glyph.Ascent(ascent);
    }

    public void Flush()
    {
        // After the first Flush the field is null, so later calls add nothing and elements added
        // afterwards get a null Tag.
        if (tokenRules != null)
        {
            glyph.Metrics().Add(tokenRules);
        }
        tokenRules = null;
    }

    public void AddPoint(PointOffset offset)
    {
        ICloneableSink point = new Vector2(offset.OffsetX, offset.OffsetY);
        point.Tag = tokenRules;
        glyph.Contours().Store.Add(point);
    }

    public void AddMarker(Point2D marker)
    {
        ICloneableSink point = new MovablePoint(marker.X, marker.Y);
        point.Tag = tokenRules;
        glyph.Contours().Store.Add(point);
    }

    public void AddCurve(AffineValues matrix)
    {
        ICloneableSink point = new BezierSink(matrix.A, matrix.B, matrix.C, matrix.D, matrix.E, matrix.F);
        point.Tag = tokenRules;
        glyph.Contours().Store.Add(point);
    }

    public void AddText(Bounds2 bounds)
    {
        ICloneableSink point = new SegmentPoint(bounds.GetMin(), bounds.GetMax());
        point.Tag = tokenRules;
        glyph.Contours().Store.Add(point);
    }

    internal void AddRange(StateHolder points)
    {
        // The same element objects are appended, with no Duplicate call, so the glyph and
        // points.Store hold them both.
        foreach (ICloneableSink point in points.Store)
        {
            glyph.Contours().Store.Add(point);
        }
    }

    internal void AddRangeTranslated(StateHolder points, double dx, double dy)
    {
        foreach (ICloneableSink point in points.Store)
        {
            // The offset is applied to the result of Duplicate and never to the element in
            // points.Store.
            ICloneableSink copy = point.Duplicate();
            copy.Offset(dx, dy);
            glyph.Contours().Store.Add(copy);
        }
    }
}
