/*
 * Palette entry flags. Reserved, Explicit and Nocollapse are single bits, and Null means none.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects
{
    internal enum PeFlags
    {
        Null = 0,
        Reserved = 0x01,
        Explicit = 0x02,
        Nocollapse = 0x04
    }
}
