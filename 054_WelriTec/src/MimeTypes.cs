/// <summary>
/// Holds MIME type strings for OpenDocument text and templates, two numeric signatures, and one
/// more Sun XML type string.
/// </summary>
internal class MimeTypes
{
    internal const string OdtMimeType = "application/vnd.oasis.opendocument.text";
    internal const string OdtTemplateMimeType = "application/vnd.oasis.opendocument.text-template";
    internal const long TextSignature = 204654174L;
    internal const long TemplateSignature = 697438692L;
    internal const string SunXmlOutputMimeType = "application/vnd.sun.xml.Output";
}
