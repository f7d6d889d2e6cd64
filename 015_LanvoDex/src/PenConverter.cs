/*
 * Converts between System.Drawing pens and PenSettings in both directions, copying width, caps,
 * join, miter limit, dash and alignment values one by one. ToPen builds the pen from a brush made
 * by BrushConverter. FromPen starts the settings from the pen's color. Both directions apply the
 * same rules for custom dash patterns and compound arrays.
 */
using System.Drawing;

internal class PenConverter
{
    private PenConverter()
    {
    }

    internal static Pen ToPen(PenSettings settings)
    {
        Pen pen;
        // The brush only lives for this block, and the pen is built from it inside.
        using (Brush brush = BrushConverter.ToBrush(settings.Brush()))
        {
            pen = new Pen(brush);
            pen.Width = settings.Width();
            pen.StartCap = settings.StartCap();
            pen.EndCap = settings.EndCap();
            pen.LineJoin = settings.LineJoin();
            pen.MiterLimit = settings.MiterLimit();
            pen.DashOffset = settings.DashOffset();
            pen.DashCap = settings.DashCapStyle();
            pen.Alignment = settings.Alignment();
            pen.DashStyle = settings.DashStyle();
            // A dash pattern is copied only for the Custom style; the preset styles take their
            // pattern from DashStyle alone.
            if (settings.DashStyle() == System.Drawing.Drawing2D.DashStyle.Custom)
            {
                pen.DashPattern = settings.DashPattern();
            }

            // A compound array is applied only when the settings hold one and the pen's alignment
            // is not Inset; otherwise the pen keeps its default.
            if (settings.CompoundArray().Length > 0)
            {
                if (pen.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
                {
                    pen.CompoundArray = settings.CompoundArray();
                }
            }
        }

        return pen;
    }

    internal static PenSettings FromPen(Pen pen)
    {
        // Only the color is taken at construction; the other values are copied after it.
        PenSettings settings = new PenSettings(pen.Color);
        settings.Width(pen.Width);
        settings.StartCap(pen.StartCap);
        settings.EndCap(pen.EndCap);
        settings.LineJoin(pen.LineJoin);
        settings.MiterLimit(pen.MiterLimit);
        settings.DashOffset(pen.DashOffset);
        settings.DashCapStyle(pen.DashCap);
        settings.Alignment(pen.Alignment);
        settings.DashStyle(pen.DashStyle);
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom)
        {
            settings.DashPattern(pen.DashPattern);
        }

        // Same rule as ToPen. The check reads the alignment just copied into the settings, so it
        // matches pen.Alignment.
        if (pen.CompoundArray.Length > 0)
        {
            if (settings.Alignment() != System.Drawing.Drawing2D.PenAlignment.Inset)
            {
                settings.CompoundArray(pen.CompoundArray);
            }
        }

        return settings;
    }
}
