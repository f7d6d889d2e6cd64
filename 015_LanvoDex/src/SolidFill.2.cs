/*
 * A content node that stores a theme color and renders by asking the render context for that
 * color's node, then evaluating it with a null second argument.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class SolidFill : ContentNode
{
    private ThemeColor color;

    public SolidFill()
    {
    }

    public ThemeColor Color
    {
        get { return color; }
        set { color = value; }
    }

    protected override ArgbColor Render(RenderContext context)
    {
        NodeContext node = context.GetThemeColorNode(Color);
        return node.Evaluate(context, null);
    }

    public override NodeContext Clone()
    {
        SolidFill copy = new SolidFill();
        copy.Color = Color;
        CopyTo(copy);
        return copy;
    }
}
