using WelriTec.Fields.Shape;

internal partial class ShapeImporter
{
    private static void ApplyWidthPercent(ShapeBase shape, string value)
    {
        double percent = default;
        var context = new LayoutContext(value);
        if (context.IsPercentage())
        {
            percent = context.GetPercentage() / 100d;
        }
        else
        {
            if (!context.IsMeasure())
            {
                return;
            }

            percent = UnitConverter2.FromMeasure(context.GetMeasure());
        }

        double clamped;
        if (percent < 0d)
        {
            clamped = 0d;
        }
        else
        {
            clamped = percent;
        }

        percent = clamped;
        int width = AngleMath.RoundToInt(percent * shape.CoordSizeWidth);
        shape.SetAttribute(327, width);
    }

    static ShapeImporter()
    {
        PairSeparators = new char[] { ',', ';' };
    }
}
