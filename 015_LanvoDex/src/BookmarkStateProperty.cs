/*
 * Represents the bookmark-state property as a struct value of the BookmarkState enumeration.
 * Turning tokens into a value is left to the CssStructValue base, so this class only fixes the
 * property type, the empty-instance factory and the initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/2011/WD-css3-gcpm-20110816/#bookmark-state
/// </summary>
internal class BookmarkStateProperty : CssStructValue<BookmarkState>
{
    internal BookmarkStateProperty(Token token, IList<Token> tokens) :
        base(PropertyType.BookmarkState, token, tokens)
    {
    }

    internal BookmarkStateProperty(BookmarkState value) :
        base(PropertyType.BookmarkState, value)
    {
    }

    private BookmarkStateProperty()
    {
    }

    protected override CssPropertyValue<StructValue<BookmarkState>> CreateInstance()
    {
        return new BookmarkStateProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static BookmarkStateProperty CreateInitial()
    {
        // A new property starts in the Open state.
        return new BookmarkStateProperty(BookmarkState.Open);
    }
}
