/*
 * Declares a single Clone method whose result is typed as object.
 */
namespace Spire.PdfViewer.SL.Misc
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface ICloneable
    {
        object Clone();
    }
}
