/*
 * Three rendering choices for metafiles that hold both EMF+ and plain EMF records.
 * EmfPlusWithFallback is value 0, the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core
{
    internal enum EmfPlusDualRenderingModeCore
    {
        EmfPlusWithFallback,
        EmfPlus,
        Emf
    }
}
