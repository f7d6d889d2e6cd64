/*
 * Provides a text token whose resolved text is the base idu value, returned unchanged.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Exceptions;

internal class LayoutTextToken : TextTokenBase
{
    public LayoutTextToken(TextLayoutContext A_0, string A_1, TextTokenType A_2) : base(A_0, A_1, A_2)
    {
    }

    protected override string ResolveText()
    {
        return base.idu;
    }

    protected override void BindResource()
    {
        // idv is obtained by passing this token to a resolver reached through ieb.
        this.idv = base.ieb().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(this);
    }
}
