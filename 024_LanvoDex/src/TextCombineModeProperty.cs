/*
 * Declares the property for TextCombineMode values on EnumPropertyBase, adding no parsing of its
 * own. The component-value constructor passes its input straight to the base, and Initial()
 * returns a property set to Auto.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class TextCombineModeProperty : EnumPropertyBase<TextCombineMode>
{
    internal TextCombineModeProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.TextCombineMode, firstValue, nextValues) { }

    internal TextCombineModeProperty(TextCombineMode value) : base(PropertyType.TextCombineMode, value) { }

    private TextCombineModeProperty() { }

    /// <summary>
    /// Returns an instance built by the private parameterless constructor, with no value supplied.
    /// </summary>
    protected override PropertyBase<EnumValue<TextCombineMode>> CreateDefault()
    {
        return new TextCombineModeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextCombineModeProperty Initial()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }
}
