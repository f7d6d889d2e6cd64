/*
 * Defines the counter-reset style property as a ValueProperty over CssCounterReset. Parse turns a
 * token list into either the none value or a counter list, and CreateDefault gives a property set
 * to none.
 */
using LanvoDex.General.Paper.Css.Model;

internal class CounterResetProperty : ValueProperty<CssCounterReset>
{
    internal CounterResetProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(PropertyType.CounterReset, token, tokens)
    {
    }

    private CounterResetProperty()
    {
    }

    internal CounterResetProperty(CssCounterReset value)
        : base(PropertyType.CounterReset, value)
    {
    }

    internal override CssCounterReset Parse(System.Collections.Generic.IList<TokenReader> tokens)
    {
        var stream = new TokenStream(GetParserContext(), tokens);
        // Only the first token is checked. If it is the none keyword, the rest of the list is
        // ignored; otherwise the whole list, first token included, goes to the CssCounterReset
        // constructor.
        if (stream.Current.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            return CssCounterReset.CreateNone();
        }

        return new CssCounterReset(tokens);
    }

    protected override ValueProperty<CssCounterReset> CreateInstance()
    {
        // Returns a blank instance built through the private parameterless constructor, which no
        // other member here uses.
        return new CounterResetProperty();
    }

    public static CounterResetProperty CreateDefault()
    {
        return new CounterResetProperty(CssCounterReset.CreateNone());
    }
}
