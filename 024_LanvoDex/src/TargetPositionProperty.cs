/*
 * Property type for TargetPosition keyword values, built either from parsed tokens together with
 * the tokens skipped on the way or directly from a TargetPosition. CreateEmpty gives the base
 * class a blank instance through the private parameterless constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class TargetPositionProperty : BasePropertyType<TargetPosition>
{
    internal TargetPositionProperty(TokenReader token, IList<TokenReader> skippedItems)
        : base(PropertyType.TargetPosition, token, skippedItems) { }

    internal TargetPositionProperty(TargetPosition value)
        : base(PropertyType.TargetPosition, value) { }

    private TargetPositionProperty() { }

    protected override TypedProperty<KeywordValue<TargetPosition>> CreateEmpty()
    {
        return new TargetPositionProperty();
    }                

    /// <summary>
    /// Create 'above' Propeerty instance
    /// </summary>
    public static TargetPositionProperty Above
    {
        // Each read returns a new instance.
        get
        {
            return new TargetPositionProperty(TargetPosition.Above);
        }
    }
}
