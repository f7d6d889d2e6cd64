// CSS keyword set BackgroundPositionType, with the members its callers name (order as in BackgroundPositionConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum BackgroundPositionType
    {
        Left,
        Right,
        Top,
        Bottom,
        Center
    }
}
