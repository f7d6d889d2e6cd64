/*
 * Declares the counter-increment property, whose value is a CounterSet. A parsed declaration
 * becomes either the "none" set or a set built from its tokens, and CreateDefault gives the none
 * set.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CounterIncrementDeclaration : CssPropertyValue<CounterSet>
{
    internal CounterIncrementDeclaration(Token name, IList<Token> tokens) : base(PropertyType.CounterIncrement, name, tokens)
    {
    }

    private CounterIncrementDeclaration()
    {
    }

    internal CounterIncrementDeclaration(CounterSet value) : base(PropertyType.CounterIncrement, value)
    {
    }

    /// <summary>
    /// Only the first value is checked. If it is the none keyword, the rest is ignored. Otherwise
    /// CounterSet receives the full original token list, not just the first value.
    /// </summary>
    internal override CounterSet ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        if (values.FirstValue.Kind == TokenType.KeywordNone)
        {
            return CounterSet.CreateNone();
        }
        return new CounterSet(tokens);
    }

    /// <summary>
    /// Returns a bare instance from the private constructor, leaving the base class to fill in the
    /// property state.
    /// </summary>
    protected override CssPropertyValue<CounterSet> CreateInstance()
    {
        return new CounterIncrementDeclaration();
    }

    public static CounterIncrementDeclaration CreateDefault()
    {
        return new CounterIncrementDeclaration(CounterSet.CreateNone());
    }
}
