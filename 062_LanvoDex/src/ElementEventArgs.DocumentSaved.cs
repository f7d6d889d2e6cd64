// DocumentSaved arguments as the loaded document (015 LoadedDocument) raises them: with the PDF file writer
// it saved through (its readable copies: PdfWriteState(writer) / PdfTrailer.GetWriter()). The element type
// PdfStreamWriter in PdfPrintControlHelper.cs names the content stream writer in this build.
using System;

internal partial class ElementEventArgs
{
    private PdfWriter writer;

    internal ElementEventArgs(PdfWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        this.writer = writer;
    }

    internal PdfWriter Writer
    {
        get { return writer; }
    }
}
