/*
 * Represents a padding-right declaration holding a ColumnWidthValue. It has no ParseValue
 * override, so term parsing comes from the CssProperty base. CreateDefault builds the value
 * directly from an empty component and a unitless 0, the same zero form NumberParser produces for
 * zero input.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightDeclaration : CssProperty<ColumnWidthValue>
{
    #region Public methods

    internal PaddingRightDeclaration(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.PaddingRight, term, terms)
    {
    }

    internal PaddingRightDeclaration(ColumnWidthValue value)
        : base(PropertyType.PaddingRight, value)
    {
    }

    private PaddingRightDeclaration()
        : base()
    {
    }

    protected override CssProperty<ColumnWidthValue> Instance()
    {
        return new PaddingRightDeclaration();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PaddingRightDeclaration CreateDefault()
    {
        return new PaddingRightDeclaration(new ColumnWidthValue(ComponentValue2.CreateEmpty(), new CssAngle(0F, CssUnitType.Number)));
    }

    #endregion
}
