/*
 * Draws a compound shape by feeding fixed tables of stops, formats, bands, schemes and path series
 * into a FormulaEngine2, asking it for a set of GraphicsPath objects, and then filling and
 * stroking each path on the Canvas. Up to three values from ShapeContext.acwr.lop replace the
 * default stop positions before the tables are built. Drawing runs with anti-aliasing, using one
 * pen made from ShapeContext.acxo() and a brush made per path from ShapeContext.acxn(). The
 * previous smoothing mode is saved first and put back after the base drawing call at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Passes all four constructor arguments straight through to ShapeBase; all behaviour lives in the
/// override below.
/// </summary>
internal class ShapePainter : ShapeBase {
    internal ShapePainter(Canvas A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {
    }
    /// <summary>
    /// Builds every table afresh on each call as locals, so each draw reads the current lop values
    /// and nothing is kept between calls.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c() {
        // The same pair of arguments, an empty string and tr, is passed to CellsColor.b for every
        // stop and every format row.
        int tr = 17;
        // Default stop positions, used as they are when acwr is null or its lop list is empty.
        long a = 25000L;
        long b = 50000L;
        long c = 25000L;
        // Once lop has any entry, lop[0] always replaces a, while b and c keep their defaults when
        // the list is too short to reach them. Example: lop = [40000] gives a = 40000, b = 50000,
        // c = 25000, and lop = [40000, 60000, 10000] takes all three. Convert.ToInt64 rounds
        // fractional values to the nearest integer and throws on entries it cannot convert.
        if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0) {
            a = Convert.ToInt64(ShapeContext.acwr.lop[0]);
            b = ShapeContext.acwr.lop.Count > 1 ? Convert.ToInt64(ShapeContext.acwr.lop[1]) : 50000L;
            c = ShapeContext.acwr.lop.Count > 2 ? Convert.ToInt64(ShapeContext.acwr.lop[2]) : 25000L;
        }
        // The three stops go to the engine in the order a, b, c; their positions are the only
        // table values here that depend on input.
        ColorStop[] stops = new ColorStop[]
        {
            new ColorStop(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), a),
            new ColorStop(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), b),
            new ColorStop(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), c)
        };
        // Fixed rows passed unchanged to the engine, each holding the shared color, a BorderStyle3
        // value, three long operands and a flag; only the last four rows set that flag to true.
        CellFormat10[] formats = new CellFormat10[]
        {
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, 50000L, -27273042329603L, -27273042329604L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)11, 0L, 27273042316902L, -27273042329612L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)11, 0L, 27273042316901L, -27273042329613L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329604L, -27273042329614L, 100000L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329604L, -27273042329613L, 100000L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)2, -27273042329615L, -27273042329616L, 4L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329653L, 0L, -27273042329617L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329618L, 2L, 1L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329619L, -27273042329619L, 1L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329615L, -27273042329615L, 1L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329620L, 0L, -27273042329621L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)14, -27273042329622L, 0L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329623L, -27273042329602L, -27273042329619L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, 100000L, -27273042329624L, -27273042329604L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)11, 0L, 27273042316903L, -27273042329625L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329604L, -27273042329626L, 100000L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329618L, -27273042329615L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329602L, -27273042329602L, 1L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329627L, -27273042329627L, 1L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329629L, 0L, -27273042329630L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)14, -27273042329631L, 0L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329632L, -27273042329618L, -27273042329602L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329618L, -27273042329633L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329628L, -27273042329633L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329616L, 0L, -27273042329615L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329636L, 1L, 2L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329634L, 0L, -27273042329637L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329635L, -27273042329637L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329616L, 1L, 2L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329611L, 0L, -27273042329640L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329610L, 0L, -27273042329627L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)5, -27273042329627L, -27273042329633L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329654L, 0L, -27273042329643L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, 0L, 0L, -27273042329643L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329610L, 0L, -27273042329624L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)2, -27273042329618L, -27273042329628L, 2L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329615L, 1L, 2L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)5, -27273042329624L, -27273042329648L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329649L, 0L, -27273042329655L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329655L, -27273042329649L, 0L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)1, -27273042329654L, 0L, -27273042329649L, false),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329603L, 1L, 2L, true),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329601L, 1L, 2L, true),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329601L, 1L, 4L, true),
            new CellFormat10(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", tr), (BorderStyle3)0, -27273042329601L, 3L, 4L, true)
        };
        // Five fixed bands of three long values each, handed to the engine alongside the other
        // tables.
        ColorBand[] bands = new ColorBand[]
        {
            new ColorBand(-27273042329608L, -27273042329647L, -27273042329654L),
            new ColorBand(-27273042329642L, -27273042329639L, -27273042329655L),
            new ColorBand(-27273042329610L, -27273042329641L, 0L),
            new ColorBand(-27273042329642L, -27273042329638L, 0L),
            new ColorBand(-27273042329610L, -27273042329648L, 0L)
        };
        // In the first two schemes the triple right after the flag is all long.MaxValue and the
        // next triple holds values; the third scheme has them the other way round.
        ColorScheme[] schemes = new ColorScheme[]
        {
            new ColorScheme(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L),
            new ColorScheme(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L),
            new ColorScheme(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L)
        };
        // Each series pairs an array of ColorCode values with a flat list of long values. Slots of
        // a codes array that are never assigned keep ColorCode's zero value, as with codes[7] here
        // and codes[3] in the second series.
        ColorSeries[] series = new ColorSeries[3];
        ColorCode[] codes = new ColorCode[8];
        codes[0] = (ColorCode)1;
        codes[1] = (ColorCode)3;
        codes[2] = (ColorCode)2;
        codes[3] = (ColorCode)2;
        codes[4] = (ColorCode)2;
        codes[5] = (ColorCode)2;
        codes[6] = (ColorCode)3;
        series[0] = new ColorSeries(codes, new long[]
        {
            -27273042329608L,
            -27273042329618L,
            -27273042329602L,
            -27273042329618L,
            -27273042329654L,
            -27273042329645L,
            -27273042329642L,
            -27273042329638L,
            -27273042329610L,
            -27273042329641L,
            -27273042329642L,
            -27273042329639L,
            -27273042329642L,
            -27273042329635L,
            -27273042329602L,
            -27273042329618L,
            -27273042329644L,
            -27273042329643L
        }, 0L, 0L, (FillMode2)1, false, false);
        // A new array is assigned to codes here, so the writes below do not change the array
        // already handed to series[0].
        codes = new ColorCode[4];
        codes[0] = (ColorCode)1;
        codes[1] = (ColorCode)3;
        codes[2] = (ColorCode)3;
        series[1] = new ColorSeries(codes, new long[]
        {
            -27273042329610L,
            -27273042329615L,
            -27273042329602L,
            -27273042329618L,
            -27273042329656L,
            -27273042329650L,
            -27273042329602L,
            -27273042329618L,
            -27273042329652L,
            -27273042329651L
        }, 0L, 0L, (FillMode2)5, false, false);
        // This series starts with the same seven codes and the same first 18 long values as
        // series[0], then adds more of both, and it is the only one built with FillMode2 0 and a
        // true first flag.
        codes = new ColorCode[11];
        codes[0] = (ColorCode)1;
        codes[1] = (ColorCode)3;
        codes[2] = (ColorCode)2;
        codes[3] = (ColorCode)2;
        codes[4] = (ColorCode)2;
        codes[5] = (ColorCode)2;
        codes[6] = (ColorCode)3;
        codes[7] = (ColorCode)2;
        codes[8] = (ColorCode)3;
        codes[9] = (ColorCode)2;
        codes[10] = (ColorCode)3;
        series[2] = new ColorSeries(codes, new long[]
        {
            -27273042329608L,
            -27273042329618L,
            -27273042329602L,
            -27273042329618L,
            -27273042329654L,
            -27273042329645L,
            -27273042329642L,
            -27273042329638L,
            -27273042329610L,
            -27273042329641L,
            -27273042329642L,
            -27273042329639L,
            -27273042329642L,
            -27273042329635L,
            -27273042329602L,
            -27273042329618L,
            -27273042329644L,
            -27273042329643L,
            -27273042329608L,
            -27273042329618L,
            -27273042329602L,
            -27273042329618L,
            -27273042329654L,
            -27273042329655L,
            -27273042329610L,
            -27273042329615L,
            -27273042329602L,
            -27273042329618L,
            -27273042329656L,
            -27273042329650L
        }, 0L, 0L, (FillMode2)0, true, false);
        // The engine receives every table built above plus two ColorRange pairs; none of these
        // arrays is written to after this point.
        FormulaEngine2 engine = new FormulaEngine2(stops, formats, bands, schemes, series, new ColorRange(-27273042329608L, -27273042329609L), new ColorRange(-27273042329610L, -27273042329611L));
        // Source is called with ColorFlag 0 on the engine before any paths are requested from it.
        engine.Source((ColorFlag)0);
        // The drawing bounds take their origin from ilg and ilh and only their width and height
        // from ShapeContext.acxm(), so that rectangle's own X and Y are not used.
        float left = ilg;
        float top = ilh;
        RectangleF area = ShapeContext.acxm();
        float width = area.Width;
        RectangleF area2 = ShapeContext.acxm();
        float height = area2.Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        // The current mode is kept here so it can be put back after the anti-aliased drawing and
        // the base call.
        SmoothingMode previousMode = Canvas.__nb17ef6d19c7a5b1ee83b907c();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        // One pen built from ShapeContext.acxo() is reused for every path, while brushes are made
        // per path inside the loop.
        Pen pen = BrushFactory2.afrz(ShapeContext.acxo());
        GraphicsPath[] paths = engine.BuildShapePaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = paths.Length;
        // With no paths the method returns here, so nothing is filled or stroked and the base call
        // is not reached.
        if (count == 0) {
            return;
        }
        // Each path is filled first and then stroked, so the outline is drawn over the edge of the
        // fill; either step is skipped on its own when the matching check on acxn() or acxo()
        // returns true.
        for (int x = 0; x < count; x++) {
            if (!ShapeContext.acxn().auba()) {
                // The brush is built from both acxn() and the current path, so a separate brush is
                // made for each path.
                Brush brush = BrushFactory2.afrz(ShapeContext.acxn(), paths[x]);
                Canvas.__n5feceb66ffc86f38d952786c(brush, paths[x]);
            }
            if (!ShapeContext.acxo().aapb()) {
                Canvas.__n5feceb66ffc86f38d952786c(pen, paths[x]);
            }
        }
        // Runs after all paths are drawn and while anti-aliasing is still set on the Canvas.
        base.__n6b86b273ff34fce19d6b804e();
        // Puts back the smoothing mode saved before drawing started.
        Canvas.__n5feceb66ffc86f38d952786c(previousMode);
    }
}
