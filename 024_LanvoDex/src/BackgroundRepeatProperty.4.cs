/*
 * Represents the background-repeat property as an enumerated CSS property over RepeatType, built
 * either from parsed terms or from a single RepeatType value. CreateInitial yields Repeat, and
 * CreateEmpty gives the base class a blank instance made with the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// w3school.com
/// http://www.w3schools.com/cssref/pr_background-repeat.asp
/// http://www.w3schools.com/cssref/pr_background.asp
/// 
/// Specifies how the background image(s) are positioned and tiled
/// </summary>
internal class BackgroundRepeatProperty : CssEnumProperty<RepeatType>
{
    /// <summary>
    /// Reachable only from inside the class, which here means through CreateEmpty.
    /// </summary>
    private BackgroundRepeatProperty()
    {
    }

    internal BackgroundRepeatProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.BackgroundRepeat, propertyValue, propertyValues)
    {
    }

    internal BackgroundRepeatProperty(RepeatType repeatType)
        : base(PropertyType.BackgroundRepeat, repeatType)
    {
    }

    #region Keyword value instance
    
    public static BackgroundRepeatProperty CreateInitial()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }

    #endregion

    protected override CssPropertyBase<CssEnumValue<RepeatType>> CreateEmpty()
    {
        return new BackgroundRepeatProperty();
    }
}
