internal partial class HtmlDocumentImporter : ContentWriterBase, System.IDisposable {
    /// <summary>
    /// Reads the element's attributes into picture size, rotation and wrapping. Any size not given
    /// in markup falls back to the loaded image's dimensions. Because attributes are read in
    /// document order, a later duplicate overwrites an earlier one.
    /// </summary>
    private void ApplyPictureAttributes(System.Xml.XmlNode node, WelriTec.Interface.IPicture picture) {
        int key = 17;
        // These flags record whether markup supplied a size, so the image-based defaults at the
        // end apply only to missing dimensions.
        bool heightSet = false;
        bool widthSet = false;
        // Float and align are only collected inside the loop and resolved afterwards, so their
        // relative attribute order does not matter.
        string floatValue = string.Empty;
        string alignValue = string.Empty;
        foreach (System.Xml.XmlAttribute attribute in node.Attributes) {
            // Lowercasing makes attribute-name matching case-insensitive. The values are not
            // lowercased here, except for align.
            string name = attribute.Name.ToLower();
            if (name == WelriTec.BookmarkStart.b("", key)) {
                picture.Height = System.Convert.ToSingle(ConvertLength(attribute.Value));
                heightSet = true;
            } else if (name == WelriTec.BookmarkStart.b("", key)) {
                picture.Width = System.Convert.ToSingle(ConvertLength(attribute.Value));
                widthSet = true;
            } else if (name == WelriTec.BookmarkStart.b("", key)) {
                (picture as WelriTec.Fields.DocPicture).Rotation = System.Convert.ToSingle(attribute.Value);
            } else if (name == WelriTec.BookmarkStart.b("", key)) {
                // Splitting on both separators flattens the style into alternating property and
                // value entries. For example, "x:1;y:2;" gives ["x","1","y","2",""].
                string[] parts = attribute.Value.Split(new char[] { ';', ':' });
                // The bound Length - 1 makes the loop stop before an unpaired last entry. In the
                // example above, Length is 5, so i takes 0 and 2 and the trailing empty entry is
                // skipped.
                for (int i = 0; i < parts.Length - 1; i += 2) {
                    string property = parts[i].ToLower().Trim();
                    string value = parts[i + 1].ToLower().Trim();
                    if (property == WelriTec.BookmarkStart.b("", key)) {
                        picture.Height = System.Convert.ToSingle(ConvertLength(value));
                        heightSet = true;
                    } else if (property == WelriTec.BookmarkStart.b("", key)) {
                        float width = System.Convert.ToSingle(ConvertLength(value));
                        // A style width of zero or less is ignored, leaving widthSet false so the
                        // image default can still apply. Height has no such check.
                        if (width > 0f) {
                            picture.Width = width;
                            widthSet = true;
                        }
                    } else if (property == WelriTec.BookmarkStart.b("", key)) {
                        floatValue = value;
                    }
                }
            } else if (name == WelriTec.BookmarkStart.b("", key)) {
                alignValue = attribute.Value.ToLower();
            }
        }
        // A matching float value picks right alignment. A matching align value picks it only when
        // no float was given, so an explicit float always overrides align.
        if (floatValue == WelriTec.BookmarkStart.b("", key)
            || (alignValue == WelriTec.BookmarkStart.b("", key) && string.IsNullOrEmpty(floatValue))) {
            picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
            picture.HorizontalAlignment = WelriTec.ShapeHorizontalAlignment.Right;
            picture.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
            picture.VerticalAlignment = WelriTec.ShapeVerticalAlignment.None;
            picture.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Line;
        } else if (floatValue == WelriTec.BookmarkStart.b("", key)
            || alignValue == WelriTec.BookmarkStart.b("", key)) {
            picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
            picture.HorizontalAlignment = WelriTec.ShapeHorizontalAlignment.Left;
            picture.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
            picture.VerticalAlignment = WelriTec.ShapeVerticalAlignment.None;
            picture.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Line;
        }
        // The default is scaled by 0.75, so an image 200 wide with no width in markup gets Width
        // 150.
        if (!widthSet && picture.Image != null) {
            picture.Width = picture.Image.Width * 0.75f;
        }
        if (!heightSet && picture.Image != null) {
            picture.Height = picture.Image.Height * 0.75f;
        }
    }
    /// <summary>
    /// Tries the sources in a fixed order: inline data, absolute URL, URL relative to baseUri,
    /// local file, then file under the base path. The first branch that matches is the only one
    /// tried. When baseUri is set, neither file check is reached.
    /// </summary>
    private void ImportImage(System.Xml.XmlNode node) {
        int key = 6;
        string source = this.GetAttributeValue(node, WelriTec.BookmarkStart.b("", key));
        // Starts as a picture with no image, so if every branch fails or throws, Image stays null
        // and the placeholder step below runs.
        WelriTec.Interface.IPicture picture = new WelriTec.Fields.DocPicture(bodyRegions.Document);
        try {
            // Returns null for anything without a comma or a matching header, so ordinary paths
            // fall through to the later branches.
            byte[] data = DecodeDataUri(source);
            if (data != null && data.Length > 0) {
                picture = GetOrCreateParagraph().AppendPicture(data);
            } else if (System.Uri.IsWellFormedUriString(source, System.UriKind.Absolute)) {
                using (System.Net.WebClient client = new System.Net.WebClient()) {
                    // Default credentials are attached only when the target has the same origin as
                    // the base.
                    if (IsSameOriginAsBase(new System.Uri(source))) {
                        client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }
                    client.Headers.Set(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                    using (System.IO.Stream stream = client.OpenRead(source)) {
                        picture = GetOrCreateParagraph().AppendPicture(System.Drawing.Image.FromStream(stream));
                    }
                }
            } else if (baseUri != null) {
                System.Uri uri = new System.Uri(baseUri, source);
                using (System.Net.WebClient client = new System.Net.WebClient()) {
                    if (IsSameOriginAsBase(uri)) {
                        client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }
                    client.Headers.Set(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                    using (System.IO.Stream stream = client.OpenRead(uri)) {
                        picture = GetOrCreateParagraph().AppendPicture(System.Drawing.Image.FromStream(stream));
                    }
                }
            } else if (System.IO.File.Exists(source)) {
                picture = GetOrCreateParagraph().AppendPicture(System.Drawing.Image.FromFile(source));
            } else if (System.IO.File.Exists(JoinUrlSegments(GetBasePath(), source))) {
                picture = GetOrCreateParagraph().AppendPicture(System.Drawing.Image.FromFile(JoinUrlSegments(GetBasePath(), source)));
            }
        } catch (System.Exception) {
        }
        if (picture.Image == null) {
            // The placeholder image comes from a resource embedded in the executing assembly.
            System.IO.Stream placeholder = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(WelriTec.BookmarkStart.b("", key));
            picture = GetOrCreateParagraph().AppendPicture(System.Drawing.Image.FromStream(placeholder));
            // Alt text is appended only while fieldStack holds at least one entry. It is styled
            // with blue single underline and then given the current run properties.
            if (fieldStack.Count > 0) {
                string altText = this.GetAttributeValue(node, WelriTec.BookmarkStart.b("", key));
                if (!string.IsNullOrEmpty(altText)) {
                    altText = sic(altText);
                    WelriTec.Fields.TextRange textRange = GetOrCreateParagraph().AppendText(altText);
                    textRange.CharacterFormat.ajpv(System.Drawing.Color.Blue);
                    textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
                    ApplyRunProperties(textRange);
                }
            }
        }
        if (GetOrCreateParagraph().Owner is WelriTec.TableCell) {
            WelriTec.TableCell cell = GetOrCreateParagraph().Owner as WelriTec.TableCell;
            WelriTec.TableRow row = cell.OwnerRow;
            // Only rows with an exact height are grown, and only when shorter than the picture, so
            // the row ends at least as tall as the picture.
            if (row.Height < picture.Height && row.HeightType == WelriTec.Documents.TableRowHeightType.Exactly) {
                row.Height = picture.Height;
            }
        }
        // Applied last, so sizes from markup replace whatever the appended picture had, including
        // the placeholder's.
        this.ApplyPictureAttributes(node, picture);
    }
    private string JoinUrlSegments(string basePath, string relativePath) {
        int key = 1;
        // If either side already carries a separator, the two are concatenated as they are.
        // Otherwise one separator is inserted between them.
        if (basePath.EndsWith(WelriTec.BookmarkStart.b("", key))
            || basePath.EndsWith(WelriTec.BookmarkStart.b("", key))
            || relativePath.StartsWith(WelriTec.BookmarkStart.b("", key))
            || relativePath.StartsWith(WelriTec.BookmarkStart.b("", key))) {
            return basePath + relativePath;
        }
        return basePath + WelriTec.BookmarkStart.b("", key) + relativePath;
    }
    private byte[] DecodeDataUri(string value) {
        int commaIndex = value.IndexOf(',');
        if (commaIndex == -1) {
            return null;
        }
        // The header keeps the trailing comma, so the pattern sees everything up to and including
        // it.
        string header = value.Substring(0, commaIndex + 1).Trim();
        System.Text.RegularExpressions.Match match = InlineTagIgnoreCasePattern.Match(header);
        if (match == null || !match.Success) {
            return null;
        }
        string payload = value.Substring(commaIndex + 1);
        // An empty third group means the payload is URL-decoded to bytes. Otherwise it is treated
        // as base64.
        if (match.Groups[3].Value.Length <= 0) {
            return System.Web.HttpUtility.UrlDecodeToBytes(payload);
        }
        // Invalid base64 throws here, and the caller's catch turns that into the placeholder path.
        return System.Convert.FromBase64String(payload);
    }
}
