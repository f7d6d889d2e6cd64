/*
 * Represents the hanging-punctuation property as an enum property over HangingPunctuation; the
 * token constructor hands its input to EnumProperty, and Default yields HangingPunctuation.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


internal class HangingPunctuationProperty : EnumProperty<HangingPunctuation>
{
    internal HangingPunctuationProperty(TokenReader token, IList<TokenReader> tokens)
         : base(PropertyType.HangingPunctuation, token, tokens)
    {
    }
    
    internal HangingPunctuationProperty(HangingPunctuation punctuation)
         : base(PropertyType.HangingPunctuation, punctuation)
    {
    }

    private HangingPunctuationProperty()
    {
    }
    
    /// <summary>
    /// Gives a new instance with no type or value set, built through the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<HangingPunctuation>> CreateEmpty()
    {
        
        return new HangingPunctuationProperty();
    }
    
    public static HangingPunctuationProperty Default()
    {
        
        return new HangingPunctuationProperty(HangingPunctuation.None);
    }
}
