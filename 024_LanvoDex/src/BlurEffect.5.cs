/*
 * Applies a blur to a rendered shape node by rasterizing it, running the blur processor over the
 * image and replacing the node with the resulting bitmap. The bitmap is centred on the original
 * bounds. Effect quality 0, or a zero width or height, leaves the node unchanged. The remaining
 * members pass enabled, radius and bounds settings through to the single processor created in the
 * constructor.
 */
using System.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class BlurEffect : ShapeEffectBase
{
    internal BlurEffect(DmlParseHost host)
        : this(host, PsUnits.Emu)
    {
    }

    internal BlurEffect(DmlParseHost host, PsUnits units)
        : base(host, units)
    {
        // The processor takes its render options from the host, and its initial enabled-style
        // value is set to false.
        effectEngine = new BlurProcessor(host.GetRenderOptions());
        effectEngine.SetValue(false);
    }

    public override ElementNode Apply(ElementNode node)
    {
        if ((int) this.context.GetOptions().EffectQuality() == 0)
        {
            return node;
        }

        return RenderBlurred(node);
    }

    private ElementNode RenderBlurred(ElementNode node)
    {
        RectangleF bounds = GetBoundsProvider().GetBounds(node);
        if (FloatConverter.AlmostEquals(bounds.Width) || FloatConverter.AlmostEquals(bounds.Height))
        {
            return node;
        }

        byte[] data;
        // The blurred output can be larger than the source, so the new size is read back from the
        // encoded PNG bytes. Pixels are divided by GetScale() to return to node units.
        using (RasterImage image = new RasterImage(RenderNode(node)))
        {
            ImageCanvas canvas = new ImageCanvas(image);
            effectEngine.Process(canvas, FileFormat.Png, null);
            data = canvas.ToArray();
        }

        ImageInfo info = BitmapFactory.ReadImage(data);
        SizeF size = new
            SizeF((float) info.GetWidth() / GetScale(), (float) info.GetHeight() / GetScale());
        // Shifts the image left and up by half its growth so that it stays centred. For example, a
        // width of 100 that grows to 120 moves x left by 10.
        float x = bounds.X - (size.Width - bounds.Width) / 2.0f;
        float y = bounds.Y - (size.Height - bounds.Height) / 2.0f;
        ElementNode result = new ElementNode();
        result.AddChild(new ImageData2(new PointF(x, y), size, data));
        return result;
    }

    public override bool IsSupported()
    {
        return true;
    }

    public override DmlShapeEffectType EffectType()
    {
        return DmlShapeEffectType.Blur;
    }

    internal bool IsEnabled()
    {
        return effectEngine.GetEnabled();
    }

    internal void SetEnabled(bool enabled)
    {
        effectEngine.SetEnabled(enabled);
    }

    internal double Radius()
    {
        return effectEngine.GetRadius();
    }

    internal void SetRadius(double radius)
    {
        effectEngine.SetValue(radius);
    }

    internal Color2 Bounds()
    {
        return effectEngine.GetBounds();
    }

    internal void SetBounds(Color2 bounds)
    {
        effectEngine.SetValue(bounds);
    }
}
