/*
 * Converts lengths, points, sizes and rectangles between print units by passing through pixels: a
 * value is multiplied by its unit's pixels-per-unit factor to reach pixels, then divided by the
 * target unit's factor. The instance table comes from the resolution measured on a Graphics in the
 * constructor, by default a per-thread Graphics over a 1x1 bitmap, while the overloads taking a
 * dpi build a fresh table on each call. A per-thread shared instance avoids remeasuring, and
 * Dispose releases the measuring bitmap and Graphics and clears that shared instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Layouting;

internal class PrintUnitConverter : IDisposable
{
    internal const int DefaultDpi = 96;
    [ThreadStatic]
    private static Graphics measureGraphics;
    private static Bitmap measureBitmap;
    /// <summary>
    /// Indexed by the integer value of a PrintUnits; stays null until InitFactors or
    /// InitDefaultFactors fills it.
    /// </summary>
    private double[] pixelFactors = null;

    [ThreadStatic]
    private static PrintUnitConverter sharedInstance;

    /// <summary>
    /// Fills the table lazily with 96-dpi factors when it is empty, then returns it.
    /// </summary>
    private double[] GetPixelFactors()
    {
        if (pixelFactors == null)
            this.InitDefaultFactors();
        return this.pixelFactors;
    }

    /// <summary>
    /// Created lazily once per thread; a 1x1 bitmap is enough because this Graphics only serves to
    /// read the resolution.
    /// </summary>
    public static Graphics GetMeasureGraphics()
    {
        if (measureGraphics == null)
        {
            measureBitmap = new Bitmap(1, 1);
            measureGraphics = Graphics.FromImage(measureBitmap);
        }
        return measureGraphics;
    }

    public static PrintUnitConverter GetSharedInstance()
    {
        // After Dispose clears the field, the next call builds and measures a new instance.
        if (sharedInstance == null)
            sharedInstance = new PrintUnitConverter();
        return sharedInstance;
    }

    public PrintUnitConverter() : this(PrintUnitConverter.GetMeasureGraphics())
    {
    }

    public PrintUnitConverter(Graphics graphics)
    {
        this.InitFactors(graphics);
    }

    /// <summary>
    /// Besides its own table, this releases the static measuring Graphics and bitmap and clears
    /// this thread's shared instance, so later GetMeasureGraphics and GetSharedInstance calls
    /// create new ones.
    /// </summary>
    public void Dispose()
    {
        if (measureGraphics != null)
        {
            measureGraphics.Dispose();
            measureGraphics = null;
        }
        if (measureBitmap != null)
        {
            measureBitmap.Dispose();
            measureBitmap = null;
        }
        this.pixelFactors = null;
        PrintUnitConverter.sharedInstance = null;
    }

    public double ConvertUnits(double value, PrintUnits fromUnits, PrintUnits toUnits)
    {
        // Identical units return the value untouched, skipping any rounding through pixels.
        if (fromUnits == toUnits)
            return value;
        // Example at 96 dpi: 1 in the unit whose factor is dpi becomes 96 pixels, and dividing by
        // 96/25.4 gives 25.4 in the unit whose factor is dpi/25.4.
        return this.FromPixels(this.ToPixels(value, fromUnits), toUnits);
    }

    public float ToPixels(float value, PrintUnits units)
    {
        // Pixel input returns early, so the table is not read for it.
        if (units == PrintUnits.Pixel)
            return value;
        // The float is widened to double for the multiply and narrowed back, so the result keeps
        // only float precision.
        return (float) ((double) value * this.pixelFactors[(int) units]);
    }

    public double ToPixels(double value, PrintUnits units)
    {
        if (units == PrintUnits.Pixel)
            return value;
        return value * this.pixelFactors[(int) units];
    }

    public RectangleF ToPixels(RectangleF rect, PrintUnits units)
    {
        return new RectangleF((float) this.ToPixels((double) rect.X, units), (float) this.ToPixels((double) rect.Y, units), (float) this.ToPixels((double) rect.Width, units), (float) this.ToPixels((double) rect.Height, units));
    }

    public PointF ToPixels(PointF point, PrintUnits units)
    {
        return new PointF((float) this.ToPixels((double) point.X, units), (float) this.ToPixels((double) point.Y, units));
    }

    public SizeF ToPixels(SizeF size, PrintUnits units)
    {
        return new SizeF((float) this.ToPixels((double) size.Width, units), (float) this.ToPixels((double) size.Height, units));
    }

    public float FromPixels(float value, PrintUnits units)
    {
        if (units == PrintUnits.Pixel)
            return value;
        // Divides by the same factor ToPixels multiplies by, so a round trip returns the input up
        // to rounding.
        return (float) ((double) value / this.pixelFactors[(int) units]);
    }

    public double FromPixels(double value, PrintUnits units)
    {
        if (units == PrintUnits.Pixel)
            return value;
        return value / this.pixelFactors[(int) units];
    }

    public RectangleF FromPixels(RectangleF rect, PrintUnits units)
    {
        return new RectangleF((float) this.FromPixels((double) rect.X, units), (float) this.FromPixels((double) rect.Y, units), (float) this.FromPixels((double) rect.Width, units), (float) this.FromPixels((double) rect.Height, units));
    }

    public PointF FromPixels(PointF point, PrintUnits units)
    {
        return new PointF((float) this.FromPixels((double) point.X, units), (float) this.FromPixels((double) point.Y, units));
    }

    /// <summary>
    /// The integer Size is widened to float before each dimension is converted.
    /// </summary>
    public SizeF FromPixels(Size size, PrintUnits units)
    {
        return new SizeF(this.FromPixels((float) size.Width, units), this.FromPixels((float) size.Height, units));
    }

    public SizeF FromPixels(SizeF size, PrintUnits units)
    {
        return new SizeF((float) this.FromPixels((double) size.Width, units), (float) this.FromPixels((double) size.Height, units));
    }

    public float ToPixels(float value, PrintUnits units, float dpi)
    {
        if (units == PrintUnits.Pixel)
            return value;
        // A new table is built on every call, so a dpi passed here never changes the instance's
        // factors.
        double[] factors = this.GetFactors(dpi);
        return (float) ((double) value * factors[(int) units]);
    }

    public double ToPixels(double value, PrintUnits units, float dpi)
    {
        if (units == PrintUnits.Pixel)
            return value;
        double[] factors = this.GetFactors(dpi);
        return value * factors[(int) units];
    }

    public float FromPixels(float value, PrintUnits units, float dpi)
    {
        if (units == PrintUnits.Pixel)
            return value;
        double[] factors = this.GetFactors(dpi);
        return (float) ((double) value / factors[(int) units]);
    }

    public double FromPixels(double value, PrintUnits units, float dpi)
    {
        if (units == PrintUnits.Pixel)
            return value;
        double[] factors = this.GetFactors(dpi);
        return value / factors[(int) units];
    }

    public SizeF ToPixels(SizeF size, PrintUnits units, float dpi)
    {
        return new SizeF((float) this.FromPixels((double) size.Width, units, dpi), (float) this.FromPixels((double) size.Height, units, dpi));
    }

    public SizeF ToPixels(SizeF size, PrintUnits units, float dpiX, float dpiY)
    {
        return new SizeF((float) this.FromPixels((double) size.Width, units, dpiX), (float) this.FromPixels((double) size.Height, units, dpiY));
    }

    private double[] GetFactors(float dpi)
    {
        // Positions match PrintUnits integer values and hold pixels per unit: dpi/25.4 per
        // millimetre, dpi/2.54 per centimetre, dpi/72 per point, dpi per inch and 1.0 for the
        // pixel slot; at 72 dpi the point factor is exactly 1.
        return new double[7] {dpi / 75f, dpi / 300f, dpi, dpi / 25.4f, dpi / 2.54f, 1.0, dpi / 72f};
    }

    private void InitDefaultFactors()
    {
        // Without a Graphics, 96 pixels per inch is assumed, the same value as DefaultDpi.
        double dpi = 96.0;
        this.pixelFactors = new double[7] {dpi / 75.0, dpi / 300.0, dpi, dpi / 25.4f, dpi / 2.54f, 1.0, dpi / 72.0};
    }

    private void InitFactors(Graphics graphics)
    {
        if (graphics == null)
            throw new ArgumentNullException("graphics");
        Point[] pts = new Point[1]
        {
            new Point(1, 1)
        };
        // The container maps a 1x1 page rectangle onto 1x1 pixels, so the transform carries only
        // the unit scale.
        GraphicsContainer container = graphics.BeginContainer(new RectangleF(0.0f, 0.0f, 1f, 1f), new RectangleF(0.0f, 0.0f, 1f, 1f), GraphicsUnit.Pixel);
        graphics.PageUnit = GraphicsUnit.Inch;
        // With inch page units, transforming (1,1) from page to device space yields device pixels
        // per inch, for example (96,96) on a 96-dpi surface.
        graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, pts);
        // Ending the container restores the caller's page unit and transform.
        graphics.EndContainer(container);
        // Only the horizontal resolution is used, and because Point holds integers any fractional
        // resolution is dropped.
        double dpi = (double) pts[0].X;
        this.pixelFactors = new double[7] {dpi / 75.0, dpi / 300.0, dpi, dpi / 25.4f, dpi / 2.54f, 1.0, dpi / 72.0};
    }
}
