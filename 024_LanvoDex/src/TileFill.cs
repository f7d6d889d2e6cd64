/// <summary>
/// Holds a tiled fill's settings (alignment, flip mode, scale and offset) and applies them to a
/// texture brush. ApplyFill sets the wrap mode first. It then appends a scale, an alignment shift
/// and an offset to the brush transform, in that order. Each later step therefore works in the
/// units the earlier steps produce. The scales start at 1, the offsets at 0, and the alignment and
/// flip mode at their enum defaults.
/// </summary>
internal class TileFill : IDmlFill {
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment alignment;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode flipMode;

	private ScaleValue scaleX = ScaleValue.FromValue(1.0);

	private ScaleValue scaleY = ScaleValue.FromValue(1.0);

	private double offsetX;

	private double offsetY;

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment GetAlignment()
	{
		return alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment A_0)
	{
		alignment = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode GetFlipMode()
	{
		return flipMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlipMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode A_0)
	{
		flipMode = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaleValue GetScaleX()
	{
		return scaleX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScaleX(ScaleValue A_0)
	{
		scaleX = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaleValue GetScaleY()
	{
		return scaleY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScaleY(ScaleValue A_0)
	{
		scaleY = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetOffsetX()
	{
		return offsetX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffsetX(double A_0)
	{
		offsetX = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetOffsetY()
	{
		return offsetY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffsetY(double A_0)
	{
		offsetY = A_0;
	}

	/// <summary>
	/// Every setting is copied into a new instance; the copy shares no reference to this object.
	/// </summary>
	public IDmlFill Clone()
	{
		TileFill tileFill = new TileFill();
		tileFill.SetAlignment(GetAlignment());
		tileFill.SetOffsetX(GetOffsetX());
		tileFill.SetScaleX(GetScaleX());
		tileFill.SetOffsetY(GetOffsetY());
		tileFill.SetScaleY(GetScaleY());
		tileFill.SetFlipMode(GetFlipMode());
		return tileFill;
	}

	public void ApplyFill(TextureBrush2 A_0, Context A_1, PageMetrics A_2)
	{
		// The flip mode is set first, so an unknown flip value throws before the brush transform
		// is changed.
		ApplyFlipMode(A_0);
		ApplyScale(A_0, A_2);
		ApplyAlignment(A_0, A_1, A_2);
		ApplyOffset(A_0);
	}

	private void ApplyAlignment(TextureBrush2 A_0, Context A_1, PageMetrics A_2)
	{
		// The tile's unscaled extent comes from A_2's rounded width and height and is then scaled
		// by scaleX and scaleY. Alignment compares this scaled tile with the fill bounds.
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0f, 0f, (float)A_2.WidthInchesRounded(), (float)A_2.HeightInchesRounded());
		TransformMatrix3 matrix = new TransformMatrix3();
		matrix.Scale((float)scaleX.GetValue(), (float)scaleY.GetValue());
		rectangleF = matrix.TransformRect(rectangleF);
		System.Drawing.PointF pointF = GeometryHelper3.GetCenter(rectangleF);
		System.Drawing.RectangleF rectangleF2 = A_1.GetBounds();
		// The bounds are moved to the origin, so the shift is measured from the bounds' own
		// top-left corner and not from where they sit on the page.
		rectangleF2 = new System.Drawing.RectangleF(0f, 0f, rectangleF2.Width, rectangleF2.Height);
		System.Drawing.PointF pointF2 = GeometryHelper3.GetCenter(rectangleF2);
		float dx = 0f;
		float dy = 0f;
		// Example: a 100×50 tile at scale 1 inside 300×200 bounds. Center gives dx = 150 − 50 =
		// 100 and dy = 100 − 25 = 75. BottomRight gives dx = 300 − 100 = 200 and dy = 200 − 50 =
		// 150. TopLeft leaves both at 0.
		switch (GetAlignment())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft:
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Top:
			dx = pointF2.X - pointF.X;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopRight:
			dx = rectangleF2.Right - rectangleF.Right;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Left:
			dy = pointF2.Y - pointF.Y;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Center:
			dx = pointF2.X - pointF.X;
			dy = pointF2.Y - pointF.Y;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Right:
			dy = pointF2.Y - pointF.Y;
			dx = rectangleF2.Right - rectangleF.Right;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft:
			dy = rectangleF2.Bottom - rectangleF.Bottom;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom:
			dy = rectangleF2.Bottom - rectangleF.Bottom;
			dx = pointF2.X - pointF.X;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight:
			dy = rectangleF2.Bottom - rectangleF.Bottom;
			dx = rectangleF2.Right - rectangleF.Right;
			break;
		default:
			throw new System.ArgumentOutOfRangeException();
		}
		A_0.GetBrush().Translate(dx, dy, System.Drawing.Drawing2D.MatrixOrder.Append);
	}

	private void ApplyScale(TextureBrush2 A_0, PageMetrics A_1)
	{
		TransformMatrix3 matrix = new TransformMatrix3();
		// The first factor converts one pixel at the page's X and Y DPI into points. The tile
		// scale is then multiplied in, so scaleX = 2 doubles the converted width.
		matrix.Scale((float)UnitConverter.PixelToPoint(1.0, A_1.DpiX()), (float)UnitConverter.PixelToPoint(1.0, A_1.DpiY()));
		matrix.Scale((float)scaleX.GetValue(), (float)scaleY.GetValue());
		A_0.GetBrush().Multiply(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
	}

	private void ApplyFlipMode(TextureBrush2 A_0)
	{
		// Each flip mode maps to a tiling wrap mode with the matching mirroring. A value outside
		// the four modes throws.
		switch (GetFlipMode())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.None:
			A_0.SetWrap(System.Drawing.Drawing2D.WrapMode.Tile);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.Horizontal:
			A_0.SetWrap(System.Drawing.Drawing2D.WrapMode.TileFlipX);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.Vertical:
			A_0.SetWrap(System.Drawing.Drawing2D.WrapMode.TileFlipY);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode.HorizontalAndVertical:
			A_0.SetWrap(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
			break;
		default:
			throw new System.ArgumentOutOfRangeException();
		}
	}

	private void ApplyOffset(TextureBrush2 A_0)
	{
		TransformMatrix3 matrix = new TransformMatrix3();
		// The offset is appended last, so it moves the tile after scaling and alignment, in the
		// units of the final transform.
		matrix.Translate((float)GetOffsetX(), (float)GetOffsetY(), System.Drawing.Drawing2D.MatrixOrder.Append);
		A_0.GetBrush().Multiply(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
	}
}
