/*
 * Holds the outline-width property as a BorderWidthValue. Parse is not overridden, so token
 * reading is left to PropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineWidthProperty : PropertyBase<BorderWidthValue> 
{
    internal OutlineWidthProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.OutlineWidth, other, value) 
    {
    }

    internal OutlineWidthProperty(BorderWidthValue width)
        : base (PropertyType.OutlineWidth, width) 
    {
    }

    private OutlineWidthProperty()
        : base() 
    {
    }

    protected override PropertyBase<BorderWidthValue> CreateBlank() 
    {
        return new OutlineWidthProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OutlineWidthProperty Initial() 
    {
        // The initial value is Medium, paired with an empty token instead of a token from source
        // text.
        return new OutlineWidthProperty (new BorderWidthValue (CssToken.CreateEmpty(), BorderWidth.Medium));
    }
}
