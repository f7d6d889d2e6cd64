/*
 * Three metafile rendering choices. VectorWithFallback is value 0 and so is the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core
{
    internal enum MetafileRenderingModeCore
    {
        VectorWithFallback,
        Vector,
        Bitmap
    }
}
