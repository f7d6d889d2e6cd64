/*
 * Fixes the base document type to Xhtml and adds nothing else.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal class XhtmlDocument : HtmlDocumentBase
{
    public XhtmlDocument()
        : base(HtmlDocumentType.Xhtml)
    {
    }
}
