/*
 * Models text-combine-mode as an enum-backed property, created either from terms or from a
 * TextCombineMode member.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineModeProperty : EnumPropertyBase<TextCombineMode>
{
    internal TextCombineModeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TextCombineMode, term, terms)
    {
    }

    internal TextCombineModeProperty(TextCombineMode mode) : base(PropertyType.TextCombineMode, mode)
    {
    }

    private TextCombineModeProperty()
    {
    }

    protected override PropertyBase<PropertyValue2<TextCombineMode>> CreateInstance()
    {
        return new TextCombineModeProperty();
    }

    /// <summary>
    /// The default is TextCombineMode.Auto, built from the enum value rather than from parsed
    /// terms.
    /// </summary>
    public static TextCombineModeProperty CreateDefault()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }
}
