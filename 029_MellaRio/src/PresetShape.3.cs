/*
 * Draws one preset shape. Draw builds a ShapeGeometry from shared static tables and three adjust
 * values, then hands it to a ShapeRenderer3 of kind CurvedLeftArrow. It reads the adjust values
 * from the item's cursor tokens and uses the defaults 13000, 19400 and 7200 for any the tokens do
 * not give. The canvas is switched to anti-aliasing for the drawing, and the earlier smoothing
 * mode is restored at the end. The static constructor fills the tables once, before any instance
 * exists, and every instance shares them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape : ShapeRenderer2
{
    /// <summary>
    /// Holds the same value as int.MinValue; Draw passes int.MinValue to the geometry directly
    /// rather than through this constant.
    /// </summary>
    internal const int Unset = -2147483648;

    /// <summary>
    /// Token codes that say which adjust value a cursor token sets; the same three numbers are the
    /// first operands of the first three entries in Formulas.
    /// </summary>
    private const int FirstAdjust = 327;
    private const int SecondAdjust = 328;
    private const int ThirdAdjust = 329;

    private static readonly Point[] Handles;
    private static readonly TextRect[] TextRects;
    private static readonly ShapeGuide[] Formulas;
    private static readonly ushort[] Segments;
    private static readonly Point[] Vertices;

    /// <summary>
    /// Adjust values for this instance, starting at the defaults. Draw replaces the array only when
    /// the cursor has tokens, so a later draw with no tokens keeps the values the last draw set.
    /// </summary>
    private int[] adjustValues = new int[] { 13000, 19400, 7200 };

    internal PresetShape(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        // Position and size are cut to whole numbers before use, so the renderer arguments and
        // bounds both get integer values; a width of 99.7 becomes 99.
        int left = (int)Item.GetLeft();
        int top = (int)Item.GetTop();
        int width = (int)Item.GetWidth();
        int height = (int)Item.GetHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        // Saved so the canvas smoothing mode can be put back as the last step of Draw.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        int first = 0;
        int second = 0;
        int third = 0;
        // Tokens are matched by count and code. One token sets the value its code names. Two
        // tokens are matched only in ascending code order: 327 with 328, 327 with 329, or 328 with
        // 329. Three tokens are taken by position. Four or more reset all three values to the
        // defaults.
        if (Item.Cursor.Items.Count > 0)
        {
            int count = Item.Cursor.Items.Count;
            switch (count)
            {
                // Any code other than FirstAdjust or SecondAdjust falls to the last branch and
                // sets the third value. Convert.ToInt32 throws if the token value cannot be
                // converted or does not fit in an int.
                case 1:
                    if (((PathToken)Item.Cursor.Items[0]).Code == FirstAdjust)
                    {
                        first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                        second = 19400;
                        third = 7200;
                    }
                    else if (((PathToken)Item.Cursor.Items[0]).Code == SecondAdjust)
                    {
                        first = 13000;
                        second = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                        third = 7200;
                    }
                    else
                    {
                        first = 13000;
                        second = 19400;
                        third = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                    }
                    break;
                case 2:
                    if (((PathToken)Item.Cursor.Items[0]).Code == FirstAdjust
                        && ((PathToken)Item.Cursor.Items[1]).Code == SecondAdjust)
                    {
                        first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                        second = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
                        third = 7200;
                    }
                    else if (((PathToken)Item.Cursor.Items[0]).Code == FirstAdjust
                        && ((PathToken)Item.Cursor.Items[1]).Code == ThirdAdjust)
                    {
                        first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                        second = 19400;
                        third = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
                    }
                    else if (((PathToken)Item.Cursor.Items[0]).Code == SecondAdjust
                        && ((PathToken)Item.Cursor.Items[1]).Code == ThirdAdjust)
                    {
                        first = 13000;
                        second = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                        third = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
                    }
                    break;
                // Codes are not checked here; the tokens at positions 0, 1 and 2 become the first,
                // second and third values whatever their codes.
                case 3:
                    first = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                    second = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
                    third = Convert.ToInt32(((PathToken)Item.Cursor.Items[2]).Value);
                    break;
                default:
                    first = 13000;
                    second = 19400;
                    third = 7200;
                    break;
            }
            adjustValues = new int[] { first, second, third };
        }

        // The geometry uses a 21600 by 21600 coordinate space. It takes adjustValues as the array
        // stands at this point, which is why the array is assigned above first.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, Handles);
        // The tint is written into the item's own fill before GetTint is read below. A fill with a
        // border therefore reaches the renderer as white, and it stays white on the item
        // afterwards.
        if (Item.Fill.HasBorder())
        {
            Item.Fill.SetTint(Color.White);
        }

        ShapeRenderer3 renderer = new ShapeRenderer3(
            ShapeKind.CurvedLeftArrow,
            left,
            top,
            width,
            height,
            Item.GetLine().GetColor(),
            Item.GetLine().GetWidth(),
            Item.Fill.GetTint(),
            geometry);
        // Rotation must be set before Render to take effect on this draw. base.RenderItem runs
        // after the shape is drawn, and the smoothing mode is restored last.
        renderer.SetRotation((float)Item.Rotation);
        renderer.Render(Canvas, Item, bounds);
        base.RenderItem();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Runs once before first use. The five tables are passed unchanged to each ShapeGeometry, and
    /// their entries are interpreted there, not here.
    /// </summary>
    static PresetShape()
    {
        Handles = new Point[]
        {
            new Point(0, -2147483626),
            new Point(-2147483646, -2147483631),
            new Point(0, -2147483629),
            new Point(-2147483646, -2147483630),
            new Point(21600, -2147483633)
        };
        TextRects = new TextRect[]
        {
            new TextRect(2900, -2147483628, 18700, -2147483627)
        };
        // Each formula entry holds four integers, passed as they stand; the first three entries
        // use the adjust codes 327, 328 and 329 as operands.
        Formulas = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(32768, 21600, 0, 328),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(24576, 327, 1027, 0),
            new ShapeGuide(57344, 328, 328, 1031),
            new ShapeGuide(8192, 327, 21600, 0),
            new ShapeGuide(24576, 1033, 1030, 0),
            new ShapeGuide(8193, 1029, 1, 2),
            new ShapeGuide(40975, 1028, 21600, 1033),
            new ShapeGuide(24576, 1034, 1033, 0),
            new ShapeGuide(24591, 1030, 1029, 21600),
            new ShapeGuide(32768, 21600, 0, 1036),
            new ShapeGuide(24576, 1029, 1030, 0),
            new ShapeGuide(8193, 1038, 1, 2),
            new ShapeGuide(24576, 1035, 1030, 0),
            new ShapeGuide(40960, 1035, 0, 1027),
            new ShapeGuide(24576, 1040, 1027, 0),
            new ShapeGuide(24576, 1039, 1033, 0),
            new ShapeGuide(8193, 327, 2, 7),
            new ShapeGuide(40960, 328, 0, 1044),
            new ShapeGuide(8193, 1030, 1, 2)
        };
        Segments = new ushort[] { 42244, 1, 41732, 1, 24576, 32770, 42244, 4, 41732, 24576, 32768 };
        Vertices = new Point[]
        {
            new Point(-21600, 0),
            new Point(21600, -2147483643),
            new Point(0, 0),
            new Point(21600, -2147483639),
            new Point(21600, -2147483640),
            new Point(-21600, -2147483642),
            new Point(21600, -2147483634),
            new Point(21600, -2147483640),
            new Point(0, -2147483642),
            new Point(0, 0),
            new Point(-21600, 0),
            new Point(21600, -2147483643),
            new Point(-2147483636, -2147483633),
            new Point(-2147483646, -2147483637),
            new Point(-2147483646, -2147483631),
            new Point(0, -2147483629),
            new Point(-2147483646, -2147483630),
            new Point(-2147483646, -2147483632),
            new Point(-21600, -2147483642),
            new Point(21600, -2147483634),
            new Point(-2147483646, -2147483632),
            new Point(-2147483636, -2147483633)
        };
    }
}
