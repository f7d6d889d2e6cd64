// CSS keyword set Direction, with the members its callers name (order as in CssDirectionConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Direction
    {
        Ltr,
        Rtl
    }
}
