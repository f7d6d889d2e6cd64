/*
 * Represents the bookmark-level CSS property: raw component values are parsed by a
 * PerspectiveParser into a CssValue3, or a ready value is passed in.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkLevelProperty :
    PropertyBase<CssValue3>
{
    internal BookmarkLevelProperty(
        ComponentValue name,
        IList<ComponentValue> componentValues)
        : base(PropertyType.BookmarkLevel, name, componentValues)
    {
    }

    internal BookmarkLevelProperty(CssValue3 value)
        : base(PropertyType.BookmarkLevel, value)
    {
    }

    private BookmarkLevelProperty()
    {
    }

    #region Val

    internal override CssValue3 BuildValue(
        IList<ComponentValue> componentValues)
    {
        // The parser gets both this.ite() and the raw values; its abgw() result becomes the
        // property value.
        var parser = new PerspectiveParser(this.ite(), componentValues);
        return new CssValue3(
            parser.abgw());
    }

    protected override PropertyBase<CssValue3>
        CreateEmpty()
    {
        // Uses the private parameterless constructor.
        return new BookmarkLevelProperty();
    }

    public static BookmarkLevelProperty CreateDefault()
    {
        // Skips parsing by wrapping the value from CssValue3.iux().
        return new BookmarkLevelProperty(
            CssValue3.iux());
    }

    #endregion Val
}
