/*
 * Holds the transition-timing-function property. The token constructor parses its value into a
 * TimingFunction through Parse, while the value constructor takes a ready one. CreateInitial wraps
 * TimingFunction.CreateDefault, and CreateInstance supplies an instance built by the private
 * parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionTimingFunctionParser : ValueProperty<TimingFunction>
{
    internal TransitionTimingFunctionParser(TokenReader current, IList<TokenReader> next) : base(PropertyType.TransitionTimingFunction, current, next)
    {
    }

    private TransitionTimingFunctionParser()
    {
    }

    internal TransitionTimingFunctionParser(TimingFunction value) : base(PropertyType.TransitionTimingFunction, value)
    {
    }

    internal override TimingFunction Parse(IList<TokenReader> token)
    {
        // The whole token list goes to the TimingFunction constructor, which does the actual
        // parsing.
        return new TimingFunction(token);
    }

    protected override ValueProperty<TimingFunction> CreateInstance()
    {
        return new TransitionTimingFunctionParser();
    }

    public static TransitionTimingFunctionParser CreateInitial()
    {
        return new TransitionTimingFunctionParser(TimingFunction.CreateDefault());
    }
}
