/*
 * Represents an outline-offset declaration holding a ColumnWidthValue. ParseValue wraps the
 * normalized term from a CssTokenReader without validating it. CreateDefault starts from
 * ColumnWidthValue.Zero() through a private value constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineOffsetProperty : CssProperty<ColumnWidthValue>
{
    internal OutlineOffsetProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.OutlineOffset, term, terms)
    {
    }

    private OutlineOffsetProperty(ColumnWidthValue value)
        : base(PropertyType.OutlineOffset, value)
    {
    }

    private OutlineOffsetProperty()
        : base()
    {
    }

    internal override ColumnWidthValue ParseValue(IList<ComponentValue2> terms)
    {
        // No number parsing happens here; the normalized term is handed as is to the
        // ColumnWidthValue constructor.
        var list = new CssTokenReader(GetTerm(), terms);

        return new ColumnWidthValue(list.Normalized());
    }

    protected override CssProperty<ColumnWidthValue> Instance()
    {
        return new OutlineOffsetProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static OutlineOffsetProperty CreateDefault()
    {
        return new OutlineOffsetProperty(ColumnWidthValue.Zero());
    }
}
