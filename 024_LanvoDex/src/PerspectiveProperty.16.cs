/*
 * CSS perspective property holding a ColumnWidthValue, parsed from tokens or given directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : CssProperty<ColumnWidthValue>
{
    internal PerspectiveProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.Perspective, nameToken, values)
    {
    }

    internal PerspectiveProperty(ColumnWidthValue value) : base(PropertyType.Perspective, value)
    {
    }

    private PerspectiveProperty()
    {
    }

    /// <summary>
    /// Parsing puts the values into a CssTokenReader along with ilz(), reads one item with aaow(),
    /// and wraps it in a ColumnWidthValue.
    /// </summary>
    internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), values);
        return new ColumnWidthValue(reader.aaow());
    }

    /// <summary>
    /// Returns an empty instance for the base class, made with the private constructor.
    /// </summary>
    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty CreateDefault()
    {
        // The default comes from ColumnWidthValue.inx().
        return new PerspectiveProperty(ColumnWidthValue.inx());
    }
}
