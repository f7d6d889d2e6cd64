using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// Color source that resolves by asking the context for the source bound to its theme color, then
/// resolving that source against the same context with no factory result. Clone copies the theme
/// and then the base state.
/// </summary>
internal class ThemeColorRef : ColorBase
{
    private ThemeColor themeColor;

    public ThemeColor Theme
    {
        get
        {
            return themeColor;
        }
        set
        {
            themeColor = value;
        }
    }

    protected override ColorValue Resolve(ColorContext context)
    {
        ColorSource source = context.GetThemeColor(Theme);
        return source.GetColor(context, (FactoryResult)null);
    }

    public override ColorSource Clone()
    {
        ThemeColorRef copy = new ThemeColorRef();
        copy.Theme = Theme;
        CopyTo(copy);
        return copy;
    }

    public ThemeColorRef()
    {
    }
}
