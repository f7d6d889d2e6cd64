/*
 * Represents the counter-reset property as a CounterSet. ParseValue maps a leading none keyword to
 * an empty counter set and otherwise hands all tokens to CounterSet. The initial value is also
 * none.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

// http://www.w3.org/TR/2010/WD-css3-lists-20100722/#auto-numbering
internal class CounterResetProperty : CssPropertyValue<CounterSet>
{
    internal CounterResetProperty(Token token, IList<Token> tokens) :
        base(PropertyType.CounterReset, token, tokens)
    { }

    internal CounterResetProperty(CounterSet value) :
        base(PropertyType.CounterReset, value)
    { }

    private CounterResetProperty()
    { }

    internal override CounterSet ParseValue(IList<Token> tokens)
    {
        DeclarationValues counter = new DeclarationValues(Reader(), tokens);
        // Only the first value is compared with none. If it matches, any tokens after it are
        // dropped.
        if (counter.FirstValue.Kind == TokenType.KeywordNone)
        {
            return CounterSet.CreateNone();
        }
        // When the first value is anything else, the full raw token list, not just the first
        // value, goes to CounterSet.
        return new CounterSet(tokens);
    }

    protected override CssPropertyValue<CounterSet> CreateInstance()
    {
        return new CounterResetProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static CounterResetProperty CreateInitial()
    {
        return new CounterResetProperty(CounterSet.CreateNone());
    }
}
