// CSS keyword set BaselineShift, with the members its callers name (order as in BaselineShiftCssConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BaselineShift
    {
        Sub,
        Baseline,
        Super
    }
}
