/*
 * Holds a bookmark-level declaration as a number value: Parse takes the value token that
 * CssValueParser picks out and wraps it, and the default is the "none" number value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkLevelValue : CssPropertyBase<CssNumberValue>
{
    internal BookmarkLevelValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.BookmarkLevel, name, tokens)
    {
    }

    internal BookmarkLevelValue(CssNumberValue value)
        : base(PropertyType.BookmarkLevel, value)
    {
    }

    private BookmarkLevelValue()
    {
    }

    internal override CssNumberValue Parse(IList<CssToken2> tokens)
    {
        // Unlike the margin and width properties, no ReadPriority call is made here, so
        // IsImportant is never set by this Parse.
        CssValueParser parser = new CssValueParser(NameToken, tokens);
        return new CssNumberValue(parser.ValueToken);
    }

    protected override CssPropertyBase<CssNumberValue> CreateEmpty()
    {
        return new BookmarkLevelValue();
    }

    public static BookmarkLevelValue CreateDefault()
    {
        // The default is the none value rather than zero.
        return new BookmarkLevelValue(CssNumberValue.CreateNone());
    }
}
