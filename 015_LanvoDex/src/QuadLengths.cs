/*
 * Holds four lengths for top, right, bottom and left. They are read from one to four tokens using
 * the shorthand rule for filling missing sides, or the parameterless constructor sets all four to
 * zero. BuildText renders them in top, right, bottom, left order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Border image outset value
 */
internal class QuadLengths : CssExpression {
    private CssLength top;

    private CssLength right;

    private CssLength bottom;

    private CssLength left;

    /*
     * Initialise a new border outset with the given tokens
     */
    internal QuadLengths(IList<Token> tokens)
        : base(tokens[0])
    {
        // More than four tokens is rejected, and the fifth token is reported as unexpected.
        if (tokens.Count > 4) {
            throw new UnexpectedTokenException(tokens[4]);
        }

        tokens = ExpandToFour(tokens);
        ValueParser<CssLength> parser = new CssValueParser(true);
        top = parser.Parse(tokens[0]);
        right = parser.Parse(tokens[1]);
        bottom = parser.Parse(tokens[2]);
        left = parser.Parse(tokens[3]);
    }
    /*
     * Initialise a new border image outset 
     */
    internal QuadLengths(): base(Token.CreateEmpty())
    {
        // A single zero instance is shared by all four sides.
        LengthOrKeyword zero = new LengthOrKeyword(0f, CssUnitType.Number);
        left = zero;
        right = top = bottom = zero;
    }

    /*
     * Complete the given array to 4 tokens
     */
    private static IList<Token> ExpandToFour(IList<Token> tokens)
    {
        var expanded = new Token[4];
        tokens.CopyTo(expanded, 0);
        int count = tokens.Count;
        // For example, tokens a b expand to a b a b, tokens a b c expand to a b c b, and a single
        // a expands to a a a a; four tokens are copied unchanged by CopyTo.
        switch (count) {
            case 1:
                Token first = tokens[0];
                expanded[3] =
                expanded[2] = first;
                expanded[1] = first;
                break;
            case 2:
                expanded[2] = tokens[0];
                expanded[3] = tokens[1];
                break;
            case 3:
                expanded[3] = tokens[1];
                break;
        }
        
        return expanded;
    }

    protected override string BuildText()
    {
        object[] values = new object[] {Top, Right, Bottom, Left};
        var builder = new System.Text.StringBuilder();
        builder.AppendFormat("[{0}, {1}, {2}, {3}]", values);
        return builder.ToString();
    }

    public static QuadLengths GetInitial()
    {
        return new QuadLengths();
    }

    public CssLength Left { get { return left; } }

    public CssLength Right { get { return right; } }

    public CssLength Bottom { get { return bottom; } }

    public CssLength Top { get { return top; } }
}
