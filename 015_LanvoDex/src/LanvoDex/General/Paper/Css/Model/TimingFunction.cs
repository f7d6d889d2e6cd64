/*
 * Easing curves with explicit values 0 to 5; Linear is the default.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TimingFunction : int
    {
        Linear = 0,
        Ease = 1,
        EaseIn = 2,
        EaseOut = 3,
        EaseInOut = 4,
        CubicBezier = 5
    }
}
