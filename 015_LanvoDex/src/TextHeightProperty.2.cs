/*
 * Holds the text-height property as an enumerated TextHeight, built from tokens through the base
 * constructor or from a TextHeight directly; the initial value is Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightProperty : EnumPropertyBase<TextHeight> 
{
    internal TextHeightProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.TextHeight, other, value) 
    {
    }

    internal TextHeightProperty(TextHeight value)
        : base (PropertyType.TextHeight, value) 
    {
    }

    private TextHeightProperty()
        : base() 
    {
    }

    protected override PropertyBase<StructValueNode<TextHeight>> CreateBlank() 
    {
        // Returns an instance from the parameterless constructor.
        return new TextHeightProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextHeightProperty Initial() 
    {
        return new TextHeightProperty (TextHeight.Auto);
    }
}
