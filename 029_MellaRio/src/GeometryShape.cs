/*
 * Draws one fixed geometry described entirely by static tables. Render reads the shape's bounds,
 * works out three adjustment values from the canvas adjustment list, and passes them to a
 * PathGeometry2 together with the shared vertex, segment, guide, text-rectangle and
 * connection-site tables. That geometry goes to a ShapeRenderer9 built with the EllipseRibbon
 * kind, the shape's border settings, its outline colour and its rotation, and that renderer does
 * the drawing. The base RenderContent then draws the content. The tables are filled once in the
 * static constructor and shared by every instance, while the adjustment values belong to each
 * instance and persist between calls.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryShape : ShapeRenderer4
{
    /// <summary>
    /// Equal to int.MinValue.
    /// </summary>
    internal const int UnsetValue = -2147483648;

    /// <summary>
    /// Connection-site table handed to PathGeometry2. It holds four points and is filled in the
    /// static constructor.
    /// </summary>
    private static readonly Point[] connectionSites;

    /// <summary>
    /// Text-rectangle table for PathGeometry2. It holds a single PointPair set in the static
    /// constructor.
    /// </summary>
    private static PointPair[] textRectangles;

    /// <summary>
    /// Current adjustment values, ordered adjust1, adjust2, adjust3, starting at 5400, 5400, 18900.
    /// Render replaces this array only when the canvas adjustment list is non-empty. A later render
    /// with an empty list therefore reuses whatever the last non-empty list produced.
    /// </summary>
    private int[] adjustValues = new int[3]
    {
        5400,
        5400,
        18900
    };

    /// <summary>
    /// Guide table passed unchanged to PathGeometry2, which interprets each entry.
    /// </summary>
    private static readonly ShapeGuide[] guides;

    /// <summary>
    /// Segment table passed unchanged to PathGeometry2.
    /// </summary>
    private static readonly ushort[] segments;

    /// <summary>
    /// Vertex table passed unchanged to PathGeometry2.
    /// </summary>
    private static readonly Point[] vertices;

    internal GeometryShape(Canvas canvas, float offsetX, float offsetY, Shape shape)
        : base(canvas, offsetX, offsetY, shape)
    {
    }

    internal override void Render()
    {
        // Bounds are truncated to int, so an X of 12.9 becomes 12. Both the drawing rectangle and
        // the renderer get whole-number coordinates.
        int x = (int)Shape.getX();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF imgRect = new RectangleF(x, y, width, height);
        // The caller's smoothing mode is saved here and restored as the last step, after both
        // drawing and content.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Defaults used for any value the adjustment list does not supply.
        int adjust1 = 5400;
        int adjust2 = 5400;
        int adjust3 = 18900;
        if (Shape.canvas.adjustments.Count > 0)
        {
            int count = Shape.canvas.adjustments.Count;
            // How entries are used depends on how many there are. A single entry is placed by its
            // Code. Two entries are placed by their pair of Codes. Three entries are taken by
            // position. Four or more are ignored.
            if (count != 1)
            {
                if (count != 2)
                {
                    if (count == 3)
                    {
                        // With three entries, values are read strictly by position and their Codes
                        // are not checked.
                        adjust1 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                        adjust2 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[1]).Value);
                        adjust3 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[2]).Value);
                    }
                    else
                    {
                        // Four or more entries fall back to the three defaults.
                        adjust1 = 5400;
                        adjust2 = 5400;
                        adjust3 = 18900;
                    }
                }
                else if (((PathToken)Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)Shape.canvas.adjustments[1]).Code == 328)
                {
                    // Only the ordered pairs 327/328, 327/329 and 328/329 are recognised. Any
                    // other pair, including a reversed one, matches no branch. The locals then
                    // keep their defaults, so adjustValues is reset to {5400, 5400, 18900}.
                    adjust1 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                    adjust2 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[1]).Value);
                    adjust3 = 18900;
                }
                else if (((PathToken)Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)Shape.canvas.adjustments[1]).Code == 329)
                {
                    adjust1 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                    adjust2 = 5400;
                    adjust3 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[1]).Value);
                }
                else if (((PathToken)Shape.canvas.adjustments[0]).Code == 328 && ((PathToken)Shape.canvas.adjustments[1]).Code == 329)
                {
                    adjust1 = 5400;
                    adjust2 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                    adjust3 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[1]).Value);
                }
            }
            else if (((PathToken)Shape.canvas.adjustments[0]).Code == 328)
            {
                // A single entry with Code 328 sets only the second value.
                adjust1 = 5400;
                adjust2 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                adjust3 = 18900;
            }
            else if (((PathToken)Shape.canvas.adjustments[0]).Code == 327)
            {
                // A single entry with Code 327 sets only the first value.
                adjust1 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
                adjust2 = 5400;
                adjust3 = 18900;
            }
            else
            {
                // A single entry with any other Code becomes the third value. For example, Code
                // 329 with Value 20000 gives {5400, 5400, 20000}.
                adjust1 = 5400;
                adjust2 = 5400;
                adjust3 = System.Convert.ToInt32(((PathToken)Shape.canvas.adjustments[0]).Value);
            }
            // A new array replaces the field rather than being written into in place.
            adjustValues = new int[3]
            {
                adjust1,
                adjust2,
                adjust3
            };
        }
        // The static tables go in as they are, alongside this instance's adjustment values. The
        // remaining arguments are fixed constants.
        PathGeometry2 shadowData = new PathGeometry2(vertices, segments, guides, adjustValues, textRectangles, 21600, 21600, 10800, 10800, connectionSites);
        // When the selection handler reports a fill, its OutlineColor is set to white before the
        // renderer reads it. The change is made on the handler object itself, so it outlasts this
        // call.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.EllipseRibbon, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, shadowData);
        // Rotation is applied by the renderer rather than through a canvas transform.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, imgRect);
        // Runs while anti-aliasing is still on, so the content is drawn smoothed as well.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Runs once, before the type is first used, to fill the tables that every instance shares.
    /// </summary>
    static GeometryShape()
    {
        connectionSites = new Point[]
        {
            new Point(10800, -2147483552),
            new Point(2700, -2147483560),
            new Point(10800, 21600),
            new Point(18900, -2147483560)
        };
        textRectangles = new PointPair[]
        {
            new PointPair(-2147483643, -2147483564, -2147483632, -2147483555)
        };
        guides = new ShapeGuide[]
        {
            new ShapeGuide(24576, 1103, 1061, 0),
            new ShapeGuide(8193, 327, 1, 3),
            new ShapeGuide(24576, 1024, 1063, 0),
            new ShapeGuide(8193, 327, 2, 3),
            new ShapeGuide(40960, 1030, 0, 1072),
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(24576, 1053, 1061, 0),
            new ShapeGuide(24576, 1053, 1102, 0),
            new ShapeGuide(8192, 327, 2700, 0),
            new ShapeGuide(24576, 1081, 1102, 0),
            new ShapeGuide(40960, 1033, 0, 1082),
            new ShapeGuide(8192, 1063, 21600, 0),
            new ShapeGuide(57345, 1086, 1086, 1071),
            new ShapeGuide(24576, 1042, 1088, 0),
            new ShapeGuide(32768, 21600, 0, 1025),
            new ShapeGuide(32768, 21600, 0, 1027),
            new ShapeGuide(32768, 21600, 0, 327),
            new ShapeGuide(32768, 21600, 0, 1032),
            new ShapeGuide(24576, 1036, 1061, 0),
            new ShapeGuide(8192, 327, 900, 0),
            new ShapeGuide(24576, 1031, 1093, 0),
            new ShapeGuide(8192, 327, 1800, 0),
            new ShapeGuide(24576, 1048, 1100, 0),
            new ShapeGuide(8192, 327, 2700, 0),
            new ShapeGuide(24576, 1097, 1102, 0),
            new ShapeGuide(24576, 1048, 1061, 0),
            new ShapeGuide(32768, 21600, 0, 1043),
            new ShapeGuide(32768, 21600, 0, 1045),
            new ShapeGuide(32768, 21600, 0, 1047),
            new ShapeGuide(57345, 1069, 1069, 1071),
            new ShapeGuide(8193, 1091, 2, 3),
            new ShapeGuide(24576, 1053, 1094, 0),
            new ShapeGuide(8193, 1092, 1, 3),
            new ShapeGuide(32768, 21600, 0, 1056),
            new ShapeGuide(32768, 21600, 0, 1054),
            new ShapeGuide(24576, 1102, 1055, 0),
            new ShapeGuide(8192, 1102, 0, 0),
            new ShapeGuide(32768, 21600, 0, 1062),
            new ShapeGuide(24576, 1102, 1103, 0),
            new ShapeGuide(24577, 1064, 1065, 1),
            new ShapeGuide(16385, 10800, 1066, 1),
            new ShapeGuide(8192, 1067, 0, 1),
            new ShapeGuide(24577, 1103, 1, 5400),
            new ShapeGuide(32768, 1, 0, 1068),
            new ShapeGuide(8193, 1025, 1, 10800),
            new ShapeGuide(32768, 1, 0, 1070),
            new ShapeGuide(8193, 327, 1, 10800),
            new ShapeGuide(32769, 1, 1, 1103),
            new ShapeGuide(24577, 1073, 1074, 1),
            new ShapeGuide(24577, 1075, 1066, 1),
            new ShapeGuide(40960, 1069, 0, 1076),
            new ShapeGuide(32768, 10800, 0, 327),
            new ShapeGuide(32768, 1, 0, 1077),
            new ShapeGuide(8193, 1027, 1, 10800),
            new ShapeGuide(57345, 1079, 1079, 1071),
            new ShapeGuide(32768, 1, 0, 1080),
            new ShapeGuide(8193, 1032, 1, 10800),
            new ShapeGuide(24576, 1078, 1061, 0),
            new ShapeGuide(24577, 1083, 1084, 1),
            new ShapeGuide(24577, 1085, 1066, 1),
            new ShapeGuide(40960, 1079, 0, 1069),
            new ShapeGuide(32768, 10800, 0, 1032),
            new ShapeGuide(32768, 1, 0, 1087),
            new ShapeGuide(1, 2700, 1, 10800),
            new ShapeGuide(8193, 1102, 1, 2),
            new ShapeGuide(32768, 1, 0, 1090),
            new ShapeGuide(8193, 1054, 1, 10800),
            new ShapeGuide(8192, 327, 5400, 0),
            new ShapeGuide(8192, 327, 21600, 0),
            new ShapeGuide(24577, 1073, 1, -12),
            new ShapeGuide(24577, 1073, 1095, 1),
            new ShapeGuide(40960, 1089, 0, 1069),
            new ShapeGuide(8193, 1043, 1, 10800),
            new ShapeGuide(57345, 1098, 1098, 1071),
            new ShapeGuide(32768, 1, 0, 1099),
            new ShapeGuide(8193, 1047, 1, 10800),
            new ShapeGuide(24577, 1101, 1066, -12),
            new ShapeGuide(32768, 10800, 0, 1047),
            new ShapeGuide(32768, 21600, 0, 328),
            new ShapeGuide(32768, 21600, 0, 329),
            new ShapeGuide(32768, 21600, 0, 1024),
            new ShapeGuide(32768, 21600, 0, 1026),
            new ShapeGuide(32768, 21600, 0, 1028),
            new ShapeGuide(32768, 21600, 0, 1030),
            new ShapeGuide(32768, 21600, 0, 1031),
            new ShapeGuide(32768, 21600, 0, 1033),
            new ShapeGuide(32768, 21600, 0, 1034),
            new ShapeGuide(32768, 21600, 0, 1035),
            new ShapeGuide(32768, 21600, 0, 1037),
            new ShapeGuide(32768, 21600, 0, 1044),
            new ShapeGuide(32768, 21600, 0, 1046),
            new ShapeGuide(32768, 21600, 0, 1048),
            new ShapeGuide(32768, 21600, 0, 1049),
            new ShapeGuide(32768, 21600, 0, 1053),
            new ShapeGuide(32768, 21600, 0, 1055),
            new ShapeGuide(32768, 21600, 0, 1059),
            new ShapeGuide(32768, 21600, 0, 1060)
        };
        segments = new ushort[]
        {
            8193, 2, 8193, 2, 24576, 32768,
            8193, 2, 8193, 2, 24576, 32768,
            8193, 2, 24576, 32770,
            8193, 2, 24576, 32770,
            8194, 1, 8194, 1,
            24576, 32768
        };
        vertices = new Point[]
        {
            new Point(0, -2147483568),
            new Point(-2147483647, -2147483567),
            new Point(-2147483645, -2147483566),
            new Point(-2147483643, -2147483565),
            new Point(-2147483643, -2147483564),
            new Point(-2147483640, -2147483563),
            new Point(-2147483643, -2147483562),
            new Point(-2147483647, -2147483561),
            new Point(0, 0),
            new Point(2700, -2147483560),
            new Point(0, -2147483568),
            new Point(21600, -2147483568),
            new Point(-2147483634, -2147483567),
            new Point(-2147483633, -2147483566),
            new Point(-2147483632, -2147483565),
            new Point(-2147483632, -2147483564),
            new Point(-2147483631, -2147483563),
            new Point(-2147483632, -2147483562),
            new Point(-2147483634, -2147483561),
            new Point(21600, 0),
            new Point(18900, -2147483560),
            new Point(21600, -2147483568),
            new Point(-2147483643, -2147483564),
            new Point(-2147483629, -2147483559),
            new Point(-2147483627, -2147483558),
            new Point(-2147483625, -2147483557),
            new Point(-2147483625, -2147483556),
            new Point(-2147483643, -2147483564),
            new Point(-2147483632, -2147483564),
            new Point(-2147483622, -2147483559),
            new Point(-2147483621, -2147483558),
            new Point(-2147483620, -2147483557),
            new Point(-2147483620, -2147483556),
            new Point(-2147483632, -2147483564),
            new Point(-2147483643, -2147483555),
            new Point(-2147483618, -2147483554),
            new Point(-2147483616, 21600),
            new Point(10800, 21600),
            new Point(-2147483615, 21600),
            new Point(-2147483614, -2147483554),
            new Point(-2147483632, -2147483555),
            new Point(-2147483632, -2147483564),
            new Point(-2147483614, -2147483553),
            new Point(-2147483615, -2147483552),
            new Point(10800, -2147483552),
            new Point(-2147483616, -2147483552),
            new Point(-2147483618, -2147483553),
            new Point(-2147483643, -2147483564),
            new Point(-2147483643, -2147483555)
        };
    }
}
