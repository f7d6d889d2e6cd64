/*
 * Parses the nav-index property from a single value read through a ValueReader. It accepts only
 * values whose ior().ixl() is above zero. CreateDefault builds a value from ComponentValue.wjt()
 * and Defaults.ahib() through the private value constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavIndexProperty : PropertyBase<NavIndexValue>
{
    #region Construct

    internal NavIndexProperty(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.NavIndex, token, values)
    {
    }

    private NavIndexProperty(NavIndexValue value)
        : base(PropertyType.NavIndex, value)
    {
    }

    private NavIndexProperty()
    {
    }

    #endregion

    internal override NavIndexValue Parse(IList<ComponentValue> values)
    {
        ValueReader reader;
        NavIndexValue value;

        reader = new ValueReader(imw(), values);
        // The value is built before it is checked, so a failing index is still wrapped first and
        // then discarded by the throw below.
        value = new NavIndexValue(reader.aapq());

        // Zero and negative indices are rejected: 0 or -1 throw, while 1 passes.
        if (value.ior().ixl() <= 0F)
        {
            throw new CssParseException(reader.aapq());
        }

        return value;
    }

    #region G/S

    protected override PropertyBase<NavIndexValue> Create()
    {
        return new NavIndexProperty();
    }

    #endregion

    #region Constants

    internal static NavIndexProperty CreateDefault()
    {
        return new NavIndexProperty(new NavIndexValue(ComponentValue.wjt(), Defaults.ahib()));
    }

    #endregion
}
