/*
 * Specializes the HTML writer for HTML5: the page-start hook writes a doctype, the save hook emits
 * a meta charset tag, and the page-end hook returns null.
 */
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class Html5DocumentWriter : HtmlWriter
{
    public Html5DocumentWriter(HtmlDocumentBase document, string fileName, string resourcePath)
        : base(document, fileName, resourcePath)
    {
    }

    public Html5DocumentWriter(HtmlDocumentBase document, string fileName)
        : base(document, fileName)
    {
    }

    protected override void BeginPage()
    {
        int page = 2;
        // The doctype text comes from DecryptString, and the remaining three doctype arguments are
        // passed as null.
        PageBuilder().WriteDocType2(PdfNamedAction.DecryptString(string.Empty, page), null, null, null);
    }

    protected override void Save()
    {
        // The declared charset is taken from the builder's own encoding, so it matches the bytes
        // actually written.
        PageBuilder().OpenTag(HtmlElementTag.Meta).SetAttribute(HtmlElement.CharSet, PageBuilder().Encoding.WebName).EndElement();
    }

    protected override string EndPage()
    {
        return null;
    }
}
