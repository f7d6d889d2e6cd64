// CSS keyword set CssUnitType, with the members its callers name (order as in CssUnitTypeConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum CssUnitType
    {
        Number,
        Percent,
        Ems,
        Exs,
        Px,
        Cm,
        Mm,
        In,
        Pt,
        Pc,
        Deg,
        Rad,
        Grad,
        Ms,
        S,
        Hz,
        Khz,
        Dpi,
        Dpcm,
        Dppx
    }
}
