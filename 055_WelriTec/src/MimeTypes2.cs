/// <summary>
/// Holds constant MIME type strings for OpenDocument text and text-template packages and a Sun XML
/// output type, plus two numeric constants.
/// </summary>
internal class MimeTypes2
{
	internal const string TextMimeType = "application/vnd.oasis.opendocument.text";

	internal const string TextTemplateMimeType = "application/vnd.oasis.opendocument.text-template";

	internal const long ContentMarkerA = 204654174L;

	internal const long ContentMarkerB = 697438692L;

	internal const string SunXmlOutputMimeType = "application/vnd.sun.xml.Output";

	public MimeTypes2()
	{
	}
}
