/*
 * Defines counter-reset, whose value is a CounterIncrementValue. The keyword none maps to the none
 * value, and any other tokens are passed whole to CounterIncrementValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class CounterResetProperty : CssProperty<CounterIncrementValue>
{
    internal CounterResetProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset, left, right)
    {
    }

    private CounterResetProperty()
    {
    }

    internal CounterResetProperty(CounterIncrementValue associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset, associatedValue)
    {
    }

    internal override CounterIncrementValue AggregateValue(IList<ComponentValue2> values)
    {
        var lt = new CssTokenReader(Base, values);
        // Only one token is checked; when it is none, the rest of the list is ignored.
        if (lt.Current.GetTokenType() == TokenType.KeywordNone)
        {
            return CounterIncrementValue.None();
        }

        return new CounterIncrementValue(values);
    }

    protected override CssProperty<CounterIncrementValue> CreateInstance()
    {
        return new CounterResetProperty();
    }

    public static CounterResetProperty CreateDefault
    {
        get
        {
            // The default is the none value, built anew on each read.
            return new CounterResetProperty(CounterIncrementValue.None());
        }
    }
}
