/// <summary>
/// Draws a preset bracket-style shape from fixed geometry tables. The static constructor fills the
/// shared vertex, segment, connection, guide and text-rectangle arrays once for all instances. Each
/// Draw combines them with a single adjustment value read from the node and builds a ShapeGeometry.
/// It then hands that geometry, together with the node's line colour and width, fill tint, bounds
/// and rotation, to a ShapeRenderer3 of kind LeftBracket.
/// </summary>
internal class PresetGeometryShape2 : ShapeRenderer2
{
    // Fields
    internal const int UnsetCoordinate = -2147483648;
    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly System.Drawing.Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Formulas;
    private static readonly TextRect[] TextRects;
    /// <summary>
    /// Holds the single adjustment value. Draw replaces this array on every call, so a value from
    /// an earlier call never carries over.
    /// </summary>
    private int[] adjustments = new int[] { 1800 };

    // Methods
    internal PresetGeometryShape2(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        // Position and size are truncated to whole units before use.
        int left = (int)this.Item.GetLeft();
        int top = (int)this.Item.GetTop();
        int width = (int)this.Item.GetWidth();
        int height = (int)this.Item.GetHeight();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        // The caller's smoothing mode is saved here and restored as the last step of Draw.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // The first cursor item is cast to PathToken and its Value is converted with
        // Convert.ToInt32, so an item of another type or an unconvertible value throws before
        // anything is drawn. With no items, the default 1800 applies.
        if (this.Item.Cursor.Items.Count > 0)
        {
            this.adjustments = new int[]
			{
				System.Convert.ToInt32(((PathToken)this.Item.Cursor.Items[0]).Value)
			};
        }
        else
        {
            this.adjustments = new int[]
			{
				1800
			};
        }
        ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, this.adjustments, TextRects, 0x5460, 0x5460, -2147483648, -2147483648, ConnectionPoints);
        // The white tint is written to the node's own fill, so it outlasts this call, and it is
        // the tint the renderer receives below.
        if (this.Item.Fill.HasBorder())
        {
            this.Item.Fill.SetTint(System.Drawing.Color.White);
        }
        ShapeRenderer3 renderer = new ShapeRenderer3(ShapeKind.LeftBracket, left, top, width, height, this.Item.GetLine().GetColor(), this.Item.GetLine().GetWidth(), this.Item.Fill.GetTint(), geometry);
        // Rotation is handed to the renderer rather than applied to the canvas here.
        renderer.SetRotation((float)this.Item.Rotation);
        renderer.Draw(this.Canvas, this.Item, bounds);
        this.Canvas.SetSmoothingMode(smoothingMode);
    }

    // Methods
    static PresetGeometryShape2()
    {
        Vertices = new System.Drawing.Point[]{
			new System.Drawing.Point(0x5460, 0), new System.Drawing.Point(0x2a30, 0), new System.Drawing.Point(0, -2147483645), new System.Drawing.Point(0, -2147483647), new System.Drawing.Point(0, -2147483646), new System.Drawing.Point(0, -2147483644),
			new System.Drawing.Point(0x2a30, 0x5460), new System.Drawing.Point(0x5460, 0x5460), new System.Drawing.Point(0x5460, 0), new System.Drawing.Point(0x5460, 0), new System.Drawing.Point(0x2a30, 0), new System.Drawing.Point(0, -2147483645),
			new System.Drawing.Point(0, -2147483647), new System.Drawing.Point(0, -2147483646), new System.Drawing.Point(0, -2147483644), new System.Drawing.Point(0x2a30, 0x5460), new System.Drawing.Point(0x5460, 0x5460)
		};
        SegmentInfo = new ushort[]
		{
			0x2001, 1, 0x2001, 1, 0x6000, 0x8014, 0x2001, 1,
			0x2001, 0x8000
		};
        ConnectionPoints = new System.Drawing.Point[]{
			new System.Drawing.Point(0x5460, 0), new System.Drawing.Point(0, 0x2a30), new System.Drawing.Point(0x5460, 0x5460)
		};
        Formulas = new ShapeGuide[]
		{
			new ShapeGuide(0x2001, 0x147, 1, 2),
			new ShapeGuide(0x2000, 0x147, 0, 0),
			new ShapeGuide(0x8000, 0x5460, 0, 0x147),
			new ShapeGuide(0x2000, 0x400, 0, 0),
			new ShapeGuide(0x8000, 0x5460, 0, 0x400)
		};
        TextRects = new TextRect[]{
			new TextRect(new System.Drawing.Point(0x18e6, -2147483645), new System.Drawing.Point(0x5460, -2147483644))
		};
    }
}
