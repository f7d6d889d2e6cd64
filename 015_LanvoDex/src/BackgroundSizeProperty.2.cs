/*
 * Holds the background-size property as a BackgroundSizeValue, built either from tokens or from a
 * ready value; Initial takes its value from BackgroundSizeValue.Auto().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundSizeProperty : PropertyBase<BackgroundSizeValue>
{
    internal BackgroundSizeProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.BackgroundSize, other, value) 
    {
    }

    internal BackgroundSizeProperty(BackgroundSizeValue size)
        : base (PropertyType.BackgroundSize, size) 
    {
    }

    private BackgroundSizeProperty()
        : base() 
    {
    }

    internal override BackgroundSizeValue Parse(IList<CssToken> value) 
    {
        // An empty token list is rejected, and the exception carries the property's own token. Any
        // non-empty list is passed whole to BackgroundSizeValue without further checks here.
        if (value.Count == 0) 
        {
            throw new CssUnexpectedTokenException (PropertyToken());
        }
        return new BackgroundSizeValue (value);
    }

    protected override PropertyBase<BackgroundSizeValue> CreateBlank() 
    {
        return new BackgroundSizeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundSizeProperty Initial() 
    {
        return new BackgroundSizeProperty(BackgroundSizeValue.Auto());
    }
}
