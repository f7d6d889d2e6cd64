/*
 * Voice balance positions, Left (0) through Rightwards (4).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum VoiceBalance : int
    {
        Left,
        Center,
        Right,
        Leftwards,
        Rightwards
    }
}
