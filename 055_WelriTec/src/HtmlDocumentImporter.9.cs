/*
 * Turns HTML nodes into content of the WelriTec document being built: images, inline formatting
 * elements and block elements. ImportImage tries several sources for a picture in turn, and falls
 * back to an embedded resource image when none of them yields one. ApplyInlineFormatting and
 * ImportBlockNode work the same way: they adjust the shared formatting state or the current
 * paragraph, then recurse through ConvertNodes into the child nodes. ApplyInlineFormatting then
 * undoes its nesting through StyleFlagStack, currentParagraph and PopListLevel once the children
 * are done.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Net;
using System.Reflection;
using WelriTec.Collections;
using System.Web;

internal partial class HtmlDocumentImporter
{
    private void ImportImage(XmlNode node)
    {
        var src = GetAttributeValue(node, ColumnCollection.b("", 3));

        // The picture starts as an empty DocPicture. If no branch below appends a real one, or any
        // branch throws, this object survives to the Image null check, which swaps in the fallback
        // picture.
        IPicture picture = new DocPicture(bodyRegions.Document);

        try
        {
            // Sources are tried in a fixed order: inline data, an absolute URL, a URL relative to
            // BaseUri, a file path as given, then a file path under the base directory. The first
            // one that succeeds wins.
            byte[] imgbits = DecodeDataUri(src);

            if (imgbits != null && imgbits.Length > 0)
            {
                picture = GetOrCreateParagraph().AppendPicture(imgbits);
            }
            else if (Uri.IsWellFormedUriString(src, UriKind.Absolute))
            {
                using (WebClient webClient = new WebClient())
                {
                    // Default credentials are attached only when the image's scheme and server
                    // match BaseUri, so other hosts get anonymous requests.
                    if (BaseUri != null && Uri.Compare(new Uri(src), BaseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                    }
                    webClient.Headers.Set(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
                    using (Stream stream = webClient.OpenRead(src))
                    {
                        picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));
                    }
                }
            }
            else if (BaseUri != null)
            {
                // Only reached when src is not an absolute URL, so it is resolved against BaseUri,
                // for example a relative path against the page's address.
                Uri uri = new Uri(BaseUri, src);

                using (WebClient webClient = new WebClient())
                {
                    if (Uri.Compare(uri, BaseUri, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                    }
                    webClient.Headers.Set(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
                    using (Stream stream = webClient.OpenRead(uri))
                    {
                        picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));
                    }
                }
            }
            else if (File.Exists(src))
            {
                picture = GetOrCreateParagraph().AppendPicture(Image.FromFile(src));
            }
            else if (File.Exists(CombineUrl(GetBaseDirectory(), src)))
            {
                // The base directory and the relative src are joined with CombineUrl before
                // checking that the file exists.
                picture = GetOrCreateParagraph().AppendPicture(Image.FromFile(CombineUrl(GetBaseDirectory(), src)));
            }
        }
        catch (Exception)
        {
        }

        // This also runs after an exception was swallowed above, such as a bad base64 payload or
        // an image stream GDI+ cannot read.
        if (picture.Image == null)
        {
            // Replaced with invalid picture.
            var assembly = Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream(ColumnCollection.b("", 19));
            picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(stream));

            // Anchor
            if (FieldStack.Count > 0)
            {
                var titleAnchor = GetAttributeValue(node, ColumnCollection.b("", 8));
                if (!string.IsNullOrEmpty(titleAnchor))
                {
                    titleAnchor = TrimText(titleAnchor);

                    var link = GetOrCreateParagraph().AppendText(titleAnchor);
                    link.CharacterFormat.TextColor = Color.Blue;
                    link.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                    ApplyCharacterFormat(link);
                }
            }
        }

        // Fix a little style issue: table row height exactly and picture is bigger than row height case.
        if (GetOrCreateParagraph().Owner is TableCell)
        {
            var row = ((TableCell)GetOrCreateParagraph().Owner).OwnerRow;
            if (row.HeightType == TableRowHeightType.Exactly && row.Height < picture.Height)
                row.Height = picture.Height;
        }

        this.ApplyPictureProperties(node, picture);
    }

    /// <summary>
    /// Puts one separator between the two parts unless A_0 already ends with it or A_1 already
    /// starts with it. If both have it, the plain concatenation keeps both copies.
    /// </summary>
    private string CombineUrl(string A_0, string A_1)
    {
        if (A_0.EndsWith(ColumnCollection.b("", 9)) || A_1.StartsWith(ColumnCollection.b("", 9)))
            return A_0 + A_1;

        return A_0 + ColumnCollection.b("", 9) + A_1;
    }

    /// <summary>
    /// Convert to bytes array, simple base64 string.
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    private byte[] DecodeDataUri(string src)
    {
        // Only the first comma matters: everything before it, including the comma, is the header,
        // and everything after it is the payload.
        int index = src.IndexOf(',');

        // Not base64 string
        if (index == -1)
            return null;

        byte[] imgbits = null;

        var mimeType = src.Substring(0, index + 1).Trim();
        var match = DataUriPattern.Match(mimeType);

        // base64
        string base64String = src.Substring(index + 1);
        if (match.Success)
        {
            // A non-empty third group in DataUriPattern selects base64 decoding, which throws
            // FormatException on malformed input. Otherwise the payload is URL-decoded. A header
            // that does not match returns null, so ImportImage moves on to its URL and file
            // branches.
            imgbits = match.Groups[3].Value.Length > 0
                          ? Convert.FromBase64String(base64String)
                          : HttpUtility.UrlDecodeToBytes(base64String);
        }

        return imgbits;
    }

    private void ApplyInlineFormatting(XmlNode node)
    {
        var name = node.Name.ToLower();
        if (name == ColumnCollection.b("", 40))
            return;

        // Font style
        ElementState format = ImportAttributes(node);
        // The stack depth is taken after ImportAttributes. PopListLevel later learns whether the
        // child conversion left formatStack at the same depth.
        int stackSize = formatStack.Count;
        bool hasGroupNest = false;

        if (name == ColumnCollection.b("", 41) || name == ColumnCollection.b("", 42))
        {
            format.Bold = true;
        }
        else if (name == ColumnCollection.b("", 43) || name == ColumnCollection.b("", 44)
                 || name == ColumnCollection.b("", 45) || name == ColumnCollection.b("", 46)
                 || name == ColumnCollection.b("", 47))
        {
            format.StrikeThrough = true;
        }
        else if (name == ColumnCollection.b("", 48))
        {
            format.Italic = true;
        }
        else if (name == ColumnCollection.b("", 49) || name == ColumnCollection.b("", 50))
        {
            format.Hidden = true;
        }
        else if (name == ColumnCollection.b("", 51))
        {
            // A negative size means no size is set yet, so 10 is assumed first. An unset size
            // therefore becomes 8, while an explicit 14 becomes 12.
            if (format.FontSize < 0f)
                format.FontSize = 10f;
            format.FontSize = format.FontSize - 2f;
        }
        else if (name == ColumnCollection.b("", 52))
        {
            format.FontSize = format.FontSize + 2f;
        }
        else if (name == ColumnCollection.b("", 53) || name == ColumnCollection.b("", 54)
                 || name == ColumnCollection.b("", 55) || name == ColumnCollection.b("", 56))
        {
            format.FontName = ColumnCollection.b("", 57);
            format.FontSize = 10f;
        }
        else if (name == ColumnCollection.b("", 58))
        {
            string color = this.GetAttributeValue(node, ColumnCollection.b("", 59));
            string face = this.GetAttributeValue(node, ColumnCollection.b("", 60));
            if (color.Length > 0)
                format.ForeColor = ColorParser.Parse(color);
            if (face.Length > 0)
                format.FontName = face;

            string fontSize = this.GetAttributeValue(node, ColumnCollection.b("", 61));
            // The size attribute is applied only when no size has been set yet, so a size already
            // given by ImportAttributes takes priority.
            if (fontSize.Length > 0 && format.IsSizeDefault)
                this.ApplyFontSize(fontSize, format);
        }
        else if (name == ColumnCollection.b("", 62))
        {
            // Clearing currentParagraph makes the children start a new paragraph. The push is
            // paired with the pop after ConvertNodes through hasGroupNest.
            currentParagraph = null;
            if (!format.HasChanged)
            {
                StyleFlagStack.Push(true);
                hasGroupNest = true;
                this.ApplyListState(true, node, format);
            }
        }
        else if (name == ColumnCollection.b("", 63))
        {
            currentParagraph = null;
            if (!format.HasChanged)
            {
                StyleFlagStack.Push(true);
                hasGroupNest = true;
                this.ApplyListState(false, node, format);
            }
        }
        else if (name == ColumnCollection.b("", 64))
        {
            format.ForeColor = Color.Blue;
            format.Italic = true;
        }
        else if (name == ColumnCollection.b("", 65))
        {
            format.ScriptPosition = SubSuperScript.SuperScript;
        }
        else if (name == ColumnCollection.b("", 66))
        {
            format.ScriptPosition = SubSuperScript.SubScript;
        }

        this.ConvertNodes(node.ChildNodes);

        // The paragraph is cleared again so that content after this element does not continue the
        // paragraph its children used.
        if (hasGroupNest)
        {
            StyleFlagStack.Pop();
            currentParagraph = null;
        }

        this.PopListLevel(stackSize == formatStack.Count);
    }

    private void ApplyFontSize(string fontSize, ElementState format)
    {
        bool increase = false;
        bool decrease = false;
        bool notNumber = false;

        // A leading sign prefix makes the value relative to a base of 3. The sign character is
        // removed before the digit check.
        if (fontSize.StartsWith(ColumnCollection.b("", 67)))
        {
            increase = true;
            fontSize = fontSize.Substring(1, fontSize.Length - 1);
        }
        else if (fontSize.StartsWith(ColumnCollection.b("", 68)))
        {
            decrease = true;
            fontSize = fontSize.Substring(1, fontSize.Length - 1);
        }

        // Every remaining character must be a digit. An empty remainder, such as a lone sign,
        // passes this check, and Convert.ToInt32 then throws. A digit string too long for an int
        // throws OverflowException.
        for (int i = 0; i < fontSize.Length; i++)
        {
            if (!char.IsDigit(fontSize[i]))
            {
                notNumber = true;
                break;
            }
        }

        if (notNumber)
        {
            format.FontSize = 12f;
            return;
        }

        // Example: the increase prefix followed by 2 gives 3 + 2 = 5, which maps to 18pt. The
        // decrease prefix followed by 2 gives 3 - 2 = 1, which is clamped to 7.5pt.
        int value = Convert.ToInt32(fontSize);
        if (increase)
            value = 3 + value;
        else if (decrease)
            value = 3 - value;

        if (value <= 1)
        {
            format.FontSize = 7.5f;
            return;
        }

        if (value >= 7)
        {
            format.FontSize = 36f;
            return;
        }

        // Values from 2 to 6 map to point sizes here. Anything at or below 1, or at or above 7,
        // has already returned.
        switch (value)
        {
            case 2:
                format.FontSize = 10f;
                break;
            case 3:
                format.FontSize = 12f;
                break;
            case 4:
                format.FontSize = 13.5f;
                break;
            case 5:
                format.FontSize = 18f;
                break;
            case 6:
                format.FontSize = 24f;
                break;
        }
    }

    private void ApplyListState(bool eastAsian, XmlNode node, ElementState sf)
    {
        // The flag chooses which of the two script properties is set on the state; the other one
        // is left unchanged.
        if (eastAsian)
            sf.IsEastAsian = true;
        else
            sf.IsComplexScript = true;

        if (node.ParentNode != null && node.ParentNode.Name != null)
        {
            // When the parent element's lowercased name matches this one, the list level is reset
            // to -1.
            if (node.ParentNode.Name.ToLower() == ColumnCollection.b("", 13))
            {
                listLevel = -1;
            }
        }
    }

    private void ImportBlockNode(XmlNode node)
    {
        // The pending paragraph format is applied only when the node is not a leading node.
        if (!IsLeadingNode(node))
            ApplyParagraphFormat2();

        if (currentParagraph != null)
        {
            this.ApplyNodeListFormat(currentParagraph.Format, GetOrCreateState(), node);

            // When state key 25 is present and the paragraph belongs to a list level, SpaceBefore
            // is added to the left indent on top of the list's own indentation.
            if (GetOrCreateState().HasKey(25) && currentParagraph.ListFormat.CurrentListLevel != null)
                currentParagraph.Format.LeftIndent += GetOrCreateState().SpaceBefore;
        }

        ApplyParagraphStyle();

        // Node formatting is skipped only when the first child has the specific name checked here.
        // Nodes without children always get it.
        if (!node.HasChildNodes || node.FirstChild.Name.ToLower() != ColumnCollection.b("", 10))
            TryApplyNodeFormat(node);

        this.ConvertNodes(node.ChildNodes);
    }
}
