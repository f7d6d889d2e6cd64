// CSS keyword set AnimationDirection, with the members its callers name (order as in AnimationDirectionConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AnimationDirection
    {
        Normal,
        Reverse,
        Alternate,
        AlternateReverse
    }
}
