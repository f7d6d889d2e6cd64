using System.IO;
using System.Collections;

/// <summary>
/// The class used to export the pdf object.
/// </summary>
internal class PdfBuilder
{
    /// <summary>
    /// Writes the list of items into the document.
    /// </summary>
    private ListWriter pdfEncodeObj;
    private FlowDocumentWriter coreDoc;

    /// <summary>
    /// Prepares the writers for the given settings.
    /// </summary>
    public void Initialize(ExportSettings doc)
    {
        pdfEncodeObj = new ListWriter();
        doc.GetOptions().SetPdfPage(true);
        doc.GetOptions().SetFitWindow(true);
        coreDoc = new FlowDocumentWriter(doc, new MemoryStream());
        coreDoc.ResetPageList();
    }

    /// <summary>
    /// Writes the pages of the list into the document.
    /// </summary>
    public void WritePages(ArrayList list)
    {
        pdfEncodeObj.CreatePdfStream(list, coreDoc, coreDoc.Document().GetOptions().Landscape);
    }

    /// <summary>
    /// Export the pdf Stream object.
    /// </summary>
    /// <returns>Stream object.</returns>
    public Stream GetStream()
    {
        coreDoc.WriteDocument();
        if (coreDoc.Output().Length > 0)
        {
            coreDoc.Output().Seek(0, SeekOrigin.Begin);
        }
        return coreDoc.Output();
    }

    public static Stream BuildPdfStream(ArrayList list, ExportSettings doc)
    {
        ListWriter pdfEncodeObj = new ListWriter();
        MemoryStream docStream = new MemoryStream();
        FlowDocumentWriter form = new FlowDocumentWriter(doc, docStream);
        doc.GetOptions().SetPdfPage(true);
        doc.GetOptions().SetFitWindow(true);
        form.ResetPageList();
        pdfEncodeObj.CreatePdfStream(list, form, doc.GetOptions().Landscape);
        form.WriteDocument();
        if (docStream.Length > 0)
        {
            docStream.Seek(0, SeekOrigin.Begin);
        }
        return docStream;
    }
}
