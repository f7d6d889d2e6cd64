/*
 * Declares text-combine-mode as an enum-valued property through PropertyBase. Its CreateDefault
 * returns a PropertyBase2 of EnumValue, so the stored value is an EnumValue wrapping
 * TextCombineMode. CreateAuto builds one set to Auto.
 */
using System.Collections.Generic;

internal class TextCombineModeProperty : PropertyBase<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
    internal TextCombineModeProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, nameToken, tokens)
    {
    }
    
    internal TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value)
    {
    }
    
    /// <summary>
    /// Within this class it is reached through CreateDefault.
    /// </summary>
    private TextCombineModeProperty()
    {
    }
    
    protected override PropertyBase2<EnumValue<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateDefault()
    {
        return new TextCombineModeProperty();
    }
    
    public static TextCombineModeProperty CreateAuto()
    {
        return new TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
    }
}
