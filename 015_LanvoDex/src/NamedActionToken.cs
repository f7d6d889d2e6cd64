/*
 * A text token whose value is what the token context resolves for the name GetActionName returns,
 * stored by ApplyName into tokenValue.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class NamedActionToken : TextTokenBase
{
    public NamedActionToken(PdfContext context, string text, TextTokenType type) : base(context, text, type)
    {
    }

    protected override string GetActionName()
    {
        return PdfNamedAction.b("", 19);
    }

    protected override void ApplyName()
    {
        tokenValue = tokenContext.Resolve(GetActionName());
    }
}
