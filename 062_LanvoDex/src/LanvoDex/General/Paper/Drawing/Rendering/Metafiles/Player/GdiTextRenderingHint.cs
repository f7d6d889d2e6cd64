/*
 * Text rendering hints 0–5, from the system default up to ClearType grid fitting.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiTextRenderingHint
    {
        SystemDefault = 0,
        SingleBitPerPixelGridFit = 1,
        SingleBitPerPixel = 2,
        AntiAliasGridFit = 3,
        AntiAlias = 4,
        ClearTypeGridFit = 5
    }
}
