/*
 * Holds the text-emphasis-position property as a LengthValue. The value constructor is private and
 * used only by the internal Initial, which supplies LengthValue.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionProperty : PropertyBase<LengthValue> 
{
    internal TextEmphasisPositionProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.TextEmphasisPosition, other, value) 
    {
    }

    private TextEmphasisPositionProperty(LengthValue position)
        : base(PropertyType.TextEmphasisPosition, position) 
    {
    }

    private TextEmphasisPositionProperty()
        : base() 
    {
    }

    internal override LengthValue Parse(IList<CssToken> value) 
    {
        // Exactly two tokens are accepted: zero, one or three tokens throw with the property
        // token. The first and second tokens are given to LengthValue in that order.
        if (value.Count != 2) 
        {
            throw new CssUnexpectedTokenException (PropertyToken());
        }
        return new LengthValue (value[0], value[1]);
    }

    protected override PropertyBase<LengthValue> CreateBlank() 
    {
        return new TextEmphasisPositionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static TextEmphasisPositionProperty Initial() 
    {
        return new TextEmphasisPositionProperty (LengthValue.Default());
    }
}
