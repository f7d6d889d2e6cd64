/*
 * Defines text-combine-mode as a keyword property over the TextCombineMode enum, with an Auto
 * default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/css3-text/
/// </summary>
internal class TextCombineModeProperty : KeywordProperty<TextCombineMode>
{
    internal TextCombineModeProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.TextCombineMode, name, origiTokenValues)
    {

    }

    internal TextCombineModeProperty(TextCombineMode iniValue)
        : base(PropertyType.TextCombineMode, iniValue)
    {

    }

    private TextCombineModeProperty()
    {

    }

    /// <summary>
    /// Bare instance for the base class, built with the private constructor.
    /// </summary>
    protected override PropertyBase<KeywordValue<TextCombineMode>> CreateEmpty()
    {
        return new TextCombineModeProperty();
    }

    /// <summary>
    /// Preset value, so no tokens are parsed.
    /// </summary>
    public static TextCombineModeProperty CreateDefault()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }
}
