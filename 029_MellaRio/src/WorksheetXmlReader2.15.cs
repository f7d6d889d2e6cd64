internal partial class WorksheetXmlReader2
{
    /// <summary>
    /// Gives access to the host workbook, for the DPI and the palette, and to the host's Resources
    /// lists, where loaded image and object file names are recorded.
    /// </summary>
    private SheetRegistry registry;
    private ReaderContext context;
    private SheetContext2 sheetContext;
    private PackageArchive archive;

    /// <summary>
    /// The part parsed by the constructor. It stays null when both parse attempts in LoadXmlPart
    /// fail, and then ProcessDocumentElements reads nothing.
    /// </summary>
    private System.Xml.XmlDocument document;
    
    /// <summary>
    /// Maps key strings to values. CollectReferencedKeys searches element markup for each key, and
    /// RecordXmlReader.FindRecordByKey resolves keys to package locations. It may be null, in which
    /// case key collection does nothing.
    /// </summary>
    private System.Collections.Hashtable keyTable;

    /// <summary>
    /// Read once from the workbook in the constructor. ApplyStyle and the stroke-weight conversion
    /// pass it to ConvertToPoints; ReadTextBox passes the shape format's own DPI instead.
    /// </summary>
    private int dpi;

    /// <summary>
    /// Holds the distinct keyTable values whose keys occur in elements that produced no shape. Each
    /// value is added once, however many keys or elements refer to it.
    /// </summary>
    private System.Collections.ArrayList seenKeys = new System.Collections.ArrayList();
    /// <summary>
    /// The part is parsed immediately. registry must be assigned before dpi is read, because the
    /// DPI comes through registry.Host.
    /// </summary>
    internal WorksheetXmlReader2(ReaderContext readerContext, System.Collections.Hashtable keys, PackageArchive packageArchive, string partName)
    {
        context = readerContext;
        registry = readerContext.Registry;
        keyTable = keys;
        archive = packageArchive;
        dpi = registry.Host.GetWorkbook().GetDpi();
        document = LoadXmlPart(packageArchive, partName);
    }
    
    /// <summary>
    /// Reads the whole package entry into one buffer, decodes it as UTF-8 and parses it. If parsing
    /// fails, it cuts known control characters and marked spans out of the text and parses once
    /// more. The result is null when both attempts fail. Parse exceptions are swallowed and never
    /// reach the caller.
    /// </summary>
    internal static System.Xml.XmlDocument LoadXmlPart(PackageArchive packageArchive, string partName)
    {
        System.Xml.XmlDocument doc = null;
        ZipEntry oleFile = packageArchive.FindEntry(partName);
        int bytesCount = (int)oleFile.GetLength();
        System.IO.Stream stream = packageArchive.OpenStream(oleFile);
        byte[] buffer = new byte[bytesCount];
        stream.Read(buffer, 0, bytesCount);

        int index = 0;
        int count = bytesCount;

        // Only the first byte is tested, as the lead byte of a UTF-8 byte order mark. For a
        // 100-byte entry starting with 0xEF, decoding starts at index 3 with count 97, so the mark
        // never reaches the XML parser.
        if (bytesCount > 3 && buffer[0] == 0xEF)
        {
            index = 3;
            count = bytesCount - 3;
        }

        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        string xmlContent = encoding.GetString(buffer, index, count);

        // Any parse exception leaves doc null, and that null is what triggers the repair pass
        // below.
        try
        {
            doc = XmlHelper2.LoadDocumentFromXml(xmlContent);
        }
        catch { }

        // The repair pass removes two single control characters everywhere. It then cuts spans out
        // of each region that opens with one marker and closes with another.
        if (doc == null)
        {
            xmlContent = xmlContent.Replace("\x01", "");
            xmlContent = xmlContent.Replace("\x02", "");

            int startIndex = xmlContent.IndexOf("\x0A");
            int lastIndex = 0;
            int currentIndex;
            int endIndex;
            int finalIndex;

            // For each opening marker, the closing marker is looked for at least 8 characters
            // further on. Inside that region, a second marker, then a third at least 12 characters
            // past it, then a fourth are required in order, each before the close. When all are
            // found, the text from two characters past the third marker up to the fourth is
            // dropped. For example, with endIndex 50 and finalIndex 70, characters 52 through 69
            // are removed.
            while (startIndex != -1)
            {
                lastIndex = xmlContent.IndexOf("\x0B", startIndex + 8);
                if (lastIndex == -1) break;
                currentIndex = xmlContent.IndexOf("\x0C", startIndex + 8);
                if (currentIndex != -1 && currentIndex < lastIndex)
                {
                    endIndex = xmlContent.IndexOf("\x0D", currentIndex + 12);
                    if (endIndex != -1 && endIndex < lastIndex)
                    {
                        finalIndex = xmlContent.IndexOf("\x0E", endIndex + 1);
                        if (finalIndex != -1 && finalIndex < lastIndex)
                        {
                            xmlContent = xmlContent.Substring(0, endIndex + 2) + xmlContent.Substring(finalIndex);
                        }
                    }
                }
                // The next search starts 8 characters past the current opening marker. That is
                // safe after a cut, because every cut lies after startIndex and the earlier
                // indexes keep their positions.
                startIndex = xmlContent.IndexOf("\x0A", startIndex + 8);
            }

            // The second attempt also swallows errors, so doc can still be null here.
            try
            {
                doc = XmlHelper2.LoadDocumentFromXml(xmlContent);
            }
            catch { }
        }

        stream.Close();
        return doc;

    }
    
    /// <summary>
    /// Fetches the shape container before the null check, so sheetContext is set even when nothing
    /// was parsed. Only direct element children of the root are visited. Elements with one specific
    /// local name become shapes; every other element only contributes referenced keys to seenKeys.
    /// </summary>
    internal void ProcessDocumentElements()
    {
        sheetContext = context.Worksheet.GetShapes();
        if (document == null)
            return;
        System.Xml.XmlNode root = document.DocumentElement; 
        foreach (object element in root) 
        { 
            if (element is System.Xml.XmlElement)
            {
                System.Xml.XmlElement e = (System.Xml.XmlElement)element;
                if (e.LocalName == "\x0B")
                {
                    ReadShapeElement(e);
                }
                else
                {
                    CollectReferencedKeys(e);
                }
            }   
        }
    }
    
    /// <summary>
    /// Attributes are read before child elements. ReadFill and ReadLineStyle look at the fill and
    /// line visibility that the attributes set. When CreateShape gives null, the element is treated
    /// like any other non-shape element and only its keys are collected.
    /// </summary>
    private void ReadShapeElement(System.Xml.XmlElement element)
    {
        CellStyle9 shape = CreateShape(element);
        if (shape != null)
        {
            ReadShapeAttributes(element, shape);
            ReadShapeChildren(element, shape);
        }
        else
        {
            CollectReferencedKeys(element);
        }
        return;
    }

    /// <summary>
    /// Each key is matched as a plain substring of the element's full outer markup, so a key that
    /// occurs inside a longer token also matches. For example, if two different keys map to the
    /// same value and both occur, that value is added once. ArrayList.Contains makes each check
    /// linear in the number of values already seen.
    /// </summary>
    private void CollectReferencedKeys(System.Xml.XmlElement element)
    {
        if (keyTable != null)
        {
            string xmlValue = element.OuterXml;
            foreach (System.Collections.DictionaryEntry dictionary in keyTable)
            {
                if (xmlValue.IndexOf((string)dictionary.Key) == -1)
                    continue;

                if (seenKeys.Contains(dictionary.Value))
                    continue;
                
                seenKeys.Add(dictionary.Value);
            }
        }
    }

    /// <summary>
    /// Reads all attributes in one pass. Visibility, name and hidden flags take effect at once. The
    /// fill colour, line colour and line weight are buffered until every attribute is read, because
    /// the fill and line visibility they depend on can appear later in attribute order. Defaults
    /// that depend on the shape kind are applied before the buffered values.
    /// </summary>
    private void ReadShapeAttributes(System.Xml.XmlElement element, CellStyle9 shape)
    {
        string fillColor = null;
        string strokeColor = null;
        string strokeWeight = null;
        string filled = null;
        string stroked = null;

        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string attributeName = attribute.LocalName;
            // Every attribute value is unescaped before it is compared or stored, so comparisons
            // work on the unescaped text.
            string attributeValue = CellTokenMapper.UnescapeName(attribute.Value);
            // The name attribute sets Summary and Bounds.Key. It is added to Tracking.Values only
            // when the shape is neither a comment nor a picture.
            if (attributeName.Equals("\x0C"))
            {
                shape.Summary = attributeValue;
                if (shape.Source() != RecordKind.Comment && shape.Source() != RecordKind.Picture)
                {
                    context.Worksheet.Tracking.Values.Add(attributeValue);
                }
                shape.Bounds.Key = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x0D"))
            {
                shape.Bounds.SecondaryKey = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x0E"))
            {
                shape.Label = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x0F"))
            {
                this.ApplyStyle(attributeValue, shape);
                continue;
            }
            if (attributeName.Equals("\x10"))
            {
                shape.AddNote(attributeValue);
                continue;
            }
            // Only two exact values change fill visibility. Any value at all still counts as
            // given, which turns off the check-box and option-button default further down.
            if (attributeName.Equals("\x11"))
            {
                if (attributeValue.Equals("\x12"))
                {
                    shape.Shading.SetVisible(false);
                }
                else if (attributeValue.Equals("\x13"))
                {
                    shape.Shading.SetVisible(true);
                }
                filled = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x14"))
            {
                fillColor = attributeValue;
                continue;
            }
            // This works the same way as the fill flag: two exact values toggle line visibility,
            // and any value suppresses the defaults below.
            if (attributeName.Equals("\x15"))
            {
                if (attributeValue.Equals("\x12"))
                {
                    shape.Appearance.Visible(false);
                }
                else if (attributeValue.Equals("\x13"))
                {
                    shape.Appearance.Visible(true);
                }
                stroked = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x16"))
            {
                strokeColor = attributeValue;
                continue;
            }
            if (attributeName.Equals("\x17"))
            {
                strokeWeight = attributeValue;
                continue;
            }
            // Hidden is set only for one exact value. It is never reset to false here.
            if (attributeName.Equals("\x18"))
            {
                if (attributeValue == "\x19")
                {
                    shape.Hidden = true;
                }
            }
        }

        // At most one key is tracked. SecondaryKey wins when both are present, and nothing is
        // added when neither is present.
        if (shape.Bounds.SecondaryKey != null)
            context.Worksheet.Tracking.Keys.Add(shape.Bounds.SecondaryKey);
        else if (shape.Bounds.Key != null)
            context.Worksheet.Tracking.Keys.Add(shape.Bounds.Key);

        // For check boxes and option buttons, a missing fill or line attribute means visible. An
        // explicit value read above is left as it is.
        if (shape.Source() == RecordKind.CheckBox || shape.Source() == RecordKind.OptionButton)
        {
            if (filled == null)
                shape.Shading.SetVisible(true);
            if (stroked == null)
                shape.Appearance.Visible(true);
        }

        // For OLE objects, a missing line attribute hides the line. The order matters: this runs
        // before the line-colour step, which returns early when the line is hidden.
        if (shape.Source() == RecordKind.OleObject && stroked == null)
        {
            shape.Appearance.Visible(false);
        }

        // A fill colour is applied only when the fill is visible and the value lacks a certain
        // marker substring. An unrecognised colour makes ParseColor return Empty, and then the
        // fill kind and colour are left untouched.
        if (shape.Shading.IsVisible() && fillColor != null && fillColor.IndexOf("\x1A") == -1)
        {
            System.Drawing.Color foreColor = this.ParseColor(fillColor, registry.Host.GetWorkbook());
            if (!foreColor.IsEmpty)
            {
                shape.Cell.SetFillKind(ColorKind.Solid);
                shape.Cell.GetFill().SetColor(foreColor);
            }
        }

        // When the line is hidden, the stroke colour and weight are ignored.
        if (!shape.Appearance.Visible())
            return;

        if (strokeColor != null && strokeColor.IndexOf("\x1A") == -1)
        {
            System.Drawing.Color lineColor = this.ParseColor(strokeColor, registry.Host.GetWorkbook());
            if (!lineColor.IsEmpty)
            {
                shape.Appearance.FillColor(lineColor);
            }
        }

        // The weight goes through ConvertToPoints with this reader's DPI. Its unit suffix, if any,
        // is taken from the value itself.
        if (strokeWeight != null)
            shape.Appearance.LineWidth(ConvertToPoints(strokeWeight, "\x0B", dpi));
    }
    
    /// <summary>
    /// Needs at least one of the two attributes to carry a trailing number; when both row and
    /// column stay -1 it returns null. The image bytes are resolved through the key on a child
    /// element. A missing key, location or entry returns null before any shape is added. A picture
    /// shape is then added with zero geometry, and the two unescaped texts, joined by a separator,
    /// are recorded in Tracking.Positions.
    /// </summary>
    private CellStyle9 CreatePicture(System.Xml.XmlElement element)
    {
        string name = null;
        string nativeData = null;
        int row = -1;
        int column = -1;
        
        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            string attributeName = attribute.LocalName;
            string attributeValue = attribute.Value;

            if (attributeName.Equals("\x08"))
            {
                name = CellTokenMapper.UnescapeName(attributeValue);
                row = CellTokenMapper.ExtractTrailingNumber(attributeValue);
                continue;
            }

            if (attributeName.Equals("\x07"))
            {
                nativeData = CellTokenMapper.UnescapeName(attributeValue);
                column = CellTokenMapper.ExtractTrailingNumber(attributeValue);
            }
        }

        if (row == -1 && column == -1)
            return null;

        string pictureKey = null;
        System.Xml.XmlElement picture = CellTokenMapper.FindChild(element, "\x0A");
        if (picture != null)
        {
            pictureKey = CellTokenMapper.GetAttribute(picture, "\x09");
        }

        byte[] objData = ReadImageData(pictureKey);

        if (objData == null)
            return null;

        CellStyle9 objInfo = context.Worksheet.GetShapes().AddShape(RecordKind.Picture, Alignment5.FreeFloating, 0, 0, 0, 0, 0, 0, 0, 0, objData);
        context.Worksheet.Tracking.Positions.Add(name + "\x08" + nativeData);
        return objInfo;
    }

    /// <summary>
    /// Shared by CreatePicture and by fill images in ReadFill. A null key, an unresolved location
    /// or a missing entry each give null. The entry path is a fixed prefix followed by the location
    /// path minus its first two characters; for example, a path "xxfoo" becomes the prefix followed
    /// by "foo".
    /// </summary>
    private byte[] ReadImageData(string key)
    {
        byte[] data = null;
        if (key == null)
            return null;

        FileLocation picture = RecordXmlReader.FindRecordByKey(keyTable, key);
        if (picture == null)
            return null;

        string pictureFileName = "\x04" + picture.path.Substring(2);
        ZipEntry picStorage = archive.FindEntry(pictureFileName);

        if (picStorage == null)
            return null;

        System.IO.Stream stream = archive.OpenStream(picStorage);
        data = new byte[(int)picStorage.GetLength()];
        stream.Read(data, 0, (int)picStorage.GetLength());

        return data;
    }

    /// <summary>
    /// Binds an element to the first entry in context.PendingObjects whose SecondText equals the
    /// row or column number, written as an invariant string. Without a match it returns null.
    /// Optional preview image bytes are loaded, an OLE object is added, its embedded data and
    /// settings are copied from the match, and the match is removed from the pending list.
    /// </summary>
    private BinaryImageSource CreateOleObject(System.Xml.XmlElement element)
    {
        BinaryImageSource qr = null;
        string name = null;
        string value = null;
        int row = -1;
        int column = -1;
        
        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            name = attribute.LocalName;
            value = attribute.Value;
            if (name.Equals("\x08"))
            {
                row = CellTokenMapper.ExtractTrailingNumber(value);
                continue;
            }

            if (name.Equals("\x07"))
            {
                column = CellTokenMapper.ExtractTrailingNumber(value);
            }
        }

        if (row == -1 && column == -1)
            return null;

        string pictureKey = null;
        System.Xml.XmlElement picture = CellTokenMapper.FindChild(element, "\x0A");
        if (picture != null)
        {
            pictureKey = CellTokenMapper.GetAttribute(picture, "\x09");
        }

        // The first match wins. Because both sides are compared as invariant strings, row 5
        // matches a SecondText of "5" but not "05".
        ExportOptions3 match = null;
        System.Collections.ArrayList pending = context.PendingObjects;
        int count = pending.Count;
        for (int i = 0; i < count; i++)
        {
            ExportOptions3 x = (ExportOptions3)pending[i];
            if (x.SecondText == CellTokenMapper.ToInvariantString(row) || x.SecondText == CellTokenMapper.ToInvariantString(column))
            {
                match = x;
                break;
            }
        }

        if (match == null)
            return null;

        byte[] imageData = null;
        string imagePath = null;
        if (pictureKey != null)
        {
            FileLocation location = RecordXmlReader.FindRecordByKey(keyTable, pictureKey);
            if (location != null)
            {
                // Every match of the pattern anywhere in the path is replaced. This differs from
                // ReadImageData, which swaps only the first two characters for a prefix.
                imagePath = System.Text.RegularExpressions.Regex.Replace(location.path, "\x04", "\x05");
                ZipEntry imageStorage = archive.FindEntry(imagePath);
                // Returning here happens before any OLE object is added and before the match is
                // removed, so the pending entry stays available.
                if (imageStorage == null)
                    return null;

                System.IO.Stream imageStream = archive.OpenStream(imageStorage);
                imageData = new byte[(int)imageStorage.GetLength()];
                imageStream.Read(imageData, 0, (int)imageStorage.GetLength());
            }
        }

        // Add returns the index of the new object, and the indexer then fetches that same object
        // for configuration.
        int objectIndex = context.Worksheet.GetOleObjects().Add(1, 1, 1, 1, imageData);
        qr = context.Worksheet.GetOleObjects()[objectIndex];

        // The embedded data path is a fixed prefix followed by ThirdText minus its first two
        // characters. If that entry is missing, qr is returned at once. Kind, program id, display
        // flag, pending removal and image-name registration are then all skipped, so the match
        // stays in the pending list.
        if (match.ThirdText != null)
        {
            string objectPath = "\x06" + match.ThirdText.Substring(2);
            ZipEntry objectStorage = archive.FindEntry(objectPath);
            if (objectStorage == null)
                return qr;

            System.IO.Stream objectStream = archive.OpenStream(objectStorage);
            byte[] objectData = new byte[(int)objectStorage.GetLength()];
            objectStream.Read(objectData, 0, (int)objectStorage.GetLength());
            qr.SetData(objectData);

            // An existing file name is kept. The entry's file name is still added to ObjectNames
            // in every case.
            if (!qr.HasFileName())
            {
                qr.SetFileName(System.IO.Path.GetFileName(objectPath), true, true);
            }
            registry.Host.Resources.ObjectNames.Add(System.IO.Path.GetFileName(objectPath));
        }

        // With FifthText present, the kind is set and only two exact SixthText values change icon
        // mode. Without FifthText, icon mode, auto-update and payload come from the match's flags
        // and payload instead.
        if (match.FifthText != null)
        {
            qr.SetObjectKind(match.FifthText);

            if (match.SixthText == "\x0B")
            {
                qr.SetIconMode(true);
            }
            else if (match.SixthText == "\x0C")
            {
                qr.SetIconMode(false);
            }
        }
        else
        {
            qr.SetIconMode(match.IsSecondFlagSet);

            qr.SetAutoUpdate(match.IsFirstFlagSet);

            if (match.Payload != null)
            {
                qr.SetPayload(match.Payload);
            }
        }

        if (match.FirstText != null)
        {
            qr.SetProgramId(match.FirstText);
        }

        if (match.SeventhText == "\x0D")
        {
            qr.SetDisplayFlag(true);
        }

        // Removing the match stops a later element with the same row or column number from binding
        // to the same pending entry.
        pending.Remove(match);

        if (imagePath != null)
        {
            registry.Host.Resources.ImageNames.Add(System.IO.Path.GetFileName(imagePath));
        }

        return qr;

    }

    /// <summary>
    /// Splits the style into ';'-separated "name:value" pairs. Pairs that do not split into exactly
    /// two parts, such as "a" or "a:b:c", are skipped. Position and size values are converted with
    /// ConvertToPoints and cast to short, which truncates, so 12.9 becomes 12.
    /// </summary>
    private void ApplyStyle(string style, CellStyle9 shape)
    {
        string[] parameters = style.Split(';');
        short left = -1;
        short top = -1;
        short width = 0;
        short height = 0;
        string name;

        foreach (string parameter in parameters)
        {
            string[] splitMessage = parameter.Split(':');
            if (splitMessage.Length != 2)
                continue;

            name = splitMessage[0].Trim();

            if ("\x07".Equals(name))
            {
                left = (short)ConvertToPoints(splitMessage[1], "\x06", dpi);
                continue;
            }

            if ("\x05".Equals(name))
            {
                top = (short)ConvertToPoints(splitMessage[1], "\x06", dpi);
                continue;
            }

            if ("\x08".Equals(name))
            {
                width = (short)ConvertToPoints(splitMessage[1], "\x06", dpi);
                continue;
            }

            if ("\x09".Equals(name))
            {
                height = (short)ConvertToPoints(splitMessage[1], "\x06", dpi);
                continue;
            }

            // A value that cannot be parsed is ignored, and Order keeps its previous value.
            if ("\x0A".Equals(name))
            {
                try
                {
                    shape.Bounds.Order = CellTokenMapper.ParseInt32(splitMessage[1]);
                }
                catch { }
                continue;
            }

            // For non-comment shapes, one exact value sets Wrapped. For comments, a different
            // exact value turns on text wrapping in the comment's content instead.
            if ("\x04".Equals(name))
            {
                if (shape.Source() != RecordKind.Comment)
                {
                    if (splitMessage[1].Trim().Equals("\x0B"))
                    {
                        shape.Wrapped = true;
                    }
                }
                else if (splitMessage[1].Trim().Equals("\x0C"))
                {
                    ((ContentNode)shape).Content().SetWrapText(true);
                }
                continue;
            }
        }

        // When both left and top are non-negative, all four values go to SetBounds, with width or
        // height 0 if absent. Otherwise each size is applied alone, and only when positive. A
        // style with only width and height therefore keeps the current position.
        if (left >= 0 && top >= 0)
        {
            shape.SetBounds(left, top, width, height);
            return;
        }

        if (width > 0)
            shape.SetWidthTwips(width);

        if (height > 0)
            shape.SetHeightTwips(height);
    }

    /// <summary>
    /// Converts in two steps: from the source unit to points at 72 per inch, then from points to
    /// the target unit. The source unit is taken from the last two characters only when the value
    /// is longer than two characters and at least one of those two is not a digit. The default
    /// source unit matches none of the checks below, so an unsuffixed value such as "12" is taken
    /// as points. The recognised factors are dots at the given DPI (×72/dpi), inches (×72),
    /// millimetres (÷10÷2.54×72) and centimetres (÷2.54×72).
    /// </summary>
    internal static double ConvertToPoints(string value, string unit, int dpi)
    {
        string sourceUnit = "\x13";
        double result = 0.0;

        if (value.Length > 2)
        {
            string suffix = value.Substring(value.Length - 2);
            char first = suffix[0];
            char second = suffix[1];
            if (first < '0' || first > '9' || second < '0' || second > '9')
            {
                // The suffix is removed before parsing, so "12ab" is parsed as 12 with unit "ab".
                // A suffix matching no check leaves the number unchanged.
                sourceUnit = suffix;
                value = value.Substring(0, value.Length - 2);
            }
        }

        result = CellTokenMapper.ParseDouble(value);

        if ("\x0B".Equals(sourceUnit))
        {
            // With dpi 96, 96 dots become 96×72/96 = 72 points.
            result = result * 72.0 / dpi;
        }
        else if (!"\x12".Equals(sourceUnit))
        {
            if ("\x11".Equals(sourceUnit))
            {
                result = result * 72.0;
            }
            else if ("\x0C".Equals(sourceUnit))
            {
                result = result / 10.0 / 2.54 * 72.0;
            }
            else if ("\x0D".Equals(sourceUnit))
            {
                result = result / 2.54 * 72.0;
            }
        }

        // The target factors are the inverses of the source factors. An unrecognised target unit
        // returns points; for example, 72 points with the DPI target at dpi 96 gives 96.
        if ("\x0B".Equals(unit))
        {
            result = result * dpi / 72.0;
        }
        else if ("\x11".Equals(unit))
        {
            result = result / 72.0;
        }
        else if ("\x0C".Equals(unit))
        {
            result = result / 72.0 * 2.54 * 10.0;
        }
        else if ("\x0D".Equals(unit))
        {
            result = result / 72.0 * 2.54;
        }

        return result;
    }

    /// <summary>
    /// Opacity is applied only when the fill is visible and parses. When the fill kind is None it
    /// is switched to Solid, so the opacity is not left on an empty fill. An image attribute is
    /// resolved as a package key through ReadImageData, and it is ignored when no bytes are found.
    /// </summary>
    private void ReadFill(System.Xml.XmlElement fill, CellStyle9 shape)
    {
        double opacity = 0.0;
        byte[] imageData = null;

        foreach (System.Xml.XmlAttribute attribute in fill.Attributes)
        {
            string name = attribute.LocalName;
            string value = CellTokenMapper.UnescapeName(attribute.Value);

            if (name.Equals("\x1C"))
            {
                if (!shape.Shading.IsVisible())
                    continue;

                opacity = ParseOpacity(value);
                // Written as a negated greater-than, this skips the -1 error result and also NaN.
                if (!(opacity > -1.0))
                    continue;

                if (shape.Cell.GetFillKind() == ColorKind.None)
                {
                    shape.Cell.SetFillKind(ColorKind.Solid);
                }
                shape.Shading.SetOpacity(opacity);
                continue;
            }

            if (name.Equals("\x1D"))
            {
                imageData = ReadImageData(value);
                if (imageData != null)
                {
                    shape.Shading.SetImage(imageData);
                }
            }
        }
    }
    
    /// <summary>
    /// A value ending in one specific suffix is read as an integer in 16.16 fixed point; for
    /// example, 32768 with the suffix gives 32768 / 65536 = 0.5. Any other value is parsed as a
    /// plain double. Every exception becomes -1, which ReadFill treats as "no opacity".
    /// </summary>
    private static double ParseOpacity(string value)
    {
        double result = 0.0;

        try
        {
            if (value.EndsWith("\x04"))
            {
                value = value.Substring(0, value.Length - 1);
                int f = CellTokenMapper.ParseInt32(value);
                double d = f / 65536.0;
                result = d;
            }
            else
            {
                double fontSize;
                fontSize = CellTokenMapper.ParseDouble(value);
                result = fontSize;
            }
        }
        catch
        {
            result = -1.0;

        }
        return result;
    }
    
    /// <summary>
    /// Dispatches each element child by local name, so the XML's child order decides the call
    /// order; client data may be read before or after the text box. The client-data element passed
    /// to ReadTextBox is looked up on the shape element, not inside the text box.
    /// </summary>
    private void ReadShapeChildren(System.Xml.XmlElement element, CellStyle9 shape)
    {
        System.Xml.XmlNodeList elementNodes = element.ChildNodes;
        for (int i = 0; i < elementNodes.Count; i++)
        {
            if (!(elementNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement tableElement = (System.Xml.XmlElement)elementNodes[i];
            string name = tableElement.LocalName;

            if (name.Equals("\x11"))
            {
                ReadFill(tableElement, shape);
                continue;
            }

            if (name.Equals("\x12"))
            {
                this.ReadLineStyle(tableElement, shape);
                continue;
            }

            if (name.Equals("\x13"))
            {
                ReadMargins(tableElement, shape);
                continue;
            }

            if (name.Equals("\x14"))
            {
                ReadClientData(tableElement, shape);
                continue;
            }

            if (name.Equals("\x15"))
            {
                System.Xml.XmlElement headerElement = CellTokenMapper.FindChild(element, "\x16");
                this.ReadTextBox(tableElement, headerElement, shape);
                continue;
            }
        }
    }
    
    /// <summary>
    /// Compares the qualified attribute Name rather than LocalName, so a prefixed attribute does
    /// not match any side. Each of the four matching attributes sets one border side.
    /// </summary>
    private void ReadMargins(System.Xml.XmlElement element, CellStyle9 shape)
    {
        string name;
        string value;

        foreach (System.Xml.XmlAttribute attribute in element.Attributes)
        {
            name = attribute.Name;
            value = CellTokenMapper.UnescapeName(attribute.Value);

            if (name.Equals("\x08"))
            {
                shape.Border.SetTop(RecordListReader.ParseNumber(value));
                continue;
            }

            if (name.Equals("\x0A"))
            {
                shape.Border.SetBottom(RecordListReader.ParseNumber(value));
                continue;
            }

            if (name.Equals("\x07"))
            {
                shape.Border.SetLeft(RecordListReader.ParseNumber(value));
                continue;
            }

            if (name.Equals("\x09"))
            {
                shape.Border.SetRight(RecordListReader.ParseNumber(value));
                continue;
            }
        }
       
        return;
    }

    /// <summary>
    /// Only check boxes, labels, buttons, option buttons and group boxes have a text store. Any
    /// other kind returns at once, and its alignment, text, insets and auto-size are ignored.
    /// Alignment comes from the client-data children. The text is built from runs, each run's
    /// length giving the range of one formatted segment.
    /// </summary>
    private void ReadTextBox(System.Xml.XmlElement textBox, System.Xml.XmlElement clientData, CellStyle9 shape)
    {
        SheetRow textRow = null;

        if (shape.Source() == RecordKind.CheckBox)
            textRow = ((ObjectProtection)shape).EnsureStore();
        else if (shape.Source() == RecordKind.Label)
            textRow = ((ExportableGroup)shape).EnsureStore();
        else if (shape.Source() == RecordKind.Button)
            textRow = ((TableRegion)shape).EnsureStore();
        else if (shape.Source() == RecordKind.OptionButton)
            textRow = ((ContentNode2)shape).EnsureStore();
        else if (shape.Source() == RecordKind.GroupBox)
            textRow = ((SheetGroup)shape).EnsureStore();
        else
            return;

        if (clientData != null)
        {
            System.Xml.XmlElement horizontalElement = CellTokenMapper.FindChild(clientData, "\x17");
            if (horizontalElement != null)
            {
                string v = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(horizontalElement));
                textRow.Stroke = CellTokenMapper.ParseTokenKind3(v);
            }

            System.Xml.XmlElement verticalElement = CellTokenMapper.FindChild(clientData, "\x18");
            if (verticalElement != null)
            {
                string v = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(verticalElement));
                textRow.Fill = CellTokenMapper.ParseTokenKind3(v);
            }
        }

        System.Xml.XmlElement contentElement = CellTokenMapper.FindChild(textBox, "\x19");
        if (contentElement != null)
        {
            int target = 0;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            System.Xml.XmlNodeList nameChildNodes = contentElement.ChildNodes;

            for (int i = 0; i < nameChildNodes.Count; i++)
            {
                if (!(nameChildNodes[i] is System.Xml.XmlElement))
                    continue;

                System.Xml.XmlElement area = (System.Xml.XmlElement)nameChildNodes[i];
                if (!area.LocalName.Equals("\x1A"))
                    continue;

                // Runs are laid end to end. For example, runs "Ab" and "cde" give segments at
                // (0,2) and (2,3) and the name "Abcde". A run whose font is null keeps the
                // segment's default font.
                LinkInfo run = this.ReadTextRun(area);
                stringBuilder.Append(run.address);
                int length = run.address.Length;
                Segment segment = textRow.GetOrAddSegment(target, length);
                if (run.target != null)
                {
                    run.target.ApplyTo(segment.GetFont());
                }
                target += length;
            }

            textRow.SetName(stringBuilder.ToString());
        }

        // Applied only when exactly four comma-separated values are present. Positions 0 to 3 go
        // to Left, Width, Top and Height in that order, converted with the shape format's DPI
        // rather than this reader's.
        string inset = CellTokenMapper.GetAttribute(textBox, "\x1B");
        if (inset != null)
        {
            string[] insets = inset.Split(',');
            if (insets.Length == 4)
            {
                ShapeFormat5 layout = shape.Layout;
                layout.Left(ConvertToPoints(insets[0], "\x1E", shape.GetFormat().GetDpi()));
                layout.Width(ConvertToPoints(insets[1], "\x1E", shape.GetFormat().GetDpi()));
                layout.Top(ConvertToPoints(insets[2], "\x1E", shape.GetFormat().GetDpi()));
                layout.Height(ConvertToPoints(insets[3], "\x1E", shape.GetFormat().GetDpi()));
                layout.Visible(false);
            }
        }

        // The attribute is matched as a substring, so any value containing the marker locks the
        // layout.
        string autoSize = CellTokenMapper.GetAttribute(textBox, "\x1C");
        if (autoSize != null && autoSize.IndexOf("\x1D") != -1)
        {
            shape.Layout.Locked(true);
        }
    }

    /// <summary>
    /// Builds a font descriptor from a run's attributes and collects the run's text through
    /// AppendText. The size attribute is divided by 20 and truncated to a whole number. A colour
    /// parse failure is swallowed, and the font then keeps no colour.
    /// </summary>
    private LinkInfo ReadTextRun(System.Xml.XmlElement run)
    {
        LinkInfo qqr2 = new LinkInfo();
        qqr2.target = new ColorList2();
        string name = CellTokenMapper.GetAttribute(run, "\x19");
        if (name != null)
        {
            qqr2.target.SetName(name);
        }

        string fontsize = CellTokenMapper.GetAttribute(run, "\x1B");
        if (fontsize != null)
        {
            // The truncation drops fractions; for example, "230" gives 11.5, which becomes 11.
            qqr2.target.SetSize((double)(int)(CellTokenMapper.ParseDouble(fontsize) / 20.0));
        }

        string color = CellTokenMapper.GetAttribute(run, "\x1A");
        if (color != null && color != "\x1C")
        {
            try
            {
                if (color.StartsWith("\x1E"))
                {
                    ColorSpec font0colorClrExtValue = new ColorSpec(false);
                    // The text after the first character is parsed as hexadecimal; for example,
                    // FF0000 gives 16711680 as an RGB value.
                    font0colorClrExtValue.SetMode(ColorMode.Rgb, int.Parse(color.Substring(1), System.Globalization.NumberStyles.HexNumber));
                    qqr2.target.SetColor(font0colorClrExtValue);
                }
                else
                {
                    // Any other colour value is a palette index, resolved through the workbook
                    // palette into an ARGB value.
                    int colorValue = CellTokenMapper.ParseInt32(color);
                    ColorSpec font0colorValue = new ColorSpec(false);
                    font0colorValue.SetMode(ColorMode.Rgb, registry.Host.GetWorkbook().GetPalette().GetColor(colorValue).ToArgb());
                    qqr2.target.SetColor(font0colorValue);
                }
            }
            catch { }
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        AppendText(sb, run);

        qqr2.address = sb.ToString();
        return qqr2;
    }

    /// <summary>
    /// Walks the run depth-first in document order. One element name is replaced by a fixed string;
    /// other elements are recursed into, and only text and significant-whitespace nodes give
    /// characters. CR and LF are dropped. A space or no-break space becomes one space and swallows
    /// the whitespace that follows it, so "a  \n b" gives "a b". Collapsing does not cross node
    /// boundaries: "a " and " b" in separate nodes give two spaces.
    /// </summary>
    private static void AppendText(System.Text.StringBuilder builder, System.Xml.XmlElement parent)
    {
        foreach (System.Xml.XmlNode child in parent)
        {
            string tempData;
            if (child.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (child.LocalName == "\x1D")
                {
                    builder.Append("\x0D");
                    continue;
                }

                AppendText(builder, (System.Xml.XmlElement)child);
                continue;
            }

            if (child.NodeType != System.Xml.XmlNodeType.Text && child.NodeType != System.Xml.XmlNodeType.SignificantWhitespace)
                continue;

            tempData = child.Value;
            if (tempData == null)
                continue;

            char[] cData = tempData.ToCharArray();
            for (int i = 0; i < cData.Length; i++)
            {
                char c = cData[i];
                if (c == '\r' || c == '\n')
                    continue;

                if (c != ' ' && c != '\u00A0')
                {
                    builder.Append(c);
                    continue;
                }

                // After the appended space, the inner loop skips whitespace and appends the first
                // other character. The outer i++ then moves past that character.
                builder.Append(' ');
                i++;
                while (i < cData.Length)
                {
                    char next = cData[i];
                    if (next == ' ' || next == '\u00A0' || next == '\r' || next == '\n')
                    {
                        i++;
                        continue;
                    }

                    builder.Append(next);
                    break;
                }
            }
        }
    }

    private static string NormalizeText(string text)
    {
        if (text == null)
        {
            return null;
        }
        text = text.Replace("\x01\x0D", "").Replace("\x02", "");
        text = text.Replace("\x03", "\x01\x0D\x0E");
        text = text.Replace("\x04", "\x08");
        
        return text;
    }

    /// <summary>
    /// Common client data is read first, so anchoring and flags are set before any kind-specific
    /// settings. Each cast assumes Source() matches the concrete shape type. Kinds not listed get
    /// only the common data.
    /// </summary>
    private void ReadClientData(System.Xml.XmlElement clientData, CellStyle9 shape)
    {
        this.ReadCommonClientData(clientData, shape);
        switch (shape.Source())
        {
            case RecordKind.Button:
                this.ReadButton(clientData, (TableRegion)shape);
                return;
            case RecordKind.CheckBox:
                this.ReadCheckBox(clientData, (ObjectProtection)shape);
                return;
            case RecordKind.OptionButton:
                this.ReadOptionButton(clientData, (ContentNode2)shape);
                return;
            case RecordKind.Label:
                this.ReadLabel(clientData, (ExportableGroup)shape);
                return;
            case RecordKind.Spinner:
                this.ReadSpinner(clientData, (BorderRecord2)shape);
                return;
            case RecordKind.ScrollBar:
                this.ReadScrollBar(clientData, (PagingOptions)shape);
                return;
            case RecordKind.ListBox:
                this.ReadListBox(clientData, (FormulaRecord4)shape);
                return;
            case RecordKind.GroupBox:
                this.ReadGroupBox(clientData, (SheetGroup)shape);
                return;
            case RecordKind.ComboBox:
                this.ReadComboBox(clientData, (Element3)shape);
                return;
            case RecordKind.OleObject:
                this.ReadOleObjectData(clientData, (BinaryImageSource)shape);
                return;
            default:
                return;
        }
    }
    
    /// <summary>
    /// The last matching child wins. An empty value means true, any other value is tested against
    /// the keyword, and with no matching child the result is false.
    /// </summary>
    private void ReadOleObjectData(System.Xml.XmlElement clientData, BinaryImageSource oleObject)
    {

        bool f = false;
        System.Xml.XmlNodeList qrChildNode = clientData.ChildNodes;
        for (int i = 0; i < qrChildNode.Count; i++)
        {
            if (!(qrChildNode[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)qrChildNode[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (!name.Equals("\x0B"))
                continue;

            if (value == null || "" == value)
            {
                f = true;
                continue;
            }
            f = CellTokenMapper.MatchesKeyword(value);
        }

        oleObject.SetAutoLoad(f);
    }

    /// <summary>
    /// Enabled is true unless any child with one of the two state names fails the keyword test; a
    /// later passing child does not undo a failure.
    /// </summary>
    private void ReadGroupBox(System.Xml.XmlElement clientData, SheetGroup groupBox)
    {
        bool temp = true;
        System.Xml.XmlNodeList barChildNode = clientData.ChildNodes;
        for (int i = 0; i < barChildNode.Count; i++)
        {
            if (!(barChildNode[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)barChildNode[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0B") || name.Equals("\x0C"))
            {
                if (CellTokenMapper.MatchesKeyword(value))
                {
                    continue;
                }
                temp = false;
                continue;
            }
            if (name.Equals("\x0D"))
            {
                groupBox.SetLinkFormula(value);
            }
        }
        groupBox.SetEnabled(temp);
    }

    /// <summary>
    /// Checked is only ever set to true, never back to false. RefreshState runs after SetEnabled
    /// with the final checked value.
    /// </summary>
    private void ReadOptionButton(System.Xml.XmlElement clientData, ContentNode2 optionButton)
    {
        bool enabled = true;
        bool isChecked = false;
        System.Xml.XmlNodeList childNodes = clientData.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)childNodes[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0B") || name.Equals("\x0C"))
            {
                if (CellTokenMapper.MatchesKeyword(value))
                {
                    continue;
                }
                enabled = false;
                continue;
            }
            if (name.Equals("\x0D"))
            {
                optionButton.ParseFormula(value);
                continue;
            }
            if (name.Equals("\x0E"))
            {
                if (CellTokenMapper.MatchesKeyword(value))
                {
                    isChecked = true;
                }
            }
        }
        optionButton.SetEnabled(enabled);
        optionButton.RefreshState(isChecked);
    }

    /// <summary>
    /// Collects every value first, because the selection logic depends on ResultType, which may
    /// appear in any child order. Enabled becomes false as soon as any state child fails the
    /// keyword test. Selections and the link formula are applied only when a source range without a
    /// certain marker was given.
    /// </summary>
    private void ReadListBox(System.Xml.XmlElement clientData, FormulaRecord4 listBox)
    {
        bool enabled = true;
        bool hasRange = false;
        int comparatorType = -1;
        string catLabel = null;
        string defaultValue = null;
        System.Xml.XmlNodeList childNodes = clientData.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)childNodes[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x11") || name.Equals("\x12"))
            {
                if (!CellTokenMapper.MatchesKeyword(value))
                {
                    enabled = false;
                }
                continue;
            }

            if (name.Equals("\x15"))
            {
                defaultValue = value;
                continue;
            }

            if (name.Equals("\x19"))
            {
                listBox.SharedRefCount(CellTokenMapper.ParseInt32(value));
                continue;
            }

            if (name.Equals("\x1A"))
            {
                listBox.TokenCount(CellTokenMapper.ParseInt32(value));
                continue;
            }

            if (name.Equals("\x1C"))
            {
                listBox.SheetIndex(CellTokenMapper.ParseInt32(value));
                continue;
            }

            if (name.Equals("\x1D"))
            {
                listBox.RepeatCount(CellTokenMapper.ParseInt32(value));
                continue;
            }

            if (name.Equals("\x1E"))
            {
                listBox.MaxWidth(CellTokenMapper.ParseInt32(value));
                continue;
            }

            if (name.Equals("\x16"))
            {
                if (value.IndexOf("\x1F") == -1)
                {
                    listBox.Formula(value);
                    hasRange = true;
                }
                continue;
            }

            if (name.Equals("\x0F"))
            {
                comparatorType = CellTokenMapper.ParseInt32(value);
                continue;
            }

            if (name.Equals("\x10"))
            {
                catLabel = value;
                continue;
            }

            if (name.Equals("\x17"))
            {
                listBox.ResultType(CellTokenMapper.ParseMode4(value));
                continue;
            }
        }

        listBox.IsShared(enabled);

        if (!hasRange)
            return;

        // ResultType is read back from the list box, so it reflects the value set in the loop, or
        // the list box's earlier value if no such child was present.
        switch (listBox.ResultType())
        {
            case RepeatMode2.Single:
                // The stored index is 1-based, so 3 becomes column index 2, and 0 or less leaves
                // the selection unset.
                if (comparatorType > 0)
                {
                    listBox.SetColumnIndex(comparatorType - 1);
                }
                break;
            case RepeatMode2.Multi:
                if (catLabel != null)
                {
                    // For example, "1, 3" becomes [0, 2]. In the default unchecked context an
                    // entry of 0 wraps to 65535, and a non-numeric entry throws from ushort.Parse.
                    string[] colorIndices = catLabel.Split(',');
                    System.Collections.ArrayList hiddenIndex = new System.Collections.ArrayList(colorIndices.Length);
                    for (int j = 0; j < colorIndices.Length; j++)
                    {
                        hiddenIndex.Add((ushort)(ushort.Parse(colorIndices[j].Trim(), System.Globalization.CultureInfo.InvariantCulture) - 1));
                    }
                    listBox.ColumnIndexes(hiddenIndex);
                }
                break;
            case RepeatMode2.Extend:
                if (comparatorType > 0)
                {
                    listBox.SetColumnIndex(comparatorType - 1);
                }
                if (catLabel != null)
                {
                    string[] defValues = catLabel.Split(',');
                    System.Collections.ArrayList defaultValues = new System.Collections.ArrayList(defValues.Length);
                    for (int j = 0; j < defValues.Length; j++)
                    {
                        defaultValues.Add((ushort)(ushort.Parse(defValues[j].Trim(), System.Globalization.CultureInfo.InvariantCulture) - 1));
                    }
                    listBox.ColumnIndexes(defaultValues);
                }
                break;
        }

        // The link formula is reached only after the hasRange return, so it is dropped when no
        // source range was set.
        if (defaultValue != null)
        {
            listBox.SetLinkFormula(defaultValue);
        }
    }

    /// <summary>
    /// Each numeric child is parsed and set at once, in document order. Enabled stays true unless a
    /// state child fails the keyword test.
    /// </summary>
    private void ReadSpinner(System.Xml.XmlElement clientData, BorderRecord2 spinner)
    {
        bool f = true;
        System.Xml.XmlNodeList childNodes = clientData.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)childNodes[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0B") || name.Equals("\x0C"))
            {
                if (!CellTokenMapper.MatchesKeyword(value))
                {
                    f = false;
                }
                continue;
            }
            if (name.Equals("\x0D"))
            {
                spinner.SetLinkFormula(value);
                continue;
            }
            if (name.Equals("\x0E"))
            {
                spinner.SetMinimum(CellTokenMapper.ParseInt32(value));
                continue;
            }
            if (name.Equals("\x0F"))
            {
                spinner.SetMaximum(CellTokenMapper.ParseInt32(value));
                continue;
            }
            if (name.Equals("\x10"))
            {
                spinner.SetIncrement(CellTokenMapper.ParseInt32(value));
                continue;
            }
            if (name.Equals("\x11"))
            {
                spinner.SetPageChange(CellTokenMapper.ParseInt32(value));
                continue;
            }
            if (name.Equals("\x12"))
            {
                spinner.SetValue(CellTokenMapper.ParseInt32(value));
                continue;
            }
        }
        spinner.SetEnabled(f);
    }

    /// <summary>
    /// Current, minimum and maximum are buffered and applied after the loop in the order maximum,
    /// minimum, current, whatever order they had in the document. The presence of the visibility
    /// child alone sets IsVisible, whatever its text.
    /// </summary>
    private void ReadScrollBar(System.Xml.XmlElement clientData, PagingOptions scrollBar)
    {
        bool f = true;
        string current = null;
        string minimum = null;
        string maximum = null;

        System.Xml.XmlNodeList qrChildNode = clientData.ChildNodes;
        for (int i = 0; i < qrChildNode.Count; i++)
        {
            if (!(qrChildNode[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)qrChildNode[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0B") || name.Equals("\x0C"))
            {
                if (CellTokenMapper.MatchesKeyword(value))
                {
                    continue;
                }
                f = false;
                continue;
            }
            if (name.Equals("\x0D"))
            {
                scrollBar.SetLinkFormula(value);
                continue;
            }
            if (name.Equals("\x0E"))
            {
                current = value;
                continue;
            }
            if (name.Equals("\x0F"))
            {
                minimum = value;
                continue;
            }
            if (name.Equals("\x10"))
            {
                maximum = value;
                continue;
            }
            if (name.Equals("\x11"))
            {
                scrollBar.StepSize = CellTokenMapper.ParseInt32(value);
                continue;
            }
            if (name.Equals("\x12"))
            {
                scrollBar.PageSize = CellTokenMapper.ParseInt32(value);
                continue;
            }
            if (name.Equals("\x13"))
            {
                scrollBar.IsVisible = true;
                continue;
            }
        }

        scrollBar.IsEnabled = f;
        if (maximum != null)
            scrollBar.MaxIndex = CellTokenMapper.ParseInt32(maximum);
        if (minimum != null)
            scrollBar.MinIndex = CellTokenMapper.ParseInt32(minimum);
        if (current != null)
            scrollBar.CurrentIndex = CellTokenMapper.ParseInt32(current);

    }

    /// <summary>
    /// The 1-based column is applied as a selection when a source range was set, and again after
    /// the inline items are copied when any exist. For example, column 3 with two items calls
    /// SetSelectedIndex(2) twice. Inline items replace Items entirely, in document order, and the
    /// link formula is set last.
    /// </summary>
    private void ReadComboBox(System.Xml.XmlElement clientData, Element3 comboBox)
    {
        string name;
        string value;
        int column = -1;
        bool f = true;
        bool hasRange = false;
        string linkedCell = null;
        System.Collections.ArrayList cars = new System.Collections.ArrayList();
        System.Xml.XmlNodeList childNodes = clientData.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)childNodes[i];
            name = childElement.LocalName;
            value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0B") || name.Equals("\x0C"))
            {
                if (!CellTokenMapper.MatchesKeyword(value))
                {
                    f = false;
                }
                continue;
            }
            if (name.Equals("\x0D"))
            {
                linkedCell = value;
                continue;
            }
            if (name.Equals("\x0E"))
            {
                if (value.IndexOf("\x0F") == -1)
                {
                    comboBox.SetSourceRange(value);
                    hasRange = true;
                }
                continue;
            }
            if (name.Equals("\x10"))
            {
                column = CellTokenMapper.ParseInt32(value);
                continue;
            }
            if (name.Equals("\x11"))
            {
                comboBox.SetDropLines(CellTokenMapper.ParseInt32(value));
                continue;
            }
            if (name.Equals("\x12"))
            {
                cars.Add(value);
                continue;
            }

        }

        comboBox.SetEnabled(f);

        if (hasRange && column > 0)
        {
            comboBox.SetSelectedIndex(column - 1);
        }

        if (cars.Count > 0)
        {
            comboBox.Items = new string[cars.Count];
            for (int cari = 0; cari < cars.Count; cari++)
            {
                string carParameter = (string)cars[cari];
                comboBox.Items[cari] = carParameter;
            }

            if (column > 0)
            {
                comboBox.SetSelectedIndex(column - 1);
            }
        }

        if (linkedCell != null)
        {
            comboBox.SetLinkFormula(linkedCell);
        }
    }

    /// <summary>
    /// Every matching child calls SetLinkFormula, so the last one in document order wins.
    /// </summary>
    private void ReadButton(System.Xml.XmlElement clientData, TableRegion button)
    {
        System.Xml.XmlNodeList dustributionList = clientData.ChildNodes;

        for (int i = 0; i < dustributionList.Count; i++)
        {
            if (!(dustributionList[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)dustributionList[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x17"))
            {
                button.SetLinkFormula(value);
            }
        }
    }

    /// <summary>
    /// Works the same way as ReadButton: the last link child in document order sets the label's
    /// formula.
    /// </summary>
    private void ReadLabel(System.Xml.XmlElement clientData, ExportableGroup label)
    {
        System.Xml.XmlNodeList childNodes = clientData.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (!(childNodes[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)childNodes[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x17"))
            {
                label.SetLinkFormula(value);
            }
        }
    }

    /// <summary>
    /// Values here are trimmed but not unescaped, unlike the kind-specific readers. An absent move
    /// or size child leaves it true; an empty value or a keyword match makes it false. Comments
    /// return before placement mode and region. Every other shape needs an anchor child with at
    /// least eight comma-separated integers, because rangeArray is indexed up to 7.
    /// </summary>
    private void ReadCommonClientData(System.Xml.XmlElement clientData, CellStyle9 shape)
    {
        string name = null;
        string value = null;
        bool moveWithCells = true;
        bool sizeWithCells = true;
        string[] rangeArray = null;

        System.Xml.XmlNodeList child = clientData.ChildNodes;

        for (int i = 0; i < child.Count; i++)
        {
            if (!(child[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)child[i];
            name = childElement.LocalName;
            value = XmlHelper2.GetInnerText(childElement).Trim();

            if (name.Equals("\x07"))
            {
                rangeArray = value.Split(',');
                
                continue;
            }
            if (name.Equals("\x08"))
            {
                if (value == null || value == "")
                    moveWithCells = false;
                else
                    moveWithCells = !CellTokenMapper.MatchesKeyword(value);
                
                continue;
            }
            if (name.Equals("\x09"))
            {
                if (value == null || value == "")
                    sizeWithCells = false;
                else
                    sizeWithCells = !CellTokenMapper.MatchesKeyword(value);
                
                continue;
            }
            if (name.Equals("\x0A"))
            {
                // Only one exact value unlocks the shape. Any other value leaves the lock state as
                // it was.
                if ("\x0B".Equals(value))
                {
                    shape.SetLocked(false);
                }
                
                continue;
            }
            if (name.Equals("\x0C"))
            {
                if ("\x0B".Equals(value))
                {
                    shape.SetDisplayed(false);
                }

                continue;
            }
            if (name.Equals("\x0D"))
            {
                shape.Formula = value;
                
                continue;
            }
            if (name.Equals("\x0E"))
            {
                shape.Label = value;

                continue;
            }
        }

        if (shape.Source() == RecordKind.Comment)
            return;

        // Size-with-cells outranks move-with-cells; when both are false the shape floats freely.
        if (sizeWithCells)
        {
            shape.Mode(Alignment5.MoveAndSize);
        }
        else if (moveWithCells)
        {
            shape.Mode(Alignment5.Move);
        }
        else
        {
            shape.Mode(Alignment5.FreeFloating);
        }

        // The anchor values are passed in swapped pairs. For example, "1,15,2,10,3,15,8,5" becomes
        // ApplyRegion(2,10,1,15,3,15,8,5).
        shape.ApplyRegion(CellTokenMapper.ParseInt32(rangeArray[2]), CellTokenMapper.ParseInt32(rangeArray[3]), CellTokenMapper.ParseInt32(rangeArray[0]), CellTokenMapper.ParseInt32(rangeArray[1]), CellTokenMapper.ParseInt32(rangeArray[6]), CellTokenMapper.ParseInt32(rangeArray[7]), CellTokenMapper.ParseInt32(rangeArray[4]), CellTokenMapper.ParseInt32(rangeArray[5]));
    }

    /// <summary>
    /// Three exact state values map to checked, unchecked and mixed; any other value leaves the
    /// state unchanged. The flag passed to Locked starts true and turns false when either state
    /// child fails the keyword test.
    /// </summary>
    private void ReadCheckBox(System.Xml.XmlElement clientData, ObjectProtection checkBox)
    {
        bool f = true;
        System.Xml.XmlNodeList dustributionList = clientData.ChildNodes;
        for (int i = 0; i < dustributionList.Count; i++)
        {
            if (!(dustributionList[i] is System.Xml.XmlElement))
                continue;

            System.Xml.XmlElement childElement = (System.Xml.XmlElement)dustributionList[i];
            string name = childElement.LocalName;
            string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(childElement));
            if (name.Equals("\x0C"))
            {
                if ("\x0E".Equals(value))
                {
                    checkBox.SetVisibility(AxisKind3.Checked);
                }
                else if ("\x0F".Equals(value))
                {
                    checkBox.SetVisibility(AxisKind3.Unchecked);
                }
                else if ("\x10".Equals(value))
                {
                    checkBox.SetVisibility(AxisKind3.Mixed);
                }
                continue;
            }
            if (name.Equals("\x0B") || name.Equals("\x11"))
            {
                if (!CellTokenMapper.MatchesKeyword(value))
                {
                    f = false;
                }
                continue;
            }
            if (name.Equals("\x0D"))
            {
                checkBox.SetLinkFormula(value);
                continue;
            }
        }
        checkBox.Locked(f);
    }

    /// <summary>
    /// Does nothing when the line is hidden. That visibility comes from the shape's attributes,
    /// which ReadShapeElement reads before this runs.
    /// </summary>
    private void ReadLineStyle(System.Xml.XmlElement stroke, CellStyle9 shape)
    {
        string mode, lineType;
        mode = CellTokenMapper.GetAttribute(stroke, "\x15");
        lineType = CellTokenMapper.GetAttribute(stroke, "\x12");

        ShapeFormat3 op = shape.Appearance;

        if (!op.Visible())
            return;

        if (lineType != null)
            op.Alignment(CellTokenMapper.ParseLineStyle(lineType));

        // Without a dash attribute the dash style stays as it was, even if a line type was set
        // just above.
        if (mode == null)
            return;

        if (mode.IndexOf(' ') != -1)
        {
            if (mode == "\x17")
                op.Anchor(AlignmentKind6.Dotted);
            else if (mode == "\x18")
                op.Anchor(AlignmentKind6.Dashed);
        }
        else
        {
            // A dash value without spaces goes straight to ParseDashStyle.
            op.Anchor(CellTokenMapper.ParseDashStyle(mode));
        }
    }

    /// <summary>
    /// Accepts three forms, tried in order: a bracketed palette index, which needs a workbook; a
    /// '#' hexadecimal value; or a case-insensitive colour name. Any exception, including one from
    /// an empty value, gives Color.Empty, as does an unknown name.
    /// </summary>
    private System.Drawing.Color ParseColor(string value, Workbook2 workbook)
    {
        System.Drawing.Color customFontColor = System.Drawing.Color.Empty;

        try
        {
            int left = value.IndexOf('[');
            int rightIndex = value.IndexOf(']');

            if (left != -1 && rightIndex != -1 && workbook != null)
            {
                int colorRef = CellTokenMapper.ParseInt32(value.Substring(left + 1, rightIndex - left - 1));
                customFontColor = workbook.GetPalette().GetColor(colorRef);
                return customFontColor;
            }

            if (value[0] == '#')
            {
                // Three-digit shorthand is expanded by doubling each digit behind a one-character
                // lead. For example, "#1a3" becomes that lead plus "11aa33", and Substring(1) then
                // passes "11aa33" to ParseHexColor.
                if (value.Length == 4)
                {
                    string[] rgb = new string[7];
                    rgb[0] = "\x1B";
                    rgb[1] = value[1].ToString();
                    rgb[2] = value[1].ToString();
                    rgb[3] = value[2].ToString();
                    rgb[4] = value[2].ToString();
                    rgb[5] = value[3].ToString();
                    rgb[6] = value[3].ToString();
                    value = string.Concat(rgb);
                }
                customFontColor = CellTokenMapper.ParseHexColor(value.Substring(1));
                return customFontColor;
            }

            string lowerForecolor = value.ToLower();

            // The name table is static and shared by all readers. It is built on the first call
            // that reaches it and reused afterwards.
            if (FunctionTable.ColorNames == null)
            {
                System.Collections.Generic.Dictionary<string, int> htmlColor2XLSColor = new System.Collections.Generic.Dictionary<string, int>(16);

                htmlColor2XLSColor.Add("black", 0);
                htmlColor2XLSColor.Add("white", 1);
                htmlColor2XLSColor.Add("red", 2);
                htmlColor2XLSColor.Add("lime", 3);
                htmlColor2XLSColor.Add("blue", 4);
                htmlColor2XLSColor.Add("yellow", 5);
                htmlColor2XLSColor.Add("magenta", 6);
                htmlColor2XLSColor.Add("cyan", 7);
                htmlColor2XLSColor.Add("maroon", 8);
                htmlColor2XLSColor.Add("green", 9);
                htmlColor2XLSColor.Add("navy", 10);
                htmlColor2XLSColor.Add("olive", 11);
                htmlColor2XLSColor.Add("purple", 12);
                htmlColor2XLSColor.Add("teal", 13);
                htmlColor2XLSColor.Add("silver", 14);
                htmlColor2XLSColor.Add("gray", 15);

                FunctionTable.ColorNames = htmlColor2XLSColor;
            }

            int htmlColor;
            if (!FunctionTable.ColorNames.TryGetValue(lowerForecolor, out htmlColor))
            {
                return System.Drawing.Color.Empty;
            }

            // The index found in the table selects a fixed System.Drawing colour. An index with no
            // case gives Empty.
            switch (htmlColor)
            {
                case 0:
                    return System.Drawing.Color.Black;
                case 1:
                    return System.Drawing.Color.Silver;
                case 2:
                    return System.Drawing.Color.Gray;
                case 3:
                    return System.Drawing.Color.White;
                case 4:
                    return System.Drawing.Color.Maroon;
                case 5:
                    return System.Drawing.Color.Red;
                case 6:
                    return System.Drawing.Color.Purple;
                case 7:
                    return System.Drawing.Color.Fuchsia;
                case 8:
                    return System.Drawing.Color.Green;
                case 9:
                    return System.Drawing.Color.Lime;
                case 10:
                    return System.Drawing.Color.Olive;
                case 11:
                    return System.Drawing.Color.Yellow;
                case 12:
                    return System.Drawing.Color.Navy;
                case 13:
                    return System.Drawing.Color.Blue;
                case 14:
                    return System.Drawing.Color.Teal;
                case 15:
                    return System.Drawing.Color.Aqua;
                default:
                    return System.Drawing.Color.Empty;
            }
        }
        catch
        {
        }

        return customFontColor;
    }

    /// <summary>
    /// Returns the live list itself, so it keeps growing if elements are processed after this call.
    /// </summary>
    internal System.Collections.ArrayList GetSeenKeys()
    {
        return seenKeys;
    }
}
