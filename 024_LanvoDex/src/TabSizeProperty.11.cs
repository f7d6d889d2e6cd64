/*
 * Represents a tab-size declaration holding a ColumnWidthValue, parsed by the CssProperty base
 * since no ParseValue is defined here. CreateDefault uses an empty term with a unitless 8, not a
 * px length.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TabSizeProperty : CssProperty<ColumnWidthValue>
{
    internal TabSizeProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.TabSize, term, terms)
    {
    }

    internal TabSizeProperty(ColumnWidthValue value)
        : base(PropertyType.TabSize, value)
    {
    }

    private TabSizeProperty()
        : base()
    {
    }

    protected override CssProperty<ColumnWidthValue> Instance()
    {
        return new TabSizeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TabSizeProperty CreateDefault()
    {
        return new TabSizeProperty(new ColumnWidthValue(ComponentValue2.CreateEmpty(), new CssAngle(8F, CssUnitType.Number)));
    }
}
