/*
 * Holds tiling settings for an image fill: alignment, flip mode, per-axis offsets and per-axis
 * scale. ProcessFill applies them to a brush by setting its wrap mode and then appending three
 * transforms in a fixed sequence: a resolution factor combined with the user scale, an alignment
 * translation, and the offset translation. Because each step is appended to the brush transform,
 * the call order in ProcessFill decides the order in which the transforms act. The remaining
 * members are getters and setters, plus Clone.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileFill : TileFillBase
{
    private DmlRectangleAlignment alignment;

    private DmlTileFlipMode flipMode;

    private double offsetX;

    private double offsetY;

    /// <summary>
    /// Both scales start at 1.0, so a new fill leaves the tile unscaled.
    /// </summary>
    private ScaledValue scaleX = ScaledValue.FromValue(1.0);

    private ScaledValue scaleY = ScaledValue.FromValue(1.0);

    public DmlRectangleAlignment Alignment()
    {
        return this.alignment;
    }

    public void Alignment(DmlRectangleAlignment value)
    {
        this.alignment = value;
    }

    public DmlTileFlipMode FlipMode()
    {
        return this.flipMode;
    }

    public void FlipMode(DmlTileFlipMode value)
    {
        this.flipMode = value;
    }

    public ScaledValue ScaleX()
    {
        return this.scaleX;
    }

    public void ScaleX(ScaledValue value)
    {
        this.scaleX = value;
    }

    public ScaledValue ScaleY()
    {
        return this.scaleY;
    }

    public void ScaleY(ScaledValue value)
    {
        this.scaleY = value;
    }

    public double OffsetX()
    {
        return this.offsetX;
    }

    public void OffsetX(double value)
    {
        this.offsetX = value;
    }

    public double OffsetY()
    {
        return this.offsetY;
    }

    public void OffsetY(double value)
    {
        this.offsetY = value;
    }

    /// <summary>
    /// Copies all six settings into a new TileFill.
    /// </summary>
    public TileFillBase Clone()
    {
        TileFill clone = new TileFill();
        clone.Alignment(this.Alignment());
        clone.OffsetX(this.OffsetX());
        clone.ScaleX(this.ScaleX());
        clone.OffsetY(this.OffsetY());
        clone.ScaleY(this.ScaleY());
        clone.FlipMode(this.FlipMode());
        return clone;
    }

    /// <summary>
    /// The wrap mode must be set before drawing, and the three transforms stay in this sequence,
    /// because each one is appended after the previous.
    /// </summary>
    public void ProcessFill(PsBrush brush, ColorRequest request, ImageBounds image)
    {
        this.ApplyWrapMode(brush);
        this.ApplyScale(brush, image);
        this.ApplyAlignment(brush, request, image);
        this.ApplyOffset(brush);
    }

    private void ApplyAlignment(PsBrush brush, ColorRequest request, ImageBounds image)
    {
        // The tile size is the image's rounded scaled size multiplied by the user scale only. The
        // resolution factor from ApplyScale is not applied here.
        RectangleF rectangleF = new RectangleF(0f, 0f, (float)image.RoundedScaledWidth(), (float)image.RoundedScaledHeight());
        TransformMatrix matrix = new TransformMatrix();
        matrix.Scale((float)this.scaleX.Value(), (float)this.scaleY.Value());
        rectangleF = matrix.TransformRect(rectangleF);
        PointF pointF = PolygonBounds.GetCenter(rectangleF);
        RectangleF rectangleF2 = request.GetBounds();
        // The fill bounds are moved to the origin so that only their size counts, matching the
        // tile rectangle, which also starts at (0,0).
        rectangleF2 = new RectangleF(0f, 0f, rectangleF2.Width, rectangleF2.Height);
        PointF pointF2 = PolygonBounds.GetCenter(rectangleF2);
        float dx = 0f;
        float dy = 0f;
        // For example, a 100x50 tile in a 300x200 fill gives dx 100 and dy 75 for Center, and dx
        // 200 and dy 150 for BottomRight. TopLeft leaves both at zero.
        switch (this.Alignment())
        {
            case DmlRectangleAlignment.TopLeft:
                break;

            case DmlRectangleAlignment.Top:
                dx = pointF2.X - pointF.X;
                break;

            case DmlRectangleAlignment.TopRight:
                dx = rectangleF2.Right - rectangleF.Right;
                break;

            case DmlRectangleAlignment.Left:
                dy = pointF2.Y - pointF.Y;
                break;

            case DmlRectangleAlignment.Center:
                dx = pointF2.X - pointF.X;
                dy = pointF2.Y - pointF.Y;
                break;

            case DmlRectangleAlignment.Right:
                dy = pointF2.Y - pointF.Y;
                dx = rectangleF2.Right - rectangleF.Right;
                break;

            case DmlRectangleAlignment.BottomLeft:
                dy = rectangleF2.Bottom - rectangleF.Bottom;
                break;

            case DmlRectangleAlignment.Bottom:
                dy = rectangleF2.Bottom - rectangleF.Bottom;
                dx = pointF2.X - pointF.X;
                break;

            case DmlRectangleAlignment.BottomRight:
                dy = rectangleF2.Bottom - rectangleF.Bottom;
                dx = rectangleF2.Right - rectangleF.Right;
                break;

            // Any alignment value outside the nine handled cases throws.
            default:
                throw new ArgumentOutOfRangeException();
        }
        brush.GetTransform().Translate(dx, dy, MatrixOrder.Append);
    }

    private void ApplyScale(PsBrush brush, ImageBounds image)
    {
        TransformMatrix matrix = new TransformMatrix();
        // The first factor comes from converting 1.0 at the image's horizontal and vertical
        // resolution, and the user scale is multiplied into the same matrix before it is appended.
        matrix.Scale((float)UnitConverter.Convert(1.0, image.HorizontalResolution()), (float)UnitConverter.Convert(1.0, image.VerticalResolution()));
        matrix.Scale((float)this.scaleX.Value(), (float)this.scaleY.Value());
        brush.GetTransform().Multiply(matrix, MatrixOrder.Append);
    }

    private void ApplyWrapMode(PsBrush brush)
    {
        // Maps each flip mode to the matching GDI+ wrap mode: plain tiling, or tiling that mirrors
        // alternate tiles along X, Y or both. Unknown values throw.
        switch (this.FlipMode())
        {
            case DmlTileFlipMode.None:
                brush.SetWrapMode(WrapMode.Tile);
                break;

            case DmlTileFlipMode.Horizontal:
                brush.SetWrapMode(WrapMode.TileFlipX);
                break;

            case DmlTileFlipMode.Vertical:
                brush.SetWrapMode(WrapMode.TileFlipY);
                break;

            case DmlTileFlipMode.HorizontalAndVertical:
                brush.SetWrapMode(WrapMode.TileFlipXY);
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ApplyOffset(PsBrush brush)
    {
        TransformMatrix matrix = new TransformMatrix();
        // The offsets are appended last, after scaling and alignment.
        matrix.Translate((float)this.OffsetX(), (float)this.OffsetY(), MatrixOrder.Append);
        brush.GetTransform().Multiply(matrix, MatrixOrder.Append);
    }
}
