/*
 * Brush kinds 0–4, numbered like EmfPlusBrushType.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiBrushType : int
    {
        // BrushType
        Solid = 0,
        Hatch = 1,
        Textured = 2,
        PathGradient = 3,
        LinearGradient = 4,
    }
}
