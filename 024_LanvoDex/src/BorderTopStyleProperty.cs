/*
 * Declares border-top-style as a keyword property over the BorderStyle enum. Parsing is inherited
 * from KeywordProperty, so this class only fixes the property type, supplies a blank instance for
 * CreateEmpty and builds a default holding BorderStyle.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the border-top-style property.
/// </summary>
internal class BorderTopStyleProperty : KeywordProperty<BorderStyle>
{
    internal BorderTopStyleProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.BorderTopStyle, owner, values)
    {
    }
    private BorderTopStyleProperty()
    {
    }
    internal BorderTopStyleProperty(BorderStyle arg) : base(PropertyType.BorderTopStyle, arg)
    {
    }
    protected override TypedProperty<KeywordValue<BorderStyle>> CreateEmpty()
    {
        return new BorderTopStyleProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopStyleProperty CreateDefault()
    {
        return new BorderTopStyleProperty(BorderStyle.None);
    }
}
