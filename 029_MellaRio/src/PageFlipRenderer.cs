/*
 * Draws a fixed outline shape whose geometry comes from constant tables, mirrored by the canvas
 * transform the constructor may install. The constructor reads the byte ShapeContext.acwe and may
 * flip the canvas horizontally, vertically or both before any drawing. The drawing override then
 * reads up to three adjustment values from ShapeContext.acwr.lop, with defaults. It packs them
 * with the constant tables into a FormulaEngine2, asks it for paths sized to the shape's
 * rectangle, and strokes those paths with anti-aliasing. It then calls the base drawing step and
 * puts back the caller's smoothing mode.
 */
using System;
using System.Drawing;

using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape renderer whose constructor sets the canvas orientation and whose override builds and
/// strokes the outline; the transform must be in place before drawing so the paths come out
/// mirrored.
/// </summary>
internal class PageFlipRenderer : ShapeBase
{
    /// <summary>
    /// Only the canvas transform is touched here; x, y and style go unchanged to ShapeBase, and an
    /// acwe value other than 2, 3 or 4 leaves the canvas as it was.
    /// </summary>
    internal PageFlipRenderer(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style) 
    {
        // Each matrix below uses the System.Drawing (m11, m12, m21, m22, dx, dy) form, so a point
        // (x, y) maps to (m11·x + dx, m22·y + dy), with the size taken from ShapeContext.acyj().
        switch (this.ShapeContext.acwe)
        {
            // Value 3 flips both axes inside the W×H box: with W = 100 and H = 50, the point (10,
            // 5) goes to (100 − 10, 50 − 5) = (90, 45), the same as a half turn about the centre
            // (50, 25).
            case (byte)3:
                Matrix matrix3 = new Matrix(-1, 0, 0, -1, (float)this.ShapeContext.acyj().Width, (float)this.ShapeContext.acyj().Height);
                this.Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
                // Each matrix is disposed right after being passed on, so nothing may still use
                // this instance once the call returns.
                matrix3.Dispose();
                break;
            // Value 2 flips only vertically: y becomes H − y while x is kept, so with H = 50 the
            // top edge y = 0 lands at y = 50.
            case (byte)2:
                Matrix matrix2 = new Matrix(1, 0, 0, -1, 0, (float)this.ShapeContext.acyj().Height);
                this.Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
                matrix2.Dispose();
                break;
            // Value 4 flips only horizontally: x becomes W − x while y is kept, so with W = 100
            // the left edge x = 0 lands at x = 100.
            case (byte)4:
                Matrix matrix = new Matrix(-1, 0, 0, 1, (float)this.ShapeContext.acyj().Width, 0);
                this.Canvas.__n6b86b273ff34fce19d6b804e(matrix);
                matrix.Dispose();
                break;
        }
    }

    /// <summary>
    /// Order matters here: the adjustments are read, the engine is built and given its Source call,
    /// paths are built for the current rectangle, then they are stroked, the base step runs and the
    /// smoothing mode is restored.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Both branches below assign all three adjustments, so these zeros are never what reaches
        // the engine.
        long adjust1 = 0;
        long adjust2 = 0;
        long adjust3 = 0;

        // A null acwr and an empty lop both fall through to the full set of defaults; a list with
        // at least one entry uses its own first value.
        if (this.ShapeContext.acwr != null && this.ShapeContext.acwr.lop.Count > 0)
        {
            adjust1 = Convert.ToInt64(this.ShapeContext.acwr.lop[0]);
            // Entries missing from a short list fall back one by one. For lop = [30000] the result
            // is 30000, 50000 and 12500. Convert.ToInt64 rounds a fractional double to the nearest
            // whole number, with ties to even, and throws if the value cannot be converted.
            adjust2 = this.ShapeContext.acwr.lop.Count > 1 ? Convert.ToInt64(this.ShapeContext.acwr.lop[1]) : 50000L;
            adjust3 = this.ShapeContext.acwr.lop.Count > 2 ? Convert.ToInt64(this.ShapeContext.acwr.lop[2]) : 12500L;
        }
        else
        {
            // Defaults used when no adjustment list is present; the second and third match the
            // fallbacks used for a short list.
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 12500L;
        }

