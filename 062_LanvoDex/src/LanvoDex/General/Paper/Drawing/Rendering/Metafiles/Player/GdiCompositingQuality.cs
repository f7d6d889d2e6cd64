/*
 * Compositing quality levels 0–4. Invalid is -1, below the range of real levels.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiCompositingQuality
    {
        Invalid = -1,
        Default = 0x0000000,
        HighSpeed = 0x0000001,
        HighQuality = 0x0000002,
        GammaCorrected = 0x0000003,
        AssumeLinear = 0x0000004,
    }
}
