// CSS keyword set BorderStyle, with the members its callers name (order as in BorderStyleConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BorderStyle
    {
        None,
        Hidden,
        Dotted,
        Dashed,
        Solid,
        Double,
        Groove,
        Ridge,
        Inset,
        Outset
    }
}
