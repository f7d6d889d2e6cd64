internal partial class ThemeColorFill : nf
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ActiveThemeColor
    {
        get
        {
            return hbt;
        }
        set
        {
            hbt = value;
        }
    }

    protected override Color Evaluate(sprᵟ context)
    {
        // Resolution takes two steps: the context maps the theme color to a source fill, which is
        // then evaluated against the same context with a null effect.
        sprᡓ source = context.ᜀ(ActiveThemeColor);
        return source.ᜀ(context, (IEffect)null);
    }

    public override sprᡓ Clone()
    {
        ThemeColorFill copy = new ThemeColorFill();
        copy.ActiveThemeColor = ActiveThemeColor;
        ᜀ((nf)copy);
        return copy;
    }
}
