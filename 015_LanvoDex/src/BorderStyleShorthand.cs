/*
 * Expands the border-style shorthand into four per-side style properties by the CSS one-to-four
 * value rule. Each side gets a one-token array taken from A_0, and entries are always appended in
 * the order top, bottom, left, right, whatever the mapping. Zero or more than four values raise
 * UnexpectedTokenException built from the reader. CreateItems gives the four defaults in that same
 * order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderStyleShorthand : MultiValueProperty
{
    internal BorderStyleShorthand(Token A_0, System.Collections.Generic.IList<Token> A_1) : base(PropertyType.BorderStyle, A_0, A_1)
    {
    }

    private BorderStyleShorthand()
    {
    }

    protected override ComponentList ParseValues(IList<Token> A_0, ComponentList A_1)
    {
        // Tokens are counted one by one, not split into groups, so every side value must be a
        // single token.
        switch (A_0.Count)
        {
            case 0:
                throw new UnexpectedTokenException(Reader());

            // One value: all four sides share it, e.g. "solid" makes every side solid.
            case 1:
                A_1.Add(new BorderTopStyleProperty(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderBottomStyleValue(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderLeftStyleProperty(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderRightStyleProperty(Reader(), new Token[] { A_0[0] }));
                break;

            // Two values: the first sets top and bottom, the second left and right; "dotted solid"
            // gives dotted top and bottom, solid left and right.
            case 2:
                A_1.Add(new BorderTopStyleProperty(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderBottomStyleValue(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderLeftStyleProperty(Reader(), new Token[] { A_0[1] }));
                A_1.Add(new BorderRightStyleProperty(Reader(), new Token[] { A_0[1] }));
                break;

            // Three values: top, then left and right together, then bottom, so A_0[1] fills both
            // horizontal sides.
            case 3:
                A_1.Add(new BorderTopStyleProperty(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderBottomStyleValue(Reader(), new Token[] { A_0[2] }));
                A_1.Add(new BorderLeftStyleProperty(Reader(), new Token[] { A_0[1] }));
                A_1.Add(new BorderRightStyleProperty(Reader(), new Token[] { A_0[1] }));
                break;

            // Four values run clockwise from the top: A_0[1] is right, A_0[2] bottom, A_0[3] left.
            case 4:
                A_1.Add(new BorderTopStyleProperty(Reader(), new Token[] { A_0[0] }));
                A_1.Add(new BorderBottomStyleValue(Reader(), new Token[] { A_0[2] }));
                A_1.Add(new BorderLeftStyleProperty(Reader(), new Token[] { A_0[3] }));
                A_1.Add(new BorderRightStyleProperty(Reader(), new Token[] { A_0[1] }));
                break;

            default:
                throw new UnexpectedTokenException(Reader());
        }

        return A_1;
    }

    protected override ComponentList CreateItems()
    {
        return new ComponentList
        {
            BorderTopStyleProperty.GetInitial(),
            BorderBottomStyleValue.CreateNone(),
            BorderLeftStyleProperty.InitialBorderLeftStyle(),
            BorderRightStyleProperty.CreateInitial(),
        };
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderStyleShorthand();
    }
}
