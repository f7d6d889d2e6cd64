/*
 * Defines the counter-reset style property, whose typed value is a CounterValue built from parsed
 * CSS terms. Its initial value comes from the same CounterValue.ᜁ() call that the keyword none
 * produces.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents counter value(s).
/// </summary>
internal class CounterResetProperty : TypedStyleProperty<CounterValue>
{
    internal CounterResetProperty(TokenReader token, IList<TokenReader> terms)
        : base(PropertyType.CounterReset, token, terms)
    {
    }

    private CounterResetProperty()
    {
    }

    internal CounterResetProperty(CounterValue value)
        : base(PropertyType.CounterReset, value)
    {
    }

    internal override CounterValue TypedValue(IList<TokenReader> terms)
    {
        var counter = new TermCursor(ᜊ(), terms);

        // When ᜂ().ᜅ() on a TermCursor over the terms gives TokenType.KeywordNone, the
        // CounterValue.ᜁ() result is returned, as CreateInitial does. Any other terms go whole to
        // the CounterValue constructor without further checks here.
        return counter.ᜂ().ᜅ() == TokenType.KeywordNone ? CounterValue.ᜁ() : new CounterValue(terms);
    }

    /// <summary>
    /// Returns a new instance of any concrete class.
    /// </summary>
    protected override TypedStyleProperty<CounterValue> CreateInstance()
    {
        return new CounterResetProperty();
    }

    public static CounterResetProperty CreateInitial()
    {
        return new CounterResetProperty(CounterValue.ᜁ());
    }
}
