// CSS keyword set Azimuth, with the members its callers name (order as in AzimuthConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Azimuth
    {
        Left,
        Center,
        Right,
        LeftSide,
        FarLeft,
        CenterLeft,
        CenterRight,
        FarRight,
        RightSide,
        Leftwards,
        Rightwards
    }
}
