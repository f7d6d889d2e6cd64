/*
 * Declares the direction property as a keyword property over the Direction enum, relying on
 * KeywordProperty for parsing. CreateEmpty returns a blank instance and CreateDefault builds one
 * holding Direction.Ltr.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines the direction property.
/// </summary>
internal class DirectionProperty : KeywordProperty<Direction>
{
    internal DirectionProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.Direction, owner, values)
    {
    }
    internal DirectionProperty(Direction arg) : base(PropertyType.Direction, arg)
    {
    }
    private DirectionProperty()
    {
    }
    protected override TypedProperty<KeywordValue<Direction>> CreateEmpty()
    {
        return new DirectionProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static DirectionProperty CreateDefault()
    {
        return new DirectionProperty(Direction.Ltr);
    }
}
