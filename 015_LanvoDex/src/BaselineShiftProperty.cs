/*
 * Holds the baseline shift property as a BaselineShiftValue built from a single token. Default
 * takes BaselineShiftValue.Default() instead of parsing anything.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BaselineShiftProperty : TypedStyleProperty<BaselineShiftValue>
{
    internal BaselineShiftProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.BaselineShift, reader, tokens)
    {
    }

    internal BaselineShiftProperty(BaselineShiftValue value)
        : base(PropertyType.BaselineShift, value)
    {
    }

    private BaselineShiftProperty()
    {
    }

    internal override BaselineShiftValue TypedValue(IList<TokenReader> tokens)
    {
        // No check is made and no important flag is recorded here. The stream's current token is
        // wrapped as it stands, and Read is not called first.
        var stream = new ValueTokenStream(PropertyName(), tokens);
        return new BaselineShiftValue(stream.Current());
    }

    protected override TypedStyleProperty<BaselineShiftValue> CreateInstance()
    {
        return new BaselineShiftProperty();
    }

    public static BaselineShiftProperty Default()
    {
        return new BaselineShiftProperty(BaselineShiftValue.Default());
    }
}
