// The array element getter under the name the 024 page-object and image renderers call
// (bounds.aown(0) as PdfNumber ...), as the other partials' ᜂ(int)/GetAt(int); and the element count under the
// name 024 ShadingRenderer and TextOperandParser call beside ᜂ(int) (new float[arr.ᜊ()], i < arr.ᜊ()).
internal partial class PdfArray
{
    internal PdfObject aown(int index)
    {
        return this[index];
    }

    internal int ᜊ()
    {
        return this.Count;
    }

    // The render colour spaces' name (062 PdfColorSpace.2: CalRGB/Lab/CalGray read /WhitePoint, /BlackPoint, /Gamma,
    // /Matrix, /Range as ((array).getPdfObject(i) as PdfNumber)): the element, an indirect one resolved.
    internal PdfObject getPdfObject(int index)
    {
        return PdfCrossTable.Dereference(this[index]);
    }
}
