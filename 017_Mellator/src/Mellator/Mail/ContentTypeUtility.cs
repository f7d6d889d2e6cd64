namespace Mellator.Mail
{
    /// <summary>
    /// Maps a file extension such as ".png" to its MIME type, as the framework's own table knows it.
    /// </summary>
    static class ContentTypeUtility
    {
        public static string ExtensionToContentType(string extension)
        {
            return System.Web.MimeMapping.GetMimeMapping("file" + extension);
        }
    }
}
