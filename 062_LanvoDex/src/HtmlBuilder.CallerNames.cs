// HtmlBuilder's members under the names 062 XhtmlTransitionalWriter calls them; it runs the same steps as Html5DocumentWriter (doctype, meta tag with one attribute pair, end of element, the output encoding), lined up by argument types.
using System.Text;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal partial class HtmlBuilder
{
    public HtmlBuilder ᜀ(string name, string publicId, string systemId, string subset) { return WriteDocType2(name, publicId, systemId, subset); }

    public HtmlBuilder ᜀ(HtmlElementTag tag) { return OpenTag(tag); }

    public HtmlBuilder ᜀ(HtmlElement attribute, string value) { return SetAttribute(attribute, value); }

    public HtmlBuilder ᜍ() { return EndElement(); }

    public Encoding ᜐ() { return Encoding; }
}
