using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

using LanvoDex.Actions;

/// <summary>
/// Loads image bytes from a file, from embedded data or from a web address
/// </summary>
class ImageLoader : FontResourceFactory
{
    #region Static Methods
    /// <summary>
    /// Read real bytes from the source
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    private static byte[] ReadBytes(Uri src)
    {
        if (src.OriginalString.TrimStart(' ', '\t').StartsWith(PdfNamedAction.b("3l`jnuoEbwms6n{vg1p@jlpl`]gqv", 12)))
        {
            var m_EmbeddedImageRegex = new Regex("^data:image/[^;]+;base64,(?<data>.*)$", RegexOptions.IgnoreCase);
            var m_Match = m_EmbeddedImageRegex.Match(src.OriginalString);
            if (m_Match.Success)
                return Convert.FromBase64String(m_Match.Groups["data"].Value);
        }

        if (src.IsFile == true || !src.IsAbsoluteUri)
        {
            return Guard.abpn(src.IsAbsoluteUri ? src.LocalPath : src.OriginalString);            
        }
        else
        {
            return Download(src).ToArray();
        }
    }

    /// <summary>
    /// Read bytes by an uri for uri recource from the source
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    private static System.IO.MemoryStream Download(Uri src)
    {
        WebRequest req = WebRequest.Create(src);
        req.Credentials = CredentialCache.DefaultCredentials;
        using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
        using (System.IO.Stream input = res.GetResponseStream())
        {
            Uri srcf = res.ResponseUri;
            using (WebClient client = new WebClient())
            {
                client.UseDefaultCredentials = true;
                return new System.IO.MemoryStream(client.DownloadData(srcf));
            }
        }
    }
    #endregion

    #region Members
    /// <summary>
    /// Get bytes from the source
    /// </summary>
    /// <param name="pathOrUri">The source</param>
    /// <param name="fileInfo">Information for getting bytes</param>
    /// <returns>Found bytes</returns>
    public EncodedResource CreateImageData(object pathOrUri, FontKey fileInfo)
    {
        if (fileInfo.ylz() != null && fileInfo.ylz().Length != 0)
            return new EncodedResource( ReadBytes( new System.Uri(fileInfo.ylz()) ));

        return new EncodedResource((byte[])null);
    }
    #endregion
}
