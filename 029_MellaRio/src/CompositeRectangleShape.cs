/*
 * Strokes an outline built from fixed path and formula tables, scaled to the shape's rectangle.
 * One adjust value taken from the shape is the only per-shape input to FormulaEngine2.
 * BuildShapePaths turns that engine into paths for the current rectangle, and each path is stroked
 * with the shape's pen. The smoothing mode is saved, set to antialias, and restored after
 * RenderContent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CompositeRectangleShape : ShapeBase
{
    internal CompositeRectangleShape(Canvas A_0, float A_1, float A_2, ShapeStyle A_3) :
        base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The adjust value defaults to 50000 and is replaced by the first entry of acwr.lop when
        // one exists. Convert.ToInt64 throws if that entry cannot be converted.
        long num = 50000L;
        if ((ShapeContext.acwr != null) && (ShapeContext.acwr.lop.Count > 0))
        {
            num = Convert.ToInt64(ShapeContext.acwr.lop[0]);
        }
        CellFormat10[] lB = new CellFormat10[5] { new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), BorderStyle3.None, -27273042329602L, 27273042316901L, 100000L, false), new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), BorderStyle3.Double, -27273042329608L, -27273042329612L, 2L, false), new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), BorderStyle3.Double, -27273042329610L, -27273042329612L, 2L, false), new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), BorderStyle3.None, -27273042329603L, 3L, 4L, false), new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), BorderStyle3.None, -27273042329603L, 1L, 4L, true) };
        ColorScheme[] ltB = new ColorScheme[1] { new ColorScheme(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L) };
        ColorSeries[] ly = new ColorSeries[] { new ColorSeries(new ColorCode[] { ColorCode.recto, ColorCode.curveto, ColorCode.curveto }, new long[] { 
            -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329616L, -27273042329612L, -27273042329607L, -27273042329612L, -27273042329615L, -27273042329614L, -27273042329611L, -27273042329610L, -27273042329611L
         }, 0L, 0L, FillMode2.None, true, true) };
        // num goes in as the single ColorStop value. All the other tables passed to the engine are
        // fixed literals, so only that value differs between shapes.
        FormulaEngine2 iln = new FormulaEngine2(new ColorStop[] { new ColorStop(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x00110`:V", 0), num) }, lB, null, ltB, ly, new ColorRange(-27273042329608L, -27273042329609L), new ColorRange(-27273042329610L, -27273042329611L));
        iln.Source(ColorFlag.None);
        float x = base.ilg;
        float y = base.ilh;
        RectangleF rectf = new RectangleF(x, y, ShapeContext.acxm().Width, ShapeContext.acxm().Height);
        SmoothingMode l = Canvas.__nb17ef6d19c7a5b1ee83b907c();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectf);
        BrushFactory2.afrz(ShapeContext.acxn(), path);
        Pen pen = BrushFactory2.afrz(ShapeContext.acxo());
        // The paths are built from the rectangle's own X, Y, Width and Height, so they follow the
        // shape's position as well as its size.
        GraphicsPath[] paths = iln.BuildShapePaths(rectf.X, rectf.Y, rectf.Width, rectf.Height);
        int length = paths.Length;
        // An empty path set ends the method here, before RenderContent and before the smoothing
        // mode is restored.
        if (length == 0)
        {
            return;
        }
        for (int i = 0; i < length; i++)
        {
            // The pen check is made for each path. Paths are only stroked, never filled.
            if (!ShapeContext.acxo().aapb())
            {
                Canvas.__n5feceb66ffc86f38d952786c(pen, paths[i]);
            }
        }
        base.RenderContent();
        Canvas.__n5feceb66ffc86f38d952786c(l);
    }
}
