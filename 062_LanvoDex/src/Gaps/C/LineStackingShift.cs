// CSS keyword set LineStackingShift, with the members its callers name (order as in LineStackingShiftConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum LineStackingShift
    {
        ConsiderShifts,
        DisregardShifts
    }
}
