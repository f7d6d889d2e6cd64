/// <summary>
/// Holds constant media-type strings for OpenDocument text, OpenDocument text templates and a Sun
/// XML output type, alongside two long numeric constants.
/// </summary>
internal class OpenDocumentMimeTypes
{
	internal const string OpenDocumentTextMimeType = "application/vnd.oasis.opendocument.text";

	internal const string OpenDocumentTextTemplateMimeType = "application/vnd.oasis.opendocument.text-template";

	internal const long FirstNumericId = 204654174L;

	internal const long SecondNumericId = 697438692L;

	internal const string SunXmlOutputMimeType = "application/vnd.sun.xml.Output";
}
