/*
 * Flex shrink factor stored as a CssNumberValue. ParseValue validates the tokens, builds the
 * number from the first value and rejects negatives. CreateInitial uses
 * CssNumberValue.CreateDefault(), and CreateProperty returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FlexShrinkProperty : PropertyBase<CssNumberValue>
{
    internal FlexShrinkProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.FlexShrink, A_0, A_1)
    {
    }

    internal FlexShrinkProperty(CssNumberValue A_0)
      : base(PropertyType.FlexShrink, A_0)
    {
    }

    private FlexShrinkProperty()
    {
    }

    internal override CssNumberValue ParseValue(IList<CssToken> A_0)
    {
        ValueReader objCLSSInterpreter = new ValueReader(this.GetOwner(), A_0);
        objCLSSInterpreter.Validate();

        // Construct the value.
        CssNumberValue objSAbstractCssValue = new CssNumberValue(objCLSSInterpreter.FirstValue());
        // Only strictly negative factors fail: -1 throws, while 0 and 0.5 pass. The exception
        // carries the first token so the error points at the offending value.
        if (objSAbstractCssValue.GetLength().NumericValue() < 0)
            throw new CssUnexpectedTokenException(objCLSSInterpreter.FirstValue());

        return objSAbstractCssValue;
    }

    protected override PropertyBase<CssNumberValue> CreateProperty()
    {
        return new FlexShrinkProperty();
    }

    public static FlexShrinkProperty CreateInitial()
    {
        return new FlexShrinkProperty(CssNumberValue.CreateDefault());
    }
}
