/*
 * Draws a preset shape by passing fixed static geometry tables, plus three adjust values, into
 * ShapeGeometry and rendering it with a ShapeRenderer6 of kind CurvedLeftArrow. The draw method
 * matches up to three element parameters to adjust slots by their codes and stores the result in
 * adjustValues. It then renders with antialiasing and finally restores the canvas's previous
 * smoothing mode. The geometry tables are static and shared, while adjustValues belongs to each
 * instance.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

#pragma warning disable 1591
internal class PresetShape3 : ElementRenderer
{
    /// <summary>
    /// Equals int.MinValue, the same value passed literally as two of the ShapeGeometry constructor
    /// arguments.
    /// </summary>
    internal const int NoLimit = -2147483648;

    /// <summary>
    /// GluePoints, TextRects, Formulas, Segments and Vertices are passed to ShapeGeometry
    /// unchanged; this class never reads their entries itself.
    /// </summary>
    private static readonly Point[] GluePoints = new Point[]
    {
        new Point(0, -2147483626),
        new Point(-2147483646, -2147483631),
        new Point(0, -2147483629),
        new Point(-2147483646, -2147483630),
        new Point(21600, -2147483633)
    };

    private static readonly PointPair[] TextRects = new PointPair[]
    {
        new PointPair(2900, -2147483628, 18700, -2147483627)
    };

    private static readonly ShapeGuide[] Formulas = new ShapeGuide[]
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

    private static readonly ushort[] Segments = new ushort[]
    {
        42244,
        1,
        41732,
        1,
        24576,
        32770,
        42244,
        4,
        41732,
        24576,
        32768
    };

    private static readonly Point[] Vertices = new Point[]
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

    /// <summary>
    /// The initial values match the defaults the draw method falls back to. The array is replaced
    /// only when the element has parameters. A later call on the same instance with no parameters
    /// therefore reuses whatever the previous call stored.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        13000,
        19400,
        7200
    };

    internal PresetShape3(Canvas _shape, float _left, float _top, DiagramShape _geometry) : base(_shape, _left, _top, _geometry)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int left = (int)this.element.X();
        int top = (int)this.element.Y();
        int width = (int)this.element.Width();
        int height = (int)this.element.Height();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        // The current smoothing mode is saved here and restored after base.RenderShape, so the
        // switch to antialiasing is undone once drawing finishes.
        SmoothingMode smoothingMode = this.canvas.SmoothingMode();
        this.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Defaults for any slot the parameters do not set.
        int adjust1 = 13000;
        int adjust2 = 19400;
        int adjust3 = 7200;
        if (this.element.Parameters.Items.Count > 0)
        {
            int count = this.element.Parameters.Items.Count;
            switch (count)
            {
                // With one parameter, code 327 sets the first value, 328 sets the second, and any
                // other code sets the third. For example, a single item with code 329 and value
                // 5000 gives 13000, 19400 and 5000.
                case 1:
                    {
                        if (((PathToken)this.element.Parameters.Items[0]).Code == 327)
                        {
                            adjust1 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                            adjust2 = 19400;
                            adjust3 = 7200;
                        }
                        else
                        {
                            if (((PathToken)this.element.Parameters.Items[0]).Code == 328)
                            {
                                adjust1 = 13000;
                                adjust2 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                                adjust3 = 7200;
                            }
                            else
                            {
                                adjust1 = 13000;
                                adjust2 = 19400;
                                adjust3 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                            }
                        }
                        break;
                    }
                // Two parameters are matched only as the ordered code pairs 327/328, 327/329 or
                // 328/329. Any other pair, including a reversed one, leaves all three defaults.
                case 2:
                    {
                        if (((PathToken)this.element.Parameters.Items[0]).Code == 327 && ((PathToken)this.element.Parameters.Items[1]).Code == 328)
                        {
                            adjust1 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                            adjust2 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[1]).Value);
                            adjust3 = 7200;
                        }
                        else
                        {
                            if (((PathToken)this.element.Parameters.Items[0]).Code == 327 && ((PathToken)this.element.Parameters.Items[1]).Code == 329)
                            {
                                adjust1 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                                adjust2 = 19400;
                                adjust3 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[1]).Value);
                            }
                            else
                            {
                                if (((PathToken)this.element.Parameters.Items[0]).Code == 328 && ((PathToken)this.element.Parameters.Items[1]).Code == 329)
                                {
                                    adjust1 = 13000;
                                    adjust2 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                                    adjust3 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[1]).Value);
                                }
                            }
                        }
                        break;
                    }
                // Three parameters are taken by position, without checking their codes.
                case 3:
                    {
                        adjust1 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[0]).Value);
                        adjust2 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[1]).Value);
                        adjust3 = Convert.ToInt32(((PathToken)this.element.Parameters.Items[2]).Value);
                        break;
                    }
                // Four or more parameters are ignored and all three defaults are used.
                default:
                    {
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 7200;
                        break;
                    }
            }
            // A fresh array is stored, so nothing from an earlier call mixes with the values
            // chosen here.
            this.adjustValues = new int[]
            {
                adjust1,
                adjust2,
                adjust3
            };
        }
        // The geometry reads the adjust values from the field, not from the locals. With no
        // parameters, that field may still hold values from a previous call.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, this.adjustValues, TextRects, 21600, 21600, -2147483648, -2147483648, GluePoints);
        // When vpr() holds, vpp is set to white before the renderer below takes vpp() as an
        // argument.
        if (this.element.Handles().vpr())
        {
            this.element.Handles().vpp(Color.White);
        }
        // Position and size come from the element truncated to int, and bounds is built from those
        // same truncated values, so the renderer and bounds agree.
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.CurvedLeftArrow, left, top, width, height, this.element.Spacing().avfx(), this.element.Spacing().avgb(), this.element.Handles().vpp(), geometry);
        renderer.AssignAngle((float)this.element.Angle());
        renderer.Render(this.canvas, this.element, bounds);
        // The base class's rendering runs after the shape body is drawn, while antialiasing is
        // still on.
        base.RenderShape();
        this.canvas.SetSmoothingMode(smoothingMode);
    }
}
