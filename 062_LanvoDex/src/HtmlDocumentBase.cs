/*
 * Base for document types: it stores a fixed HtmlDocumentType chosen by the subclass constructor,
 * plus two flags that can be changed.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal abstract partial class HtmlDocumentBase
{
    private bool isEnabled;
    private bool isVisible;
    private readonly HtmlDocumentType documentType;

    protected HtmlDocumentBase(HtmlDocumentType documentType)
    {
        // Visible is set to true while isEnabled keeps its default of false, so a new document
        // starts visible but not enabled.
        this.isVisible = true;
        this.documentType = documentType;
    }

    public HtmlDocumentType DocumentType
    {
        get {
            return this.documentType;
        }
    }

    public bool IsEnabled
    {
        get {
            return this.isEnabled;
        }
        set {
            this.isEnabled = value;
        }
    }

    public bool IsVisible
    {
        get {
            return this.isVisible;
        }
        set {
            this.isVisible = value;
        }
    }
}
