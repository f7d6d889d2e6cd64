/*
 * Kinds of image held in an EMF+ image object. Unknown is 0.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusImageDataType
    {
        ImageDataTypeUnknown,
        ImageDataTypeBitmap,
        ImageDataTypeMetafile
    }
}
