/*
 * Configures an image brush so a picture is tiled across a chart element. Apply runs four steps in
 * a fixed order. First the flip mode picks the GDI+ wrap mode. Then a resolution factor times
 * scaleX/scaleY, a translation to one of nine anchor positions, and the offsetX/offsetY shift are
 * each appended to the brush transform. The setters only store values, and CreateCopy carries all
 * six settings into a new instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class AlignedTileFill : IImageFillMode
{
	private DmlRectangleAlignment alignment;

	private DmlTileFlipMode flipMode;

	private double offsetX;

	private double offsetY;

	public DmlRectangleAlignment Alignment()
	{
		return this.alignment;
	}

	public void SetAlignment(DmlRectangleAlignment A_0)
	{
		this.alignment = A_0;
	}

	public DmlTileFlipMode FlipMode()
	{
		return this.flipMode;
	}

	public void SetFlipMode(DmlTileFlipMode A_0)
	{
		this.flipMode = A_0;
	}

	public ScaledValue ScaleX()
	{
		return this.scaleX;
	}

	public void SetScaleX(ScaledValue A_0)
	{
		this.scaleX = A_0;
	}

	public ScaledValue ScaleY()
	{
		return this.scaleY;
	}

	public void SetScaleY(ScaledValue A_0)
	{
		this.scaleY = A_0;
	}

	public double OffsetX()
	{
		return this.offsetX;
	}

	public void SetOffsetX(double A_0)
	{
		this.offsetX = A_0;
	}

	public double OffsetY()
	{
		return this.offsetY;
	}

	public void SetOffsetY(double A_0)
	{
		this.offsetY = A_0;
	}

	public IImageFillMode CreateCopy()
	{
		AlignedTileFill copy = new AlignedTileFill();
		copy.SetAlignment(this.Alignment());
		copy.SetOffsetX(this.OffsetX());
		copy.SetScaleX(this.ScaleX());
		copy.SetOffsetY(this.OffsetY());
		copy.SetScaleY(this.ScaleY());
		copy.SetFlipMode(this.FlipMode());
		return copy;
	}

	IImageFillMode IImageFillMode.Clone()
	{
		return this.CreateCopy();
	}

	/// <summary>
	/// Each step appends to the brush transform, so the alignment and offset translations act after
	/// the scale and are not themselves scaled; reordering these calls changes where the tile
	/// lands.
	/// </summary>
	public void Apply(PsImageBrush A_0, ChartElement A_1, ImageBounds A_2)
	{
		this.ApplyFlipMode(A_0);
		this.ApplyScale(A_0, A_2);
		this.ApplyAlignment(A_0, A_1, A_2);
		this.ApplyOffset(A_0);
	}

	void IImageFillMode.Execute(PsImageBrush A_0, ChartElement A_1, ImageBounds A_2)
	{
		this.Apply(A_0, A_1, A_2);
	}

	private void ApplyAlignment(PsImageBrush A_0, ChartElement A_1, ImageBounds A_2)
	{
		// The tile is the image's scaled pixel size times scaleX/scaleY, placed at the origin; the
		// element bounds are also moved to the origin, so only the two sizes matter here, not the
		// element's position.
		RectangleF rectangleF = new RectangleF(0f, 0f, (float)A_2.ScaledWidthPixels(), (float)A_2.ScaledHeightPixels());
		TransformMatrix matrix = new TransformMatrix();
		matrix.Scale((float)this.scaleX.Value(), (float)this.scaleY.Value());
		rectangleF = matrix.TransformRectangle(rectangleF);
		PointF pointF = GeometryHelper.GetCenter(rectangleF);
		RectangleF rectangleF2 = A_1.Bounds;
		rectangleF2 = new RectangleF(0f, 0f, rectangleF2.Width, rectangleF2.Height);
		PointF pointF2 = GeometryHelper.GetCenter(rectangleF2);
		float f = 0f;
		float f2 = 0f;
		// For a 100x50 tile in a 300x200 element, Center gives f = 150 - 50 = 100 and f2 = 100 -
		// 25 = 75, BottomRight gives f = 300 - 100 = 200 and f2 = 200 - 50 = 150, and TopLeft
		// leaves both at zero; an undefined value throws.
		switch (this.Alignment())
		{
		case DmlRectangleAlignment.TopLeft:
			break;
		case DmlRectangleAlignment.Top:
			f = pointF2.X - pointF.X;
			break;
		case DmlRectangleAlignment.TopRight:
			f = rectangleF2.Right - rectangleF.Right;
			break;
		case DmlRectangleAlignment.Left:
			f2 = pointF2.Y - pointF.Y;
			break;
		case DmlRectangleAlignment.Center:
			f = pointF2.X - pointF.X;
			f2 = pointF2.Y - pointF.Y;
			break;
		case DmlRectangleAlignment.Right:
			f2 = pointF2.Y - pointF.Y;
			f = rectangleF2.Right - rectangleF.Right;
			break;
		case DmlRectangleAlignment.BottomLeft:
			f2 = rectangleF2.Bottom - rectangleF.Bottom;
			break;
		case DmlRectangleAlignment.Bottom:
			f2 = rectangleF2.Bottom - rectangleF.Bottom;
			f = pointF2.X - pointF.X;
			break;
		case DmlRectangleAlignment.BottomRight:
			f2 = rectangleF2.Bottom - rectangleF.Bottom;
			f = rectangleF2.Right - rectangleF.Right;
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		A_0.GetTransform().Translate(f, f2, MatrixOrder.Append);
	}

	private void ApplyScale(PsImageBrush A_0, ImageBounds A_1)
	{
		TransformMatrix matrix = new TransformMatrix();
		// The first factor comes from Units.RatioToPoints at each axis's own resolution, and the
		// user scale is combined with it, so the appended matrix carries both.
		matrix.Scale((float)Units.RatioToPoints(1.0, A_1.HorizontalResolution()), (float)Units.RatioToPoints(1.0, A_1.VerticalResolution()));
		matrix.Scale((float)this.scaleX.Value(), (float)this.scaleY.Value());
		A_0.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	private void ApplyFlipMode(PsImageBrush A_0)
	{
		// The brush must be a PsWrappedBrush or the cast throws; an undefined flip mode throws
		// before any wrap mode is set.
		switch (this.FlipMode())
		{
		case DmlTileFlipMode.None:
			((PsWrappedBrush)A_0).SetWrapMode(WrapMode.Tile);
			return;
		case DmlTileFlipMode.Horizontal:
			((PsWrappedBrush)A_0).SetWrapMode(WrapMode.TileFlipX);
			return;
		case DmlTileFlipMode.Vertical:
			((PsWrappedBrush)A_0).SetWrapMode(WrapMode.TileFlipY);
			return;
		case DmlTileFlipMode.HorizontalAndVertical:
			((PsWrappedBrush)A_0).SetWrapMode(WrapMode.TileFlipXY);
			return;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private void ApplyOffset(PsImageBrush A_0)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate((float)this.OffsetX(), (float)this.OffsetY(), MatrixOrder.Append);
		A_0.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	/// <summary>
	/// Both scales default to 1.0, so an unconfigured fill aligns the unscaled tile.
	/// </summary>
	private ScaledValue scaleX = ScaledValue.FromValue(1.0);

	private ScaledValue scaleY = ScaledValue.FromValue(1.0);
}
