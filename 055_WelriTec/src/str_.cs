/*
 * Turns hyperlink and image XML nodes into document content. ParseHyperlink takes a picture from
 * the first matching child, or text from that child or the node, then sorts the target by prefix
 * and passes target, text, picture and link type to ᜍ().ᜀ. ParseImage looks for the image source
 * in a set order, appends the picture, can enlarge an exact-height table row, and then sizes the
 * picture with ApplyImageSize. Both methods decode inline data with DecodeDataUri and join
 * relative paths onto ᜐ() with CombinePath.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

internal partial class sprឺ : spr᠒, IDisposable
{
    private void ParseHyperlink(XmlNode node)
    {
        int key = 17;
        bool imageLoaded = false;
        HyperlinkType linkType = HyperlinkType.None;
        string text = null;
        string target = ᜀ(node, BookmarkStart.b("", key));
        ᜀ(node, BookmarkStart.b("", key));
        // The picture is created before the loop and is passed on at the end even when no image is
        // loaded into it.
        DocPicture picture = new DocPicture(ᜍ().Document);

        if (node.HasChildNodes)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                // The match ignores case. Only the first matching child is used, because the loop
                // breaks after handling it.
                if (child.LocalName.ToLower() != BookmarkStart.b("", key))
                {
                    continue;
                }

                string source = ᜀ(child, BookmarkStart.b("", key));
                string alternative = ᜀ(child, BookmarkStart.b("", key));
                // Inline data is tried first, then the plain path, then the path joined onto ᜐ(),
                // then the alternative text, and last an embedded resource.
                byte[] data = DecodeDataUri(source);
                if (data != null && data.Length > 0)
                {
                    picture.LoadImage(data);
                }
                else if (File.Exists(source))
                {
                    picture.LoadImage(Image.FromFile(source));
                }
                else if (File.Exists(CombinePath(ᜐ(), source)))
                {
                    picture.LoadImage(Image.FromFile(CombinePath(ᜐ(), source)));
                }
                else if (alternative != null && alternative.Length > 0)
                {
                    text = ᜁ(alternative);
                }
                else
                {
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(BookmarkStart.b("", key));
                    picture.LoadImage(Image.FromStream(stream));
                }
                // This flag is set on every branch, including the text one, so once a matching
                // child exists the node's inner text is never used.
                imageLoaded = true;
                break;
            }
        }

        if (!imageLoaded)
        {
            text = node.InnerText;
            if (text != null && text.Length > 0)
            {
                text = ᜁ(text);
            }
        }

        // The first prefix that matches wins, so the order of these checks matters. Only the
        // bookmark branch removes its prefix. Email and web targets are kept as they are.
        if (target.StartsWith(BookmarkStart.b("", key)))
        {
            linkType = HyperlinkType.Bookmark;
            target = target.Replace(BookmarkStart.b("", key), string.Empty);
        }
        else if (target.StartsWith(BookmarkStart.b("", key)))
        {
            linkType = HyperlinkType.EMailLink;
        }
        else if (target.StartsWith(BookmarkStart.b("", key)) || target.StartsWith(BookmarkStart.b("", key)))
        {
            linkType = HyperlinkType.WebLink;
        }
        else
        {
            linkType = HyperlinkType.FileLink;
            // Any other target counts as a file link and is prefixed with ᜐ() by plain
            // concatenation, with no joining string inserted as CombinePath would add.
            target = string.Concat(ᜐ(), target);
        }

        ᜍ().ᜀ(target, text, picture, linkType);
    }

    /// <summary>
    /// Attribute names are compared in lower case. Two names set height or width directly, and a
    /// third is split on ';' and ':' into alternating property and value parts.
    /// </summary>
    private void ApplyImageSize(XmlNode node, IPicture picture)
    {
        int key = 10;
        bool heightSet = false;
        bool widthSet = false;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            string name = attribute.Name.ToLower();
            if (name == BookmarkStart.b("", key))
            {
                picture.Height = Convert.ToSingle(fmq(attribute.Value));
                heightSet = true;
            }
            else if (name == BookmarkStart.b("", key))
            {
                picture.Width = Convert.ToSingle(fmq(attribute.Value));
                widthSet = true;
            }
            else if (name == BookmarkStart.b("", key))
            {
                string[] parts = attribute.Value.Split(new char[] { ';', ':' });
                // For "a:1;b:2" the parts are [a,1,b,2], which gives the pairs (a,1) and (b,2).
                // With a trailing ';' the last part stands alone, and the bound Length-1 skips it.
                for (int i = 0; i < parts.Length - 1; i += 2)
                {
                    string property = parts[i].ToLower().Trim();
                    string value = parts[i + 1].ToLower().Trim();
                    if (property == BookmarkStart.b("", key))
                    {
                        picture.Height = Convert.ToSingle(fmq(value));
                        heightSet = true;
                    }
                    else if (property == BookmarkStart.b("", key))
                    {
                        picture.Width = Convert.ToSingle(fmq(value));
                        widthSet = true;
                    }
                }
            }
        }

        // A size not given by any attribute comes from the image scaled by 0.75. For example, an
        // image 200 wide gets a width of 150.
        if (!widthSet && picture.Image != null)
        {
            picture.Width = picture.Image.Width * 0.75f;
        }
        if (!heightSet && picture.Image != null)
        {
            picture.Height = picture.Image.Height * 0.75f;
        }
    }

    private void ParseImage(XmlNode node)
    {
        int key = 7;
        string source = ᜀ(node, BookmarkStart.b("", key));
        IPicture picture = new DocPicture(flp.Document);
        byte[] data = DecodeDataUri(source);

        if (data != null && data.Length > 0)
        {
            picture = ᜍ().AppendPicture(data);
        }
        else if (Uri.IsWellFormedUriString(source, UriKind.Absolute))
        {
            using (WebClient client = new WebClient())
            using (Stream stream = client.OpenRead(source))
            {
                picture = ᜍ().AppendPicture(Image.FromStream(stream));
            }
        }
        else if (flw != null)
        {
            Uri address = new Uri(flw, source);
            using (WebClient client = new WebClient())
            using (Stream stream = client.OpenRead(address))
            {
                picture = ᜍ().AppendPicture(Image.FromStream(stream));
            }
        }
        else if (File.Exists(source))
        {
            picture = ᜍ().AppendPicture(Image.FromFile(source));
        }
        else if (File.Exists(CombinePath(ᜐ(), source)))
        {
            picture = ᜍ().AppendPicture(Image.FromFile(CombinePath(ᜐ(), source)));
        }
        else
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(BookmarkStart.b("", key));
            picture = ᜍ().AppendPicture(Image.FromStream(stream));
        }

        // The row grows only if its height type is Exactly and it is shorter than the picture.
        // This check uses the picture height before ApplyImageSize runs.
        if (ᜍ().Owner is TableCell)
        {
            TableCell cell = ᜍ().Owner as TableCell;
            TableRow ownerRow = cell.OwnerRow;
            if (ownerRow.Height < picture.Height && ownerRow.HeightType == TableRowHeightType.Exactly)
            {
                ownerRow.Height = picture.Height;
            }
        }

        ApplyImageSize(node, picture);
    }

    /// <summary>
    /// Strings are joined directly if the base ends with, or the relative path starts with, either
    /// checked string. Otherwise a joining string goes between them.
    /// </summary>
    private string CombinePath(string basePath, string relativePath)
    {
        int key = 8;
        if (basePath.EndsWith(BookmarkStart.b("", key))
            || basePath.EndsWith(BookmarkStart.b("", key))
            || relativePath.StartsWith(BookmarkStart.b("", key))
            || relativePath.StartsWith(BookmarkStart.b("", key)))
        {
            return basePath + relativePath;
        }
        return basePath + BookmarkStart.b("", key) + relativePath;
    }

    /// <summary>
    /// Returns null if there is no comma or if the header does not match flm. Otherwise it decodes
    /// the text after the first comma.
    /// </summary>
    private byte[] DecodeDataUri(string uri)
    {
        int separator = uri.IndexOf(',');
        if (separator == -1)
        {
            return null;
        }

        // The header keeps its comma, so for "p,q" the header is "p," and the content is "q".
        string header = uri.Substring(0, separator + 1).Trim();
        Match match = flm.Match(header);
        if (match == null || !match.Success)
        {
            return null;
        }

        string content = uri.Substring(separator + 1);
        // A non-empty group 3 in the match selects Base64 decoding. Otherwise the content is
        // URL-decoded into bytes.
        if (match.Groups[3].Value.Length > 0)
        {
            return Convert.FromBase64String(content);
        }
        return HttpUtility.UrlDecodeToBytes(content);
    }
}
