/// <summary>
/// Draws a fixed outline whose vertices, segment commands, guides, connection points and text
/// rectangle are all given in a 21600 by 21600 coordinate space. The static constructor fills these
/// shared tables once, before the class is first used. Render reads up to two adjustment tokens
/// from the canvas into a pair of adjust values, wraps the tables and values in a PathGeometry2,
/// and passes it to a ShapeRenderer9 of kind CloudCallout with the shape's border and outline
/// settings. Render switches the canvas to anti-aliasing for the outline and content and restores
/// the earlier mode at the end.
/// </summary>
internal class PresetShape : ShapeRenderer4
{
    /// <summary>
    /// Equal to int.MinValue; Render passes it twice to PathGeometry2, which interprets it.
    /// </summary>
    internal const int MinValue = -2147483648;
    /// <summary>
    /// Vertices read by PathGeometry2 together with pathSegments; most lie within 0 to 21600 on
    /// both axes.
    /// </summary>
    private static readonly System.Drawing.Point[] pathVertices;
    /// <summary>
    /// Segment commands handed to PathGeometry2 alongside pathVertices; ushort holds entries such
    /// as 46338 and 32768 without overflow.
    /// </summary>
    private static readonly ushort[] pathSegments;
    /// <summary>
    /// Connection points near the middles of the top, left, bottom and right edges, in 21600 units.
    /// </summary>
    private static readonly System.Drawing.Point[] connectionPoints;
    /// <summary>
    /// Guide entries passed to PathGeometry2 together with adjustValues.
    /// </summary>
    private static readonly ShapeGuide[] guides;
    /// <summary>
    /// A single text box from (3000, 3320) to (17110, 17330), also in 21600 units.
    /// </summary>
    private static readonly PointPair[] textRectangles;
    /// <summary>
    /// Starts at 1350 and 25920 and is replaced only when the canvas has at least one adjustment,
    /// so with none a later Render reuses the pair left by an earlier call on this instance.
    /// </summary>
    private int[] adjustValues = new int[] {
            1350,
            25920};
    
    internal PresetShape(Canvas canvas, float x, float y, Shape shape): 
        base(canvas, x, y, shape)
    {
    }
    
