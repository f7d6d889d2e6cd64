/*
 * Declares the hanging-punctuation property as an enum-valued property. Turning its tokens into a
 * HangingPunctuation value is left to EnumPropertyBase, so this class only supplies the property
 * type, the constructors and a default.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'hanging-punctuation' the syntax refer to the css spec:"hanging-punctuation "http://www.w3.org/TR/css3-text/#hanging-punctuation".
/// </summary>
internal class HangingPunctuationProperty : EnumPropertyBase<HangingPunctuation>
{
    internal HangingPunctuationProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.HangingPunctuation, source, values)
    {
    }

    internal HangingPunctuationProperty(HangingPunctuation val)
        : base(PropertyType.HangingPunctuation, val)
    {
    }

    private HangingPunctuationProperty()
    {
    }

    protected override PropertyBase<EnumValue<HangingPunctuation>> CreateFactory()
    {
        return new HangingPunctuationProperty();
    }

    /// <summary>
    /// Builds a new instance on every access, with HangingPunctuation.None as its default value.
    /// </summary>
    public static HangingPunctuationProperty Create
    {
        get
        {
            return new HangingPunctuationProperty(HangingPunctuation.None);
        }
    }
}
