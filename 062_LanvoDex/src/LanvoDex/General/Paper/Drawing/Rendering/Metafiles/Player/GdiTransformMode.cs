/*
 * Ways to change the world transform: reset it to identity, multiply it on the left or right, or
 * replace it.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiTransformMode
    {
        Identity = 1,
        LeftMultiply = 2,
        RightMultiply = 3,
        Set = 4
    }
}
