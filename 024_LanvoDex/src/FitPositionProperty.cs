/*
 * Models the fit-position property, whose value is built by handing the whole token list to
 * FitPositionValue, and which can also start from that value's default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-images/#object-position
internal class FitPositionProperty : TypedProperty<FitPositionValue>
{
    internal FitPositionProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.FitPosition, sourceToken, tokens)
    { }

    internal FitPositionProperty(FitPositionValue value)
        : base(PropertyType.FitPosition, value)
    { }

    /// <summary>
    /// Used by CreateEmpty to produce a blank instance of the same type.
    /// </summary>
    private FitPositionProperty()
    { }

    internal override FitPositionValue Header(IList<TokenReader> tokens)
    {
        return new FitPositionValue(tokens);
    }

    protected override TypedProperty<FitPositionValue> CreateEmpty()
    {
        return new FitPositionProperty();
    }

    public static FitPositionProperty FromDefault()
    {
        return new FitPositionProperty(FitPositionValue.CreateDefault());
    }
}
