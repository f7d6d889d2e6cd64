/*
 * Holds tiling settings for a texture fill and applies them to a brush. Apply sets the brush's
 * wrap mode from the flip mode. It then appends three steps to the brush transform in turn: a
 * resolution and scale step, an alignment shift inside the shape bounds, and a final offset
 * translation. Because each step is appended, changing their order changes the resulting
 * transform. Clone copies all six settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileImageData : IFill
{
	private DmlRectangleAlignment alignment;
	private DmlTileFlipMode flipMode;
	private double offsetX;
	private double offsetY;

	public DmlRectangleAlignment Alignment()
	{
		return alignment;
	}

	public void Alignment(DmlRectangleAlignment value)
	{
		alignment = value;
	}

	public DmlTileFlipMode FlipMode()
	{
		return flipMode;
	}

	public void FlipMode(DmlTileFlipMode value)
	{
		flipMode = value;
	}

	public BaselineKind ScaleX()
	{
		return scaleX;
	}

	public void ScaleX(BaselineKind value)
	{
		scaleX = value;
	}

	public BaselineKind ScaleY()
	{
		return scaleY;
	}

	public void ScaleY(BaselineKind value)
	{
		scaleY = value;
	}

	public double OffsetX()
	{
		return offsetX;
	}

	public void OffsetX(double value)
	{
		offsetX = value;
	}

	public double OffsetY()
	{
		return offsetY;
	}

	public void OffsetY(double value)
	{
		offsetY = value;
	}

	/// <summary>
	/// The scale BaselineKind values pass across as references and are not copied.
	/// </summary>
	public IFill Clone()
	{
		TileImageData tileImageData = new TileImageData();
		tileImageData.Alignment(Alignment());
		tileImageData.OffsetX(OffsetX());
		tileImageData.ScaleX(ScaleX());
		tileImageData.OffsetY(OffsetY());
		tileImageData.ScaleY(ScaleY());
		tileImageData.FlipMode(FlipMode());
		return tileImageData;
	}

	IFill IFill.Clone()
	{
		return this.Clone();
	}

	public void Apply(FillBrush brush, ShapeBounds bounds, RenderTarget target)
	{
		ApplyWrapMode(brush);
		ApplyScale(brush, target);
		ApplyAlignment(brush, bounds, target);
		ApplyOffset(brush);
	}

	void IFill.Apply(FillBrush brush, ShapeBounds bounds, RenderTarget target)
	{
		this.Apply(brush, bounds, target);
	}

	private void ApplyAlignment(FillBrush brush, ShapeBounds bounds, RenderTarget target)
	{
		// dest0 is the target's own size run through the scale matrix, and its centre is compared
		// with the centre of the shape bounds moved to the origin.
		RectangleF dest0 = new RectangleF(0, 0, (float)target.Width(), (float)target.Height());
		{
			var trans = new TransformMatrix();
			trans.Scale((float)scaleX.Value(), (float)scaleY.Value());
			dest0 = trans.TransformRect(dest0);
		}
		var destPt = RectangleUtil.Center(dest0);

		RectangleF dest1 = bounds.Bounds();
		dest1 = new RectangleF(0, 0, dest1.Width, dest1.Height);
		PointF objPt = RectangleUtil.Center(dest1);

		float destX = 0, destY = 0;

		// Each alignment picks a shift per axis: zero keeps the tile at the top or left edge, the
		// difference of centres centres it, and the difference of edges pins it right or bottom.
		// With a scaled target of 200x100 and bounds of 300x200, Center shifts by (50, 50) and
		// BottomRight by (100, 100).
		switch (Alignment())
		{
			case DmlRectangleAlignment.TopLeft:
				break;

			case DmlRectangleAlignment.Top:
				destX = objPt.X - destPt.X;
				break;

			case DmlRectangleAlignment.TopRight:
				destX = dest1.Right - dest0.Right;
				break;

			case DmlRectangleAlignment.Left:
				destY = objPt.Y - destPt.Y;
				break;

			case DmlRectangleAlignment.Center:
				destX = objPt.X - destPt.X;
				destY = objPt.Y - destPt.Y;
				break;

			case DmlRectangleAlignment.Right:
				destY = objPt.Y - destPt.Y;
				destX = dest1.Right - dest0.Right;
				break;

			case DmlRectangleAlignment.BottomLeft:
				destY = dest1.Bottom - dest0.Bottom;
				break;

			case DmlRectangleAlignment.Bottom:
				destY = dest1.Bottom - dest0.Bottom;
				destX = objPt.X - destPt.X;
				break;

			case DmlRectangleAlignment.BottomRight:
				destY = dest1.Bottom - dest0.Bottom;
				destX = dest1.Right - dest0.Right;
				break;

			// An alignment value outside the nine handled ones throws instead of leaving the tile
			// unshifted.
			default:
				throw new ArgumentOutOfRangeException();
		}

		brush.Transform().Translate(destX, destY, MatrixOrder.Append);
	}

	private void ApplyScale(FillBrush brush, RenderTarget target)
	{
		var antireductionResolutionDivider = new TransformMatrix();
		// Dividing by resolution and then multiplying by the tile scale combine per axis:
		// resolution 96 with scale 0.5 scales by 0.5/96.
		antireductionResolutionDivider.Scale((float)MathUtil.Divide(
			1.0, target.ResolutionX()),
			(float)MathUtil.Divide(
				1.0, target.ResolutionY()));
		antireductionResolutionDivider.Scale((float)scaleX.Value(), (float)scaleY.Value());
		brush.Transform().Multiply(antireductionResolutionDivider, MatrixOrder.Append);
	}

	private void ApplyWrapMode(FillBrush brush)
	{
		// The cast requires a TextureFillBrush, so any other FillBrush throws
		// InvalidCastException, and an unhandled flip mode throws ArgumentOutOfRangeException.
		switch (FlipMode())
		{
			case DmlTileFlipMode.None:
				((TextureFillBrush)brush).SetWrapMode(WrapMode.Tile);
				break;

			case DmlTileFlipMode.Horizontal:
				((TextureFillBrush)brush).SetWrapMode(WrapMode.TileFlipX);
				break;

			case DmlTileFlipMode.Vertical:
				((TextureFillBrush)brush).SetWrapMode(WrapMode.TileFlipY);
				break;

			case DmlTileFlipMode.HorizontalAndVertical:
				((TextureFillBrush)brush).SetWrapMode(WrapMode.TileFlipXY);
				break;

			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	private void ApplyOffset(FillBrush brush)
	{
		var trans = new TransformMatrix();
		trans.Translate((float)OffsetX(), (float)OffsetY(), MatrixOrder.Append);
		brush.Transform().Multiply(trans, MatrixOrder.Append);
	}

	/// <summary>
	/// Tile scale defaults to 1.0 on each axis, so a fill with no scale set is resized only by the
	/// resolution step.
	/// </summary>
	private BaselineKind scaleX = BaselineKind.FromValue(1.0);
	private BaselineKind scaleY = BaselineKind.FromValue(1.0);
}
