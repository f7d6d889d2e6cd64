/*
 * Imports HTML anchor and img nodes into the document being built. ImportHyperlink and
 * ImportImageNode each find an image by trying sources in turn: an inline data URI, a local file,
 * a path joined to BasePath, a download (images only) or an embedded resource. The result goes
 * onto the paragraph returned by GetOrCreateParagraph. DecodeDataUri returns null for anything it
 * cannot read, which sends callers on to the next source. CombinePath builds the BasePath-relative
 * candidate, and ApplyPictureSize then sizes the appended image from its style, width and height
 * attributes.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Text.RegularExpressions;
using WelriTec.Fields;
using System.Net;
using System.Drawing;
using System.Reflection;
using System.Web;
using Spire.CompoundFile.Doc;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    private void ImportHyperlink(XmlNode n)
    {
        // Records whether a child img was handled; while it stays false, the anchor's inner text
        // becomes the link text instead.
        bool hasContent = false;

        HyperlinkType type = HyperlinkType.None;
        string text = null;
        string src = null;
        string alt = null;
        string bookmarkName = GetAttributeValue(n, "name");
        GetAttributeValue(n, "id");
        // The picture is created before any image is found and is passed to UrlFieldAppend in
        // every case, so a text-only link still carries an unloaded picture object.
        DocPicture picture = new DocPicture(GetOrCreateParagraph().Document);

        if (n.HasChildNodes)
        {
            foreach (XmlNode node in n.ChildNodes)
            {
                // Only the first img child is used, because the break after handling it ends the
                // loop.
                if (node.LocalName.ToLower() != "img")
                    continue;

                src = GetAttributeValue(node, "src");
                alt = GetAttributeValue(node, "alt");
                byte[] data = DecodeDataUri(src);
                if (data != null && data.Length > 0)
                {
                    picture.LoadImage(data);
                }
                else if (File.Exists(src))
                {
                    picture.LoadImage(Image.FromFile(src));
                }
                else if (File.Exists(CombinePath(BasePath, src)))
                {
                    picture.LoadImage(Image.FromFile(CombinePath(BasePath, src)));
                }
                else if (alt != null && alt.Length > 0)
                {
                    // When no image source resolves, non-empty alt text becomes the link text and
                    // the picture stays unloaded.
                    text = TrimWhitespace(alt);
                }
                else
                {
                    // The last fallback loads an image from the executing assembly's embedded
                    // resources, so the link still shows a picture.
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ClipboardData.b("", 42));
                    picture.LoadImage(Image.FromStream(stream));
                }
                hasContent = true;
                break;
            }
        }

        if (!hasContent)
        {
            text = n.InnerText;
            if (text != null && text.Length > 0)
            {
                text = TrimWhitespace(text);
            }
        }

        //详细计算出超链接类型
        if (bookmarkName.StartsWith("#"))
        {
            // A leading '#' marks an in-document target; Replace strips every '#', so "#intro"
            // becomes "intro".
            type = HyperlinkType.Bookmark;
            bookmarkName = bookmarkName.Replace("#", string.Empty);
        }
        else if (bookmarkName.StartsWith("mailto"))
        {
            type = HyperlinkType.EMailLink;
        }
        else if (bookmarkName.StartsWith("http") || bookmarkName.StartsWith(ClipboardData.b("", 0)))
        {
            type = HyperlinkType.WebLink;
        }
        else
        {
            type = HyperlinkType.FileLink;
            // Any other value counts as a file link and is joined to BasePath by plain
            // concatenation, with no separator inserted, unlike CombinePath.
            bookmarkName = BasePath + bookmarkName;
        }

        GetOrCreateParagraph().UrlFieldAppend(bookmarkName, text, picture, type);
    }

    /// <summary>
    /// Attributes are applied in document order, so a later width or height, whether inside style
    /// or standalone, overwrites an earlier one.
    /// </summary>
    private void ApplyPictureSize(XmlNode n, IPicture picture)
    {
        bool findWidth = false;
        bool findHeight = false;

        foreach (XmlAttribute attr in n.Attributes)
        {
            switch (attr.Name.ToLower())
            {
                case "style":
                    string style = attr.Value;
                    // Splitting on both ';' and ':' yields alternating names and values:
                    // "width:100px;height:50px" gives width, 100px, height, 50px, read in pairs
                    // from i = 0. A trailing ';' adds an empty element that the i < count - 1
                    // bound skips.
                    string[] lst = style.Split(';', ':');
                    int i = 0, count = lst.Length;
                    while (i < count - 1)
                    {
                        string attribute = lst[i].ToLower().Trim();
                        string value = lst[i + 1].ToLower().Trim();
                        switch (attribute)
                        {
                            case "width":
                                picture.Width = Convert.ToSingle(ConvertToPoints(value));
                                findWidth = true;
                                break;
                            case "height":
                                picture.Height = Convert.ToSingle(ConvertToPoints(value));
                                findHeight = true;
                                break;
                        }
                        i += 2;
                    }
                    break;
                case "width":
                    picture.Width = Convert.ToSingle(ConvertToPoints(attr.Value));
                    findWidth = true;
                    break;
                case "height":
                    picture.Height = Convert.ToSingle(ConvertToPoints(attr.Value));
                    findHeight = true;
                    break;
            }
        }

        if (findWidth == false)
        {
            if (picture.Image != null)
            {
                // Without an explicit width, the image's pixel width is scaled by 0.75, the
                // points-per-pixel ratio at 96 DPI, so 200 px becomes 150 pt; height below works
                // the same way.
                picture.Width = picture.Image.Width * 0.75f;
            }
        }
        if (findHeight == false)
        {
            if (picture.Image != null)
            {
                picture.Height = picture.Image.Height * 0.75f;
            }
        }
    }

    /// <summary>
    /// 为了满足OFFICE 2007以上版本的效果，此处增加特别判断，如果图片超过单元格的高度，则修改单元格行高为图片高的高度。
    /// </summary>
    private void ImportImageNode(XmlNode n)
    {
        string src = GetAttributeValue(n, "src");//图片地址
        // This picture is a placeholder; every branch below replaces it with the one AppendPicture
        // returns.
        IPicture picture = new DocPicture(this.BodyRegions.Document);
        byte[] data = DecodeDataUri(src);
        if (data != null && data.Length > 0)
        {
            picture = GetOrCreateParagraph().AppendPicture(data);
        }
        else if (!Uri.IsWellFormedUriString(src, System.UriKind.Absolute))
        {
            // A relative src is resolved against BaseUri and downloaded when BaseUri is set; the
            // local file checks run only when BaseUri is null.
            if (this.BaseUri != null)
            {
                Uri imageUri = new Uri(BaseUri, src);

                using (WebClient wc = new WebClient())
                using (Stream stream = wc.OpenRead(imageUri))
                {
                    picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));
                }
            }
            else if (File.Exists(src))
            {
                picture = GetOrCreateParagraph().AppendPicture(Image.FromFile(src));
            }
            else if (File.Exists(CombinePath(BasePath, src)))
            {
                picture = GetOrCreateParagraph().AppendPicture(Image.FromFile(CombinePath(BasePath, src)));
            }
            else
            {
                // The final fallback appends an image from the assembly's embedded resources, so
                // an unresolved src still produces a picture.
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ClipboardData.b("", 16));
                picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));
            }
        }
        else
        {
            // A well-formed absolute src is downloaded directly.
            using (WebClient wc = new WebClient())
            using (Stream stream = wc.OpenRead(src))
            {
                picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));
            }
        }
        // In a table cell whose row height is Exactly, the row grows to the picture's height. This
        // runs before ApplyPictureSize, so it compares the height AppendPicture gave, not one set
        // by the node's attributes.
        if (GetOrCreateParagraph().Owner is TableCell)
        {
            TableCell c = GetOrCreateParagraph().Owner as TableCell;
            TableRow r = c.OwnerRow;
            if (r.HeightType == TableRowHeightType.Exactly)
            {
                if (r.Height < picture.Height)
                {
                    r.Height = picture.Height;
                }
            }
        }
        ApplyPictureSize(n, picture);
    }

    private string CombinePath(string basePath, string path)
    {
        // If the base already ends with either of two marker strings, or the path starts with
        // either of two, the parts are joined as they are; otherwise a third string is placed
        // between them.
        if (basePath.EndsWith(ClipboardData.b("", 50)) || basePath.EndsWith(ClipboardData.b("", 53))
            || path.StartsWith(ClipboardData.b("", 51)) || path.StartsWith(ClipboardData.b("", 54)))
        {
            return basePath + path;
        }
        return basePath + ClipboardData.b("", 52) + path;
    }

    //bse64编码转换图片形式
    private byte[] DecodeDataUri(string value)
    {
        // The first comma separates header from payload; with no comma the value is not treated as
        // a data URI, and null sends callers on to the next source.
        int i = value.IndexOf(',');
        if (-1 == i)
        {
            return null;
        }

        // The header, comma included and trimmed, must match CaseInsensitiveRegex, or null is
        // returned.
        string h = value.Substring(0, i + 1).Trim();
        Match m = this.CaseInsensitiveRegex.Match(h);
        if (!m.Success)
        {
            return null;
        }

        byte[] b = null;
        string s = value.Substring(i + 1);

        // A non-empty third regex group selects Base64 decoding of the payload; otherwise it is
        // URL-decoded to bytes.
        if (m.Groups[3].Value.Length > 0)
        {
            b = Convert.FromBase64String(s);
        }
        else
        {
            b = HttpUtility.UrlDecodeToBytes(s);
        }

        return b;
    }
}
