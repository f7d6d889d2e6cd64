/*
 * Fits a texture brush to a shape. The layout bounds are converted from EMU to points and shrunk
 * by the canvas insets. A matrix built by TransformMatrix.ahbe from the brush bounds and that
 * rectangle is then appended to the brush transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClippedLayer : IVisitorFactory
{
    private RectangleInsets2 canvas;
    
    public RectangleInsets2  GetCanvas()
    {
        if (canvas == null)
        {
            canvas = new RectangleInsets2();
        }
        
        return canvas;
    }
    
    public void  SetCanvas(RectangleInsets2  value)
    {
        canvas = value;
    }
    
    public IVisitorFactory  __n5feceb66ffc86f38d952786c()
    {
        ClippedLayer  copy = new ClippedLayer();
        copy.SetCanvas(GetCanvas().Clone());

        return copy;
    }

    public void  __n5feceb66ffc86f38d952786c(PsTextureBrush  brush, ChartElementLayout  layout, TileMetrics  metrics)
    {
        // Clamp keeps the texture from tiling past the fitted rectangle.
        brush.SetWrapMode(WrapMode.Clamp);
        RectangleF  bounds = UnitConverter.RectangleEmuToPoints(layout.Bounds());
        RectangleF  inset = GetCanvas().Inset(bounds);
        TransformMatrix  matrix = TransformMatrix.ahbe(brush.Bounds(), inset);
        // Append applies the new matrix after any transform the brush already has.
        brush.Transform().ahbe(matrix, MatrixOrder.Append);
    }
}
