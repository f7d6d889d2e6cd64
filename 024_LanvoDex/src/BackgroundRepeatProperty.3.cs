/*
 * Enum-valued background-repeat property that can be built from tokens or from a RepeatType; token
 * handling is left to EnumPropertyBase, and this class adds a Repeat default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundRepeatProperty : EnumPropertyBase<RepeatType>
{
    private BackgroundRepeatProperty()
    {
        
    }
    internal BackgroundRepeatProperty(CssTerm current, IList<CssTerm> tokens) : base(PropertyType.BackgroundRepeat,current, tokens)
    {
    }
    internal BackgroundRepeatProperty(RepeatType value) : base(PropertyType.BackgroundRepeat,value)
    {
        
    }
   
    
    /// <summary>
    /// Returns a blank instance through the private parameterless constructor, which is that
    /// constructor's only caller.
    /// </summary>
    protected override PropertyBase<PropertyValue2<RepeatType>> CreateInstance()
    {
        return new BackgroundRepeatProperty();
    }

    public static BackgroundRepeatProperty CreateDefault()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
}
