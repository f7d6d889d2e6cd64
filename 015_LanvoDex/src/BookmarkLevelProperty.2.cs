/*
 * Holds the bookmark-level property as a CssNumberValue, built from tokens or from a ready number;
 * the initial value is CssNumberValue.None().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkLevelProperty : PropertyBase<CssNumberValue> 
{
    internal BookmarkLevelProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.BookmarkLevel, other, value) 
    {
    }

    internal BookmarkLevelProperty(CssNumberValue level)
        : base (PropertyType.BookmarkLevel, level) 
    {
    }

    private BookmarkLevelProperty()
        : base() 
    {
    }

    internal override CssNumberValue Parse(IList<CssToken> value) 
    {
        // The reader gets the property token along with the value tokens, and only its first value
        // becomes the number; no later tokens are read here.
        ValueReader reader = new ValueReader(PropertyToken(), value);
        return new CssNumberValue (reader.FirstValue());
    }

    protected override PropertyBase<CssNumberValue> CreateBlank() 
    {
        return new BookmarkLevelProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BookmarkLevelProperty Initial() 
    {
        return new BookmarkLevelProperty (CssNumberValue.None());
    }
}
