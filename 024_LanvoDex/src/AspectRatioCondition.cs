/*
 * Reads two numbers from an aspect-ratio token into tmb and ᜁ, then matches a size whose Width
 * over Height equals tmb over ᜁ.
 */
using LanvoDex;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AspectRatioCondition : AspectRatioBase, sprỆ
{
    public AspectRatioCondition(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
        // Any token type other than AspectRatio throws CssParseException.
        if (A_1.ᜅ() != TokenType.AspectRatio)
        {
            throw new CssParseException(A_1);
        }
        using (TokenEnumerator tokens = CssTokenPatterns.CreateNumeric(A_1.ᜄ(), CssTokenPatterns.NumberType.Number))
        {
            tokens.MoveNext();
            tmb = new LengthParser(true).ᜀ(tokens.ᜂ()).ᜇ();
            tokens.MoveNext();
            ᜁ = new LengthParser(true).ᜀ(tokens.ᜂ()).ᜇ();
        }
    }
    public override bool ᜀ(sprᾁ A_0)
    {
        // Floats compare exactly; 16:9 matches 1920 by 1080 because both quotients round alike.
        return tmb / ᜁ == (float)A_0.ᜁ().Width / (float)A_0.ᜁ().Height;
    }
}
