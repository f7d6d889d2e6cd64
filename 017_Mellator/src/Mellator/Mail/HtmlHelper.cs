/*
 * Rewrites file references in HTML image sources, body and table backgrounds, and link hrefs so
 * they point at absolute locations. MakePathsAbsolute finds each attribute value with a regular
 * expression, unescapes it, skips cid: references and passes it to ResolvePath. ResolvePath
 * prefixes relative paths with the base directory, or with the site root from SiteUrl for paths
 * that start with a backslash.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Mellator.Mail {
  /// <summary>
  /// Static methods for handling HTML content
  /// </summary>
  public static class HtmlHelper {
    /// <summary>
    /// Finds paths in an HTML string and bases on the baseUrl, replaces the found paths with paths that are
    /// absolute in relation to baseUrl.
    /// </summary>
    public static string MakePathsAbsolute(string html, string baseUrl) {
      // Match indexes refer to the unmodified html, so offset adds the net growth of earlier
      // replacements. Replacing a 7-character value with a 10-character path plus 2 quotes adds 5.
      int offset = 0;

      Regex commentRe = new Regex(@"\<![ \r\n\t]*(--(?:[^\-]|(\r)|(\n)|(-[^\-]))*--[ \r\n\t]*)\>");
      commentRe.Replace(html, "<!-- comment removed -->");

      Regex re
        = new Regex(@"(?i:(<\s*IMG[^>]*SRC\s*=\s*)|(<\s*BODY[^>]*BACKGROUND\s*=\s*)|(<\s*TABLE[^>]*BACKGROUND\s*=\s*)|(<\s*LINK[^>]*HREF\s*=\s*))(?<file>(([\""])([^\""]*)[\""])|((['])([^']*)['])|([^\s>]+))([^>]*>)");

      foreach (Match match in re.Matches(html)) {
        string path = match.Groups["file"].Value;

        path = path.Replace("\"", "");
        path = Uri.UnescapeDataString(path);

        if (!path.StartsWith("cid:")) {
          path = ResolvePath(path, baseUrl);

          if (!path.Substring(2).Contains(":")) {
            Group group = match.Groups["file"];
            html = html.Substring(0, group.Index + offset) + "\"" + path + "\"" + html.Substring(group.Index + offset + group.Length);
            offset = offset - group.Length + path.Length + 2;
          }
        }
      }

      return html;
    }

    private static string ResolvePath(string path, string baseDirectory) {
      string tempPath = path;

      if (tempPath.ToLower().StartsWith("file:///")) { //C:
        tempPath = tempPath.Substring(8);
      }
      else if (tempPath.ToLower().StartsWith("file://")) { //Network path
        tempPath = tempPath.Substring(7);
      }
      else if (tempPath.Substring(1, 1) != ":" && !tempPath.StartsWith(@"\\") && !tempPath.Substring(2).Contains(":")) {
        if (tempPath.StartsWith(@"\")) {
          tempPath = SiteUrl(baseDirectory) + tempPath;
        }
        else {
          tempPath = baseDirectory + (string.IsNullOrEmpty(baseDirectory) ? "" : @"\") + tempPath;
        }
      }

      // A colon beyond a drive letter marks a URL, which gets forward slashes; all other paths get
      // backslashes, so img/a.png under base C:\mail becomes C:\mail\img\a.png.
      if (tempPath.Substring(2).Contains(":")) {
        tempPath = tempPath.Replace(@"\", "/");
      }
      else {
        tempPath = tempPath.Replace("/", @"\");
      }
      return tempPath;
    }

    private static string SiteUrl(string url) {
      var uri = new Uri(url);
      return uri.GetLeftPart(UriPartial.Authority);
    }
  }
}
