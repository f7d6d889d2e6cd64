/*
 * A token that returns its stored modifier and, on Register, keeps the key returned by its
 * context's token table.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextToken2 : TextToken
{
    public TextToken2(LayoutContext context, string text, TextTokenType type) : base(context, text, type)
    {
    }

    protected override string GetModifier()
    {
        return modifier;
    }

    protected override void Register()
    {
        registrationKey = GetContext().GetTokenTable().Register(this);
    }
}
