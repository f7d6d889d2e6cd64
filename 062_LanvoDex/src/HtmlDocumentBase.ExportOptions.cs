// The export options 024 PdfToHtmlExporter sets on the HTML document options (its name for them is HtmlExportOptionsBase, whose 024 copy holds these members): enabled flag, conversion parameters, image conversion.
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal abstract partial class HtmlDocumentBase
{
    private PdfToHtmlParameter parameters;

    private bool convertImages;

    public void SetIsEnabled(bool value)
    {
        IsEnabled = value;
    }

    internal PdfToHtmlParameter Parameters()
    {
        return parameters;
    }

    internal void SetParameters(PdfToHtmlParameter value)
    {
        parameters = value;
    }

    public bool ConvertImages()
    {
        return convertImages;
    }

    public void SetConvertImages(bool value)
    {
        convertImages = value;
    }
}
