// CSS keyword set ListStylePosition, with the members its callers name (order as in ListStylePositionConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ListStylePosition
    {
        Outside,
        Inside
    }
}
