// CSS keyword set AnimationFillMode, with the members its callers name (order as in AnimationFillModeConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AnimationFillMode
    {
        None,
        Forwards,
        Backwards,
        Both
    }
}
