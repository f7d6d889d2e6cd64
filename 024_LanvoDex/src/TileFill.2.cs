/*
 * Sets up a TextureBrush2 so an image tiles across a shape, using flip mode, scale, alignment and
 * offset settings. ApplyTo runs four steps in a fixed order: wrap mode, then scale, then
 * alignment, then offset. Each step appends to the brush's matrix with MatrixOrder.Append, so each
 * later step acts on the result of the earlier ones. Reordering the calls would change where the
 * tiles land.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileFill : FillBase
{
    private DmlRectangleAlignment alignment;
    private DmlTileFlipMode flipMode;
    private double offsetX;
    private double offsetY;
    /// <summary>
    /// Scales default to 1 and offsets to 0, so a fresh fill tiles the image at its converted size
    /// from the origin.
    /// </summary>
    private FixedDecimal scaleX = FixedDecimal.FromDouble(1d);
    private FixedDecimal scaleY = FixedDecimal.FromDouble(1d);

    public TileFill()
    {
    }

    public DmlRectangleAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public DmlTileFlipMode FlipMode
    {
        get { return flipMode; }
        set { flipMode = value; }
    }

    public FixedDecimal ScaleX
    {
        get { return scaleX; }
        set { scaleX = value; }
    }

    public FixedDecimal ScaleY
    {
        get { return scaleY; }
        set { scaleY = value; }
    }

    public double OffsetX
    {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public double OffsetY
    {
        get { return offsetY; }
        set { offsetY = value; }
    }

    /// <summary>
    /// Copies all six settings onto a new TileFill.
    /// </summary>
    public FillBase Clone()
    {
        TileFill fill = new TileFill();
        fill.Alignment = Alignment;
        fill.OffsetX = OffsetX;
        fill.ScaleX = ScaleX;
        fill.OffsetY = OffsetY;
        fill.ScaleY = ScaleY;
        fill.FlipMode = FlipMode;
        return fill;
    }

    public void ApplyTo(TextureBrush2 brush, StyleContext context, ImageFrame image)
    {
        ApplyWrapMode(brush);
        ApplyScale(brush, image);
        ApplyAlignment(brush, context, image);
        ApplyOffset(brush);
    }

    private void ApplyAlignment(TextureBrush2 brush, StyleContext context, ImageFrame image)
    {
        // Alignment works in the image's rounded physical size multiplied by scaleX and scaleY,
        // without the resolution factor that ApplyScale adds.
        RectangleF imageBounds = new RectangleF(0f, 0f, (float)image.RoundedPhysicalWidth(), (float)image.RoundedPhysicalHeight());
        TransformMatrix2 scale = new TransformMatrix2();
        scale.alhg((float)scaleX.Value(), (float)scaleY.Value());
        imageBounds = scale.alhe(imageBounds);
        PointF imageCenter = GeometryHelper2.Center(imageBounds);

        RectangleF targetBounds = context.alad();
        // Only the target's size is kept; moving it to the origin makes the shifts below relative
        // to the shape's own corner.
        targetBounds = new RectangleF(0f, 0f, targetBounds.Width, targetBounds.Height);
        PointF targetCenter = GeometryHelper2.Center(targetBounds);

        float dx = 0f;
        float dy = 0f;
        // Each case shifts the image box so its matching edge or centre meets the target's. For
        // example, Center with a 200 by 100 target and a 50 by 40 scaled image gives dx 100 − 25 =
        // 75 and dy 50 − 20 = 30. TopRight gives dx 200 − 50 = 150 and dy 0. TopLeft leaves both
        // at 0.
        switch (Alignment)
        {
            case DmlRectangleAlignment.TopLeft:
                break;
            case DmlRectangleAlignment.Top:
                dx = targetCenter.X - imageCenter.X;
                break;
            case DmlRectangleAlignment.TopRight:
                dx = targetBounds.Right - imageBounds.Right;
                break;
            case DmlRectangleAlignment.Left:
                dy = targetCenter.Y - imageCenter.Y;
                break;
            case DmlRectangleAlignment.Center:
                dx = targetCenter.X - imageCenter.X;
                dy = targetCenter.Y - imageCenter.Y;
                break;
            case DmlRectangleAlignment.Right:
                dy = targetCenter.Y - imageCenter.Y;
                dx = targetBounds.Right - imageBounds.Right;
                break;
            case DmlRectangleAlignment.BottomLeft:
                dy = targetBounds.Bottom - imageBounds.Bottom;
                break;
            case DmlRectangleAlignment.Bottom:
                dy = targetBounds.Bottom - imageBounds.Bottom;
                dx = targetCenter.X - imageCenter.X;
                break;
            case DmlRectangleAlignment.BottomRight:
                dy = targetBounds.Bottom - imageBounds.Bottom;
                dx = targetBounds.Right - imageBounds.Right;
                break;
            default:
                // An Alignment value outside the nine listed cases throws instead of silently
                // using the top-left corner.
                throw new ArgumentOutOfRangeException();
        }
        // The shift is appended after the scale already on the brush, so dx and dy are measured in
        // the scaled space.
        brush.rwc().alhe(dx, dy, MatrixOrder.Append);
    }

    private void ApplyScale(TextureBrush2 brush, ImageFrame image)
    {
        TransformMatrix2 matrix = new TransformMatrix2();
        // The first factor for each axis comes from PixelsToPointsAtDpi for one pixel at that
        // axis's resolution. The user scale is added to the same matrix before the whole matrix is
        // appended to the brush.
        matrix.alhg((float)UnitConverter.PixelsToPointsAtDpi(1d, image.HorizontalResolution()), (float)UnitConverter.PixelsToPointsAtDpi(1d, image.VerticalResolution()));
        matrix.alhg((float)scaleX.Value(), (float)scaleY.Value());
        brush.rwc().alhe(matrix, MatrixOrder.Append);
    }

    private void ApplyWrapMode(TextureBrush2 brush)
    {
        // Each flip mode maps to the matching WrapMode. Any other value throws
        // ArgumentOutOfRangeException, so the brush never keeps an unset wrap mode.
        switch (FlipMode)
        {
            case DmlTileFlipMode.None:
                brush.rwd(WrapMode.Tile);
                return;
            case DmlTileFlipMode.Horizontal:
                brush.rwd(WrapMode.TileFlipX);
                return;
            case DmlTileFlipMode.Vertical:
                brush.rwd(WrapMode.TileFlipY);
                return;
            case DmlTileFlipMode.HorizontalAndVertical:
                brush.rwd(WrapMode.TileFlipXY);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ApplyOffset(TextureBrush2 brush)
    {
        TransformMatrix2 matrix = new TransformMatrix2();
        // The offset is appended last, after alignment, so OffsetX and OffsetY move the already
        // aligned tiles.
        matrix.alhe((float)OffsetX, (float)OffsetY, MatrixOrder.Append);
        brush.rwc().alhe(matrix, MatrixOrder.Append);
    }
}
