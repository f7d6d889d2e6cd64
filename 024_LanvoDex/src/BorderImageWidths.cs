/*
 * Holds the four edge widths of border-image-width, each either auto or a parsed length, read
 * through Top, Right, Bottom and Left. The token constructor takes one to four tokens, widens them
 * to four with ExpandToFour by the usual CSS shorthand rule, then parses each slot, while the
 * parameterless constructor gives number 1 on every side.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BorderImageWidths : CssValue
{
    internal BorderImageWidths(IList<CssToken> valueTokens)
        : base(valueTokens[0])
    {
        // border-image-width: [ <length> | <percentage> | <number> | auto ]{1,4};

        if (valueTokens.Count > 4)
        {
            throw new CssParseException(valueTokens[4]);
        }

        valueTokens = ExpandToFour(valueTokens);
        ValueParser<CssLength> lengthConsumer = new CssLengthParser(true);
        // A slot is auto when its token is the auto keyword, otherwise it must parse as a length;
        // for example "10px auto" widens to 10px, auto, 10px, auto, giving top 10px, right auto,
        // bottom 10px, left auto.
        m_top = valueTokens[0].GetTokenType() == TokenType.KeywordAuto ? CssKeywordLength.CreateAuto() : CssKeywordLength.FromLength(lengthConsumer.Parse(valueTokens[0]));
        m_right = valueTokens[1].GetTokenType() == TokenType.KeywordAuto ? CssKeywordLength.CreateAuto() : CssKeywordLength.FromLength(lengthConsumer.Parse(valueTokens[1]));
        m_bottom = valueTokens[2].GetTokenType() == TokenType.KeywordAuto ? CssKeywordLength.CreateAuto() : CssKeywordLength.FromLength(lengthConsumer.Parse(valueTokens[2]));
        m_left = valueTokens[3].GetTokenType() == TokenType.KeywordAuto ? CssKeywordLength.CreateAuto() : CssKeywordLength.FromLength(lengthConsumer.Parse(valueTokens[3]));
    }

    internal BorderImageWidths()
        : base(CssToken.CreateEmpty())
    {
        var dominantUnit = new CssKeywordLength(1f, CssUnitType.Number);
        // One object is assigned to all four sides, so the sides share it.
        m_top = m_right = m_bottom = m_left = dominantUnit;
    }

    private static IList<CssToken> ExpandToFour(IList<CssToken> valueTokens)
    {
        CssToken[] res = new CssToken[4];
        // The given tokens fill the first slots and the switch fills the rest; with four tokens
        // nothing is changed.
        valueTokens.CopyTo(res, 0);
        // Construct shortcuts.
        switch (valueTokens.Count)
        {
            case 1:
                {
                    res[1] = res[2] = res[3] = valueTokens[0];
                    break;
                }

            case 2:
                {
                    res[2] = valueTokens[0];
                    res[3] = valueTokens[1];
                    break;
                }

            case 3:
                {
                    // Three values mean top, left-and-right, bottom, so left repeats the second
                    // token.
                    res[3] = valueTokens[1];
                    break;
                }
        }

        return res;
    }

    protected override string ToCssString()
    {
        var sb = new StringBuilder();
        sb.AppendFormat("", Top(), Right(), Bottom(), Left());
        return sb.ToString();
    }

    public static BorderImageWidths CreateDefault()
    {
        return new BorderImageWidths();
    }

    public CssKeywordLength Top()
    {
        return m_top;
    }

    public CssKeywordLength Right()
    {
        return m_right;
    }

    public CssKeywordLength Bottom()
    {
        return m_bottom;
    }

    public CssKeywordLength Left()
    {
        return m_left;
    }
}
