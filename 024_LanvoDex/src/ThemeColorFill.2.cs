/*
 * A fill that holds a theme color and renders by resolving it through the page context to another
 * fill, then taking that fill's color without options.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill : ColorFill
{
    private ThemeColor color;

    public ThemeColor Color()
    {
        return this.color;
    }

    public void SetColor(ThemeColor value)
    {
        this.color = value;
    }

    protected override ArgbColor Render(PageContext context)
    {
        FillBase fill = context.ResolveFill(this.Color());
        return fill.GetColor(context, (FillOptions)null);
    }

    public override FillBase Copy()
    {
        ThemeColorFill copy = new ThemeColorFill();
        copy.SetColor(this.Color());
        // Carries the base fill's state over to the copy.
        this.CopyBaseTo(copy);
        return copy;
    }
}