    internal override void Render()
    {
        // Position and size are truncated to whole numbers: x 10.7 and width 99.9 become 10 and
        // 99, and these integers feed both bounds and the renderer.
        int x = (int)Shape.getX();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height);
        // The current mode is saved here and set back on the last line of Render.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // Fallbacks when no token supplies a value: 1350 goes to the first adjust slot, 25920 to
        // the second.
        int firstAdjust = 1350;
        int secondAdjust = 25920;
        if (Shape.canvas.Adjustments.Count > 0)
        {
            int count = Shape.canvas.Adjustments.Count;
            switch (count)
            {
                case 1:
                {
                    // A lone token with Code 328 sets only the second value and one with Code 327
                    // only the first; any other code keeps both defaults.
                    if (((PathToken)Shape.canvas.Adjustments[0]).Code == 328)
                    {
                        firstAdjust = 1350;
                        // Convert.ToInt32 rounds a floating-point Value to the nearest integer,
                        // halves to even, rather than truncating.
                        secondAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
                        break;
                    }
                    if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327)
                    {
                        firstAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
                        secondAdjust = 25920;
                        break;
                    }
                    break;
                }
                // Only the pairs 327/328, 327/329 and 328/329 are recognised, tested in that
                // order; a 329 token's value is never read, and in the 328/329 case the first
                // token's value becomes the second adjust value.
                case 2:
                {
                    if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327 && ((PathToken)Shape.canvas.Adjustments[1]).Code == 328)
                    {
                        firstAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
                        secondAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[1]).Value);
                    }
                    else if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327 && ((PathToken)Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        firstAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
                        secondAdjust = 25920;
                    }
                    else if (((PathToken)Shape.canvas.Adjustments[0]).Code == 328 && ((PathToken)Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        firstAdjust = 1350;
                        secondAdjust = System.Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
                    }
                    break;
                }
                // Three or more tokens reset both values to the defaults whatever their codes.
                default:
                {
                    firstAdjust = 1350;
                    secondAdjust = 25920;
                    break;
                }
            }
            // Two-token pairs not listed above leave both values at their defaults.
            this.adjustValues = new int[] {
                    firstAdjust,
                    secondAdjust};
        }
        // The tables are shared across instances and only adjustValues varies; both sizes of 21600
        // match the coordinate space of the tables.
        PathGeometry2 geometry = new PathGeometry2(pathVertices, pathSegments, guides, this.adjustValues, textRectangles, 21600, 21600, MinValue, MinValue, connectionPoints);
        // A filled shape gets a white OutlineColor on its selection handler; this changes the
        // handler itself, so the colour outlasts this call and is what the renderer below
        // receives.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = System.Drawing.Color.White;
        }
        // The renderer gets the truncated integer box, border colour and width from the handle
        // style, the outline colour possibly just set to white, and the geometry; Rotation is
        // copied from the shape before drawing.
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.CloudCallout, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        // Content is drawn after the outline and still under anti-aliasing, so it lands on top of
        // the outline.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
    
    /// <summary>
    /// Runs once before the first use of the class, so every instance shares these tables and
    /// Render never rebuilds them.
    /// </summary>
    static PresetShape()
    {
        // The first run of points goes around the box and ends back at its start (1930, 7160);
        // after it come groups of four, each starting at or beside a point of that run, such as
        // (6970, 2600) or (11210, 1700).
        pathVertices = new System.Drawing.Point[] {
                new System.Drawing.Point(1930, 7160),
                new System.Drawing.Point(1530, 4490),
                new System.Drawing.Point(3400, 1970),
                new System.Drawing.Point(5270, 1970),
                new System.Drawing.Point(5860, 1950),
                new System.Drawing.Point(6470, 2210),
                new System.Drawing.Point(6970, 2600),
                new System.Drawing.Point(7450, 1390),
                new System.Drawing.Point(8340, 650),
                new System.Drawing.Point(9340, 650),
                new System.Drawing.Point(10004, 690),
                new System.Drawing.Point(10710, 1050),
                new System.Drawing.Point(11210, 1700),
                new System.Drawing.Point(11570, 630),
                new System.Drawing.Point(12330, 0),
                new System.Drawing.Point(13150, 0),
                new System.Drawing.Point(13840, 0),
                new System.Drawing.Point(14470, 460),
                new System.Drawing.Point(14870, 1160),
                new System.Drawing.Point(15330, 440),
                new System.Drawing.Point(16020, 0),
                new System.Drawing.Point(16740, 0),
                new System.Drawing.Point(17910, 0),
                new System.Drawing.Point(18900, 1130),
                new System.Drawing.Point(19110, 2710),
                new System.Drawing.Point(20240, 3150),
                new System.Drawing.Point(21060, 4580),
                new System.Drawing.Point(21060, 6220),
                new System.Drawing.Point(21060, 6720),
                new System.Drawing.Point(21000, 7200),
                new System.Drawing.Point(20830, 7660),
                new System.Drawing.Point(21310, 8460),
                new System.Drawing.Point(21600, 9450),
                new System.Drawing.Point(21600, 10460),
                new System.Drawing.Point(21600, 12750),
                new System.Drawing.Point(20310, 14680),
                new System.Drawing.Point(18650, 15010),
                new System.Drawing.Point(18650, 17200),
                new System.Drawing.Point(17370, 18920),
                new System.Drawing.Point(15770, 18920),
                new System.Drawing.Point(15220, 18920),
                new System.Drawing.Point(14700, 18710),
                new System.Drawing.Point(14240, 18310),
                new System.Drawing.Point(13820, 20240),
                new System.Drawing.Point(12490, 21600),
                new System.Drawing.Point(11000, 21600),
                new System.Drawing.Point(9890, 21600),
                new System.Drawing.Point(8840, 20790),
                new System.Drawing.Point(8210, 19510),
                new System.Drawing.Point(7620, 20000),
                new System.Drawing.Point(7930, 20290),
                new System.Drawing.Point(6240, 20290),
                new System.Drawing.Point(4850, 20290),
                new System.Drawing.Point(3570, 19280),
                new System.Drawing.Point(2900, 17640),
                new System.Drawing.Point(1300, 17600),
                new System.Drawing.Point(480, 16300),
                new System.Drawing.Point(480, 14660),
                new System.Drawing.Point(480, 13900),
                new System.Drawing.Point(690, 13210),
                new System.Drawing.Point(1070, 12640),
                new System.Drawing.Point(380, 12160),
                new System.Drawing.Point(0, 11210),
                new System.Drawing.Point(0, 10120),
                new System.Drawing.Point(0, 8590),
                new System.Drawing.Point(840, 7330),
                new System.Drawing.Point(1930, 7160),
                new System.Drawing.Point(1930, 7160),
                new System.Drawing.Point(1950, 7410),
                new System.Drawing.Point(2040, 7690),
                new System.Drawing.Point(2090, 7920),
                new System.Drawing.Point(6970, 2600),
                new System.Drawing.Point(7200, 2790),
                new System.Drawing.Point(7480, 3050),
                new System.Drawing.Point(7670, 3310),
                new System.Drawing.Point(11210, 1700),
                new System.Drawing.Point(11130, 1910),
                new System.Drawing.Point(11080, 2160),
                new System.Drawing.Point(11030, 2400),
                new System.Drawing.Point(14870, 1160),
                new System.Drawing.Point(14720, 1400),
                new System.Drawing.Point(14640, 1720),
                new System.Drawing.Point(14540, 2010),
                new System.Drawing.Point(19110, 2710),
                new System.Drawing.Point(19130, 2890),
                new System.Drawing.Point(19230, 3290),
                new System.Drawing.Point(19190, 3380),
                new System.Drawing.Point(20830, 7660),
                new System.Drawing.Point(20660, 8170),
                new System.Drawing.Point(20430, 8620),
                new System.Drawing.Point(20110, 8990),
                new System.Drawing.Point(18660, 15010),
                new System.Drawing.Point(18740, 14200),
                new System.Drawing.Point(18280, 12200),
                new System.Drawing.Point(17000, 11450),
                new System.Drawing.Point(14240, 18310),
                new System.Drawing.Point(14320, 17980),
                new System.Drawing.Point(14350, 17680),
                new System.Drawing.Point(14370, 17360),
                new System.Drawing.Point(8220, 19510),
                new System.Drawing.Point(8060, 19250),
                new System.Drawing.Point(7960, 18950),
                new System.Drawing.Point(7860, 18640),
                new System.Drawing.Point(2900, 17640),
                new System.Drawing.Point(3090, 17600),
                new System.Drawing.Point(3280, 17540),
                new System.Drawing.Point(3460, 17450),
                new System.Drawing.Point(1070, 12640),
                new System.Drawing.Point(1400, 12900),
                new System.Drawing.Point(1780, 13130),
                new System.Drawing.Point(2330, 13040),
                new System.Drawing.Point(-2147483648, -2147483647),
                new System.Drawing.Point(-2147483646, -2147483645),
                new System.Drawing.Point(-2147483644, -2147483643),
                new System.Drawing.Point(-2147483642, -2147483641),
                new System.Drawing.Point(-2147483640, -2147483639),
                new System.Drawing.Point(-2147483638, -2147483637)
            };
        pathSegments = new ushort[] {
                8214,
                24576,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                8193,
                32768,
                46338,
                24576,
                32768,
                46338,
                24576,
                32768,
                46338,
                24576,
                32768};
        connectionPoints = new System.Drawing.Point[] {
                new System.Drawing.Point(10800, 1220),
                new System.Drawing.Point(50, 10800),
                new System.Drawing.Point(10800, 21600),
                new System.Drawing.Point(21600, 10800),
                new System.Drawing.Point(-2147483624, -2147483623)};
        // Each entry holds an operation and three arguments; the arguments 327 and 328 are the
        // same numbers Render matches against token Codes.
        guides = new ShapeGuide[] {
                new ShapeGuide(0x4000, 9000, 1036, 0),
                new ShapeGuide(0x4000, 9000, 1037, 0),
                new ShapeGuide(0x4000, 12600, 1036, 0),
                new ShapeGuide(0x4000, 12600, 1037, 0),
                new ShapeGuide(0x4000, 9600, 1038, 0),
                new ShapeGuide(0x4000, 9600, 1039, 0),
                new ShapeGuide(0x4000, 12000, 1038, 0),
                new ShapeGuide(0x4000, 12000, 1039, 0),
                new ShapeGuide(0x2000, 327, 0, 600),
                new ShapeGuide(0x2000, 328, 0, 600),
                new ShapeGuide(0x2000, 327, 600, 0),
                new ShapeGuide(0x2000, 328, 600, 0),
                new ShapeGuide(0xE00B, 1040, 1046, 1047),
                new ShapeGuide(0xE00C, 1040, 1046, 1047),
                new ShapeGuide(0xE00B, 1041, 1046, 1047),
                new ShapeGuide(0xE00C, 1041, 1046, 1047),
                new ShapeGuide(0x2000, 1043, 12600, 0),
                new ShapeGuide(0x2000, 1042, 15600, 0),
                new ShapeGuide(0x2001, 1043, 2, 0),
                new ShapeGuide(0x2001, 1044, 1, 3),
                new ShapeGuide(0x2000, 1045, 0, 17400),
                new ShapeGuide(0x6080, 1046, 1047, 0),
                new ShapeGuide(0x2000, 327, 0, 10800),
                new ShapeGuide(0x2000, 328, 0, 10800),
                new ShapeGuide(0x2000, 327, 0, 0),
                new ShapeGuide(0x2000, 328, 0, 0)};
        textRectangles = new PointPair[] {
                new PointPair(new System.Drawing.Point(3000, 3320), new System.Drawing.Point(17110, 17330))};
    }
}
