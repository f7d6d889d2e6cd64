/*
 * Declares the text-combine-mode property as an enum property over TextCombineMode, with parsing
 * left to EnumPropertyBase. CreateAuto builds an instance holding TextCombineMode.Auto, alongside
 * the usual constructors and the CreateInstance override.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineModeProperty : EnumPropertyBase<TextCombineMode>
{
    internal TextCombineModeProperty(ComponentValue source, IList<ComponentValue> tokens)
        :
        base(PropertyType.TextCombineMode, source, tokens)
    {
    }
    internal TextCombineModeProperty(TextCombineMode value)
        :
        base(PropertyType.TextCombineMode, value)
    {
    }

    private TextCombineModeProperty()
        :
        base()
    {
    }

    protected override PropertyBase<EnumValue<TextCombineMode>> CreateInstance()
    {
        return new TextCombineModeProperty();
    }

    public static TextCombineModeProperty CreateAuto()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }

}
