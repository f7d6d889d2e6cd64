/*
 * Holds a CSS direction property whose value is a Direction, built from token readers or a direct
 * value. CreateEmpty gives the base class a blank instance, and CreateLtr builds a new Ltr-valued
 * instance on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DirectionProperty : CssEnumProperty<Direction>
{
    internal DirectionProperty(TokenReader oriPropertyData, IList<TokenReader> mulPropertyDatas)
        : base(PropertyType.Direction, oriPropertyData, mulPropertyDatas)
    {
    }

    internal DirectionProperty(Direction data)
        : base(PropertyType.Direction, data)
    {
    }

    private DirectionProperty() { }

    protected override ValueProperty<CssValue3<Direction>> CreateEmpty()
    {
        return new DirectionProperty();
    }

    public static DirectionProperty CreateLtr
    {
        get
        {
            return new DirectionProperty(Direction.Ltr);
        }
    }
}
