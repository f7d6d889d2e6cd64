// The array element getter under the name the 024 page-object and image renderers call
// (bounds.aown(0) as PdfNumber ...), as the other partials' ᜂ(int)/GetAt(int).
internal partial class PdfArray
{
    internal PdfObject aown(int index)
    {
        return this[index];
    }
}
