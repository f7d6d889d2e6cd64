// Written from its caller (PdfCrossTable.WriteObjects, saving a PDF/A-1a document: `new PdfXmpWriter(document)`, ᜁ() then
// the catalog's metadata entry = new PdfReference(ᜃ())): builds the XMP packet of the document information (B's
// XmpMetadata) and gives the metadata stream the catalog refers to.
using LanvoDex;
using LanvoDex.Xmp;

internal class PdfXmpWriter
{
    private readonly PdfDocumentBase document;
    private XmpMetadata metadata;

    internal PdfXmpWriter(PdfDocumentBase document)
    {
        this.document = document;
    }

    // Builds the packet from the document information.
    internal void ᜁ()
    {
        metadata = new XmpMetadata(document.DocumentInformation);
    }

    // The metadata stream (/Type /Metadata /Subtype /XML).
    internal PdfObject ᜃ()
    {
        return ((IPdfWrapper)metadata).Element;
    }
}
