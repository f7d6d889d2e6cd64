/*
 * Declares the transition-timing-function property, handing all of its tokens to TimingFunction2
 * to build the value, with a blank instance from CreateEmpty and a default from
 * TimingFunction2.ᜁ().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionTimingFunctionProperty : TypedProperty<TimingFunction2>
{
    internal TransitionTimingFunctionProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.TransitionTimingFunction, term, terms)
    {
    }

    private TransitionTimingFunctionProperty()
    {
    }

    internal TransitionTimingFunctionProperty(TimingFunction2 expression)
        : base(PropertyType.TransitionTimingFunction, expression)
    {
    }

    internal override TimingFunction2 Header(IList<TokenReader> terms)
    {
        // No checks happen here; the whole term list goes to TimingFunction2 unchanged.
        return new TimingFunction2(terms);
    }
    
    protected override TypedProperty<TimingFunction2> CreateEmpty()
    {
        return new TransitionTimingFunctionProperty();
    }

    public static TransitionTimingFunctionProperty CreateDefault()
    {
        return new TransitionTimingFunctionProperty(TimingFunction2.ᜁ());
    }
}
