/*
 * Holds a bookmark-level declaration as a NumberProperty. It is built either from raw tokens
 * through ParseValue or directly from a value, and Initial yields the starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkLevelProperty : CssPropertyValue<NumberProperty>
{
    internal BookmarkLevelProperty(Token name, IList<Token> tokens) : base(PropertyType.BookmarkLevel, name, tokens) { }

    internal BookmarkLevelProperty(NumberProperty value) : base(PropertyType.BookmarkLevel, value) { }

    private BookmarkLevelProperty() { }

    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        // Only FirstValue is used. Unlike the length properties, Validate is not called and later
        // tokens are not examined.
        var value = new DeclarationValues(Reader(), tokens);
        return new NumberProperty(value.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new BookmarkLevelProperty();
    }

    public static BookmarkLevelProperty Initial
    {
        get { return new BookmarkLevelProperty(NumberProperty.CreateInitial()); }
    }
}
