/// <summary>
/// Turns the string carried by a resource request into a byte array and wraps it in a
/// ResourceResult. LoadResource builds a Uri from that string and passes it to ReadResourceBytes,
/// which picks a source by the URI's form. A data: URI has its payload Base64-decoded, an absolute
/// non-file URI is fetched over the network through DownloadResource, and a file URI or plain path
/// goes to StringBytesConverter.abcn. A null or empty string gives a result with null data.
/// </summary>
internal class UriResourceLoader : ResourceLoaderBase
{
    /// <summary>
    /// Extracts the <see cref="T:System.Byte" /> array represented by the provided
    /// <paramref name="uri" />.
    /// </summary>
    /// <param name="uri">
    /// The <see cref="T:System.Uri" /> from which to extract the <see cref="T:System.Byte" />
    /// array.
    /// </param>
    /// <returns>
    /// The extracted <see cref="T:System.Byte" /> array.
    /// </returns>
    private static byte[] ReadResourceBytes(System.Uri uri)
    {
        System.Text.RegularExpressions.Match match = null;
        string __dataUriPattern = "^\\s*data:(?<mediatype>[a-z]+/[-a-z0-9+.]+)?(?:;\\s*charset=(?<charset>[-a-z0-9]+))?(?<base64>;\\s*base64)?,(?<data>.+)";
        // Only a lowercase "data:" prefix, after leading spaces and tabs, gets to the
        // case-insensitive regex; if the regex then fails, control falls through to the path
        // handling below.
        if (uri.OriginalString.TrimStart(new char[] { ' ', '\t' }).StartsWith("data:"))
        {
            var __regex = new System.Text.RegularExpressions.Regex(__dataUriPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            match = __regex.Match(uri.OriginalString);
            if (match.Success)
            {
                // The data group goes straight to FromBase64String, which throws FormatException
                // on invalid text; for example "data:text/plain;base64,SGk=" yields two bytes.
                return System.Convert.FromBase64String(match.Groups["data"].Value);
            }
        }
        string localFileSystemPath;
        if (uri.IsAbsoluteUri)
        {
            if (uri.IsFile == false)
            {
                return DownloadResource(uri).ToArray();
            }
            else
            {
                localFileSystemPath = uri.LocalPath;
                return StringBytesConverter.abcn(localFileSystemPath);
            }
        }
        localFileSystemPath = uri.OriginalString;
        return StringBytesConverter.abcn(localFileSystemPath);
    }

    private static System.IO.MemoryStream DownloadResource(System.Uri uri)
    {
        var __webRequest = System.Net.WebRequest.Create(uri);

        __webRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
        using (var __httpResponse = (System.Net.HttpWebResponse)__webRequest.GetResponse())
        {
            using (var __sr = __httpResponse.GetResponseStream())
            {
                // ResponseUri is the address that finally answered the first request, after any
                // redirects, and the WebClient downloads again from it with the current user's
                // credentials.
                var uriResponse = __httpResponse.ResponseUri;
                using (var __wc = new System.Net.WebClient())
                {
                    __wc.UseDefaultCredentials = true;
                    return new System.IO.MemoryStream(__wc.DownloadData(uriResponse));
                }
            }
        }
    }

    public ResourceResult LoadResource(object context, ResourceRequest request)
    {
        if (request.xzf() == null || request.xzf().Length == 0)
        {
            return new ResourceResult(null);
        }
        byte[] imageData = null;
        // The Uri constructor throws UriFormatException on text it cannot parse, and nothing here
        // catches that or any read or download failure.
        imageData = ReadResourceBytes(new System.Uri(request.xzf()));
        return new ResourceResult(imageData);
    }
}
