/*
 * Names the three ways stroked segments are joined at corners, numbered 0 to 2.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
    internal enum LineJoin
    {
        MitterJoin,
        RoundJoin,
        BevelJoin
    }
}
