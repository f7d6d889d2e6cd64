/*
 * Wraps a Layer that is created on first use, makes copies carrying the layer's nhc() result, and
 * when painted sets a clamp wrap mode before appending a matrix built from the context and the
 * layer onto the canvas.
 */
using LanvoDex.General.Paper.Svg.Rendering;

using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
class LayerBinder : PaintNode
{
    private Layer layer;
    /// <summary>
    /// Never returns null; SetLayer(null) only makes the next call create a fresh Layer.
    /// </summary>
    public Layer GetOrCreateLayer()
    {
        if (layer == null)
        {
            layer = new Layer();
        }
        return layer;
    }
    public void SetLayer(Layer value)
    {
        layer = value;
    }
    public PaintNode __n5feceb66ffc86f38d952786c()
    {
        LayerBinder copy = new LayerBinder();
        copy.SetLayer(GetOrCreateLayer().nhc());
        return copy;
    }
    /// <summary>
    /// The context value goes through MathHelper.ahrd and the layer's nhb, is combined with
    /// canvas.pwg(), then applied to canvas.pvy() with MatrixOrder.Append.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(Canvas2 canvas, RenderContext context, RenderOptions options)
    {
        canvas.pvz(global::System.Drawing.Drawing2D.WrapMode.Clamp);
        var a = MathHelper.ahrd(context.agwm());
        var b = GetOrCreateLayer().nhb(a);
        var c = Matrix3.ahbz(canvas.pwg(), b);
        canvas.pvy().ahbz(c, System.Drawing.Drawing2D.MatrixOrder.Append);
    }
}
