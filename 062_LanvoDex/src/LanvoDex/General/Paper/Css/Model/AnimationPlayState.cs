// CSS keyword set AnimationPlayState, with the members its callers name (order as in AnimationPlayStateConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum AnimationPlayState
    {
        Running,
        Paused
    }
}
