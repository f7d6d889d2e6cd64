/*
 * Holds the BookmarkTarget property as a UrlValue. Declaration tokens are wrapped into a UrlValue,
 * and the default is an empty UrlValue.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BookmarkTargetProperty : CssPropertyValue<UrlValue>
{
    internal BookmarkTargetProperty(Token expression, IList<Token> original) : base(PropertyType.BookmarkTarget, expression, original) { }
    internal BookmarkTargetProperty(UrlValue icon) : base(PropertyType.BookmarkTarget, icon) { }
    private BookmarkTargetProperty() { }
    /// <summary>
    /// No Validate call or token-kind check runs here, so the token from FirstValue is wrapped in a
    /// UrlValue whatever its kind.
    /// </summary>
    internal override UrlValue ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        return new UrlValue(parser.FirstValue);
    }
    protected override CssPropertyValue<UrlValue> CreateInstance()
    {
        return new BookmarkTargetProperty();
    }
    public static BookmarkTargetProperty CreateDefault()
    {
        return new BookmarkTargetProperty(UrlValue.CreateEmpty());
    }
}
