/*
 * Reads a width percentage from a measurement string and stores it on the shape as attribute 327,
 * scaled to the shape's coordinate width; other units leave the shape unchanged.
 */
using WelriTec.Fields.Shape;

internal partial class ShapeImporter
{
    private static void ApplyWidthPercent(ShapeBase shape, string value)
    {
        double percent = default;
        var context = new MeasurementParser(value);
        if (context.IsUnitThree)
        {
            // The whole-number form is in hundredths, so 50 gives 0.5; with CoordSizeWidth 21600
            // the stored width is 10800.
            percent = context.ToWholeNumber() / 100d;
        }
        else
        {
            if (!context.IsUnitTwo)
            {
                return;
            }

            percent = UnitConverter.FixedToDouble(context.ToFixedPointOrWhole());
        }

        double clamped;
        // Only negative values are clamped, so values above 1 pass through.
        if (percent < 0d)
        {
            clamped = 0d;
        }
        else
        {
            clamped = percent;
        }

        percent = clamped;
        int width = MathHelper.RoundToInt(percent * shape.CoordSizeWidth);
        shape.SetAttribute(327, width);
    }

    static ShapeImporter()
    {
        PairSeparators = new char[] { ',', ';' };
    }
}
