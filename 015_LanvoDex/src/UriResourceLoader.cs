/*
 * Returns the bytes named by the event text in an EncodedPayload, or a null payload for null or
 * empty text. ReadBytes tries an inline base64 match, then a local file, then a download for other
 * absolute URIs, and finally the raw string as a file path.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.IO;
using LanvoDex.Actions;
using System.Text.RegularExpressions;
internal class UriResourceLoader : FontLoader
{
public EncodedPayload Load(object sender, TextEventArgs e)
{
if (e.Text() == null)
{
return new EncodedPayload(null);
}
if (e.Text().Length == 0)
{
return new EncodedPayload(null);
}
return new EncodedPayload(ReadBytes(new Uri(e.Text())));
}
private static byte[] ReadBytes(Uri uri)
{
Regex regex;
Match match;
// Only this prefix test ignores leading spaces and tabs; if the regex then fails to match, the
// file and web branches still run.
if (uri.OriginalString.TrimStart(new char[] { ' ', '\t' }).StartsWith(PdfNamedAction.b(string.Empty, 12)))
{
regex = new Regex(PdfNamedAction.b(string.Empty, 12), RegexOptions.IgnoreCase);
match = regex.Match(uri.OriginalString);
if (match.Success)
{
return Convert.FromBase64String(match.Groups[PdfNamedAction.b(string.Empty, 12)].Value);
}
}
if (uri.IsFile)
{
return DataUtilities.ReadFileBytes(uri.LocalPath);
}
if (uri.IsAbsoluteUri)
{
return UriResourceLoader.DownloadStream(uri).ToArray();
}
return DataUtilities.ReadFileBytes(uri.OriginalString);
}
private static MemoryStream DownloadStream(Uri uri)
{
WebRequest request;
MemoryStream result;
request = WebRequest.Create(uri);
request.Credentials = CredentialCache.DefaultCredentials;
// This response supplies only its ResponseUri; the bytes come from a second WebClient request to
// that address.
using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
using (Stream responseStream = response.GetResponseStream())
{
Uri responseUri = response.ResponseUri;
using (WebClient client = new WebClient())
{
client.UseDefaultCredentials = true;
result = new MemoryStream(client.DownloadData(responseUri));
}
}
return result;
}
}
