/*
 * Blurs a chart element by rendering it to an image and passing that image through a BlurRenderer.
 * The element is then replaced with a new element holding the resulting PNG bytes, centered on the
 * original bounds. The constructors create the renderer from the canvas device, and Antialias,
 * Radius and Color read and write the renderer directly.
 */
using System.Drawing;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal partial class BlurEffect : EffectBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BlurEffect"/> class.
    /// </summary>
    /// <param name="canvas">Graphics canvas used to draw shape onto.</param>
    internal BlurEffect(RenderingContext canvas) : this(canvas, PsUnits.Emu) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="BlurEffect"/> class.
    /// </summary>
    /// <param name="canvas">Graphics canvas used to draw shape onto.</param>
    /// <param name="defaultUnit">Drawing coordinates units.</param>
    internal BlurEffect(RenderingContext canvas, PsUnits defaultUnit)
        : base(canvas, defaultUnit)
    {
        renderer = new BlurRenderer(canvas.GetDevice());
        renderer.ExpandBounds = false;
    }

    /// <inheritdoc/>
    public override ChartElement ApplyEffect(ChartElement element)
    {
        // When effects are disabled in the settings, the input element is returned untouched
        // without rasterizing.
        if (ElementFactory.GetSettings().EffectsMode == EffectsMode.Disabled)
            return element;

        return Rasterize(element);
    }

    private ChartElement Rasterize(ChartElement element)
    {
        RectangleF bounds = GetBoundsCalculator().GetBounds((IDrawable)element);
        // An element with zero width or height is returned as is instead of producing an empty
        // image.
        if (MathUtil.IsZero(bounds.Width) || MathUtil.IsZero(bounds.Height))
            return element;

        byte[] imageBytes;
        // The bytes are copied out inside the using block, before the source wrapper is disposed.
        using (ImageWrapper source = new ImageWrapper(RenderToImage(element)))
        {
            ImageFader fader = new ImageFader(source);
            renderer.Render(fader, FileFormat.Png, (ICssValueCopy)null);
            imageBytes = fader.ToArray();
        }

        ImageInfo info = BitmapFactory.GetImageInfo(imageBytes);
        // Pixel dimensions are divided by the scale to get drawing units; for example, 200 px at
        // scale 2 gives 100.
        SizeF size = new SizeF((float)info.Width / GetScale(), (float)info.Height / GetScale());
        // Any growth of the image is split evenly on both sides: bounds at x 50 with width 100 and
        // an image width of 120 place the image at x 40.
        float x = bounds.X - (size.Width - bounds.Width) / 2f;
        float y = bounds.Y - (size.Height - bounds.Height) / 2f;
        ChartElement result = new ChartElement();
        result.AddChild((IDrawable)new ImageData(new PointF(x, y), size, imageBytes));
        return result;
    }

    /// <inheritdoc/>
    public override bool RequiresRasterization { get { return true; } }

    /// <inheritdoc/>
    public override DmlShapeEffectType EffectType { get { return DmlShapeEffectType.Blur; } }

    internal bool Antialias
    {
        get { return renderer.Antialias; }
        set { renderer.Antialias = value; }
    }

    internal double Radius
    {
        get { return renderer.Radius; }
        set { renderer.Radius = value; }
    }

    internal AlignmentMode Color
    {
        get { return renderer.Color; }
        set { renderer.Color = value; }
    }
}
