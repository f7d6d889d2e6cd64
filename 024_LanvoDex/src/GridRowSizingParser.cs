/*
 * Parses grid-row-sizing the same way as font-size-adjust: the result of CssTokenReader.aaow() is
 * wrapped in a ColumnWidthValue. CreateDefault builds its value from ComponentValue2.wiv() and
 * CssLength.ahhg().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSizingParser : CssProperty<ColumnWidthValue>
{
    internal GridRowSizingParser(ComponentValue2 source, IList<ComponentValue2> terms)
        : base(PropertyType.GridRowSizing, source, terms)
    {}

    /// <summary>
    /// Within this class, this constructor is called only by CreateDefault.
    /// </summary>
    private GridRowSizingParser(ColumnWidthValue value) : base(PropertyType.GridRowSizing, value) {}

    private GridRowSizingParser()
    { }

    internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> terms)
    {
        var reader = new CssTokenReader(ilz(), terms);
        return new ColumnWidthValue(reader.aaow());
    }

    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    {
        return new GridRowSizingParser();
    }

    internal static GridRowSizingParser CreateDefault()
    {
        // The default is a fresh ColumnWidthValue built on each call, not a shared instance.
        return new GridRowSizingParser(new ColumnWidthValue(ComponentValue2.wiv(), CssLength.ahhg()));
    }
}
