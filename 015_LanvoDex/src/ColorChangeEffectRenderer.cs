/*
 * Swaps a start color for an end color on raster images and on solid brushes. Render and
 * ApplyEffect resolve both colors through the same helpers, from the base class's hostContext and
 * the caller's modifier, so StartColor and EndColor must be set before either runs. The IsEnabled
 * flag changes only how the start color is resolved.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ColorChangeEffectRenderer : EffectRenderer, IEffectSink
{
    private const int ColorTolerance = 10;

    private IColorScheme startColor;

    private IColorScheme endColor;

    private bool isEnabled;

    public ColorChangeEffectRenderer(IThemeResolver resolver) : base(resolver)
    {
    }

    public IColorScheme StartColor()
    {
        return this.startColor;
    }

    public void StartColor(IColorScheme value)
    {
        this.startColor = value;
    }

    public IColorScheme EndColor()
    {
        return this.endColor;
    }

    public void EndColor(IColorScheme value)
    {
        this.endColor = value;
    }

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    public override void Render(PngImage image, FileFormat format, ColorModifier modifier)
    {
        ArgbColor color = this.ResolveStartColor(modifier);
        ArgbColor color2 = this.ResolveEndColor(modifier);
        // Jpeg output takes the tolerance path in ReplaceColor; every other format hands the
        // overlay one exact start-to-end pair.
        if (format == FileFormat.Jpeg)
        {
            this.ReplaceColor(image, color, color2);
            return;
        }
        NodePair[] pairs = new NodePair[]
        {
            new NodePair(color, color2)
        };
        image.Overlay().alpp(pairs);
    }

    DmlEffectOrder IEffectSink.__n6b86b273ff34fce19d6b804e()
    {
        return DmlEffectOrder.ColorChangeEffect;
    }

    protected override SolidPaintBrush ApplyEffect(SolidPaintBrush brush, ColorModifier modifier)
    {
        ArgbColor color = brush.Pattern();
        ArgbColor color2 = color;
        // ValueEquals needs an exact match, so a brush color one step off the start color passes
        // through unchanged, unlike on the Jpeg path.
        if (ArgbColor.ValueEquals(color, this.ResolveStartColor(modifier)))
        {
            color2 = this.ResolveEndColor(modifier);
        }
        return new SolidPaintBrush(color2);
    }

    private void ReplaceColor(PngImage image, ArgbColor fromColor, ArgbColor toColor)
    {
        // The ColorRange of 10 around fromColor goes to the overlay first, and toColor is drawn
        // after it.
        image.Overlay().alpp(new ColorRange(fromColor, 10));
        image.Draw(toColor);
    }

    private ArgbColor ResolveStartColor(ColorModifier modifier)
    {
        ArgbColor color = this.StartColor().Accumulate(this.hostContext, modifier);
        // When IsEnabled is false, the accumulated color is rebuilt with 255 as its first
        // component, and that rebuilt value is also what ApplyEffect compares against.
        if (!this.IsEnabled())
        {
            color = new ArgbColor(255, color);
        }
        return color;
    }

    private ArgbColor ResolveEndColor(ColorModifier modifier)
    {
        return this.EndColor().Accumulate(this.hostContext, modifier);
    }
}
