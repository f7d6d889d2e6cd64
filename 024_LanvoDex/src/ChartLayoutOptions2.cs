/*
 * Maps chart values to device points inside a fixed width and height. SetViewport stores an offset
 * and a scale, falling back to the width and height, and derives the horizontal and vertical
 * ratios that ToDeviceCoordinate multiplies each value by; until it is first called both ratios
 * are zero. ToPoint applies this to an argument's two values and can return the stored origin
 * instead. The class also supplies a pen from its pen source, and renders its axis definition
 * while the shared StyleContext is temporarily switched to a given axis, shape and bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class ChartLayoutOptions2 : IPathPoint
{
    private readonly StyleContext context;
    private readonly AxisDefinition axisDefinition;
    private readonly NumberFormat3 numberFormat;
    private readonly IChainable penSource;
    private readonly double height;
    private readonly double width;
    private double scale;
    private double offset;
    private double horizontalRatio;
    private double verticalRatio;
    private bool clipped;
    private PointF origin = PointF.Empty;
    public ChartLayoutOptions2(double width, double height, IChainable penSource, AxisDefinition axisDefinition, StyleContext context, NumberFormat3 numberFormat)
    {
        this.width = width;
        this.height = height;
        this.penSource = penSource;
        this.axisDefinition = axisDefinition;
        this.context = context;
        this.numberFormat = numberFormat;
    }

    public double Offset() {
        return this.offset;
    }

    public double Scale() {
        return this.scale;
    }

    public StyleContext Context() {
        return this.context;
    }

    public void SetViewport(double newOffset, double newScale)
    {
        // Only -1.0 selects the fallback; any other value, including 0, is stored as given.
        this.offset = (newOffset != -1.0 ? newOffset : this.width);
        this.scale = (newScale != -1.0 ? newScale : this.height);
        if (this.Scale() > 0.0)
        {
            // Example: a height of 300 and a scale of 600 give a vertical ratio of 0.5. A scale of
            // zero or less sets the ratio to 0 rather than dividing by it.
            this.verticalRatio = this.GetY() / this.Scale();
        }
        else
        {
            this.verticalRatio = 0.0;
        }
        if (this.Offset() > 0.0)
        {
            this.horizontalRatio = this.GetX() / this.Offset();
        }
        else
        {
            this.horizontalRatio = 0.0;
        }
        // Every viewport change resets the origin to (0, 0).
        this.SetOrigin(PointF.Empty);
    }
    public PointF ToPoint(ActionArgument argument)
    {
        PointF point = new PointF((float)this.ToDeviceCoordinate(argument.aqid(), true), (float)this.ToDeviceCoordinate(argument.aqie(), false));
        RectangleF bounds = new RectangleF(0f, 0f, (float)this.width, (float)this.height);
        // The stored origin is returned only when the horizontal value's text equals a string from
        // PdfNamedAction.b and the point lies inside the bounds. Contains includes the left and
        // top edges but excludes the right and bottom ones.
        if ((argument.aqid().Text() == PdfNamedAction.b("", 8) 
            || argument.aqid().Text() == PdfNamedAction.b("", 8) 
            || argument.aqid().Text() == PdfNamedAction.b("", 8) 
            || argument.aqid().Text() == PdfNamedAction.b("", 8))
            && bounds.Contains(point))
        {
            return this.GetOrigin();
        }
        return point;
    }

    public double ToDeviceCoordinate(FormattedValue value, bool horizontal)
    {
        // Math.Round sends halves to the nearest even number. With a ratio of 0.5, a value of 7
        // gives 3.5 and rounds to 4, while 5 gives 2.5 and rounds to 2.
        return Math.Round(value.ToDouble(this.GetDirection()) * (horizontal ? this.horizontalRatio : this.verticalRatio));
    }

    public Pen2 GetSegment() {
        Pen2 pen = this.penSource.__n5feceb66ffc86f38d952786c(this.Context());
        // A null pen is returned unchanged. PenAlignment.Outset is passed to yzf only while
        // clipped is set.
        if (pen != null) {
            if (this.IsClosed()) {
                pen.yzf(PenAlignment.Outset);
            }
        }
        return pen;
    }

    public BrushElement RenderWithState(ChartAxis2 axis, LineShape shape) {
        // The context's current axis, shape and bounds are saved so that the finally block can
        // restore them even if the axis definition throws.
        ChartAxis2 previousAxis = this.Context().alab();
        LineShape previousShape = this.Context().alaf();
        RectangleF previousBounds = this.Context().alad();
        BrushElement result;
        try {
            this.Context().alac(axis);
            this.Context().alac(shape);
            // The bounds keep their size but move to the origin, so (10, 20, 100, 50) becomes (0,
            // 0, 100, 50).
            this.Context().alac(new RectangleF(0, 0, previousBounds.Width, previousBounds.Height));
            result = this.axisDefinition.__ne629fa6598d732768f7c726b(this.Context());
        }
        finally {
            this.Context().alac(previousAxis);
            this.Context().alac(previousShape);
            this.Context().alac(previousBounds);
        }
        return result;
    }

    public double GetX()
    {
        return this.width;
    }

    public double GetY()
    {
        return this.height;
    }

    public PointF GetOrigin()
    {
        return this.origin;
    }

    public void SetOrigin(PointF value)
    {
        this.origin = value;
    }

    public NumberFormat3 GetDirection()
    {
        return this.numberFormat;
    }

    public bool IsClosed()
    {
        return this.clipped;
    }

    public void SetClipped(bool value)
    {
        this.clipped = value;
    }
}
