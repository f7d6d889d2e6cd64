/*
 * Parses font-size-adjust by reading the terms with a CssTokenReader over ilz() and wrapping the
 * result of its aaow() in a ColumnWidthValue. CreateDefault builds an instance from
 * ColumnWidthValue.inx().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustParser : CssProperty<ColumnWidthValue>
{
    internal FontSizeAdjustParser(ComponentValue2 source, IList<ComponentValue2> terms)
        : base(PropertyType.FontSizeAdjust, source, terms)
    { }

    internal FontSizeAdjustParser(ColumnWidthValue value)
        : base(PropertyType.FontSizeAdjust, value)
    { }

    private FontSizeAdjustParser()
    { }

    internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> terms)
    {
        var reader = new CssTokenReader(ilz(), terms);
        return new ColumnWidthValue(reader.aaow());
    }

    /// <summary>
    /// Returns a blank instance made with the private parameterless constructor.
    /// </summary>
    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    {
        return new FontSizeAdjustParser();
    }

    public static FontSizeAdjustParser CreateDefault()
    {
        return new FontSizeAdjustParser(ColumnWidthValue.inx());
    }
}
