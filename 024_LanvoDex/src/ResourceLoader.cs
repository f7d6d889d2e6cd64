/*
 * Turns the URI string from a FontKey into bytes wrapped in a ContentSource: strings matching a
 * prefix and pattern are Base64-decoded, file or relative URIs go through sprḬ.ᜌ, and other
 * absolute URIs are downloaded with default credentials.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class ResourceLoader : ContentEncoder
{
    private static byte[] ReadBytes(Uri uri)
    {
        // Spaces and tabs are trimmed only for this prefix test; the regex runs on the untrimmed
        // string, and a failed match falls through to the file and network branches.
        if (uri.OriginalString.TrimStart(new char[] { ' ', '\t' }).StartsWith(PdfNamedAction.b("Ṯὲ⁶≸ⱺⱼ◾⩀⩂⍄⩆⭈⥊ⵌ║⍎⭐⡒⅔⇖≘⡚⡜⩞⩠⡢⥤⡦㍨㝪㍬㉮㙰㕲㉴╶▸╺☼✾Ⰰ㈂䄄へㄺㅼㅾㅀ⍂⬄⼦止", 7)))
        {
            Regex regex = new Regex(PdfNamedAction.b("", 7), RegexOptions.IgnoreCase);
            Match match = regex.Match(uri.OriginalString);
            if (match.Success)
            {
                return Convert.FromBase64String(match.Groups[PdfNamedAction.b("", 7)].Value);
            }
        }

        if (uri.IsFile || !uri.IsAbsoluteUri)
        {
            // LocalPath is unavailable on a relative Uri, so its original text serves as the path.
            string path = uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString;
            return sprḬ.ᜌ(path);
        }

        return Download(uri).ToArray();
    }

    private static MemoryStream Download(Uri uri)
    {
        WebRequest request = WebRequest.Create(uri);
        request.Credentials = CredentialCache.DefaultCredentials;
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            using (Stream responseStream = response.GetResponseStream())
            {
                // ResponseUri reflects any redirect the first request followed, and the second
                // download targets it, so the content is requested twice.
                Uri responseUri = response.ResponseUri;
                using (WebClient client = new WebClient())
                {
                    client.UseDefaultCredentials = true;
                    return new MemoryStream(client.DownloadData(responseUri));
                }
            }
        }
    }

    public ContentSource LoadResource(object owner, FontKey key)
    {
        // Null or empty yields a ContentSource without bytes rather than a Uri constructor
        // exception.
        if (key.ᜀ() == null || key.ᜀ().Length == 0)
        {
            return new ContentSource((byte[])null);
        }

        return new ContentSource(ReadBytes(new Uri(key.ᜀ())));
    }
}
