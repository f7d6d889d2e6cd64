/*
 * Token returning its stored text unchanged; preparing it sets width from the layout's measurer
 * applied to itself.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextToken : TextTokenBase
{
    public TextToken(TextContext context, string value, TextTokenType type)
        : base(context, value, type)
    {
    }

    protected override string Text()
    {
        return text;
    }

    protected override void Prepare()
    {
        width = GetLayout().Measurer().Measure(this);
    }
}
