/*
 * Holds a pair of edge values parsed from one or two CSS tokens and fills any slot left empty with
 * EdgeValue.yks(). Left and right keywords go to the first slot and top and bottom keywords to the
 * second. Any other token takes the first slot if it is free, otherwise the second.
 */
using LanvoDex.General.Paper.Css.Parser;
internal partial class EdgePair : CssValue {
    internal EdgePair(System.Collections.Generic.IList<CssToken> tokens) : base(tokens[0]) {
        switch (tokens.Count)
        {
            case 1:
                Assign(tokens[0]);
                break;
            case 2:
                Assign(tokens[0]);
                Assign(tokens[1]);
                break;
            // The third token is reported in the parse error, so three or more tokens are
            // rejected.
            default:
                throw new CssParseException(tokens[2]);
        }

        if (oil == null)
            oil = EdgeValue.yks();
        if (oim == null)
            oim = EdgeValue.yks();
    }

    private static bool IsHorizontal(CssToken token) {
        return token.yjq() == TokenType.KeywordLeft || token.yjq() == TokenType.KeywordRight;
    }

    private static bool IsVertical(CssToken token) {
        return token.yjq() == TokenType.KeywordTop || token.yjq() == TokenType.KeywordBottom;
    }

    /// <summary>
    /// For keywords, placement does not depend on the other slot: "top left" sets the second slot
    /// and then the first, and a later left or right replaces an earlier one. For other tokens,
    /// order decides, so "10px 20px" puts 10px first and 20px second.
    /// </summary>
    private void Assign(CssToken token) {
        if (IsHorizontal(token))
        {
            oil = new EdgeValue(token);
        }
        else if (IsVertical(token))
        {
            oim = new EdgeValue(token);
        }
        else
        {
            if (oil == null)
            {
                oil = new EdgeValue(token);
            }
            else oim = new EdgeValue(token);
        }
    }

    private EdgePair(EdgeValue first, EdgeValue second) : base(CssToken.yjs()) {
        oil = first;
        oim = second;
    }
    protected override string Describe() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendFormat("@page :{0}{1}", First(), Second());
        return builder.ToString();
    }

    public EdgeValue First() {
        return oil;
    }
    public EdgeValue Second() {
        return oim;
    }
    public static EdgePair CreateDefault() {
        return new EdgePair(EdgeValue.yks(), EdgeValue.yks());
    }
}
