/*
 * Image kinds 0–2, numbered like EmfPlusImageDataType.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiImageType
    {
        Unknown = 0,
        Bitmap = 1,
        Metafile = 2
    }
}
