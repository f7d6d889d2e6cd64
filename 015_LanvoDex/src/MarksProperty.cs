/*
 * Represents the marks property as an enum property over Marks; token input goes to the
 * EnumProperty base, and Default yields Marks.None.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarksProperty : EnumProperty<Marks>
{
    internal MarksProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(PropertyType.Marks, token, tokens)
    {
    }
    
    internal MarksProperty(Marks marks)
         : base(PropertyType.Marks, marks)
    {
    }

    private MarksProperty()
    {
    }
    
    /// <summary>
    /// Returns a blank instance built by the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<Marks>> CreateEmpty()
    {
        
        return new MarksProperty();
    }
    
    public static MarksProperty Default()
    {
        
        return new MarksProperty(Marks.None);
    }
}
