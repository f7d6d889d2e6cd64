/*
 * Builds values from the current web request and from file paths: a base URL of scheme plus host,
 * and file names cut from a path, one of them tagged with a zoom percentage.
 */
using System.IO;
using System.Web;

internal class UrlHelper
{
    internal static string GetHostUrl()
    {
        string text = HttpContext.Current.Request.Url.Host;
        // When the host equals the string from b("", 12), Authority replaces it, and Authority
        // includes any non-default port.
        if (text.Equals(Spire.PdfViewer.Forms.PdfPagePonit.b("", 12)))
        {
            text = HttpContext.Current.Request.Url.Authority;
        }

        return HttpContext.Current.Request.Url.Scheme + Spire.PdfViewer.Forms.PdfPagePonit.b("", 12) +
               text;
    }

    internal static string GetBaseFileName(string filePath)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            string text = Path.GetFileName(filePath);
            // Drops as many trailing characters as the string from b("", 4) has, so a shorter file
            // name makes Substring throw.
            text = text.Substring(0, text.Length - Spire.PdfViewer.Forms.PdfPagePonit.b("", 4).Length);
            return text;
        }

        return string.Empty;
    }

    internal static string BuildFileName(string filePath, float zoom)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            string text = Path.GetFileName(filePath);
            text = text.Substring(0, text.Length - Spire.PdfViewer.Forms.PdfPagePonit.b("", 1).Length);
            // The zoom becomes a percentage, so 1.5 appears as 150, placed between two copies of
            // the b("", 1) string.
            return text + Spire.PdfViewer.Forms.PdfPagePonit.b("", 1) + zoom *
                100f + Spire.PdfViewer.Forms.PdfPagePonit.b("", 1);
        }

        return string.Empty;
    }
}
