/// <summary>
/// Provide a list of Mime types.
/// </summary>
internal class MimeTypeConstants
{
    /// <summary>
    /// The two MIME strings differ only by the -template suffix, so a prefix check would match
    /// both, and only a whole-string comparison tells them apart.
    /// </summary>
    internal const string OdtMimeType = "application/vnd.oasis.opendocument.text";
    internal const string OdtTemplateMimeType = "application/vnd.oasis.opendocument.text-template";
    internal const long FirstMagicValue = 204654174L;
    internal const long SecondMagicValue = 697438692L;
    internal const string SunXmlOutputMimeType = "application/vnd.sun.xml.Output";
}
