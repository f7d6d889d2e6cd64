/*
 * Describes a hatch-pattern brush as a HatchStyle plus two color-source brushes for background and
 * foreground. CreateBrush resolves both colors against the render context and hands them, with the
 * style, to sprḰ. Both brush getters create a SolidBrushSpec on first read, so callers never get
 * null from them. Clone copies the style and clones each brush through ᜌ().
 */
using System.Drawing.Drawing2D;

internal partial class HatchBrushSpec
    : BrushBase
{
    public override sprṴ CreateBrush(IRenderContext context)
    {
        ArgbColor background = GetBackgroundColor(context);
        ArgbColor foreground = GetForegroundColor(context);
        // The background color is passed before the foreground, matching the sprḰ constructor's
        // parameter order.
        return new sprḰ(HatchStyle, background, foreground);
    }

    public override void ApplyToBrushes(IBrush brush)
    {
        // Both child brushes receive the same target, background first.
        BackgroundBrush.ᜃ(brush);
        ForegroundBrush.ᜃ(brush);
    }

    public override BrushBase Clone()
    {
        HatchBrushSpec clone = new HatchBrushSpec();
        clone.HatchStyle = HatchStyle;
        // Reading through the getters means an unset brush is first replaced by a new
        // SolidBrushSpec and then cloned.
        clone.ForegroundBrush = ForegroundBrush.ᜌ();
        clone.BackgroundBrush = BackgroundBrush.ᜌ();
        return clone;
    }

    /// <summary>
    /// The background color stands in as the brush's single representative color.
    /// </summary>
    public override ArgbColor GetColor(IRenderContext context)
    {
        ArgbColor color = GetBackgroundColor(context);
        return color;
    }

    private ArgbColor GetBackgroundColor(IRenderContext context)
    {
        // Both colors are resolved with the same two context values, so foreground and background
        // are evaluated under identical conditions.
        return BackgroundBrush.ᜀ(context.ᜈ(), context.ᜇ());
    }

    private ArgbColor GetForegroundColor(IRenderContext context)
    {
        return ForegroundBrush.ᜀ(context.ᜈ(), context.ᜇ());
    }

    public HatchStyle HatchStyle
    {
        get
        {
            return hea;
        }
        set
        {
            hea = value;
        }
    }

    public IBrush ForegroundBrush
    {
        get
        {
            if (hdy == null)
            {
                hdy = new SolidBrushSpec();
            }
            return hdy;
        }
        set
        {
            hdy = value;
        }
    }

    public IBrush BackgroundBrush
    {
        get
        {
            if (hdz == null)
            {
                hdz = new SolidBrushSpec();
            }
            return hdz;
        }
        set
        {
            hdz = value;
        }
    }
}
