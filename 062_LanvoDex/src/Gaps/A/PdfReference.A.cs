// The names under which the other renderings take the object a PdfReference points to (Target).
internal partial class PdfReference
{
    internal PdfObject Resolve()
    {
        return Target;
    }

    internal PdfObject GetObject()
    {
        return Target;
    }

    internal PdfObject GetOrCreateObject()
    {
        return Target;
    }

    internal PdfObject Object
    {
        get { return Target; }
    }
}
