/*
 * Declares one method that returns a hash code for a given object.
 */
namespace Spire.PdfViewer.SL.SLSystem.Collections
{
    public interface IHashCodeProvider
    {
        int GetHashCode(object obj);
    }
}
