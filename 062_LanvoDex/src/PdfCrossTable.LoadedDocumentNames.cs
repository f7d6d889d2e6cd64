// PdfCrossTable (024 copy) under the names the 015 LoadedDocument copy calls, lined up with its readable
// copies (ManagedPdfDocument/SecuredPdfDocument: PdfCrossTable.Dereference, SetDocument,
// GetTrailer, GetCatalogDictionary/GetRoot, GetObject). In this copy the property named Trailer returns
// the dereferenced /Root of the cross-reference table (the catalog) and XrefTable.Trailer the trailer.
using System.IO;

internal partial class PdfCrossTable
{
    internal static IStatusHolder vgs(IStatusHolder obj)
    {
        return UnwrapReference(obj);
    }

    internal void vgs(LanvoDex.PdfDocumentBase document)
    {
        Document = document;
    }

    internal PdfDictionary vgu()
    {
        return XrefTable.Trailer;
    }

    internal PdfDictionary vgm()
    {
        return Trailer;
    }

    internal IStatusHolder vgz(IStatusHolder obj)
    {
        return ResolveReference(obj);
    }

    // The 015 copy of this class, PdfFileWriter (ctor Stream+document, Trailer, AllocateObjectNumber, static
    // ResolveObject = UnwrapReference, WriteObject(obj) = ResolveReference, the flag its xref reader tests before
    // the parser's saving mode = IsResolving), under the names its 015 callers use (the name PdfFileWriter itself
    // is another compiled class, the object stream, so those callers name PdfCrossTable).
    // (062's copy PdfDocumentWriter2, joined to this class, names ResolveReference ResolveObject, an instance
    // member its callers use; 015 AttachmentNameTree's static calls name UnwrapReference.)
    public IStatusHolder ResolveObject(IStatusHolder obj)
    {
        return ResolveReference(obj);
    }

    public IStatusHolder WriteObject(IStatusHolder obj)
    {
        return ResolveReference(obj);
    }

    internal LanvoDex.PdfDocumentBase GetDocument()
    {
        return Document;
    }

    internal bool GetIsEncrypting()
    {
        return IsResolving;
    }
    // The 015 LoadedDocument copy's names, lined up with its readable copies (ManagedPdfDocument/SecuredPdfDocument):
    // GetDocument(), and GetEncryptDictionary(): the /Encrypt dictionary of the trailer, which this copy keeps under
    // the name PageTree (015 PdfFileWriter.CreateEncryptDictionary has the same body and flag).
    internal LanvoDex.PdfDocumentBase vgr()
    {
        return Document;
    }

    internal PdfDictionary vgx()
    {
        return PageTree;
    }
}
