/// <summary>
/// Once we know file is zip we need to check mime type, could be OpenOffice document.
/// </summary>
internal class OpenDocumentConstants
{
    internal const string OdfTextMimeType = "application/vnd.oasis.opendocument.text";
    internal const string OdfTextTemplateMimeType = "application/vnd.oasis.opendocument.text-template";
    internal const long FirstVersionId = 204654174L;
    internal const long SecondVersionId = 697438692L;
    internal const string SunXmlOutputMimeType = "application/vnd.sun.xml.Output";
}
