internal partial class DocxPackageWriter : System.IDisposable {
    /// <summary>
    /// Serializes a picture field.
    /// </summary>
    /// <param name="field">Field to be serialized.</param>
    private void WriteField3(WelriTec.Fields.Field field) {
        int index = 0;
        bool pictureFound = false;
        WelriTec.Fields.DocPicture picture = null;
        string imageKey = string.Empty;
        System.Drawing.Image image = null;
        string id = null;
        // The field code is trimmed and split on double quotes, so a quoted path becomes parts[1].
        // For example, NAME "a.png" \d gives the parts "NAME ", "a.png" and " \d", so url is a.png
        // and remainTxt is " \d".
        string code = field.GetFieldCodeText();
        code = code.Trim();
        string[] parts = code.Split('\"');
        string url = string.Empty;
        string remainTxt = string.Empty;
        // When the next sibling is a MergeField, url and remainTxt stay empty and the URL checks
        // are skipped. The method then writes field.Code and returns at the ifExist branch below,
        // before any separator or picture output.
        bool ifExist = field.NextSibling is WelriTec.Fields.MergeField;
        if (!ifExist) {
            if (parts.Length > 1) {
                url = parts[1];
            }
            else {
                // With no quotes, the code is split on spaces and the second word becomes the URL.
                // For example, NAME a.png \d gives url a.png and remainTxt \d. Because the spaces
                // were removed by the split, the words from index 2 on are joined with no
                // separator.
                parts = code.Split(' ');
                url = parts[1];
            }
            index = 2;
            while ((index < parts.Length)) {
                remainTxt += parts[index];
                index++;
            }
            // An empty URL returns before anything has been written for this field.
            if (string.IsNullOrEmpty(url)) {
                return;
            }
        }
        // Clearing autoFlush makes the method skip ResolveImageSource and the image-key attribute
        // further down. autoFlush is a field, and nothing in these methods sets it back to true,
        // so later calls on this writer are affected too.
        if (remainTxt.Contains(WelriTec.BookmarkStart.b("", 9))) {
            autoFlush = false;
        }
        this.WriteFieldEnd();
        writer.aexu(WelriTec.BookmarkStart.b("", 9), namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
        this.WriteCharacterProperties(field.CharacterFormat);
        writer.aexu(WelriTec.BookmarkStart.b("", 9), namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
        writer.aexs(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        if (ifExist) {
            writer.aext(field.Code);
            writer.aexs();
            writer.aexs();
            return;
        }
        // The code text written here is rebuilt from the parsed URL and the remaining text, not
        // taken from field.Code.
        writer.aext(string.Concat(WelriTec.BookmarkStart.b("", 9), url, WelriTec.BookmarkStart.b("", 9), remainTxt));
        writer.aexs();
        writer.aexs();
        this.WriteSeparator();
        // CurrentItem is moved to the field's end only after the code part and the separator have
        // been written.
        CurrentItem = field.End;
        // A picture already inside the field's range is reused: the first DocPicture found wins
        // and is given the field's owner. Only when none is found is the image loaded from the
        // URL.
        foreach (WelriTec.DocumentObject item in field.Range) {
            if ((item is WelriTec.Fields.DocPicture)) {
                picture = (item as WelriTec.Fields.DocPicture);
                picture.SetOwner(field.Owner);
                pictureFound = true;
                break;
            }
        }
        if (!pictureFound) {
            image = this.LoadImageFromSource(url);
            // If nothing loads, the method returns here. At that point the separator has been
            // written but no picture markup has.
            if ((image == null)) {
                return;
            }
            picture = new WelriTec.Fields.DocPicture(field.Document);
            picture.LoadImage(image);
            picture.SetOwner(field.Owner);
        }
        // The image key exists only when autoFlush is set. It is written as an attribute only in
        // that same case.
        if (autoFlush) {
            imageKey = this.ResolveImageSource(picture, false, null);
        }
        // RegisterBookmark gives the URL a new identifier, which is written as an attribute in
        // both branches below.
        id = this.RegisterBookmark(url, field);
        // The picture's Width and Height are placed between literal pieces to build the text
        // written below. A Replace is then applied to that text.
        string remainingStr = WelriTec.BookmarkStart.b("RQSWcCS", 9) + picture.Width.ToString() + WelriTec.BookmarkStart.b("]9.)T", 9) + picture.Height.ToString() + WelriTec.BookmarkStart.b("NOPc", 9);
        remainingStr = remainingStr.Replace(WelriTec.BookmarkStart.b("XYkY", 9), WelriTec.BookmarkStart.b("$'", 9));
        writer.aexu(WelriTec.BookmarkStart.b("\t\f\u0001\b\u000E\u000B8.5\u0001", 9), namespaceMap[WelriTec.BookmarkStart.b("\ne\u000E\u000b2<46hj", 9)]);
        writer.aexu(WelriTec.BookmarkStart.b("\u0011\u000E\u000F\u0016h4.!z<58<$89", 9), namespaceMap[WelriTec.BookmarkStart.b(",0$)f`g", 9)]);
        writer.aexu(WelriTec.BookmarkStart.b("\t\f\u0001\b\u000E\u000B8.5\u0001", 9), namespaceMap[WelriTec.BookmarkStart.b("\ne\u000E\u000b2<46hj", 9)]);
        writer.aext(WelriTec.BookmarkStart.b("\t\f\u0001\b\u000E\u000B8.5\u0001", 9), remainingStr);
        writer.aexu(WelriTec.BookmarkStart.b("\t\f\u0001\b\u000E\u000B8.5\u0001", 9), namespaceMap[WelriTec.BookmarkStart.b(",0$)f`g", 9)]);
        if (autoFlush) {
            writer.aexr(WelriTec.BookmarkStart.b("vq\u007f", 9), namespaceMap[WelriTec.BookmarkStart.b("## $1)f`gr\u0003\b\u000f", 9)], imageKey);
            writer.aexr(WelriTec.BookmarkStart.b("\u0015\u0002", 9), namespaceMap[WelriTec.BookmarkStart.b("0*7<&\t $8\u0019\u000e\u0010\"", 9)], id);
        }
        else {
            writer.aexr(WelriTec.BookmarkStart.b("\u0015\u0002", 9), namespaceMap[WelriTec.BookmarkStart.b("0*7<&\t $8\u0019\u000e\u0010\"", 9)], id);
        }
        // Four aexs calls end the output of this method.
        writer.aexs();
        writer.aexs();
        writer.aexs();
        writer.aexs();
    }
    
    /// <summary>
    /// Well-formed URI strings, relative or absolute, take the network path and never reach the
    /// file check. Any other string is tried as a local file path. The method returns null when
    /// neither route yields an image.
    /// </summary>
    public System.Drawing.Image LoadImageFromSource(string source) {
        System.Drawing.Image result = null;
        System.Net.HttpWebRequest request = null;
        System.Net.WebResponse webresponse = null;
        System.IO.Stream webstream = null;
        if (System.Uri.IsWellFormedUriString(source, System.UriKind.RelativeOrAbsolute)) {
            try {
                // Any exception in this block is caught and leads to a null return. Examples are a
                // string WebRequest.Create cannot turn into a request, a request that is not an
                // HttpWebRequest failing the cast, the 5000 ms (5 second) timeout, or data that is
                // not an image.
                request = ((System.Net.HttpWebRequest)(System.Net.WebRequest.Create(source)));
                request.Timeout = 5000;
                request.AllowWriteStreamBuffering = true;
                webresponse = request.GetResponse();
                webstream = webresponse.GetResponseStream();
                // The response is copied into a MemoryStream and rewound. Image.FromStream needs a
                // seekable stream that stays open for the image's lifetime, and the response
                // stream is closed right after.
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                webstream.CopyTo(buffer);
                buffer.Position = 0;
                result = System.Drawing.Image.FromStream(buffer);
                webresponse.Close();
            }
            catch (System.Exception) {
            }
            return result;
        }
        // A path that does not exist gives null.
        if (System.IO.File.Exists(source)) {
            result = System.Drawing.Image.FromFile(source);
        }
        return result;
    }
    
    private void MarkSkippedItems(WelriTec.Fields.Field field) {
        // The walk starts at the item after the field and may cross into following paragraphs
        // through GetNextItem. The first item must be a FieldMark whose Type is the default (zero)
        // value of FieldMarkType.
        WelriTec.Fields.ParagraphBase begin = this.GetNextItem(field);
        WelriTec.Fields.ParagraphBase picture = null;
        WelriTec.Fields.ParagraphBase end = null;
        if ((begin == null) || !(begin is WelriTec.Fields.FieldMark)) {
            return;
        }
        if ((begin as WelriTec.Fields.FieldMark).Type != default(WelriTec.Documents.FieldMarkType)) {
            return;
        }
        picture = this.GetNextItem(begin);
        // Items between the start mark and the first DocPicture are passed over and not marked.
        while ((picture != null) && !(picture is WelriTec.Fields.DocPicture)) {
            picture = this.GetNextItem(picture);
        }
        if ((picture == null)) {
            return;
        }
        end = this.GetNextItem(picture);
        // The search goes on to the next FieldMark of type FieldEnd. If the start mark, the
        // picture or the end mark is missing, the method returns without marking any item.
        while ((end != null) && !((end is WelriTec.Fields.FieldMark) && (end as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)) {
            end = this.GetNextItem(end);
        }
        if ((end == null)) {
            return;
        }
        // Only these three items are flagged with SkipDocxItem, and they are flagged together.
        // Items between them keep their current flag.
        begin.SkipDocxItem = true;
        picture.SkipDocxItem = true;
        end.SkipDocxItem = true;
    }
    
    private string RegisterBookmark(string url, WelriTec.Fields.Field field) {
        // The URL is stored with a prefix and a fresh identifier from NextIdentifier. The
        // identifier is returned so the caller can write it into the markup.
        url = WelriTec.BookmarkStart.b("ABC", 0) + url;
        string id = this.NextIdentifier();
        WelriTec.HeaderFooter anchor = field.OwnerParagraph.GetOwnerHeaderFooter();
        // Fields in the main body go into the flat map from GetMetaMap.
        if ((anchor == null)) {
            GetMetaMap().Add(id, url);
            return id;
        }
        string identification = string.Empty;
        // The key of the header or footer that owns the paragraph is found by scanning every entry
        // of headerFootersByType. The last match wins. If there is no match, identification stays
        // the empty string and is used as the group key.
        foreach (WelriTec.Documents.HeaderFooterType hfType in headerFootersByType.Keys) {
            System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter> tem = headerFootersByType[hfType];
            foreach (string item in tem.Keys) {
                if ((tem[item] == anchor)) {
                    identification = item;
                }
            }
        }
        
        // An existing group is read from placeholderGroups and extended. Otherwise a new one-entry
        // dictionary is added through GetNestedMetaMap.
        if (GetNestedMetaMap().ContainsKey(identification)) {
            System.Collections.Generic.Dictionary<string, string> temp = placeholderGroups[identification];
            temp.Add(id, url);
        }
        else {
            System.Collections.Generic.Dictionary<string, string> temp = new System.Collections.Generic.Dictionary<string, string>();
            temp.Add(id, url);
            GetNestedMetaMap().Add(identification, temp);
        }
        return id;
    }
    
    /// <summary>
    /// Gets the item that follows the given one, looking into the following paragraphs when needed.
    /// </summary>
    /// <param name="item">The item to start from.</param>
    /// <returns>The next item, or null when there is none.</returns>
    private WelriTec.Fields.ParagraphBase GetNextItem(WelriTec.Fields.ParagraphBase item) {
        WelriTec.Documents.Paragraph owner = null;
        WelriTec.DocumentObject region = null;
        int index = 0;
        // The direct sibling is returned when there is one. It becomes null if it is not a
        // ParagraphBase.
        if ((item.NextSibling != null)) {
            return (item.NextSibling as WelriTec.Fields.ParagraphBase);
        }
        owner = (item.OwnerParagraph as WelriTec.Documents.Paragraph);
        index = owner.Index;
        // Otherwise the owning text body is scanned from owner.Index. The result is the first item
        // of the first paragraph that has items. Empty paragraphs are skipped, and the first body
        // item that is not a Paragraph, such as a table, ends the search with null.
        while ((index < owner.OwnerTextBody.Items.Count)) {
            region = owner.OwnerTextBody.Items[index++];
            if (!(region is WelriTec.Documents.Paragraph)) {
                return null;
            }
            if (((region as WelriTec.Documents.Paragraph).Items.Count > 0)) {
                return (region as WelriTec.Documents.Paragraph).Items[0];
            }
        }
        return null;
    }
    
    private void WriteAddressBlockField(WelriTec.Fields.Field field) {
        string deleteBkStart = string.Empty;
        // The prefix put before the value depends on whether the field is FieldAddressBlock. Every
        // other type gets the second prefix.
        if ((field.Type == WelriTec.FieldType.FieldAddressBlock)) {
            deleteBkStart = WelriTec.BookmarkStart.b("1%2\"&\u0003\u0005\u0005?8|\u001c\u001f\u0012d\u001e\u0010", 8);
        }
        else {
            deleteBkStart = WelriTec.BookmarkStart.b("\u0010\u0019\u0000\u0015\u0015\u0010\u001d\u0014>\u000b}+8,~-*{*\u0005/=", 8);
        }
        writer.aexu(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 8)]);
        this.WriteCharacterProperties(field.CharacterFormat);
        writer.aexu(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 8)]);
        writer.aexr(WelriTec.BookmarkStart.b("\bV^W", 8), namespaceMap[WelriTec.BookmarkStart.b("\u0011\u000f\u000e\u0018|tq", 8)], WelriTec.BookmarkStart.b("jV_", 8));
        // The extra element for a locked field is written only when IsLocked is set.
        if (field.IsLocked) {
            writer.aexs(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), WelriTec.BookmarkStart.b("\u001f\u001b\u0012", 8), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 8)], WelriTec.BookmarkStart.b("\u001e\n", 8));
        }
        writer.aexs();
        writer.aexs();
        writer.aexu(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 8)]);
        writer.aexu(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 8)]);
        writer.aexs(WelriTec.BookmarkStart.b("\b\u0006\u0004\r", 8), WelriTec.BookmarkStart.b("\u001f\u001b\u0012", 8), WelriTec.BookmarkStart.b("# #", 8), WelriTec.BookmarkStart.b("\u001e\n", 8));
        // The written text is the prefix, then field.Value, then field.FormattingString, with no
        // separators added.
        writer.aext(deleteBkStart + field.Value + field.FormattingString);
        writer.aexu(WelriTec.BookmarkStart.b("vp~Y\"*3\'.5$37", 8));
        writer.aexs();
        writer.aexs();
    }
    
    private void WriteFieldCode(WelriTec.Fields.Field field) {
        string tempurl = string.Empty;
        writer.aexu(WelriTec.BookmarkStart.b("vp~Y\"*3\'.5$37", 18), namespaceMap[WelriTec.BookmarkStart.b("7).5!4f`g", 18)]);
        // A non-empty field.Code is written as it is. Otherwise the text is the name that
        // FieldTypeNames.ToStr gives for field.Type.
        if ((string.IsNullOrEmpty(field.Code) == false)) {
            tempurl = field.Code;
        }
        else {
            tempurl = FieldTypeNames.ToStr(field.Type);
        }
        string url = tempurl;
        writer.aexr(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], url);
        writer.aexu(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
        // The run text comes from the second sibling after the field, and only when that sibling
        // is a TextRange. Its delete-revision flag is passed on to WriteTextSegment.
        WelriTec.Fields.TextRange textRange = (field.NextSibling.NextSibling as WelriTec.Fields.TextRange);
        if ((textRange != null)) {
            this.WriteCharacterProperties(textRange.CharacterFormat);
            this.WriteTextSegment(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
        }
        writer.aexs();
        writer.aexs();
    }
    
    /// <summary>
    /// Serialize field.
    /// </summary>
    /// <param name="field">Field to Serialize.</param>
    private void WriteFieldResult(WelriTec.Fields.Field field) {
        // Output order is the code run (character format, optional lock element, code text), then
        // WriteSeparator, then a run with field.Text, then WriteTrailer.
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 7)]);
        this.WriteCharacterProperties(field.CharacterFormat);
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 7)]);
        writer.aexr(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\u001c\u001a\u0018\u0018\u0003", 7)], WelriTec.BookmarkStart.b("efgg", 7));
        if (field.IsLocked) {
            writer.aexs(WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\f!$m\u000f\u0011\tN", 7)], WelriTec.BookmarkStart.b("0>''\t\u0015\u0010", 7));
        }
        writer.aexs();
        writer.aexs();
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("", 7)]);
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\f!$m\u000f\u0011\tN", 7)]);
        writer.aexs(WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("ONPP", 7));
        // The code text is a fixed prefix followed by field.Value and field.FormattingString.
        writer.aext(WelriTec.BookmarkStart.b("+,-,", 7) + field.Value + field.FormattingString);
        writer.aexs();
        writer.aexs();
        this.WriteSeparator();
        writer.aexu(WelriTec.BookmarkStart.b("|z}{", 7), namespaceMap[WelriTec.BookmarkStart.b("\u0015\u000f\u0016#uv", 7)]);
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 7), namespaceMap[WelriTec.BookmarkStart.b("\f!$m\u000f\u0011\tN", 7)]);
        writer.aexr(WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("ONPP", 7), WelriTec.BookmarkStart.b("kms}", 7));
        writer.aext(field.Text);
        writer.aexs();
        writer.aexs();
        this.WriteTrailer();
    }
    
    /// <summary>
    /// Show field result begin.
    /// </summary>
    private void WriteSeparator() {
        // WriteField3 and WriteFieldResult each call this between the field's code run and its
        // result.
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 0), namespaceMap[WelriTec.BookmarkStart.b("µ¶·¶¸¹µºµ", 0)]);
        writer.aexu(WelriTec.BookmarkStart.b("ONPP", 0), namespaceMap[WelriTec.BookmarkStart.b("µ¶·¶¸¹µºµ", 0)]);
        writer.aexr(WelriTec.BookmarkStart.b("ONPP", 0), namespaceMap[WelriTec.BookmarkStart.b("µ¶·¶¸¹µºµ", 0)], WelriTec.BookmarkStart.b("»¼½¼¾¿»À»", 0));
        writer.aexs();
        writer.aexs();
    }
    
    /// <summary>
    /// Show field result end.
    /// </summary>
    private void WriteTrailer() {
        // Of the methods here, only WriteFieldResult calls this, and it does so after writing the
        // result text. WriteField3 does not call it.
        writer.aexu(WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18), namespaceMap[WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18)]);
        writer.aexu(WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18), namespaceMap[WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18)]);
        writer.aexr(WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18), namespaceMap[WelriTec.BookmarkStart.b("\u00042(40..2>.\u001d\u0015\u001f\n", 18)], WelriTec.BookmarkStart.b("< <", 18));
        writer.aexs();
        writer.aexs();
    }
}
