/// <summary>
/// Turns a shape's property table into one output element, with attributes and nested child
/// elements. WriteShapeDetails reads each entry of the shape's ShapeProperties once. It sends each
/// key either to one of a dozen helper writers or into a local Hashtable of values that are already
/// formatted. It then opens the element, writes the id and type attributes, a style string built in
/// a PropertyBag and attributes read back from the Hashtable. Last, it calls the helpers in a fixed
/// sequence so they write what they collected. Image data held by helpers is registered with the
/// document before the element opens. WriteWrapAndAnchor writes wrap and anchor-lock output on its
/// own path, and small private helpers write point pairs, path points, borders and the
/// round-rectangle arc size.
/// </summary>
internal class ShapeSerializer
{
    /// <summary>
    /// The constructor is private so the class cannot be instantiated; every member shown is
    /// static.
    /// </summary>
    private ShapeSerializer() {
    }

    /// <summary>
    /// Top-level entry point: it passes isNested as false, so the style attribute, property 826,
    /// WriteBasicAttributes and WriteSummary are all written.
    /// </summary>
    internal static void WriteShape(WelriTec.Fields.Shape.ShapeBase shape, DocumentWriter3 writer, IDocumentModel document)
    {
        WriteShapeDetails(shape, false, writer, document);
    }

