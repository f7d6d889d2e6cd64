/*
 * Declares the text-combine-mode property as an enum-valued property, with token parsing inherited
 * from EnumProperty and Auto as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineModeProperty : EnumProperty<TextCombineMode>
{
    internal TextCombineModeProperty(TokenReader name, IList<TokenReader> values)
        : base(PropertyType.TextCombineMode, name, values)
    {
    }

    internal TextCombineModeProperty(TextCombineMode value)
        : base(PropertyType.TextCombineMode, value)
    {
    }

    private TextCombineModeProperty()
        : base()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<TextCombineMode>> CreateInstance()
    {
        return new TextCombineModeProperty();
    }

    /// <summary>
    /// The default is TextCombineMode.Auto, passed through the value constructor.
    /// </summary>
    public static TextCombineModeProperty CreateDefault()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }
}
