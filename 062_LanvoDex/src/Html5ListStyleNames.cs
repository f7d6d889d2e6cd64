/*
 * Passes HtmlDocumentType.Html5 to the HtmlDocumentBase constructor and adds nothing else.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal class Html5ListStyleNames : HtmlDocumentBase
{
    public Html5ListStyleNames() : base(HtmlDocumentType.Html5)
    {
    }
}