    /// <summary>
    /// When isNested is true, the element name is replaced and the style PropertyBag, property 826,
    /// WriteBasicAttributes and WriteSummary are skipped. The method returns early in three cases:
    /// the fallback branch when key 952 is true, group shapes after the borders are written, and
    /// shapes with no child elements that are neither linked nor a TextBox.
    /// </summary>
    internal static void WriteShapeDetails(WelriTec.Fields.Shape.ShapeBase shape, bool isNested, DocumentWriter3 writer, IDocumentModel document)
    {
        // Every BookmarkStart.b lookup in this method uses this same key; only the first argument
        // and the key vary between calls.
        int stringKey = 10;
        string elementName = WelriTec.BookmarkStart.b("", stringKey);
        // shapeTypeId is set only in the OleObject and default branches, and hasShapeType records
        // that it was set. That flag gates the one-time type registration after the property loop.
        string shapeTypeId = null;
        bool hasShapeType = false;

        // The OleObject case formats the fixed number 75 into the looked-up template, while the
        // default case formats the enum's numeric value, so a ShapeType whose value is 1 yields
        // the template formatted with 1. The Group to Line cases only replace elementName and
        // leave shapeTypeId null.
        switch (shape.ShapeType)
        {
            case WelriTec.Documents.ShapeType.OleObject:
                shapeTypeId = string.Format(WelriTec.BookmarkStart.b("", stringKey), 75);
                hasShapeType = true;
                break;
            case WelriTec.Documents.ShapeType.Group:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            case WelriTec.Documents.ShapeType.NonPrimitive:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            case WelriTec.Documents.ShapeType.Rectangle:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            case WelriTec.Documents.ShapeType.RoundRectangle:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            case WelriTec.Documents.ShapeType.Ellipse:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            case WelriTec.Documents.ShapeType.Line:
                elementName = WelriTec.BookmarkStart.b("", stringKey);
                break;
            default:
                shapeTypeId = string.Format(WelriTec.BookmarkStart.b("", stringKey), (int)shape.ShapeType);
                hasShapeType = true;
                break;
        }

        // A nested call overrides whatever element name the switch chose.
        if (isNested)
        {
            elementName = WelriTec.BookmarkStart.b("", stringKey);
        }

        // All helpers must exist before the loop, because each receives its share of the
        // properties there and writes later, in the sequence near the end of this method.
        ShapeOptionWriter optionWriter = new ShapeOptionWriter(shape, writer, document);
        ShapePropertyWriter propertyWriter = new ShapePropertyWriter(shape, writer, document);
        ShapeBookmarkWriter bookmarkWriter = new ShapeBookmarkWriter(shape, writer, document);
        ShapeTextSection textSection = new ShapeTextSection(writer);
        PropertyMapper mapper = new PropertyMapper(writer);
        ShapeSerializer2 pathWriter = new ShapeSerializer2(shape, writer);
        ShapeInfoWriter infoWriter = new ShapeInfoWriter(writer);
        DocumentSummaryWriter summaryWriter = new DocumentSummaryWriter(writer);
        SectionWriter3 sectionWriter = new SectionWriter3(document, writer);
        DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(writer);
        ShapeRelationSection relationSection = new ShapeRelationSection(writer);
        // These hold the formatted values of keys 777 and 778. They are kept out of the Hashtable
        // and written only when non-null.
        string primaryColor = null;
        string secondaryColor = null;
        // This table holds the values the method formats itself, keyed by property key. Hashtable
        // returns null for a missing key, so the later writes for absent properties receive null.
        System.Collections.Hashtable properties = new System.Collections.Hashtable();
        ShapeProperties shapeProperties = shape.ShapePr;

        for (int i = 0; i < shapeProperties.Count; i++)
        {
            int propertyKey = shapeProperties.jdy(i);
            object value = shapeProperties.jdz(i);
            // Clearing the low six bits gives the start of the key's 64-wide block. For example,
            // 507 & -64 = 448, 133 & -64 = 128 and 4110 & -64 = 4096. Blocks without a case, such
            // as 128, 768, 896, 1920 and 4096, fall to the per-key switch below.
            switch (propertyKey & -64)
            {
                case 64:
                    summaryWriter.SetProperty(propertyKey, value);
                    break;
                case 192:
                    infoWriter.SetProperty(propertyKey, value);
                    break;
                case 256:
                    bookmarkWriter.ApplyShapeProperty(propertyKey, value);
                    break;
                case 320:
                    pathWriter.ApplyOption(propertyKey, value);
                    break;
                case 384:
                    optionWriter.ApplyOption(propertyKey, value);
                    break;
                case 448:
                    // Key 507 is the one key in the 448 block that goes to the path writer instead
                    // of the property writer.
                    if (propertyKey != 507)
                    {
                        propertyWriter.ApplyProperty(propertyKey, value);
                    }
                    else
                    {
                        pathWriter.ApplyOption(propertyKey, value);
                    }
                    break;
                case 512:
                    textSection.wsn(propertyKey, value);
                    break;
                // Both blocks go to the mapper, which covers keys 640 to 767.
                case 640:
                case 704:
                    mapper.ApplyValue(propertyKey, value);
                    break;
                case 832:
                    propertiesWriter.SetProperty(propertyKey, value);
                    break;
                case 1280:
                    sectionWriter.ApplySetting(propertyKey, value);
                    break;
                // Keys in blocks with no helper are handled one by one here. A key not listed is
                // stored raw, which is how keys 4, 136, 780, 826, 896 to 899, 952 and 4106 to 4109
                // reach the table.
                default:
                    switch (propertyKey)
                    {
                        case 133:
                            properties[propertyKey] = EnumFormatter.aewr((TextWrapMode)value);
                            break;
                        case 134:
                            properties[propertyKey] = value;
                            break;
                        case 135:
                            properties[propertyKey] = EnumFormatter.aewr((AnchorAlignment)value);
                            break;
                        case 190:
                            // The key is stored only when the value is true. A false value leaves
                            // it absent, so the text style later receives null for key 190.
                            if ((bool)value)
                            {
                                properties[propertyKey] = WelriTec.BookmarkStart.b("", stringKey);
                            }
                            break;
                        case 771:
                            properties[propertyKey] = EnumFormatter.aewr((ColorAttribute)value);
                            break;
                        case 772:
                        case 773:
                        case 774:
                            properties[propertyKey] = EnumFormatter.aewr((FillAttribute)value);
                            break;
                        case 775:
                        case 776:
                            properties[propertyKey] = value;
                            break;
                        case 777:
                            primaryColor = NumberParser.adfm((int)value);
                            break;
                        case 778:
                            secondaryColor = NumberParser.adfm((int)value);
                            break;
                        // Key 828 falls in block 768, which has no helper case, so it is sent to
                        // the summary writer explicitly.
                        case 828:
                            summaryWriter.SetProperty(propertyKey, value);
                            break;
                        case 900:
                        case 901:
                        case 902:
                        case 903:
                            // Margin keys 900 to 903 are converted by UnitConverter2.abpk here and
                            // formatted again by StringEncoder.ryq when the style is built.
                            properties[propertyKey] = UnitConverter2.abpk((int)value);
                            break;
                        case 911:
                            WelriTec.HorizontalPosition horizontalPosition = (WelriTec.HorizontalPosition)value;
                            // A zero position is not stored, so no style entry gets a value for
                            // it. The same rule applies below to the Column horizontal origin, the
                            // Paragraph vertical origin and Left alignment.
                            if (horizontalPosition != 0)
                            {
                                properties[propertyKey] = AttributeParser.jqt(horizontalPosition);
                            }
                            break;
                        case 912:
                            WelriTec.Documents.HorizontalOrigin horizontalOrigin = (WelriTec.Documents.HorizontalOrigin)value;
                            if (horizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
                            {
                                properties[propertyKey] = AttributeParser.jqt(horizontalOrigin);
                            }
                            break;
                        case 913:
                            WelriTec.VerticalPosition verticalPosition = (WelriTec.VerticalPosition)value;
                            if (verticalPosition != 0)
                            {
                                properties[propertyKey] = AttributeParser.jqt(verticalPosition);
                            }
                            break;
                        case 914:
                            WelriTec.Documents.VerticalOrigin verticalOrigin = (WelriTec.Documents.VerticalOrigin)value;
                            if (verticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
                            {
                                properties[propertyKey] = AttributeParser.jqt(verticalOrigin);
                            }
                            break;
                        case 916:
                            WelriTec.ShapeHorizontalAlignment horizontalAlignment = (WelriTec.ShapeHorizontalAlignment)value;
                            if (horizontalAlignment != WelriTec.ShapeHorizontalAlignment.Left)
                            {
                                properties[propertyKey] = EnumFormatter.aewr(horizontalAlignment);
                            }
                            break;
                        case 1921:
                        case 1922:
                        case 1923:
                        case 1924:
                        case 1925:
                        case 1926:
                        case 1927:
                        case 1928:
                        case 1980:
                        case 1981:
                        case 1982:
                        case 1983:
                            relationSection.wrs(propertyKey, value);
                            break;
                        case 1984:
                        case 1985:
                        case 1986:
                        case 1987:
                            // The value is unboxed as float and then cast to int, which truncates
                            // toward zero, so 2.7f becomes 2 before NumberParser.adfq formats it.
                            properties[propertyKey] = NumberParser.adfq((int)(float)value);
                            break;
                        case 1988:
                            properties[propertyKey] = AttributeParser.jqt((ShadowAttribute)value);
                            break;
                        case 1989:
                            properties[propertyKey] = AttributeParser.jqt((ShapeVector)value);
                            break;
                        // Key 4096 has to be listed here because the 4096 block has no helper
                        // case.
                        case 4096:
                            properties[propertyKey] = EnumFormatter.aewr((AlignmentKind2)value);
                            break;
                        case 4102:
                        case 4103:
                        case 4104:
                            // These keys lie outside the bookmark writer's 256 block but are sent
                            // to it anyway. Keys 4110 and 4111 are likewise sent to the property
                            // and option writers.
                            bookmarkWriter.ApplyShapeProperty(propertyKey, value);
                            break;
                        case 4110:
                            propertyWriter.ApplyProperty(propertyKey, value);
                            break;
                        case 4111:
                            optionWriter.ApplyOption(propertyKey, value);
                            break;
                        case 4125:
                        case 4126:
                        case 4127:
                        case 4128:
                            // These values are stored as unboxed int, so the (int) casts in
                            // WritePointAttribute succeed for them.
                            properties[propertyKey] = (int)value;
                            break;
                        default:
                            properties[propertyKey] = value;
                            break;
                    }
                    break;
            }
        }

        // Fallback path: when the document's __n4b227777d4dd1fc61c6f884f check returns false and
        // key 952 is a boxed true, the method writes one element with three attributes and
        // returns. The data gathered by the helpers is not written on this path. The first
        // attribute prefers the string under key 922 and otherwise formats key 920.
        if (!document.__n4b227777d4dd1fc61c6f884f() && properties[952] != null && (bool)properties[952])
        {
            string fallbackValue;
            if (properties[922] != null)
            {
                fallbackValue = properties[922] as string;
            }
            else
            {
                fallbackValue = EnumFormatter.aewr(properties[920]);
            }
            writer.jii(WelriTec.BookmarkStart.b("", stringKey));
            writer.jip(WelriTec.BookmarkStart.b("", stringKey), fallbackValue);
            writer.jip(WelriTec.BookmarkStart.b("", stringKey), properties[919] as string);
            writer.jip(WelriTec.BookmarkStart.b("", stringKey), properties[910] as string);
            return;
        }

        // This writes each shape-type id only once per document, tracked in a document-held
        // collection. The id is added before the name lookup, so a shape type whose name is empty
        // is never retried for later shapes.
        if (!document.__n4b227777d4dd1fc61c6f884f() && hasShapeType && !document.__n5feceb66ffc86f38d952786c().Contains((object)shapeTypeId))
        {
            document.__n5feceb66ffc86f38d952786c().Add((object)shapeTypeId);
            string shapeName = ShapeLookup.GetShapeName(shape.ShapeType);
            if (Utilities.IsNonEmptyString(shapeName))
            {
                writer.jin(WelriTec.BookmarkStart.b("", stringKey));
                writer.jin(shapeName);
                writer.jin(WelriTec.BookmarkStart.b("", stringKey));
            }
        }

        // Image data is registered with the document before the element opens, and the returned
        // name becomes OriginalName. A separate non-empty Name is registered again only when it
        // differs from that result. Without image data, the Name itself is registered.
        if (bookmarkWriter.ImageData != null)
        {
            bookmarkWriter.OriginalName = document.__n5feceb66ffc86f38d952786c(bookmarkWriter.ImageData);
            if (Utilities.IsNonEmptyString(bookmarkWriter.Name) && bookmarkWriter.Name != bookmarkWriter.OriginalName)
            {
                bookmarkWriter.Name = document.__n5feceb66ffc86f38d952786c(bookmarkWriter.Name);
            }
        }
        else if (Utilities.IsNonEmptyString(bookmarkWriter.Name))
        {
            bookmarkWriter.OriginalName = document.__n5feceb66ffc86f38d952786c(bookmarkWriter.Name);
        }

        if (optionWriter.GetImageBytes() != null)
        {
            optionWriter.SetShapeName(document.__n5feceb66ffc86f38d952786c(optionWriter.GetImageBytes()));
        }

        if (propertyWriter.ImageData != null)
        {
            propertyWriter.Name = document.__n5feceb66ffc86f38d952786c(propertyWriter.ImageData);
        }

        // Opens the shape element under the name chosen by the type switch and the nesting check.
        writer.jii(elementName);
        // For custom shapes, the id attributes depend on key 896, and OLE objects repeat the id
        // from StringEncoder.ryr. A TextWrap default is applied if the property writer left none.
        // CoordSize is used when keys 4127 and 4128 are absent, so the coord-size attribute
        // written later has both values.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.CustomShape)
        {
            string customId = (string)properties[896];
            if (!Utilities.IsNonEmptyString(customId))
            {
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryr(shape));
            }
            else if ((object)shape is WelriTec.Fields.DocOleObject)
            {
                string oleId = StringEncoder.ryr(shape);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)oleId);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)oleId);
            }
            else
            {
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)customId);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryr(shape));
            }
            if (propertyWriter.TextWrap == null)
            {
                propertyWriter.TextWrap = WelriTec.BookmarkStart.b("", stringKey);
            }
            if (properties[4127] == null)
            {
                properties[4127] = shape.CoordSizeWidth;
            }
            if (properties[4128] == null)
            {
                properties[4128] = shape.CoordSizeHeight;
            }
        }
        else if (!Utilities.IsNonEmptyString((string)properties[896]))
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryr(shape));
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)shapeTypeId);
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)sectionWriter.Title());
        }
        else
        {
            if ((object)shape is WelriTec.Fields.DocOleObject)
            {
                string oleId = StringEncoder.ryr(shape);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)oleId);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)oleId);
            }
            else
            {
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[896]);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryr(shape));
            }
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)shapeTypeId);
        }

        // Inline images write only key 897. All other shapes write keys 898, 4120, 909 and 897.
        if (shape.IsInline && shape.IsImage)
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[897]);
        }
        else
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[898]);
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[4120]);
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[909]);
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[897]);
        }

        // The style attribute is built only for calls that are not nested.
        if (!isNested)
        {
            PropertyBag style = new PropertyBag();
            if (!shape.IsInline)
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            }
            // The prefix is non-empty only for top-level shapes and is prepended to the left and
            // top style names.
            string prefix = "";
            if (shape.IsTopLevel)
            {
                prefix = WelriTec.BookmarkStart.b("", stringKey);
            }
            // Lines skip position and size here, because their geometry is written as two point
            // attributes further down.
            if (shape.ShapeType != WelriTec.Documents.ShapeType.Line)
            {
                if (!shape.IsInline)
                {
                    // The offset is written when the shape is top-level or the value is nonzero,
                    // so a shape that is not top-level and sits at 0 omits it.
                    if (shape.IsTopLevel || shape.Left != 0d)
                    {
                        style.mwl(string.Concat(prefix, WelriTec.BookmarkStart.b("", stringKey)), StringEncoder.ryq(shape.Left, shape.IsTopLevel));
                    }
                    if (shape.IsTopLevel || shape.Top != 0d)
                    {
                        style.mwl(string.Concat(prefix, WelriTec.BookmarkStart.b("", stringKey)), StringEncoder.ryq(shape.Top, shape.IsTopLevel));
                    }
                }
                // Images and OLE objects scale their size by the picture's percentage: Width 200
                // with WidthScale 50 gives 200 * 0.5 = 100. The cast assumes such shapes are
                // ShapeObject instances carrying ImageData.
                if (shape.ShapeType == WelriTec.Documents.ShapeType.Image || shape.ShapeType == WelriTec.Documents.ShapeType.OleObject)
                {
                    WelriTec.Fields.DocPicture picture = ((object)shape as WelriTec.Fields.ShapeObject).ImageData;
                    float widthScale = picture.WidthScale / 100f;
                    float heightScale = picture.HeightScale / 100f;
                    style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(shape.Width * widthScale, shape.IsTopLevel));
                    style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(shape.Height * heightScale, shape.IsTopLevel));
                }
                else
                {
                    style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(shape.Width, shape.IsTopLevel));
                    style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(shape.Height, shape.IsTopLevel));
                }
            }

            // Key 4 falls in block 0, which has no helper, so its raw value is stored and
            // converted to int here.
            object rotation = properties[4];
            if (rotation != null)
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryu(System.Convert.ToInt32(rotation)));
            }
            if (Utilities.IsNonEmptyString((string)properties[4096]))
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[4096]);
            }
            // Z-order is written only for floating top-level shapes. Those behind text with a
            // positive ZOrder use ZOrderEx instead.
            if (shape.IsTopLevel && !shape.IsInline)
            {
                if (shape.BehindText && shape.ZOrder > 0L)
                {
                    style.mwk(WelriTec.BookmarkStart.b("", stringKey), (double)shape.ZOrderEx);
                }
                else
                {
                    style.mwk(WelriTec.BookmarkStart.b("", stringKey), (double)shape.ZOrder);
                }
            }
            if (properties[958] != null)
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (bool)properties[958] ? WelriTec.BookmarkStart.b("", stringKey) : WelriTec.BookmarkStart.b("", stringKey));
            }
            if (properties[953] != null)
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (bool)properties[953] ? "" : WelriTec.BookmarkStart.b("", stringKey));
            }
            // All four margins are passed even when absent. A missing key reaches
            // StringEncoder.ryq as null.
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(properties[900], shape.IsTopLevel));
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(properties[901], shape.IsTopLevel));
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(properties[902], shape.IsTopLevel));
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(properties[903], shape.IsTopLevel));
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[911]);
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[912]);
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[913]);
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[914]);
            // The keys 1984 to 1989 gathered above are added only when the document's
            // __n4b227777d4dd1fc61c6f884f check returns true.
            if (document.__n4b227777d4dd1fc61c6f884f())
            {
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1986]);
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1987]);
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1984]);
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1985]);
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1988]);
                style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[1989]);
            }
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[133]);
            style.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[135]);
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(style));
        }

        // Key 780 is stored as raw bytes and written as UTF-8 text.
        if (properties[780] != null)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), System.Text.Encoding.UTF8.GetString((byte[])properties[780]));
        }
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[4147]);
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[4148]);
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[4149]);
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[772]);
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[773]);
        writer.pwg(WelriTec.BookmarkStart.b("", stringKey), properties[774]);
        if (!isNested)
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[826]);
        }
        if (shape.IsInline && shape.IsOle)
        {
            writer.jin(WelriTec.BookmarkStart.b("", stringKey), "");
        }
        // Inline shapes write keys 4106 to 4109 as attributes cast to BorderFormat2. The same keys
        // are read again from ShapePr for the border child elements near the end.
        if (shape.IsInline)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq((BorderFormat2)properties[4106]));
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq((BorderFormat2)properties[4107]));
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq((BorderFormat2)properties[4108]));
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq((BorderFormat2)properties[4109]));
        }

        WelriTec.Documents.ShapeType shapeType = shape.ShapeType;
        if (shapeType == WelriTec.Documents.ShapeType.RoundRectangle)
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryt(GetArcSize(shape)));
        }
        else if (shapeType == WelriTec.Documents.ShapeType.Line)
        {
            // The line runs from (Left, Top) to (Left + Width, Top + Height). Left 10, Top 20,
            // Width 100 and Height 0 give 10,20 to 110,20.
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryq(shape.Left, shape.Top, shape.IsTopLevel));
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryq(shape.Left + shape.Width, shape.Top + shape.Height, shape.IsTopLevel));
        }

        // Each pair is written only when both keys are present in the table.
        WritePointAttribute(writer, properties, 4125, 4126, WelriTec.BookmarkStart.b("", stringKey));
        WritePointAttribute(writer, properties, 4127, 4128, WelriTec.BookmarkStart.b("", stringKey));
        writer.pwf(WelriTec.BookmarkStart.b("", stringKey), properties[944], (object)true);
        writer.pwf(WelriTec.BookmarkStart.b("", stringKey), properties[950], (object)true);
        if (shape.ShapeType == WelriTec.Documents.ShapeType.CustomShape)
        {
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)WelriTec.BookmarkStart.b("", stringKey));
        }
        if (primaryColor != null)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), primaryColor);
        }
        if (secondaryColor != null)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), secondaryColor);
        }
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[771]);
        // The path writer must build its pending values before it writes the segments.
        pathWriter.BuildPendingValues();
        pathWriter.WritePathSegments();
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[827]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[956]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[915]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[916]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[946]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[947]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[948]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), properties[945]);
        // Key 899 lies in block 896 and so is stored raw, and it is cast to a PathPoint2 array
        // here.
        WritePathPoints(writer, (PathPoint2[])properties[899]);
        // The helper calls from here on run in a fixed sequence, and moving one changes where its
        // output appears relative to the others.
        optionWriter.WriteOutlineColor();
        if (!isNested)
        {
            propertyWriter.WriteBasicAttributes();
        }

        optionWriter.WriteOptions();
        propertyWriter.ApplyShapeProperties();
        bookmarkWriter.WriteBookmark();
        textSection.wso();
        mapper.Flush();
        // The line-style, shape, record and style-option writes run only for one specific element
        // name.
        if (elementName == WelriTec.BookmarkStart.b("", stringKey))
        {
            pathWriter.WriteLineStyles();
            pathWriter.WriteShape();
            infoWriter.WriteRecords();
            pathWriter.WriteStyleOptions();
        }
        if (!isNested)
        {
            summaryWriter.WriteSummary();
        }
        // Ink data gets its own element, opened with jii and closed with jij.
        if (shape.InkData != null)
        {
            writer.jii(WelriTec.BookmarkStart.b("", stringKey));
            writer.pwf(WelriTec.BookmarkStart.b("", stringKey), shape.InkData);
            writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)shape.InkAnnotation);
            writer.jij();
        }
        // This overload takes no arguments and follows the keyed wrs calls made during the loop.
        relationSection.wrs();
        sectionWriter.WriteEntries();
        propertiesWriter.FlushProperties();
        // Borders are read from the shape's own ShapePr, not from the Hashtable. WriteBorder
        // ignores any value that is not a non-default Border.
        WriteBorder(WelriTec.BookmarkStart.b("", stringKey), shape.ShapePr[4106], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", stringKey), shape.ShapePr[4107], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", stringKey), shape.ShapePr[4108], writer);
        WriteBorder(WelriTec.BookmarkStart.b("", stringKey), shape.ShapePr[4109], writer);
        // The document lookup keyed by shape.Id decides whether the shape counts as linked for the
        // text section below.
        bool isLinked = document.__n6b86b273ff34fce19d6b804e().aacn.__n5feceb66ffc86f38d952786c((object)shape.Id);

        // Group shapes end here, without the text element.
        if (shape.IsGroup)
        {
            return;
        }
        // Other shapes continue only if they have child elements, are linked, or are a TextBox.
        if (!shape.HasChildElements && !isLinked && shape.ShapeType != WelriTec.Documents.ShapeType.TextBox)
        {
            return;
        }

        writer.jii(WelriTec.BookmarkStart.b("", stringKey));
        PropertyBag textStyle = new PropertyBag();
        // Key 136 holds a raw LayoutFlow. BottomToTop writes two fixed entries instead of the
        // formatted enum.
        if (properties.Contains(136))
        {
            WelriTec.Fields.Shape.LayoutFlow layoutFlow = (WelriTec.Fields.Shape.LayoutFlow)properties[136];
            if (layoutFlow != WelriTec.Fields.Shape.LayoutFlow.BottomToTop)
            {
                textStyle.mwl(WelriTec.BookmarkStart.b("", stringKey), EnumFormatter.aexo(layoutFlow));
            }
            else
            {
                textStyle.mwl(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                textStyle.mwl(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            }
        }
        // A link to the next shape is added only when the id is nonzero and the document's map
        // holds it. It uses the shape's Name when non-empty and otherwise the numeric id.
        int nextShapeId = shape.TextboxNextShapeId;
        if (nextShapeId != 0 && document.__n6b86b273ff34fce19d6b804e().aacm.ContainsKey(nextShapeId))
        {
            WelriTec.Fields.ShapeObject nextShape = (WelriTec.Fields.ShapeObject)document.__n6b86b273ff34fce19d6b804e().aacm[nextShapeId];
            string nextShapeLink;
            if (Utilities.IsNonEmptyString(nextShape.Name))
            {
                nextShapeLink = string.Format(WelriTec.BookmarkStart.b("", stringKey), nextShape.Name);
            }
            else
            {
                nextShapeLink = string.Format(WelriTec.BookmarkStart.b("", stringKey), nextShapeId);
            }
            textStyle.mwl(WelriTec.BookmarkStart.b("", stringKey), nextShapeLink);
        }
        textStyle.mwl(WelriTec.BookmarkStart.b("", stringKey), (string)properties[190]);
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryq(textStyle));
        // The whole property table is serialized here through StringEncoder.ryq.
        writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)StringEncoder.ryq(properties));
        writer.jii(WelriTec.BookmarkStart.b("", stringKey));
        // A linked shape with no child elements gets two jik calls.
        if (!shape.HasChildElements && isLinked)
        {
            writer.jik(WelriTec.BookmarkStart.b("", stringKey));
            writer.jik(WelriTec.BookmarkStart.b("", stringKey));
        }
    }

    /// <summary>
    /// A null or empty array writes nothing.
    /// </summary>
    private static void WritePathPoints(DocumentWriter3 writer, PathPoint2[] points)
    {
        int stringKey = 0;
        if (points != null && points.Length > 0)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryq(points, ' ', ' '));
        }
    }

    /// <summary>
    /// The attribute is written only when both keys are present. The values must be boxed ints for
    /// the unboxing casts.
    /// </summary>
    private static void WritePointAttribute(DocumentWriter3 writer, System.Collections.Hashtable properties, int xKey, int yKey, string attributeName)
    {
        object x = properties[xKey];
        object y = properties[yKey];
        if (x != null && y != null)
        {
            writer.pwk(attributeName, (object)StringEncoder.ryq(new System.Drawing.Point((int)x, (int)y)));
        }
    }

    /// <summary>
    /// Writes wrap output only when key 4097 exists. The anchor-lock output at the end is written
    /// whether or not that key exists.
    /// </summary>
    internal static void WriteWrapAndAnchor(WelriTec.Fields.Shape.ShapeBase shape, DocumentWriter3 writer)
    {
        int stringKey = 3;
        ShapeProperties shapeProperties = shape.ShapePr;
        string wrapStyle;
        // The wrap style is formatted from key 4097 when present and is otherwise empty.
        if (shapeProperties.HasKey(4097))
        {
            wrapStyle = EnumFormatter.aewr((WelriTec.Documents.TextWrappingStyle)shapeProperties[4097]);
        }
        else
        {
            wrapStyle = "";
        }

        if (shape.ShapePr.HasKey(4097))
        {
            // An origin equal to the looked-up string is cleared to empty, so only other origins
            // count as set below.
            string horizontalOrigin = AttributeParser.jqt(shape.HorizontalOrigin);
            if (horizontalOrigin == WelriTec.BookmarkStart.b("", stringKey))
            {
                horizontalOrigin = "";
            }
            string verticalOrigin = AttributeParser.jqt(shape.VerticalOrigin);
            if (verticalOrigin == WelriTec.BookmarkStart.b("", stringKey))
            {
                verticalOrigin = "";
            }
            string wrapText;
            if (shapeProperties.HasKey(4098))
            {
                wrapText = EnumFormatter.aewr(shape.TextWrappingType);
            }
            else
            {
                wrapText = "";
            }

            if (shape.IsInline)
            {
                if (horizontalOrigin == WelriTec.BookmarkStart.b("", stringKey) && verticalOrigin == WelriTec.BookmarkStart.b("", stringKey))
                {
                    writer.jii(WelriTec.BookmarkStart.b("", stringKey));
                    writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)wrapStyle);
                    writer.jij();
                }
            }
            else if (Utilities.IsNonEmptyString(wrapStyle))
            {
                writer.jii(WelriTec.BookmarkStart.b("", stringKey));
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)wrapStyle);
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)wrapText);
                writer.jij();
            }
            else if (Utilities.IsNonEmptyString(horizontalOrigin) || Utilities.IsNonEmptyString(verticalOrigin))
            {
                writer.jii(WelriTec.BookmarkStart.b("", stringKey));
                writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)wrapText);
                if (IsKnownOrigin(horizontalOrigin))
                {
                    writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)horizontalOrigin);
                }
                if (IsKnownOrigin(verticalOrigin))
                {
                    writer.pwk(WelriTec.BookmarkStart.b("", stringKey), (object)verticalOrigin);
                }
                writer.jij();
            }
        }

        // The anchor lock is checked outside the key 4097 block.
        if (shape.AnchorLocked)
        {
            writer.jio(WelriTec.BookmarkStart.b("", stringKey));
        }
    }

    /// <summary>
    /// The result is true only when the origin equals one of three strings looked up with key 2.
    /// </summary>
    private static bool IsKnownOrigin(string origin)
    {
        int stringKey = 2;
        return origin == WelriTec.BookmarkStart.b("", stringKey)
            || origin == WelriTec.BookmarkStart.b("", stringKey)
            || origin == WelriTec.BookmarkStart.b("", stringKey);
    }

    /// <summary>
    /// Only Border instances whose IsDefault is false are written. The line width is multiplied by
    /// 8, so 0.75 becomes 6 before NumberParser.adfi formats it.
    /// </summary>
    private static void WriteBorder(string elementName, object value, DocumentWriter3 writer)
    {
        int stringKey = 18;
        if (value is WelriTec.Formatting.Border)
        {
            WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)value;
            if (!border.IsDefault)
            {
                writer.jii(elementName);
                writer.pwl(WelriTec.BookmarkStart.b("", stringKey), EnumFormatter.aewr(border.BorderType));
                writer.pwl(WelriTec.BookmarkStart.b("", stringKey), NumberParser.adfi((double)(border.LineWidth * 8f)));
                writer.pwl(WelriTec.BookmarkStart.b("", stringKey), StringEncoder.ryr((object)border.Shadow, false));
                writer.jij();
            }
        }
    }

    /// <summary>
    /// The adjust value stored under key 327 is divided by CoordSizeWidth, and UnitConverter2.abov
    /// converts the ratio: 5400 over 21600 gives 0.25. When the lookup returns null, the fixed
    /// value 10923 is used. The division is in double, so a zero width yields an infinite or NaN
    /// ratio rather than an exception.
    /// </summary>
    private static int GetArcSize(WelriTec.Fields.Shape.ShapeBase shape)
    {
        object adjustValue = shape.__n5feceb66ffc86f38d952786c(327);
        if (adjustValue != null)
        {
            int adjust = (int)adjustValue;
            double ratio = (double)adjust / (double)shape.CoordSizeWidth;
            return UnitConverter2.abov(ratio);
        }
        return 10923;
    }
}