        // All entries in the tables below get their colour from the same CellsColor.b call with
        // this key, so changing it changes every one of them together.
        int colorKey = 8;
        // The three stops carry the adjustment values in order, which is the only place the read
        // adjustments reach the engine.
        ColorStop[] stops = new ColorStop[3] {new ColorStop(CellsColor.b("", colorKey), adjust1), new ColorStop(CellsColor.b("", colorKey), adjust2), new ColorStop(CellsColor.b("", colorKey), adjust3)};
        // Each CellFormat10 takes a BorderStyle3 code, three long operands and a flag; the flag is
        // false everywhere except the last four entries. The (long)((double)v) casts leave every
        // value here unchanged, because integers below 2^53 in magnitude survive a round trip
        // through double exactly.
        CellFormat10[] formats = new CellFormat10[]{new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)11, (long)((double)0), (long)((double)27273042316901L), (long)((double)100000L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)11, (long)((double)25000L), (long)((double)27273042316902L), (long)((double)75000L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)100000L), (long)((double)0), (long)((double)-27273042329612L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329614L), (long)((double)1), (long)((double)2), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329612L), (long)((double)0), (long)((double)-27273042329615L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)8, (long)((double)0), (long)((double)-27273042329616L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)11, (long)((double)-27273042329617L), (long)((double)27273042316903L), (long)((double)-27273042329612L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329602L), (long)((double)-27273042329613L), (long)((double)200000L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329606L), (long)((double)0), (long)((double)-27273042329619L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329620L), (long)((double)-27273042329665L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329610L), (long)((double)0), (long)((double)-27273042329621L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329610L), (long)((double)0), (long)((double)-27273042329620L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329610L), (long)((double)0), (long)((double)-27273042329665L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329603L), (long)((double)-27273042329618L), (long)((double)100000L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)4), (long)((double)-27273042329625L), (long)((double)-27273042329602L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329621L), (long)((double)-27273042329621L), (long)((double)-27273042329602L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329621L), (long)((double)0), (long)((double)-27273042329627L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329626L), (long)((double)-27273042329628L), (long)((double)1), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329629L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329621L), (long)((double)1), (long)((double)2), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329626L), (long)((double)-27273042329631L), (long)((double)1), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329632L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329610L), (long)((double)0), (long)((double)-27273042329631L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329603L), (long)((double)-27273042329612L), (long)((double)100000L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329627L), (long)((double)0), (long)((double)-27273042329625L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329620L), (long)((double)-27273042329620L), (long)((double)-27273042329602L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329620L), (long)((double)0), (long)((double)-27273042329637L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329626L), (long)((double)-27273042329638L), (long)((double)1), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329639L), (long)((double)-27273042329636L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329640L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329625L), (long)((double)-27273042329636L), (long)((double)-27273042329640L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329642L), (long)((double)-27273042329625L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329643L), (long)((double)-27273042329636L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329644L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329627L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329625L), (long)((double)14), (long)((double)16), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)2, (long)((double)-27273042329647L), (long)((double)-27273042329646L), (long)((double)2), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329648L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329639L), (long)((double)-27273042329646L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329650L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329640L), (long)((double)-27273042329646L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329652L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329620L), (long)((double)1), (long)((double)2), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329626L), (long)((double)-27273042329654L), (long)((double)1), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329655L), (long)((double)-27273042329646L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329656L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329610L), (long)((double)0), (long)((double)-27273042329654L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329644L), (long)((double)-27273042329646L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329659L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329629L), (long)((double)-27273042329636L), (long)((double)0), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329661L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329627L), (long)((double)-27273042329627L), (long)((double)-27273042329661L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)1, (long)((double)-27273042329611L), (long)((double)0), (long)((double)-27273042329663L), (bool)false), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329602L), (long)((double)1), (long)((double)8), (bool)true), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329601L), (long)((double)3), (long)((double)4), (bool)true), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329601L), (long)((double)1), (long)((double)2), (bool)true), new CellFormat10(CellsColor.b("", colorKey), (BorderStyle3)0, (long)((double)-27273042329601L), (long)((double)1), (long)((double)4), (bool)true)};
        // Bands use the same large negative constants that appear in the format table, so a value
        // edited here should be checked against its uses in the other tables.
        ColorBand[] bands = new ColorBand[]{new ColorBand((long)-27273042329606L, (long)-27273042329609L, (long)-27273042329666L), new ColorBand((long)-27273042329665L, (long)-27273042329649L, (long)-27273042329667L), new ColorBand((long)-27273042329606L, (long)-27273042329646L, (long)-27273042329668L), new ColorBand((long)-27273042329624L, (long)-27273042329649L, (long)0)};
        // 9223372036854775807 is long.MaxValue. It fills the first three numeric slots of the
        // first and third schemes and slots four to six of the second scheme, with that pattern
        // reversed against the real values beside it.
        ColorScheme[] schemes = new ColorScheme[]{new ColorScheme (false, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)27273042316901L, (long)0L, (long)100000L, (long)-27273042329606L, (long)-27273042329646L), new ColorScheme (false, (long)27273042316902L, (long)25000L, (long)100000L, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)-27273042329620L, (long)-27273042329609L), new ColorScheme (false, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)27273042316903L, (long)-27273042329617L, (long)-27273042329612L, (long)-27273042329608L, (long)-27273042329625L)};
        // In each series the value count matches two values for every code 1 or 2, four for every
        // code 4 and none for code 0. The first series has 1 + 7 codes of 2 and 6 codes of 4,
        // giving 2 + 14 + 24 = 40 values; the second gives 18 and the third 58. Keep that balance
        // when editing a series.
        ColorSeries[] series = new ColorSeries[]{ new ColorSeries(new ColorCode[]{(ColorCode)1, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)0}, new long[]{-27273042329608L, -27273042329611L, -27273042329631L, -27273042329633L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329634L, -27273042329633L, -27273042329610L, -27273042329611L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329627L, -27273042329658L, -27273042329657L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329620L, -27273042329653L, -27273042329620L, -27273042329651L, -27273042329654L, -27273042329657L, -27273042329608L, -27273042329627L, -27273042329665L, -27273042329649L}, 0L, 0L, (FillMode2)1, false, false),
                                  new ColorSeries(new ColorCode[]{(ColorCode)1, (ColorCode)2, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)2, (ColorCode)4, (ColorCode)0}, new long[]{-27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329620L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329623L, -27273042329641L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L, -27273042329606L, -27273042329664L, -27273042329621L, -27273042329662L}, 0L, 0L, (FillMode2)5, false, false),
                                 new ColorSeries(new ColorCode[]{(ColorCode)1, (ColorCode)2, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)2, (ColorCode)4, (ColorCode)0, (ColorCode)1, (ColorCode)2, (ColorCode)1, (ColorCode)2, (ColorCode)1, (ColorCode)2, (ColorCode)1, (ColorCode)2}, new long[]{-27273042329608L, -27273042329611L, -27273042329665L, -27273042329649L, -27273042329608L, -27273042329627L, -27273042329654L, -27273042329657L, -27273042329620L, -27273042329651L, -27273042329620L, -27273042329653L, -27273042329606L, -27273042329660L, -27273042329623L, -27273042329653L, -27273042329623L, -27273042329651L, -27273042329658L, -27273042329657L, -27273042329610L, -27273042329627L, -27273042329624L, -27273042329649L, -27273042329610L, -27273042329611L, -27273042329634L, -27273042329633L, -27273042329622L, -27273042329630L, -27273042329623L, -27273042329641L, -27273042329606L, -27273042329645L, -27273042329620L, -27273042329641L, -27273042329621L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329608L, -27273042329611L, -27273042329620L, -27273042329641L, -27273042329620L, -27273042329651L, -27273042329623L, -27273042329651L, -27273042329623L, -27273042329641L, -27273042329621L, -27273042329662L, -27273042329621L, -27273042329630L, -27273042329622L, -27273042329630L, -27273042329622L, -27273042329662L}, 0L, 0L, (FillMode2)0, true, false)};
        // The engine receives every table plus two ColorRange pairs and keeps them for the path
        // building below; it is rebuilt on each call, so nothing carries over between draws.
        FormulaEngine2 engine = new FormulaEngine2(stops, formats, bands, schemes, series, new ColorRange((long)-27273042329620L, (long)-27273042329653L), new ColorRange((long)-27273042329623L, (long)-27273042329646L));
        // Source is called with the default ColorFlag before BuildShapePaths, and that call order
        // is kept here.
        engine.Source(default(ColorFlag));

        // The path rectangle starts at the shape's ilg/ilh position and takes its size from
        // acxm(), not from the acyj() size the constructor used for mirroring.
        float left = this.ilg;
        float top = this.ilh;
        float width = this.ShapeContext.acxm().Width;
        float height = this.ShapeContext.acxm().Height;

        RectangleF bounds = new RectangleF(left, top, width, height);

        // The current smoothing mode is saved here so the matching set call at the end can hand
        // the caller back its own setting after anti-aliasing is switched on.
        SmoothingMode previousMode = this.Canvas.__nb17ef6d19c7a5b1ee83b907c();
        this.Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // One pen, built from the acxo() data, strokes every path drawn below.
        Pen pen = BrushFactory2.afrz(this.ShapeContext.acxo());

        // Paths are built in the coordinates of the rectangle passed in, and the canvas transform
        // chosen in the constructor mirrors them when they are stroked.
        GraphicsPath[] paths = engine.BuildShapePaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int pathCount = paths.Length;

        // When the engine gives no paths, the method returns here, before the base step and before
        // the smoothing mode is restored.
        if (pathCount == 0)
        {
            return;
        }

        // Stroking starts at index 2, so paths 0 and 1 are not drawn by this loop; with five
        // paths, indices 2, 3 and 4 are stroked.
        for (int i = 2; i < pathCount; ++i)
        {
            // When acxo().aapb() is true, no path is stroked at all, although the loop still runs
            // through every index.
            if (!this.ShapeContext.acxo().aapb())
            {
                this.Canvas.__n5feceb66ffc86f38d952786c(pen, paths[i]);
            }
        }

        // The base step runs after the outline strokes and while anti-aliasing is still on.
        base.__n6b86b273ff34fce19d6b804e();
        // The mode saved before drawing is put back as the last step, so later drawing on the same
        // canvas sees its original smoothing.
        this.Canvas.__n5feceb66ffc86f38d952786c(previousMode);
    }
}
