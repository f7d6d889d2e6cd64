/*
 * Holds a text-emphasis style that is either a keyword from TextEmphasisStyle or a custom string,
 * and returns its CSS text. A non-null string takes precedence, since HasString decides what
 * BuildText returns.
 */
using System;

internal class TextEmphasisValue : CssExpression
{
    private LanvoDex.General.Paper.Css.Model.TextEmphasisStyle emphasisStyle;

    private string emphasisString;

    internal TextEmphasisValue(Token A_0) : base(A_0)
    {
        if ((A_0.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.String))
        {
            // On the string path, emphasisStyle is left at the enum's default value. The quotes
            // are trimmed from both ends, so BuildText returns the bare text without quotes.
            this.emphasisString = A_0.Value.Trim('"', '\'');
        }
        else
        {
            // Any non-string token the converter cannot parse is rejected with
            // UnexpectedTokenException carrying that token.
            if (!(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextEmphasisStyle>().TryParse(A_0, out this.emphasisStyle)))
            {
                throw new UnexpectedTokenException(A_0);
            }
        }
    }

    internal TextEmphasisValue(LanvoDex.General.Paper.Css.Model.TextEmphasisStyle A_0) : base(Token.CreateEmpty())
    {
        this.emphasisStyle = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        if (this.HasString())
        {
            return this.emphasisString;
        }
        else
        {
            return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextEmphasisStyle>().Format(this.GetEmphasisStyle());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextEmphasisValue CreateNone()
    {
        return new TextEmphasisValue(LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetEmphasisString()
    {
        return this.emphasisString;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.TextEmphasisStyle GetEmphasisStyle()
    {
        return this.emphasisStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasString()
    {
        return !(this.emphasisString == null);
    }
}
