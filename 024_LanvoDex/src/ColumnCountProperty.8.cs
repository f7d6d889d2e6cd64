/*
 * Declares the column-count property, whose value is a CssPerspectiveValue built from the declared
 * tokens through a NumberParser and whose start value is CssPerspectiveValue.Auto.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class ColumnCountProperty : CssProperty<CssPerspectiveValue>
{
    internal ColumnCountProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.ColumnCount, source, values)
    {
    }

    internal ColumnCountProperty(CssPerspectiveValue initial) : base(PropertyType.ColumnCount, initial)
    {
    }

    private ColumnCountProperty() : base()
    {
    }

    internal override CssPerspectiveValue BuildValue(IList<CssValue2> values)
    {
        // The parser gets Source and the declared values, is advanced by ReadUntilEnd, and then
        // the token from ReadToEnd is wrapped.
        var reader = new NumberParser(Source, values);
        reader.ReadUntilEnd();
        return new CssPerspectiveValue(reader.ReadToEnd());
    }

    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new ColumnCountProperty();
    }

    /// <summary>
    /// Each read of Default builds a new property, so no instance is shared between callers.
    /// </summary>
    public static ColumnCountProperty Default
    {
        get { return new ColumnCountProperty(CssPerspectiveValue.Auto); }
    }
}
