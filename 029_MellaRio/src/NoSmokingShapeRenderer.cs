/*
 * Renders a shape whose geometry is given as data. One adjust value, a list of formula guides,
 * connection sites, a handle and a three-subpath path are packed into a ChartModel. The model
 * turns them into GraphicsPath outlines for the shape's offset bounds. Each outline is filled and
 * stroked on the target with antialiasing, and then the base renderer's own content is drawn. The
 * smoothing mode found on entry is restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class NoSmokingShapeRenderer : ShapeRenderer3
{
    internal NoSmokingShapeRenderer(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {
    }

    /// <summary>
    /// Runs the whole draw in this order: model construction, path generation, fill, stroke, then
    /// base content.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The same key goes into every RecordTableEnumerator.b call that produces the names below.
        int key = 4;
        long adjustValue = 0L;
        if (Shape.placement != null && Shape.placement.kqt.Count > 0)
        {
            // The first placement value replaces the default adjust value of 18750. Any further
            // values are ignored.
            adjustValue = Convert.ToInt64(Shape.placement.kqt[0]);
        }
        else
        {
            adjustValue = 18750L;
        }
        // The single named adjust value is the model's only input besides the bounds.
        NamedValue[] adjustValues = new NamedValue[]
        {
            new NamedValue(RecordTableEnumerator.b("", key), adjustValue)
        };
        // Each formula guide has an operation kind, three operands and a flag. The kinds are
        // ArcTan2, Cosine, Sine and Modulus as well as add/subtract and multiply/divide. The first
        // guide is a Pin with operands 0 and 50000, the same values the handle below carries. Only
        // the last five guides have the flag set.
        FormulaToken4[] guides = new FormulaToken4[]
        {
            new FormulaToken4(RecordTableEnumerator.b("x3fw16LK8oHR9dClXKeusHNXd7xwsdEBLeoxf3Ur3K8c8XHbHjBNp9WgVlnFPAABNoJSZBNNlqmCdLO ygc0wqt8+tmwYnzaqvpDxEeWJC5LYRiZU", key), ShapeKind3.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329644L, 0L, -27273042329613L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329645L, 0L, -27273042329613L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.ArcTan2, -27273042329602L, -27273042329603L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Cosine, -27273042329615L, -27273042329616L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Sine, -27273042329614L, -27273042329616L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Modulus, -27273042329617L, -27273042329618L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329619L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329613L, 1L, 2L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.ArcTan2, -27273042329620L, -27273042329621L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329622L, 2L, 1L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -10800000L, -27273042329623L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.ArcTan2, -27273042329602L, -27273042329603L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329625L, 0L, -27273042329622L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329626L, 0L, -27273042329646L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Cosine, -27273042329615L, -27273042329626L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Sine, -27273042329614L, -27273042329626L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Modulus, -27273042329628L, -27273042329629L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329630L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Cosine, -27273042329631L, -27273042329626L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Sine, -27273042329631L, -27273042329626L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329606L, -27273042329632L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329607L, -27273042329633L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329606L, 0L, -27273042329632L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329607L, 0L, -27273042329633L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Cosine, -27273042329644L, 2700000L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.Sine, -27273042329645L, 2700000L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329606L, 0L, -27273042329638L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329606L, -27273042329638L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329607L, 0L, -27273042329639L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaToken4(RecordTableEnumerator.b("", key), ShapeKind3.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // Eight connection sites, each given as three values. Two of the value pairs used here
        // come back as the spans passed to the model.
        ShapeEntry[] connectionSites = new ShapeEntry[]
        {
            new ShapeEntry(-27273042329606L, -27273042329609L, -27273042329647L),
            new ShapeEntry(-27273042329640L, -27273042329642L, -27273042329647L),
            new ShapeEntry(-27273042329608L, -27273042329607L, -27273042329646L),
            new ShapeEntry(-27273042329640L, -27273042329643L, -27273042329648L),
            new ShapeEntry(-27273042329606L, -27273042329611L, -27273042329648L),
            new ShapeEntry(-27273042329641L, -27273042329643L, -27273042329648L),
            new ShapeEntry(-27273042329610L, -27273042329607L, 0L),
            new ShapeEntry(-27273042329641L, -27273042329642L, -27273042329647L)
        };
        // The single handle record repeats 27273042316901 and the 0-to-50000 pair from the first
        // guide. Its three long.MaxValue slots stay at that value.
        LayoutRecord[] handles = new LayoutRecord[]
        {
            new LayoutRecord(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        };
        // Twelve commands for one path. MoveTo at entries 0, 6 and 9 starts three subpaths, each
        // followed by ArcTo steps. Entries 5, 8 and 11 are not assigned and keep the enum's
        // default value.
        PointKind[] commands = new PointKind[12];
        commands[0] = PointKind.MoveTo;
        commands[1] = PointKind.ArcTo;
        commands[2] = PointKind.ArcTo;
        commands[3] = PointKind.ArcTo;
        commands[4] = PointKind.ArcTo;
        commands[6] = PointKind.MoveTo;
        commands[7] = PointKind.ArcTo;
        commands[9] = PointKind.MoveTo;
        commands[10] = PointKind.ArcTo;
        // One path that pairs the commands with a flat list of thirty operand values, normal fill
        // mode and two set flags.
        AxisRecord[] shapePaths = new AxisRecord[]
        {
            new AxisRecord(commands, new long[]
            {
                -27273042329608L,
                -27273042329607L,
                -27273042329644L,
                -27273042329645L,
                -27273042329646L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                -27273042329647L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                0L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                -27273042329648L,
                -27273042329648L,
                -27273042329634L,
                -27273042329635L,
                -27273042329614L,
                -27273042329615L,
                -27273042329626L,
                -27273042329624L,
                -27273042329636L,
                -27273042329637L,
                -27273042329614L,
                -27273042329615L,
                -27273042329627L,
                -27273042329624L
            }, 0L, 0L, FillMode2.Normal, true, true)
        };
        // The two spans reuse value pairs that also appear in the connection sites.
        ChartModel model = new ChartModel(adjustValues, guides, connectionSites, handles, shapePaths, new Span(-27273042329640L, -27273042329642L), new Span(-27273042329641L, -27273042329643L));
        // Lays the model out in the default mode before any outlines are requested from it.
        model.ayie(ChartLayoutMode.Default);
        float left = StartX;
        float top = StartY;
        // The size comes from the shape's offset bounds, while the position comes from StartX and
        // StartY, so the drawing lands at the renderer's start point.
        float width = Shape.OffsetBounds().Width;
        float height = Shape.OffsetBounds().Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        // Saves the current smoothing mode here; the last line restores it so antialiasing does
        // not carry into later drawing.
        SmoothingMode smoothingMode = Target.__nb17ef6d19c7a5b1ee83b907c();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        // One pen, built from the PaddingCalc result, strokes every outline.
        Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
        // Maps the model onto the bounds; the result may hold several outlines.
        GraphicsPath[] outlines = model.ayie(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // With no outlines the method returns here, before base.RenderContent runs.
        if (outlines.Length == 0)
        {
            return;
        }
        for (int i = 0; i < outlines.Length; i++)
        {
            // Filling is skipped when abqf() reports true for the layout handler. The brush is
            // built per outline, since each outline is passed into its construction.
            if (!Shape.LayoutHandler().abqf())
            {
                Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), outlines[i]);
                Target.__n5feceb66ffc86f38d952786c(brush, outlines[i]);
            }
            // The stroke follows the fill so the edge is drawn over it. It is skipped when aiey()
            // is true.
            if (!Shape.PaddingCalc().aiey())
            {
                Target.__n5feceb66ffc86f38d952786c(pen, outlines[i]);
            }
        }
        // Base content is drawn after all outlines, on top of them.
        base.RenderContent();
        Target.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
