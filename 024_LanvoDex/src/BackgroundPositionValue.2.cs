/*
 * Models the background-position property as a CssProperty2 holding a PositionValue, which is
 * built either directly or from a list of parsed CSS values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundPositionValue : CssProperty2<PositionValue>
{
    private BackgroundPositionValue() { }
    internal BackgroundPositionValue(CssValue owner, IList<CssValue> values) : base(PropertyType.BackgroundPosition, owner, values) { }
    internal BackgroundPositionValue(PositionValue value) : base(PropertyType.BackgroundPosition, value) { }

    #region implementation
    internal override PositionValue CreateValue(IList<CssValue> values)
    {
        // An empty list is rejected with CssParseException before any PositionValue is built.
        if (values.Count == 0)
        {
            throw new CssParseException(ivs());
        }

        return new PositionValue(values);
    }

    protected override CssProperty2<PositionValue> Clone()
    {
        // Uses the private parameterless constructor, so no property type, owner or value is
        // passed to the base here.
        return new BackgroundPositionValue();
    }
    #endregion

    #region creators
    public static BackgroundPositionValue Default()
    {
        // The default is built through the value constructor, so it has no owner.
        return new BackgroundPositionValue(PositionValue.lhx());
    }
    #endregion
}
