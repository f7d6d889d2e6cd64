/*
 * Maps chart coordinates through two matrices built at construction and turns rectangles and point
 * lists into LineShape outlines. It draws curves, ellipses and a closed shape made of two
 * half-ellipses. Each shape is formatted from the series style at a point index and then added to
 * the context's current state. The static helpers recolor a brush only when its rvy() is 0, which
 * is the case they treat as a single-color ChildInfo. Any other brush is returned unchanged, and
 * null stays null. BuildRadialShape replaces such a solid brush with a path gradient built from
 * circle geometry.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Collections.Generic;

internal class ArcPresenter
{
    /// <summary>
    /// Supplies CurrentState(), which receives every shape added here, and the StyleResolver behind
    /// AxisSet().
    /// </summary>
    private ChartContext context;
    
    /// <summary>
    /// Series whose aqmw().rtq(index) style and aqme() value go into every RenderChartElement call.
    /// </summary>
    private ChartSeries series;
    
    private TransformMatrix2 forwardTransform;
    
    private TransformMatrix2 inverseTransform;
    
    /// <summary>
    /// Both matrices are fixed here: the forward one is built from both offsets, the inverse one
    /// from offsetY alone.
    /// </summary>
    public ArcPresenter(AxisLayout layout, ChartSeries series, ChartContext context, int offsetX, int offsetY)
    {
        this.series = series;
        this.context = context;
        this.forwardTransform = layout.CreateOffsetMatrix(offsetX, offsetY);
        this.inverseTransform = layout.CreateScaleMatrix(offsetY);
    }
    
    internal PointF ProjectPoint(PointF point)
    {
        return this.forwardTransform.alhe(point);
    }
    
    internal PointF InverseProjectPoint(PointF point)
    {
        return this.inverseTransform.alhe(point);
    }
    
    /// <summary>
    /// Transforms a copy because alhe is applied to the array it receives. PointF is a struct, so
    /// the caller's points stay unchanged.
    /// </summary>
    internal PointF[] ProjectPoints(PointF[] points)
    {
        PointF[] result = new PointF[points.Length];
        points.CopyTo(result, 0);
        this.forwardTransform.alhe(result);
        return result;
    }
    
    internal PointF[] InverseProjectPoints(PointF[] points)
    {
        PointF[] result = new PointF[points.Length];
        points.CopyTo(result, 0);
        this.inverseTransform.alhe(result);
        return result;
    }
    
    internal RectangleF ProjectRect(RectangleF rect)
    {
        return this.forwardTransform.alhe(rect);
    }
    
    internal RectangleF InverseProjectRect(RectangleF rect)
    {
        return this.inverseTransform.alhe(rect);
    }
    
    /// <summary>
    /// Formats the line with the series style for this index, then replaces its izs() brush with
    /// WithDuration(izs(), amount) before setting the line join.
    /// </summary>
    internal LineShape CreateCurve(PointF[] points, bool closed, int index, float amount)
    {
        LineShape shape = LineShape.izr(points, true);
        ChartFormatHelper.RenderChartElement(shape, this.series.aqmw().rtq(index), this.AxisSet(), this.series.aqme());
        shape.izr(ArcPresenter.WithDuration(shape.izs(), amount));
        ChartFormatHelper.ConfigureLineJoin(shape);
        return shape;
    }
    
    /// <summary>
    /// Builds the same shape as CreateCurve but adds it to the context's current state instead of
    /// returning it.
    /// </summary>
    internal void AddCurve(PointF[] points, bool closed, int index, float amount)
    {
        LineShape shape = this.CreateCurve(points, closed, index, amount);
        this.context.CurrentState().Add3(shape);
        return;
    }
    
    /// <summary>
    /// Outlines the union of two rectangles, with half an ellipse from each rectangle joined by
    /// straight edges. It returns without drawing when ajqv holds for the union's width or height.
    /// </summary>
    internal void AddArcBetween(RectangleF first, RectangleF second, int index, bool vertical)
    {
        RectangleF bounds = RectangleF.Union(first, second);
        if (MathUtil2.ajqv((double)bounds.Width) || MathUtil2.ajqv((double)bounds.Height))
        {
            return;
        }
        LineShape shape = new LineShape();
        // If either rectangle is flat in one direction, the whole union is drawn as a plain
        // rectangle instead of arcs.
        if (this.HasZeroExtent(first) || this.HasZeroExtent(second))
        {
            shape.Add3(PdfPath2.CreateRectangle(bounds));
        }
        else
        {
            // The first arc sweeps 180 degrees from startAngle and the second continues from
            // startAngle + 180. Vertical gives -90..90 then 90..270; otherwise it is -180..0 then
            // 0..180.
            float startAngle = vertical ? -90 : -180;
            PdfPath2 path = new PdfPath2();
            ArcBezierBuilder firstArc = new ArcBezierBuilder(first, (double)startAngle, (double)180);
            ArcBezierBuilder secondArc = new ArcBezierBuilder(second, (double)(startAngle + 180), (double)180);
            SizeF firstRadii = firstArc.Radii;
            if (!firstRadii.IsEmpty)
            {
                path.AddSegments(firstArc);
            }
            SizeF secondRadii = secondArc.Radii;
            // An arc with empty radii adds no segments, so its CornerPoint stands in for the
            // line's end. SetClosed then closes the gap back to the first arc.
            path.AddLine(!firstRadii.IsEmpty ? firstArc.EndPoint() : firstArc.CornerPoint, !secondRadii.IsEmpty ? secondArc.StartPoint() : secondArc.CornerPoint);
            if (!secondRadii.IsEmpty)
            {
                path.AddSegments(secondArc);
            }
            path.SetClosed(true);
            shape.Add3(path);
        }
        ChartFormatHelper.RenderChartElement(shape, this.series.aqmw().rtq(index), this.AxisSet(), this.series.aqme());
        this.context.CurrentState().Add3(shape);
    }
    
    /// <summary>
    /// A rectangle whose size is empty returns false, so it goes to the arc branch and not the
    /// rectangle branch; only a single ajqv dimension counts.
    /// </summary>
    private bool HasZeroExtent(RectangleF rect)
    {
        SizeF size = rect.Size;
        if (size.IsEmpty)
        {
            return false;
        }
        if (MathUtil2.ajqv((double)rect.Width))
        {
            return true;
        }
        return MathUtil2.ajqv((double)rect.Height);
    }
    
    /// <summary>
    /// Draws one full ArcBezierBuilder outline in bounds, with the brush passed through
    /// WithDuration at amount 50, a FixedDecimal of 50000.
    /// </summary>
    internal void AddBoundingBox(RectangleF bounds, int index)
    {
        if (MathUtil2.ajqv((double)bounds.Width) || MathUtil2.ajqv((double)bounds.Height))
        {
            return;
        }
        LineShape shape = new LineShape();
        PdfPath2 path = new PdfPath2();
        ArcBezierBuilder arc = new ArcBezierBuilder(bounds);
        path.AddSegments(arc);
        shape.Add3(path);
        ChartFormatHelper.RenderChartElement(shape, this.series.aqmw().rtq(index), this.AxisSet(), this.series.aqme());
        shape.izr(ArcPresenter.WithDuration(shape.izs(), 50f));
        this.context.CurrentState().Add3(shape);
    }
    
    /// <summary>
    /// Returns one value per consecutive pair, n points giving n-1 values, each 50 * (1 - sin) of
    /// the direction from point i+1 to point i, so every result lies in 0..100. Equal Y gives 50
    /// and a positive Y difference of points[i] minus points[i+1] with equal X gives 0. An empty
    /// array makes a length of -1 and throws.
    /// </summary>
    internal static float[] ComputeAngleWidths(PointF[] points)
    {
        float[] widths = new float[points.Length - 1];
        int i = 0;
        for (; i < widths.Length; i++)
        {
            float sine = (float)Math.Sin((double)Math.Atan2((double)(points[i].Y - points[(i + 1)].Y), (double)(points[i].X - points[(i + 1)].X)));
            widths[i] = 50f * (1f - sine);
        }
        return widths;
    }
    
    /// <summary>
    /// For a solid brush, builds a gradient centered on a point of a half-size inner ellipse. For
    /// bounds 0,0,100,100 the inner rectangle is 25,25,50,50 and the center is its 225-degree end
    /// point. The radius is the distance from that center to the outer ellipse's 45-degree end
    /// point, and the gradient path is a circle of that radius around the center.
    /// </summary>
    internal static BrushElement BuildRadialShape(BrushElement brush, RectangleF bounds)
    {
        if (brush != null && brush.rvy() == 0)
        {
            ChildInfo solid = (ChildInfo)(object)brush;
            RectangleF inner = new RectangleF(bounds.Location, bounds.Size);
            inner.Inflate((0f - inner.Width) / 4f, (0f - inner.Height) / 4f);
            ArcBezierBuilder innerArc = new ArcBezierBuilder(inner, (double)0, (double)225);
            PointF center = innerArc.EndPoint();
            ArcBezierBuilder outerArc = new ArcBezierBuilder(bounds, (double)0, (double)45);
            PointF edge = outerArc.EndPoint();
            float radius = (float)Math.Sqrt(Math.Pow(center.X - edge.X, (double)2) + Math.Pow(center.Y - edge.Y, (double)2));
            RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
            LineShape shape = new LineShape();
            PdfPath2 path = new PdfPath2();
            shape.Add3(path);
            path.AddSegments(new ArcBezierBuilder(circle));
            IPathGradientDescriptor gradient = new IPathGradientDescriptor(shape, center);
            gradient.wui(ArcPresenter.CreateRadialStops(solid.abaz()));
            return gradient;
        }
        return brush;
    }
    
    /// <summary>
    /// Makes three stops from one color, at positions 0, 0.4 and 1, using AuthorizationAction
    /// values 25000 and 60000 and a CubicEasing of 40000.
    /// </summary>
    private static ColorStop[] CreateRadialStops(ArgbColor color)
    {
        ChartAxis2 light = new AuthorizationAction(new FixedDecimal((double)25000));
        ChartAxis2 medium = new AuthorizationAction(new FixedDecimal((double)60000));
        ChartAxis2 dark = new CubicEasing(new FixedDecimal((double)40000));
        return new ColorStop[]
        {
            new ColorStop(light.Apply(color), 0f), new ColorStop(medium.Apply(color), 0.4f), new ColorStop(dark.Apply(color), 1f)
        };
    }
    
    /// <summary>
    /// Scales amount by 1000 into the FixedDecimal, so 50 becomes 50000. It returns a new ChildInfo
    /// and leaves the original brush untouched.
    /// </summary>
    internal static BrushElement WithDuration(BrushElement brush, float amount)
    {
        AuthorizationAction shade = default(AuthorizationAction);
        if (brush != null)
        {
            if (brush.rvy() != 0)
            {
                return brush;
            }
            ChildInfo solid = (ChildInfo)(object)brush;
            shade = new AuthorizationAction(new FixedDecimal((double)(amount * 1000f)));
            return new ChildInfo(shade.Apply(solid.abaz()));
        }
        return null;
    }
    
    /// <summary>
    /// Multiplies abhe, abhf and abhg by 0.6 with truncation, so 200 becomes 120 and 255 becomes
    /// 153, and keeps abhd. It changes the passed brush in place and returns that same object.
    /// </summary>
    internal static BrushElement ScaleBoundsDown(BrushElement brush, bool darken, RectangleF bounds)
    {
        if (brush != null)
        {
            if (brush.rvy() != 0)
            {
                return brush;
            }
            ChildInfo solid = (ChildInfo)(object)brush;
            ArgbColor color = solid.abaz();
            ArgbColor scaled = new ArgbColor(color.abhd(), (int)((double)color.abhe() * 0.6), (int)((double)color.abhf() * 0.6), (int)((double)color.abhg() * 0.6));
            solid.abaz(scaled);
            return solid;
        }
        return null;
    }
    
    /// <summary>
    /// Makes five stops around the plain color at 0.5: the 25000 value at both ends and the 60000
    /// value at 0.1 and 0.9.
    /// </summary>
    private static ColorStop[] CreateBandStops(ArgbColor color)
    {
        ChartAxis2 light = new AuthorizationAction(new FixedDecimal((double)25000));
        ChartAxis2 medium = new AuthorizationAction(new FixedDecimal((double)60000));
        return new ColorStop[]
        {
            new ColorStop(light.Apply(color), 0f), new ColorStop(medium.Apply(color), 0.1f), new ColorStop(color, 0.5f), new ColorStop(medium.Apply(color), 0.9f), new ColorStop(light.Apply(color), 1f)
        };
    }
    
    [SpecialName]
    private ChartAxisSet AxisSet()
    {
        return this.context.StyleResolver().oxd();
    }
}
