/*
 * Configures a texture brush for tiled fills from an alignment, a flip mode, two offset values and
 * two scale values. The apply method sets the wrap mode first, then appends three matrices to the
 * brush transform in a fixed sequence: the per-axis ScaleToPoints factors combined with offsetX
 * and offsetY, then the alignment shift, then ScaleX and ScaleY. Because every step uses
 * MatrixOrder.Append, reordering the calls changes the final transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileFillStyle : IVisitorFactory {
    /// <summary>
    /// Both offsets start at 1.0, while scaleX and scaleY start at the double default of 0.0 until
    /// set.
    /// </summary>
    private ScaledValue offsetX = ScaledValue.FromValue(1.0);
    private ScaledValue offsetY = ScaledValue.FromValue(1.0);
    private DmlRectangleAlignment alignment;
    private DmlTileFlipMode flipMode;
    private double scaleX;
    private double scaleY;

    public DmlRectangleAlignment Alignment() {
        return alignment;
    }

    public void Alignment(DmlRectangleAlignment value) {
        alignment = value;
    }

    public DmlTileFlipMode FlipMode() {
        return flipMode;
    }

    public void FlipMode(DmlTileFlipMode value) {
        flipMode = value;
    }

    public ScaledValue OffsetX() {
        return offsetX;
    }

    public void OffsetX(ScaledValue value) {
        offsetX = value;
    }

    public ScaledValue OffsetY() {
        return offsetY;
    }

    public void OffsetY(ScaledValue value) {
        offsetY = value;
    }

    public double ScaleX() {
        return scaleX;
    }

    public void ScaleX(double value) {
        scaleX = value;
    }

    public double ScaleY() {
        return scaleY;
    }

    public void ScaleY(double value) {
        scaleY = value;
    }

    /// <summary>
    /// Builds a new instance and copies all six settings through the setters.
    /// </summary>
    public IVisitorFactory __n5feceb66ffc86f38d952786c() {
        var clone = new TileFillStyle();
        clone.Alignment(Alignment());
        clone.ScaleX(ScaleX());
        clone.OffsetX(OffsetX());
        clone.ScaleY(ScaleY());
        clone.OffsetY(OffsetY());
        clone.FlipMode(FlipMode());
        return clone;
    }

    /// <summary>
    /// The sequence matters: the wrap mode comes first, and each later step appends its matrix
    /// after the previous one.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(PsTextureBrush brush, ChartElementLayout layout, TileMetrics metrics) {
        ApplyFlipMode(brush);
        ApplyScale(brush, metrics);
        ApplyAlignment(brush, layout, metrics);
        ApplyOffset(brush);
    }

    /// <summary>
    /// Puts the tile's pixel rectangle at the origin and passes it through a matrix built from
    /// offsetX and offsetY. The layout bounds are also moved to the origin. A shift is then chosen
    /// per alignment: zero toward the left or top edge, the center difference for middle positions,
    /// and the edge difference toward the right or bottom.
    /// </summary>
    private void ApplyAlignment(PsTextureBrush brush, ChartElementLayout layout, TileMetrics metrics) {
        var rect = new RectangleF(0f, 0f, metrics.PixelWidth(), metrics.PixelHeight());
        var scale = new TransformMatrix();
        scale.ahbg((float) offsetX.Value(), (float) offsetY.Value());
        rect = scale.ahbe(rect);
        var tileCenter = RectangleGeometry2.GetCenter(rect);
        var rect2 = layout.Bounds;
        rect2 = new RectangleF(0f, 0f, rect2.Width, rect2.Height);
        var boundsCenter = RectangleGeometry2.GetCenter(rect2);
        var num = 0f;
        var num2 = 0f;
        // Example: bounds of 200 by 100 and a transformed tile of 50 by 20 give Center a shift of
        // 75, 40 and BottomRight a shift of 150, 80. TopLeft never shifts, and an unlisted value
        // throws ArgumentOutOfRangeException.
        switch (Alignment()) {
            case DmlRectangleAlignment.TopLeft:
                break;
            case DmlRectangleAlignment.Top:
                num = boundsCenter.X - tileCenter.X;
                break;
            case DmlRectangleAlignment.TopRight:
                num = rect2.Right - rect.Right;
                break;
            case DmlRectangleAlignment.Left:
                num2 = boundsCenter.Y - tileCenter.Y;
                break;
            case DmlRectangleAlignment.Center:
                num = boundsCenter.X - tileCenter.X;
                num2 = boundsCenter.Y - tileCenter.Y;
                break;
            case DmlRectangleAlignment.Right:
                num2 = boundsCenter.Y - tileCenter.Y;
                num = rect2.Right - rect.Right;
                break;
            case DmlRectangleAlignment.BottomLeft:
                num2 = rect2.Bottom - rect.Bottom;
                break;
            case DmlRectangleAlignment.Bottom:
                num2 = rect2.Bottom - rect.Bottom;
                num = boundsCenter.X - tileCenter.X;
                break;
            case DmlRectangleAlignment.BottomRight:
                num2 = rect2.Bottom - rect.Bottom;
                num = rect2.Right - rect.Right;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        brush.Transform().ahbe(num, num2, MatrixOrder.Append);
    }

    /// <summary>
    /// Combines the ScaleToPoints factor for each axis DPI with the offsetX and offsetY values, in
    /// that sequence, into one matrix appended to the brush transform.
    /// </summary>
    private void ApplyScale(PsTextureBrush brush, TileMetrics metrics) {
        var matrix = new TransformMatrix();
        matrix.ahbg((float) UnitConverter.ScaleToPoints(1.0, metrics.DpiX()), (float) UnitConverter.ScaleToPoints(1.0, metrics.DpiY()));
        matrix.ahbg((float) offsetX.Value(), (float) offsetY.Value());
        brush.Transform().ahbe(matrix, MatrixOrder.Append);
    }

    /// <summary>
    /// Maps each flip mode onto the matching GDI+ wrap mode; any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void ApplyFlipMode(PsTextureBrush brush) {
        switch (FlipMode()) {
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

    /// <summary>
    /// Appends a matrix built from ScaleX and ScaleY, the final step of the apply sequence.
    /// </summary>
    private void ApplyOffset(PsTextureBrush brush) {
        var matrix = new TransformMatrix();
        matrix.ahbe((float) ScaleX(), (float) ScaleY(), MatrixOrder.Append);
        brush.Transform().ahbe(matrix, MatrixOrder.Append);
    }
}
