/*
 * Turns an HTML image element into a picture in the document being built. InsertImage tries each
 * possible source of the image in a fixed order: a data URI, an absolute URL, a URL relative to
 * baseUri, a local file and a path under the document folder. If none of them yields an image, it
 * adds a fallback picture from the assembly's resources instead. It then grows an exactly sized
 * table row to fit the picture, and finally hands the node to ApplyImageAttributes, which sets
 * size, rotation and text wrapping from the element's attributes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

internal partial class HtmlTableConverter
{
    /// <summary>
    /// Reads the element's attributes into the picture. Size set explicitly, either by attribute or
    /// by style, wins over the image's own size. Float and align are only collected during the loop
    /// and applied afterwards, so their order in the markup does not matter.
    /// </summary>
    private void ApplyImageAttributes(XmlNode node, IPicture picture)
    {
        bool widthSet = false;
        bool heightSet = false;
        string floatValue = string.Empty;
        string alignValue = string.Empty;
        // The enumerator is walked by hand with a finally that disposes it, which matches what a
        // foreach over the attributes would do.
        IEnumerator enumerator = node.Attributes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlAttribute current = (XmlAttribute)enumerator.Current;
                switch (current.Name.ToLower())
                {
                    case "height":
                        {
                            picture.Height = Convert.ToSingle(NormalizeLength(current.Value));
                            heightSet = true;
                            break;
                        }
                    case "width":
                        {
                            picture.Width = Convert.ToSingle(NormalizeLength(current.Value));
                            widthSet = true;
                            break;
                        }
                    case "rotation":
                        {
                            (picture as DocPicture).Rotation = Convert.ToSingle(current.Value);
                            break;
                        }
                    case "style":
                        {
                            // Splitting on both ';' and ':' makes keys and values alternate. For
                            // example, "width:120px;float:right" gives width, 120px, float, right,
                            // and the loop reads them two at a time. A trailing ';' adds one empty
                            // last element, and the length - 1 bound stops the loop before it
                            // would pair that element with nothing.
                            string[] parts = current.Value.Split(new char[] { ';', ':' });
                            int index = 0;
                            int length = parts.Length;
                            while (index < (length - 1))
                            {
                                string key = parts[index].ToLower().Trim();
                                string value = parts[index + 1].ToLower().Trim();
                                if (key == "height")
                                {
                                    picture.Height = Convert.ToSingle(NormalizeLength(value));
                                    heightSet = true;
                                }
                                else if (key == "width")
                                {
                                    float width = Convert.ToSingle(NormalizeLength(value));
                                    // A width of zero or less in the style is ignored. That leaves
                                    // widthSet false, so the image's own width applies further
                                    // down. The height branch has no such check.
                                    if (width > 0f)
                                    {
                                        picture.Width = width;
                                        widthSet = true;
                                    }
                                }
                                else if (key == "float")
                                {
                                    floatValue = value;
                                }
                                index += 2;
                            }
                            break;
                        }
                    case "align":
                        {
                            alignValue = current.Value.ToLower();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Float takes priority over align. A right alignment is used when float is "right", or
        // when align is "right" and no float was given. With float "none" and align "right",
        // neither branch runs and wrapping is left unchanged. With float "left" and align "right",
        // the left branch runs.
        if ((floatValue == "right") || ((alignValue == "right") && string.IsNullOrEmpty(floatValue)))
        {
            picture.TextWrappingStyle = TextWrappingStyle.Square;
            picture.HorizontalAlignment = ShapeHorizontalAlignment.Right;
            picture.HorizontalOrigin = HorizontalOrigin.Column;
            picture.VerticalAlignment = ShapeVerticalAlignment.None;
            picture.VerticalOrigin = VerticalOrigin.Line;
        }
        else if ((floatValue == "left") || (alignValue == "left"))
        {
            picture.TextWrappingStyle = TextWrappingStyle.Square;
            picture.HorizontalAlignment = ShapeHorizontalAlignment.Left;
            picture.HorizontalOrigin = HorizontalOrigin.Column;
            picture.VerticalAlignment = ShapeVerticalAlignment.None;
            picture.VerticalOrigin = VerticalOrigin.Line;
        }
        // Falls back to the loaded image's size scaled by 0.75 when no width was given. For
        // example, an image 200 wide gets width 150.
        if (!widthSet && (picture.Image != null))
        {
            picture.Width = picture.Image.Width * 0.75f;
        }
        if (!heightSet && (picture.Image != null))
        {
            picture.Height = picture.Image.Height * 0.75f;
        }
    }

    /// <summary>
    /// Any exception while fetching or decoding is caught and discarded. The picture then keeps no
    /// image, and that is what sends control to the fallback block below.
    /// </summary>
    private void InsertImage(XmlNode node)
    {
        TableRow row = null;
        string uri = this.GetAttributeValue(node, "ImageFilePath");
        IPicture paraItem = new DocPicture((IDocument)this.bodyRegions.Document);
        try
        {
            byte[] buffer = this.DecodeDataUri(uri);
            if ((buffer != null) && (buffer.Length > 0))
            {
                paraItem = this.GetCurrentParagraph().AppendPicture(buffer);
            }
            else if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
            {
                using (WebClient webClient = new WebClient())
                {
                    // Default credentials are attached only when the image's scheme and server
                    // match baseUri, as checked by IsDocumentOrigin.
                    if (this.IsDocumentOrigin(new Uri(uri, UriKind.Absolute)))
                    {
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                    }
                    webClient.Headers.Set("User-Agent", "Mozilla/2.0 (compatible; MSIE 3.0; Windows 95)");
                    using (Stream stream = webClient.OpenRead(uri))
                    {
                        paraItem = this.GetCurrentParagraph().AppendPicture(Image.FromStream(stream));
                    }
                }
            }
            else if (this.baseUri != null)
            {
                Uri imageUri = new Uri(this.baseUri, uri);
                using (WebClient imageWeb = new WebClient())
                {
                    if (this.IsDocumentOrigin(imageUri))
                    {
                        imageWeb.Credentials = CredentialCache.DefaultCredentials;
                    }
                    imageWeb.Headers.Set("User-Agent", "Mozilla/2.0 (compatible; MSIE 3.0; Windows 95)");
                    using (Stream stream = imageWeb.OpenRead(imageUri))
                    {
                        paraItem = this.GetCurrentParagraph().AppendPicture(Image.FromStream(stream));
                    }
                }
            }
            else if (File.Exists(uri))
            {
                paraItem = this.GetCurrentParagraph().AppendPicture(Image.FromFile(uri));
            }
            else if (File.Exists(this.JoinPaths(this.GetDocumentPath(), uri)))
            {
                paraItem = this.GetCurrentParagraph().AppendPicture(Image.FromFile(this.JoinPaths(this.GetDocumentPath(), uri)));
            }
        }
        catch (Exception)
        {
        }
        // Runs when every source failed or none applied. It appends the picture loaded from the
        // embedded "qq.png" resource.
        if (paraItem.Image == null)
        {
            Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WelriTec.Documents.qq.png");
            paraItem = this.GetCurrentParagraph().AppendPicture(Image.FromStream(manifestResourceStream));
            // Alt text is written only while fieldStack holds entries. It is appended after the
            // fallback picture, coloured blue and underlined, and then the current character
            // format is applied to it.
            if (this.fieldStack.Count > 0)
            {
                string altText = this.GetAttributeValue(node, "alt");
                if (!string.IsNullOrEmpty(altText) && (altText.Length > 0))
                {
                    altText = this.PrepareAltText(altText);
                    TextRange range = this.GetCurrentParagraph().AppendText(altText);
                    range.CharacterFormat.SetColor(Color.Blue);
                    range.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    this.ApplyCharacterFormat(range);
                }
            }
        }
        if (this.GetCurrentParagraph().Owner is TableCell)
        {
            TableCell owner = this.GetCurrentParagraph().Owner as TableCell;
            row = owner.OwnerRow;
            // Only rows with an exact height are changed, and only to grow them. This step runs
            // before ApplyImageAttributes, so it compares against the picture's height before any
            // width or height attributes are applied.
            if ((row.HeightType == TableRowHeightType.Exactly) && (row.Height < paraItem.Height))
            {
                row.Height = paraItem.Height;
            }
        }
        this.ApplyImageAttributes(node, paraItem);
    }

    /// <summary>
    /// Returns true only when baseUri and target are both absolute and share scheme, host and port,
    /// compared without regard to case.
    /// </summary>
    private bool IsDocumentOrigin(Uri target)
    {
        return (this.baseUri != null) && this.baseUri.IsAbsoluteUri && target.IsAbsoluteUri
            && (Uri.Compare(target, this.baseUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
    }

    /// <summary>
    /// Joins with a backslash unless one side already supplies it. For example, "C:\docs" and
    /// "img\a.png" give "C:\docs\img\a.png".
    /// </summary>
    private string JoinPaths(string basePath, string relativePath)
    {
        if (basePath.EndsWith(@"\") || relativePath.StartsWith(@"\"))
        {
            return (basePath + relativePath);
        }
        return (basePath + @"\" + relativePath);
    }

    /// <summary>
    /// Returns null when the value has no comma or its prefix does not match dataUriPattern.
    /// Otherwise it returns the decoded bytes of everything after the first comma.
    /// </summary>
    private byte[] DecodeDataUri(string value)
    {
        int num = value.IndexOf(',');
        if (num == -1)
        {
            return null;
        }
        // The prefix passed to the pattern includes the comma itself, for example
        // "data:image/png;base64,".
        Match match = this.dataUriPattern.Match(value.Substring(0, num + 1).Trim());
        if ((match != null) && match.Success)
        {
            byte[] buffer = null;
            string s = value.Substring(num + 1);
            // When the pattern's third group captured text, the payload is read as Base64.
            // Otherwise it is URL-decoded into bytes. A malformed Base64 payload throws here, and
            // InsertImage catches that.
            if (match.Groups[3].Value.Length > 0)
            {
                buffer = Convert.FromBase64String(s);
            }
            else
            {
                buffer = HttpUtility.UrlDecodeToBytes(s);
            }
            return buffer;
        }
        return null;
    }
}
