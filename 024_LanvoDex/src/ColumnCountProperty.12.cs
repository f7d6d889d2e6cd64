/*
 * Represents a column-count declaration whose value is a ColumnWidthValue. It is built either from
 * parsed terms or from a ready value. ParseValue reads the terms through a CssTokenReader, runs
 * the reader's Validate and then wraps the normalized term.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : CssProperty<ColumnWidthValue>
{
    internal ColumnCountProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.ColumnCount, term, terms)
    {
    }

    internal ColumnCountProperty(ColumnWidthValue value)
        : base(PropertyType.ColumnCount, value)
    {
    }

    private ColumnCountProperty()
        : base()
    {
    }

    internal override ColumnWidthValue ParseValue(IList<ComponentValue2> terms)
    {
        var list = new CssTokenReader(GetTerm(), terms);

        // The reader's check runs before Normalized is read, so the value is built only after the
        // terms have been through Validate.
        list.Validate();

        return new ColumnWidthValue(list.Normalized());
    }

    protected override CssProperty<ColumnWidthValue> Instance()
    {
        // Instance gives the base a bare object built without a property type or value.
        return new ColumnCountProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnCountProperty CreateDefault()
    {
        return new ColumnCountProperty(ColumnWidthValue.Auto());
    }
}
