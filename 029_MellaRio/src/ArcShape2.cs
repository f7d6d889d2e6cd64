/*
 * Renders a shape through a shared pipeline: read its bounds as integers, build a PathGeometry2
 * from static vertex, segment and handle tables, and wrap it in a ShapeRenderer9. The
 * ShapeRenderer9 gets the handle style's border color and width and the selection handler's
 * outline color. The angle and the two flip flags are then copied across before Draw is called.
 * ArcShape2 also passes one adjust value read from the canvas adjustments, while
 * RightTriangleShape passes no guides or adjust values.
 */
using System;
using System.Drawing;

internal class ArcShape2 : ShapeRenderer4
{
    internal const int UnsetValue = int.MinValue;
    /// <summary>
    /// Vertex coordinates lie between 0 and 21600, the same number passed twice to PathGeometry2.
    /// UnsetValue sits in two x positions.
    /// </summary>
    private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(UnsetValue, 0),
		new System.Drawing.Point(UnsetValue, 21600),
		new System.Drawing.Point(21600, 21600)
	};

    private static readonly ushort[] SegmentInfo = new ushort[]
	{
		3,
		32768
	};

    /// <summary>
    /// The guide's 327 is the same code that Render looks for on the first canvas adjustment.
    /// </summary>
    private static readonly ShapeGuide[] Guides = new ShapeGuide[]
	{
		new ShapeGuide(8192, 327, 0, 0)
	};

    private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[0];
    /// <summary>
    /// This initial value is replaced on every Render before the geometry is built, so between
    /// calls it holds the last adjust value used.
    /// </summary>
    private int[] adjustValues = new int[]
	{
		10800
	};

    internal ArcShape2(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape) { }
    internal override void Render()
    {
		int num = (int)this.Shape.getX();
		int num2 = (int)this.Shape.getY();
		int num3 = (int)this.Shape.getWidth();
		int num4 = (int)this.Shape.getHeight();
		RectangleF bounds = new RectangleF((float)num, (float)num2, (float)num3, (float)num4);
		int num6;
		// The first adjustment is used only when its Code is 327. An empty list or any other code
		// falls back to 10800, the field's starting value. An entry that is not a PathToken makes
		// the cast throw.
		if (this.Shape.canvas.Adjustments.Count <= 0)
		{
			num6 = 10800;
		}
		else if (((PathToken)this.Shape.canvas.Adjustments[0]).Code == 327)
		{
			num6 = Convert.ToInt32(((PathToken)this.Shape.canvas.Adjustments[0]).Value);
		}
		else
		{
			num6 = 10800;
		}
		this.adjustValues = new int[]
		{
			num6
		};
		PathGeometry2 geometry = new PathGeometry2(Vertices, ArcShape2.SegmentInfo, ArcShape2.Guides, this.adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, ArcShape2.Handles);
		ShapeRenderer9 autoshape = new ShapeRenderer9(ShapeKind3.BentConnector3, num, num2, num3, num4, this.Shape.getHandleStyle().BorderColor(), this.Shape.getHandleStyle().BorderWidth(), this.Shape.getSelectionHandler().OutlineColor, geometry);
		// Rotation and both flips must be set before Draw. Draw receives a float rectangle built
		// from the same integer bounds given to the constructor.
		autoshape.Rotation = this.Shape.getAngle();
		autoshape.FlipHorizontal = this.Shape.getIsHidden();
		autoshape.FlipVertical = this.Shape.getIsLocked();
		autoshape.Draw(this.Canvas, this.Shape, bounds);
	}
}
internal class RightTriangleShape : ShapeRenderer4
{
    internal const int UnsetValue = int.MinValue;
    private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(21600, 0),
		new System.Drawing.Point(21600, 21600)
	};

    private static readonly ushort[] SegmentInfo = new ushort[]
	{
		2,
		32768
	};

    private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[0];

    internal RightTriangleShape(Canvas canvas, float left, float top, Shape shape) : base(canvas, left, top, shape) {  }

    internal override void Render()
    {
        int num = (int)this.Shape.getX();
        int num2 = (int)this.Shape.getY();
        int w = (int)this.Shape.getWidth();
        int h = (int)this.Shape.getHeight();
        RectangleF bounds = new RectangleF((float)num, (float)num2, (float)w, (float)h);
        // Passing no guides or adjust values means the three fixed vertices alone define the
        // geometry, so there is no adjustment to read.
        PathGeometry2 geometry = new PathGeometry2(RightTriangleShape.Vertices, RightTriangleShape.SegmentInfo, null, null, null, 21600, 21600, RightTriangleShape.UnsetValue, RightTriangleShape.UnsetValue, RightTriangleShape.Handles);
        ShapeRenderer9 autoshape = new ShapeRenderer9(ShapeKind3.BentConnector2, num, num2, w, h, this.Shape.getHandleStyle().BorderColor(), this.Shape.getHandleStyle().BorderWidth(), this.Shape.getSelectionHandler().OutlineColor, geometry);
        autoshape.Rotation = this.Shape.getAngle();
        autoshape.FlipHorizontal = this.Shape.getIsHidden();
        autoshape.FlipVertical = this.Shape.getIsLocked();
        autoshape.Draw(this.Canvas, this.Shape, bounds);
    }
}
