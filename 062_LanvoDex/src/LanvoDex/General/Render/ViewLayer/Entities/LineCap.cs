/*
 * Names the three stroke end styles, from ButtCap at zero to SquareCap.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
    internal enum LineCap
    {
        ButtCap,
        RoundCap,
        SquareCap

    }
}
