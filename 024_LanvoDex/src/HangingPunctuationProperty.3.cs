/*
 * Binds the hanging-punctuation property to the enum-valued PropertyBase, which handles token
 * parsing for HangingPunctuation. Create gives the default value HangingPunctuation.None, and
 * CreateEmpty hands the base class a blank instance built through the private constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HangingPunctuationProperty : PropertyBase<HangingPunctuation>
{
    internal HangingPunctuationProperty(CssToken name, IList<CssToken> values) : base(PropertyType.HangingPunctuation, name, values) { }
    internal HangingPunctuationProperty(HangingPunctuation value) : base(PropertyType.HangingPunctuation, value) { }
    private HangingPunctuationProperty() { }

    protected override PropertyBase2<EnumValue<HangingPunctuation>> CreateEmpty()
    {
        return new HangingPunctuationProperty();
    }
    public static HangingPunctuationProperty Create()
    {
        return new HangingPunctuationProperty(HangingPunctuation.None);
    }
}
