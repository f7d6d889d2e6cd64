/*
 * Models the line-stacking-shift style property as an enum-valued property, created from parsed
 * tokens or from a given LineStackingShift value. ForConsiderShifts builds one holding the
 * consider-shifts value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingShiftProperty : EnumProperty<LineStackingShift>
{
    internal LineStackingShiftProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.LineStackingShift, token, tokens)
    {
    }

    internal LineStackingShiftProperty(LineStackingShift value) : base(PropertyType.LineStackingShift, value)
    {
    }

    private LineStackingShiftProperty()
    {
    }

    /// <summary>
    /// Supplies the base class a blank instance made through the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<LineStackingShift>> CreateEmpty()
    {
        return new LineStackingShiftProperty();
    }

    [SpecialName]
    public static LineStackingShiftProperty ForConsiderShifts()
    {
        return new LineStackingShiftProperty(LineStackingShift.ConsiderShifts);
    }
}
