/*
 * Represents the bookmark-label property, whose value is a ContentValueList2 built either from
 * declaration tokens or passed in directly. CreateInitial supplies the starting value, and
 * CreateInstance hands the base class a new, empty instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/2011/WD-css3-gcpm-20110816/#propdef-bookmark-label
/// </summary>
internal class BookmarkLabelProperty : CssPropertyValue<ContentValueList2>
{
    internal BookmarkLabelProperty(Token token, IList<Token> tokens) :
        base(PropertyType.BookmarkLabel, token, tokens)
    { }

    internal BookmarkLabelProperty(ContentValueList2 value) :
        base(PropertyType.BookmarkLabel, value)
    { }

    private BookmarkLabelProperty()
    { }

    internal override ContentValueList2 ParseValue(IList<Token> tokens)
    {
        // The whole token list goes to ContentValueList2 unchanged. No splitting or validation
        // happens at this level.
        return new ContentValueList2(tokens);
    }

    protected override CssPropertyValue<ContentValueList2> CreateInstance()
    {
        return new BookmarkLabelProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static BookmarkLabelProperty CreateInitial()
    {
        return new BookmarkLabelProperty(ContentValueList2.CreateDefault);
    }
}
