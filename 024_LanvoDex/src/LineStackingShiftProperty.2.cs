/*
 * Defines LINE-STACKING-SHIFT as an enum-valued property over LineStackingShift. It has no Parse
 * override, so parsing comes from EnumProperty, and it starts at ConsiderShifts.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents LINE-STACKING-SHIFT property.
/// http://www.w3.org/TR/css3-linebox/#linestackingshift-property
/// </summary>
internal class LineStackingShiftProperty : EnumProperty<LineStackingShift>
{
    internal LineStackingShiftProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.LineStackingShift, expression, style)
    {

    }

    internal LineStackingShiftProperty(LineStackingShift value)
        : base(PropertyType.LineStackingShift, value)
    {

    }

    private LineStackingShiftProperty()
    {

    }

    /// <summary>
    /// Returns a blank instance of this type through the private constructor, typed as the
    /// CssProperty of CssValue2&lt;LineStackingShift&gt; that the base declares.
    /// </summary>
    protected override CssProperty<CssValue2<LineStackingShift>> CreateInstance()
    {
        return new LineStackingShiftProperty();
    }

    public static LineStackingShiftProperty CreateInitial()
    {
        return new LineStackingShiftProperty(LineStackingShift.ConsiderShifts);
    }
}
