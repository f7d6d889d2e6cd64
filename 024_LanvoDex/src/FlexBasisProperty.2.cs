/*
 * Parses the FlexBasis property into a ColumnWidthValue by reading the tokens with a
 * CssTokenReader. CreateDefault takes its value from ColumnWidthValue.iny().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FlexBasisProperty : CssProperty<ColumnWidthValue>
{
    internal FlexBasisProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.FlexBasis, name, values)
    {
    }

    internal FlexBasisProperty(ColumnWidthValue value)
        : base(PropertyType.FlexBasis, value)
    {
    }

    private FlexBasisProperty()
    {
    }

    internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        // The reader is built from ilz() and the tokens. aaoy() runs first, then aaow() yields the
        // value that ColumnWidthValue wraps.
        CssTokenReader reader = new CssTokenReader(ilz(), values);
        reader.aaoy();
        return new ColumnWidthValue(reader.aaow());
    }

    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    {
        return new FlexBasisProperty();
    }

    [SpecialName]
    public static FlexBasisProperty CreateDefault()
    {
        return new FlexBasisProperty(ColumnWidthValue.iny());
    }
}
