/*
 * Holds a CSS background position as a horizontal and a vertical length, built either from two
 * ready lengths or from one or two parsed tokens. Keywords map to fixed percentages: left and top
 * give 0%, center gives 50%, and right and bottom give 100%. Any other token is turned into a
 * length through LengthGenerator and CssLength.ConvertFrom. ToCssText writes the pair back out in
 * horizontal-then-vertical order, and CreateCentered gives the 50% 50% default.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssValue
{
    private CssLength horizonital;
    private CssLength vertical;

    /// <summary>
    /// Builds from already known lengths, so the base gets an empty token because there is no
    /// source text to point at.
    /// </summary>
    internal BackgroundPosition(CssLength square1, CssLength square2)
        : base(TokenReader.CreateEmpty())
    {
        this.horizonital = square1;
        this.vertical = square2;
    }
    /// <summary>
    /// The list must not be empty, since the base reads children[0] before the body runs. One or
    /// two tokens are accepted, and any longer list raises a CssParseException reported at
    /// children[2].
    /// </summary>
    internal BackgroundPosition(IList<TokenReader> children)
        : base(children[0])
    {
        IValueGenerator<CssLength2> objEnt = new LengthGenerator();
        if (children.Count == 1)
        {
            TokenReader object1 = children[0];
            switch (object1.GetTokenType())
            {
                case TokenType.KeywordLeft:
                    this.horizonital = new CssLength(0F, CssUnitType.Percent);
                    break;
                case TokenType.KeywordCenter:
                    this.horizonital = new CssLength(50F, CssUnitType.Percent);
                    break;
                case TokenType.KeywordRight:
                    this.horizonital = new CssLength(100F, CssUnitType.Percent);
                    break;
                default:
                    // A token that is not a horizontal keyword, including top or bottom, is handed
                    // to the length generator as it stands.
                    this.horizonital = CssLength.ConvertFrom(objEnt.Generate(object1));
                    break;
            }
            // With a single value the vertical part falls back to 50%, so "right" gives 100% 50%.
            this.vertical = new CssLength(50F, CssUnitType.Percent);
        }
        else if (children.Count == 2)
        {
            TokenReader object1 = children[0];
            TokenReader object2 = children[1];
            switch (object1.GetTokenType())
            {
                case TokenType.KeywordLeft:
                    this.horizonital = new CssLength(0F, CssUnitType.Percent);
                    break;
                case TokenType.KeywordCenter:
                    this.horizonital = new CssLength(50F, CssUnitType.Percent);
                    break;
                case TokenType.KeywordRight:
                    this.horizonital = new CssLength(100F, CssUnitType.Percent);
                    break;
                default:
                    this.horizonital = CssLength.ConvertFrom(objEnt.Generate(object1));
                    break;
            }
            // Top and bottom are only recognised in this second position. The returns and the
            // default's break end the constructor in the same way.
            switch (object2.GetTokenType())
            {
                case TokenType.KeywordTop:
                    this.vertical = new CssLength(0F, CssUnitType.Percent);
                    return;
                case TokenType.KeywordBottom:
                    this.vertical = new CssLength(100F, CssUnitType.Percent);
                    return;
                case TokenType.KeywordCenter:
                    this.vertical = new CssLength(50F, CssUnitType.Percent);
                    return;
                default:
                    this.vertical = CssLength.ConvertFrom(objEnt.Generate(object2));
                    break;
            }
        }
        else
            throw new CssParseException(children[2]);
    }
    public CssLength HorizontalPosition()
    {
        return horizonital;
    }
    public CssLength VerticalPosition()
    {
        return vertical;
    }
    protected override string ToCssText()
    {
        StringBuilder builder = new StringBuilder();
        // The horizontal value always comes first and the two are joined by a single space,
        // matching the order in which the constructors read them.
        builder.AppendFormat("{0} {1}",
            this.horizonital, this.vertical);
        return builder.ToString();
    }
    public static BackgroundPosition CreateCentered()
    {
        return new BackgroundPosition(
            new CssLength(50F, CssUnitType.Percent),
            new CssLength(50F, CssUnitType.Percent));
    }
}
