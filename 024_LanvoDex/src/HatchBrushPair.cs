/*
 * Describes a hatch fill as a pattern style plus foreground and background brush sources, and
 * turns it into a RenderPass. Both sources are created on first read as NamedColor, so the
 * resolve, apply and clone paths never get null from the properties. Each source resolves its
 * colour from the render context's area and opacity. The solid-colour path reports only the
 * background.
 */
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal class HatchBrushPair : IFillSpec, IFillProvider
{
    private HatchStyle patternStyle;

    private BrushSource foreground;

    private BrushSource background;

    public HatchStyle PatternStyle
    {
        get
        {
            return patternStyle;
        }
        set
        {
            patternStyle = value;
        }
    }

    public BrushSource Foreground
    {
        get
        {
            if (foreground == null)
            {
                foreground = new NamedColor();
            }
            return foreground;
        }
        set
        {
            foreground = value;
        }
    }

    public BrushSource Background
    {
        get
        {
            if (background == null)
            {
                background = new NamedColor();
            }
            return background;
        }
        set
        {
            background = value;
        }
    }

    /// <summary>
    /// The background is resolved before the foreground. RenderPass takes the style first, then
    /// background, then foreground.
    /// </summary>
    public override RenderResult CreateRenderer(RenderContext context)
    {
        ArgbColor backgroundColor = ResolveBackgroundColor(context);
        ArgbColor foregroundColor = ResolveForegroundColor(context);
        RenderPass pass = new RenderPass(PatternStyle, backgroundColor, foregroundColor);
        return pass;
    }

    private ArgbColor ResolveBackgroundColor(RenderContext context)
    {
        return Background.ResolveColor(context.GetArea(), context.GetOpacity());
    }

    private ArgbColor ResolveForegroundColor(RenderContext context)
    {
        return Foreground.ResolveColor(context.GetArea(), context.GetOpacity());
    }

    /// <summary>
    /// The same source is applied to the background and then the foreground. Reading either
    /// property creates a default NamedColor if none was set.
    /// </summary>
    public override void Apply(BrushSource source)
    {
        Background.Apply(source);
        Foreground.Apply(source);
    }

    /// <summary>
    /// The copy gets the result of Duplicate on each source rather than these references, along
    /// with the same pattern style.
    /// </summary>
    public override IFillSpec Clone()
    {
        HatchBrushPair copy = new HatchBrushPair();
        copy.PatternStyle = PatternStyle;
        copy.Foreground = Foreground.Duplicate();
        copy.Background = Background.Duplicate();
        return copy;
    }

    /// <summary>
    /// The background's resolved colour stands for the whole fill here, and the foreground is not
    /// consulted.
    /// </summary>
    public override ArgbColor ResolveColor(RenderContext context)
    {
        ArgbColor color = ResolveBackgroundColor(context);
        return color;
    }
}
