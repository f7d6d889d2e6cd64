/*
 * Declares the target-position style property as an EnumProperty over TargetPosition and adds no
 * parsing of its own. It fixes the property type, supplies a blank instance through the private
 * constructor, and uses Above as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetPositionProperty : EnumProperty<TargetPosition>
{
    internal TargetPositionProperty(TokenReader token, IList<TokenReader> terms)
        : base(PropertyType.TargetPosition, token, terms)
    {
    }

    internal TargetPositionProperty(TargetPosition value)
        : base(PropertyType.TargetPosition, value)
    {
    }

    private TargetPositionProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<TargetPosition>> CreateInstance()
    {
        return new TargetPositionProperty();
    }

    public static TargetPositionProperty CreateInitial()
    {
        return new TargetPositionProperty(TargetPosition.Above);
    }
}
