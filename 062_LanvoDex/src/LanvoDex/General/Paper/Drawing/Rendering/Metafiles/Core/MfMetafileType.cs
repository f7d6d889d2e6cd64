/*
 * Kinds of metafile. Invalid is 0, so an unset value reads as Invalid.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core
{
    internal enum MfMetafileType
    {
        Invalid,
        Wmf,
        WmfPlaceable,
        EmfOnly,
        EmfPlusOnly,
        EmfPlusDual
    }
}
