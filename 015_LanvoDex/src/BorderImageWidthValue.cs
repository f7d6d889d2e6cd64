/*
 * Holds the four side widths of a border image width value, in the order top, right, bottom and
 * left, parsed from one to four tokens. The token constructor expands the list to four entries
 * with Expand, then turns each token into a blp, using blp.ᜂ for the auto keyword and the parser
 * for anything else. The parameterless constructor sets every side to 1 as a plain number. GetText
 * prints the four sides in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageWidthValue : CssValue2
{
    private readonly blp top;

    private readonly blp right;

    private readonly blp bottom;

    private readonly blp left;

    internal BorderImageWidthValue(IList<TokenReader> values) : base(values[0])
    {
        // More than four tokens fail, and the exception points at the fifth token.
        if (values.Count > 4)
        {
            throw new CssParseException(values[4]);
        }
        values = Expand(values);
        // One parser instance is reused for all four sides.
        aub<sprᢸ> parser = new btj(true);
        top = (values[0].ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto ? blp.ᜂ() : blp.ᜀ(parser.ᜀ(values[0])));
        right = (values[1].ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto ? blp.ᜂ() : blp.ᜀ(parser.ᜀ(values[1])));
        bottom = (values[2].ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto ? blp.ᜂ() : blp.ᜀ(parser.ᜀ(values[2])));
        left = (values[3].ᜅ() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto ? blp.ᜂ() : blp.ᜀ(parser.ᜀ(values[3])));
    }


    internal BorderImageWidthValue() : base(TokenReader.ᜀ())
    {
        // This single instance is shared by all four sides.
        blp defaultWidth = new blp(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        top = defaultWidth;
        right = defaultWidth;
        bottom = defaultWidth;
        left = defaultWidth;
    }


    /// <summary>
    /// Fills in missing sides: one token gives all four sides; two tokens give top and bottom from
    /// the first and right and left from the second; three tokens copy the second into left.
    /// Example: tokens 1 2 3 give top 1, right 2, bottom 3, left 2. Four tokens come back unchanged
    /// in a new array.
    /// </summary>
    private static IList<TokenReader> Expand(IList<TokenReader> values)
    {
        TokenReader[] expanded = new TokenReader[4];
        values.CopyTo(expanded, 0);
        int count = values.Count;
        switch (count)
        {
            case 1:
                {
                    expanded[1] = expanded[2] = expanded[3] = values[0];
                    break;
                }
            case 2:
                {
                    expanded[2] = values[0];
                    expanded[3] = values[1];
                    break;
                }
            case 3:
                {
                    expanded[3] = values[1];
                    break;
                }
        }
        return expanded;
    }


    protected override string GetText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2), new object[] { GetTop(), GetRight(), GetBottom(), GetLeft() });
        return stringBuilder.ToString();
    }


    public static BorderImageWidthValue CreateDefault()
    {
        return new BorderImageWidthValue();
    }


    public blp GetTop()
    {
        return top;
    }


    public blp GetRight()
    {
        return right;
    }


    public blp GetBottom()
    {
        return bottom;
    }


    public blp GetLeft()
    {
        return left;
    }
}
