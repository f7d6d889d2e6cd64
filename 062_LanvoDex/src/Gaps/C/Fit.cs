// CSS keyword set Fit, with the members its callers name (order as in FitConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Fit
    {
        Fill,
        Hidden,
        Meet,
        Slice
    }
}
