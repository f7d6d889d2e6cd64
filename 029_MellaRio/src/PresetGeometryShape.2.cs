/*
 * Draws a preset shape by combining static path tables with two adjust values and handing the
 * result to ShapeRenderer3 as a BlockArc. The drawing method reads the bounds from Item and
 * switches the canvas to anti-aliasing. It picks the adjust values from Item.Cursor tokens, builds
 * a ShapeGeometry in a 21600 by 21600 coordinate space, and draws it with the item's rotation. It
 * then restores the previous smoothing mode.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class PresetGeometryShape : ShapeRenderer2
{
    #region field

    internal const int VAL = -2147483648;

    /// <summary>
    /// The vertex, segment, glue-point and guide tables are shared by every instance and are only
    /// read, never changed.
    /// </summary>
    private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[]
    {
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(21600, 21600),
        new System.Drawing.Point(-2147483644, -2147483645),
        new System.Drawing.Point(-2147483646, -2147483645),
        new System.Drawing.Point(-2147483643, -2147483643),
        new System.Drawing.Point(-2147483642, -2147483642),
        new System.Drawing.Point(-2147483646, -2147483645),
        new System.Drawing.Point(-2147483644, -2147483645),
        new System.Drawing.Point(0, 0),
        new System.Drawing.Point(21600, 21600)
    };
    private static readonly ushort[] segments = new ushort[]
    {
        41988,
        42244,
        24576,
        32768
    };
    private static readonly System.Drawing.Point[] gluePoints = new System.Drawing.Point[]
    {
        new System.Drawing.Point(10800, -2147483633),
        new System.Drawing.Point(-2147483636, -2147483635),
        new System.Drawing.Point(10800, -2147483632),
        new System.Drawing.Point(-2147483634, -2147483635)
    };
    private static readonly ShapeGuide[] formulas = new ShapeGuide[]
    {
        new ShapeGuide(16394, 10800, 327, 0),
        new ShapeGuide(16393, 10800, 327, 0),
        new ShapeGuide(8192, 1024, 10800, 0),
        new ShapeGuide(8192, 1025, 10800, 0),
        new ShapeGuide(32768, 21600, 0, 1026),
        new ShapeGuide(32768, 10800, 0, 328),
        new ShapeGuide(16384, 10800, 328, 0),
        new ShapeGuide(24586, 1029, 327, 0),
        new ShapeGuide(24585, 1029, 327, 0),
        new ShapeGuide(24586, 1035, 327, 0),
        new ShapeGuide(24585, 1035, 327, 0),
        new ShapeGuide(16386, 10800, 328, 0),
        new ShapeGuide(8192, 1033, 10800, 0),
        new ShapeGuide(8192, 1034, 10800, 0),
        new ShapeGuide(32768, 21600, 0, 1036),
        new ShapeGuide(8198, 1024, 21600, 0),
        new ShapeGuide(
            57350, 1024, 1030, 1029)
    };
    /// <summary>
    /// Default adjust values. Because this is an instance field, values taken from Cursor tokens in
    /// one call stay in place for later calls that find no tokens.
    /// </summary>
    private int[] adjustValues = new int[2]
    {
        11796480,
        5400
    };

    #endregion
    #region method
    internal PresetGeometryShape(Canvas shape, float x1, float y1, ShapeNode pen)
		: base(shape, x1, y1, pen)
	{
	}

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int left = (int)Item.apvh();
        int top = (int)Item.apvj();
        int width = (int)Item.apve();
        int height = (int)Item.apvg();
        RectangleF rect = new RectangleF((float)left, (float)top, (float)width, (float)height);
        // The current mode is saved here so it can be restored once drawing is done.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        int adjust1 = 11796480;
        int adjust2 = 5400;
        if (Item.Cursor.Items.Count > 0)
        {
            int count = Item.Cursor.Items.Count;
            // With one token, code 327 replaces the first value and code 328 the second. Any other
            // code keeps both defaults.
            if (count == 1)
            {
                if (((PathToken)Item.Cursor.Items[0]).Code == 327)
                {
                    adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                    adjust2 = 5400;
                }
                else if (((PathToken)Item.Cursor.Items[0]).Code == 328)
                {
                    adjust1 = 11796480;
                    adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                }
            }
            else if (count == 2)
            {
                // Example: tokens [327 → 5898240, 328 → 2700] give adjust values {5898240, 2700}.
                if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328)
                {
                    adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                    adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[1]).Value);
                }
                else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
                {
                    adjust1 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                    adjust2 = 5400;
                }
                else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329)
                {
                    adjust1 = 11796480;
                    adjust2 = Convert.ToInt32(((PathToken)Item.Cursor.Items[0]).Value);
                }
            }
            else
            {
                // Three or more tokens fall back to both defaults.
                adjust1 = 11796480;
                adjust2 = 5400;
            }
            // Runs whenever at least one token exists, so an unmatched token set still overwrites
            // any earlier stored values with the defaults.
            this.adjustValues = new int[] { adjust1, adjust2 };
        }
        // The 21600 arguments give the geometry's coordinate size, which matches the 21600 extents
        // used in the vertex table.
        ShapeGeometry geometry = new ShapeGeometry(vertices, segments, formulas, this.adjustValues, (TextRect[])null, 21600, 21600, int.MinValue, int.MinValue, gluePoints);
        // When the fill holds a brush builder (Fill.HasBorder()), the fill colour is forced to white before the renderer
        // reads it.
        if (Item.Fill.HasBorder())
        {
            Item.Fill.SetTint(Color.White);
        }
        // The renderer gets the integer bounds, two values from Item.apvf() and the fill tint read
        // after any white override.
        ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.BlockArc, left, top, width, height, Item.apvf().afur(), Item.apvf().afuv(), Item.Fill.GetTint(), geometry);
        // Rotation is set on the renderer before the draw call that follows.
        renderer.afxm((float)Item.Rotation);
        renderer.afxm(Canvas, Item, rect);
        Canvas.SetSmoothingMode(smoothingMode);
    }
    #endregion
}
