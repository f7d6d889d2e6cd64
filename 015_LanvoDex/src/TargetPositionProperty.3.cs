/*
 * Defines the target-position style property as an enum-valued CssEnumProperty over
 * TargetPosition. Parsing is left to the base class, and CreateAbove gives a property set to
 * Above.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetPositionProperty : CssEnumProperty<TargetPosition>
{
    internal TargetPositionProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(PropertyType.TargetPosition, token, tokens)
    {
    }

    internal TargetPositionProperty(TargetPosition value)
        : base(PropertyType.TargetPosition, value)
    {
    }

    private TargetPositionProperty()
    {
    }

    protected override ValueProperty<CssValue3<TargetPosition>> CreateInstance()
    {
        // Returns a blank instance through the private parameterless constructor.
        return new TargetPositionProperty();
    }

    public static TargetPositionProperty CreateAbove()
    {
        return new TargetPositionProperty(TargetPosition.Above);
    }
}
