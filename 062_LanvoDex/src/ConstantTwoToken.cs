/*
 * A text token whose ᜁ override returns PdfNamedAction.b called with an empty string and 2; ᜀ
 * passes that result through hfm.ᜁ into hfp.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;


internal class ConstantTwoToken : sprᨲ
{

    public ConstantTwoToken(sprỶ owner,
            string text,
            TextTokenType tokenType)
        : base(owner, text, tokenType)
    { }


    protected override string ᜁ()
    {
        int i = 2;
        return PdfNamedAction.b("", i);
    }


    protected override void ᜀ()
    {
        hfp = hfm.ᜁ(ᜁ());
    }
}
