/*
 * Reads paragraph formatting from a DocumentReader and writes it into a ParagraphFormat, mostly as
 * keyed attributes through SetAttr. ApplyParagraphProperties walks child elements and, by name,
 * either sets a value directly, hands the element to the frame, list, border, tab, spacing or
 * indent helpers, or passes it to RunFormatApplier for character formatting. Each dispatcher maps
 * names to switch cases through a dictionary held in LookupTables, built on first use and then
 * shared by every later call. The helpers read either the attributes of the current element or its
 * child elements, so each must be called while the reader sits on the element it handles.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Exposes only static helpers; the private constructor below keeps it from being instantiated.
/// </summary>
internal class ParagraphFormatApplier
{
    private ParagraphFormatApplier()
    {
    }

    /// <summary>
    /// Returns true only if a section element was read, in which case a section break has been
    /// inserted into the current paragraph and filled by SectionFormatter. Every other child
    /// element either sets an attribute on format or goes, with characterFormat, to
    /// RunFormatApplier.
    /// </summary>
    internal static bool ApplyParagraphProperties(DocumentContext4 context, WelriTec.Formatting.ParagraphFormat format, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        // Every BookmarkStart.b call in this method takes this same second argument.
        const int stringKey = 17;
        bool sectionRead = false;
        DocumentReader reader = context.GetReader();
        // Iterates the child elements of the current element; each pass leaves the reader on one
        // child whose local name drives the dispatch below.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", stringKey)))
        {
            string name = reader.GetLocalName();
            // A child without a local name is not looked up; it goes to
            // RunFormatApplier.ApplyRunAttributes, the same fallback used for unknown names.
            if (name == null)
            {
                RunFormatApplier.ApplyRunAttributes(context, characterFormat);
                continue;
            }
            // The table is created on the first named child seen by any call and kept in
            // LookupTables for all later calls. The value paired with each key is the switch case
            // that handles it, so a new entry needs a matching case and a capacity raised above
            // 36.
            if (LookupTables.ParagraphPropertyNames == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(36);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 23);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 24);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 25);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 26);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 27);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 28);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 29);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 30);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 31);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 32);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 33);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 34);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 35);
                LookupTables.ParagraphPropertyNames = table;
            }
            int index;
            // Names outside the table are treated as character formatting rather than dropped.
            if (!LookupTables.ParagraphPropertyNames.TryGetValue(name, out index))
            {
                RunFormatApplier.ApplyRunAttributes(context, characterFormat);
                continue;
            }
            switch (index)
            {
                case 0:
                    {
                        string styleName = reader.ReadValue();
                        // The index from context is stored under key 1000 first, so it stays in
                        // place when any check below ends this case before a style object is
                        // found.
                        int styleIndex = context.GetStyleIndex(styleName, 0);
                        format.SetAttr(1000, styleIndex);
                        if (string.IsNullOrEmpty(styleName))
                            break;
                        // Only the trimmed name is used for the document lookup; GetStyleIndex
                        // above received the value untrimmed, so " Heading " becomes "Heading"
                        // only from here on.
                        styleName = styleName.Trim();
                        // Applying a style object is limited to formats owned by a Paragraph whose
                        // document knows the name; other owners keep only the index stored above.
                        if (!(format.OwnerBase is WelriTec.Documents.Paragraph))
                            break;
                        if (!format.OwnerBase.Document.StyleNameIds.ContainsKey(styleName))
                            break;
                        WelriTec.Interface.IParagraphStyle style = format.OwnerBase.Document.Styles.FindByName(format.OwnerBase.Document.StyleNameIds[styleName], WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
                        if (style == null)
                            break;
                        // Outside a revision the whole style is applied to the paragraph; inside
                        // one only the style's paragraph format becomes the base of format, so the
                        // paragraph itself is not restyled.
                        if (!context.IsInRevision)
                            (format.OwnerBase as WelriTec.Documents.Paragraph).ApplyParagraphStyle(style);
                        else
                            format.ApplyBase(style.ParagraphFormat);
                        // Overwrites the index stored earlier with the Istd of the style that was
                        // actually found.
                        format.SetAttr(1000, (style as WelriTec.Documents.Style).Istd);
                        break;
                    }
                case 1:
                    format.SetAttr(1050, reader.ReadBool());
                    break;
                case 2:
                    format.SetAttr(1040, reader.ReadBool());
                    break;
                case 3:
                    format.SetAttr(1060, reader.ReadBool());
                    break;
                case 4:
                    // Frame data is read from the attributes of this same element rather than from
                    // its children.
                    ApplyFrameProperties(reader, format);
                    break;
                case 5:
                    format.SetAttr(1470, reader.ReadBool());
                    break;
                case 6:
                case 7:
                    // Both names lead to the same list handler, which reads the children of the
                    // current element.
                    ApplyListFormat(context, format);
                    break;
                case 8:
                case 9:
                    // Two names write the same key 1130; if both appear, the later one wins.
                    format.SetAttr(1130, reader.ReadBool());
                    break;
                case 10:
                    ApplyBorders(reader, format);
                    break;
                case 11:
                    format.SetAttr(1460, reader.ReadShadingProperties());
                    break;
                case 12:
                    ApplyTabStops(reader, format);
                    break;
                case 13:
                    format.SetAttr(1410, reader.ReadBool());
                    break;
                case 14:
                    format.SetAttr(1070, reader.ReadBool());
                    break;
                case 15:
                    format.SetAttr(1080, reader.ReadBool());
                    break;
                case 16:
                    format.SetAttr(1090, reader.ReadBool());
                    break;
                case 17:
                    format.SetAttr(1100, reader.ReadBool());
                    break;
                case 18:
                    format.SetAttr(1240, reader.ReadBool());
                    break;
                case 19:
                    format.SetAttr(1250, reader.ReadBool());
                    break;
                case 20:
                    format.SetAttr(1560, reader.ReadBool());
                    break;
                case 21:
                    format.SetAttr(1270, reader.ReadBool());
                    break;
                case 22:
                    format.SetAttr(1260, reader.ReadBool());
                    break;
                case 23:
                    ApplySpacingProperties(reader, format);
                    break;
                case 24:
                    ApplyIndentProperties(reader, format);
                    break;
                case 25:
                    format.SetAttr(1022, reader.ReadBool());
                    break;
                case 26:
                    format.SetAttr(1660, reader.ReadBool());
                    break;
                case 27:
                    format.SetAttr(1020, DocumentEnumConverter.ParseHorizontalAlignment(reader.ReadValue(), false));
                    break;
                case 28:
                    format.SetAttr(1480, AttributeParser.ParseTextDirection(reader.ReadValue()));
                    break;
                case 29:
                    format.SetAttr(1510, DocumentEnumConverter.ParseTextAlignment(reader.ReadValue()));
                    break;
                case 30:
                    {
                        // Values outside 0 to 9 fall back to Body, so 12 or -1 become Body, while
                        // 3 is cast straight to the OutlineLevel with value 3 and stored as a
                        // byte.
                        int level = reader.ReadInt();
                        WelriTec.OutlineLevel outlineLevel = (level < 0 || level > 9) ? WelriTec.OutlineLevel.Body : (WelriTec.OutlineLevel)level;
                        format.SetAttr(1280, (byte)outlineLevel);
                        break;
                    }
                case 31:
                    // Nested run properties are written to the character format, not the paragraph
                    // format.
                    RunFormatApplier.ApplyRunProperties(context, characterFormat);
                    break;
                case 32:
                    {
                        // Casts the context's current paragraph to Paragraph; the section break it
                        // inserts receives the section properties read next, and sectionRead makes
                        // the method return true.
                        WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)context.GetCurrentParagraph();
                        SectionFormatter.ApplySectionProperties(context, paragraph.InsertSectionBreak());
                        sectionRead = true;
                        break;
                    }
                case 33:
                    // A recognized name with no effect; unlike unknown names it is not passed to
                    // the run-attribute fallback.
                    break;
                case 34:
                    // Revision data is passed to AttributeWriter together with both the paragraph
                    // and the character format.
                    AttributeWriter.ApplyRevision(context, format, characterFormat);
                    break;
                case 35:
                    format.SetAttr(1145, reader.ReadBool());
                    break;
                default:
                    RunFormatApplier.ApplyRunAttributes(context, characterFormat);
                    break;
            }
        }
        return sectionRead;
    }

    /// <summary>
    /// Reads frame and drop-cap settings from the attributes of the current element, mostly into
    /// typed properties of format. Nameless or unknown attributes are skipped without effect.
    /// </summary>
    internal static void ApplyFrameProperties(DocumentReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 4;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
                continue;
            // Built once on the first named attribute and then shared; the paired integers are the
            // switch cases below, so entries and cases must stay aligned with the capacity of 24.
            if (LookupTables.FramePropertyNames == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(24);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 23);
                LookupTables.FramePropertyNames = table;
            }
            int index;
            if (!LookupTables.FramePropertyNames.TryGetValue(name, out index))
                continue;
            switch (index)
            {
                // Paired cases here and below let two different names set the same property; when
                // both appear, the later attribute wins.
                case 0:
                case 1:
                    format.DropCapPosition = DocumentEnumConverter.ParseWrapType(reader.GetAttributeValue());
                    break;
                case 2:
                    format.DropCapLinesToDrop = reader.GetAttributeInt();
                    break;
                case 3:
                    // Sizes, distances and offsets are read with ReadRightMarginRaw and narrowed
                    // to short before assignment.
                    format.FrameWidth = (short)reader.ReadRightMarginRaw();
                    break;
                case 4:
                    format.FrameHeight = (short)reader.ReadRightMarginRaw();
                    break;
                case 5:
                case 6:
                    format.FrameVerticalDistanceFromText = (short)reader.ReadRightMarginRaw();
                    break;
                case 7:
                case 8:
                    format.FrameHorizontalDistanceFromText = (short)reader.ReadRightMarginRaw();
                    break;
                case 9:
                    format.FrameWrapType = DocumentEnumConverter.ParseTextWrapStyle(reader.GetAttributeValue());
                    break;
                case 10:
                case 11:
                    {
                        string horizontalAnchor = reader.GetAttributeValue();
                        // An empty or missing anchor value leaves the existing anchor unchanged
                        // instead of being parsed.
                        if (!string.IsNullOrEmpty(horizontalAnchor))
                            format.Frame.SetAnchor(DocumentEnumConverter.ParseFrameHorzAnchor(horizontalAnchor));
                        break;
                    }
                case 12:
                case 13:
                    {
                        string verticalAnchor = reader.GetAttributeValue();
                        if (!string.IsNullOrEmpty(verticalAnchor))
                            format.Frame.SetAnchor(DocumentEnumConverter.ParseFrameVertAnchor(verticalAnchor));
                        break;
                    }
                case 14:
                    format.FrameX = (short)reader.ReadRightMarginRaw();
                    break;
                case 15:
                    format.FrameY = (short)reader.ReadRightMarginRaw();
                    break;
                case 16:
                case 17:
                    {
                        // Reads the same attribute value twice, once to parse and once to compare
                        // against a fixed string.
                        WelriTec.HorizontalPosition horizontalPosition = DocumentEnumConverter.ParseHorizontalPosition(reader.GetAttributeValue());
                        // A parse result of None is accepted only when the lowercased raw value
                        // equals the comparison string; any other value that parses to None leaves
                        // FrameHorizontalPosition as it was.
                        if (horizontalPosition != WelriTec.HorizontalPosition.None || reader.GetAttributeValue().ToLower() == WelriTec.BookmarkStart.b("", stringKey))
                            format.FrameHorizontalPosition = horizontalPosition;
                        break;
                    }
                case 18:
                case 19:
                    {
                        WelriTec.VerticalPosition verticalPosition = DocumentEnumConverter.ParseVerticalPosition(reader.GetAttributeValue());
                        // Same rule as the horizontal case: None is stored only when the raw text
                        // matches, otherwise the vertical position is untouched.
                        if (verticalPosition != WelriTec.VerticalPosition.None || reader.GetAttributeValue().ToLower() == WelriTec.BookmarkStart.b("", stringKey))
                            format.FrameVerticalPosition = verticalPosition;
                        break;
                    }
                case 20:
                case 21:
                    format.FrameHeightRule = DocumentEnumConverter.ParseFrameStyle(reader.GetAttributeValue());
                    break;
                case 22:
                case 23:
                    // The flag is stored on the Frame object under its own key 5, not on format.
                    format.Frame.SetAttr(5, reader.ReadShadowFlag());
                    break;
            }
        }
        // After all attributes, key 1430 defaults to FrameHeightRule2.AtLeast only when key 1420
        // is present and 1430 is not; a value already under 1430 is never replaced here.
        if (format.HasKey(1420) && !format.HasKey(1430))
            format.SetAttr(1430, FrameHeightRule2.AtLeast);
    }

    /// <summary>
    /// Reads indentation attributes of the current element through ReadScaledValue, with a factor
    /// of 20 for the first names and 100 for the rest. A float.MaxValue result means the attribute
    /// gave no usable value, and nothing is set for it.
    /// </summary>
    internal static void ApplyIndentProperties(DocumentReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 7;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
                continue;
            // Shared name table built once with 17 entries; each paired integer is the switch case
            // that handles that name.
            if (LookupTables.IndentPropertyNames == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(17);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
                LookupTables.IndentPropertyNames = table;
            }
            int index;
            if (!LookupTables.IndentPropertyNames.TryGetValue(name, out index))
                continue;
            // Names come in groups that write the same key; when two names of a group appear, the
            // later attribute overwrites the earlier.
            switch (index)
            {
                case 0:
                case 1:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            format.SetAttr(1160, value);
                        break;
                    }
                case 2:
                case 3:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            format.SetAttr(1150, value);
                        break;
                    }
                case 4:
                case 5:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            format.SetAttr(1170, value);
                        break;
                    }
                // Writes key 1170 like cases 4 and 5 but with the sign flipped, so a read of 10
                // stores -10; whichever of these attributes comes last decides the value.
                case 6:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            format.SetAttr(1170, -value);
                        break;
                    }
                // From this case on the reader scales by 100 instead of 20 before the value is
                // stored.
                case 7:
                case 8:
                case 9:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1165, value);
                        break;
                    }
                case 10:
                case 11:
                case 12:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1155, value);
                        break;
                    }
                case 13:
                case 14:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1175, value);
                        break;
                    }
                // Negated counterpart of cases 13 and 14 for key 1175, so a read of 2.5 stores
                // -2.5.
                case 15:
                case 16:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1175, -value);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Reads spacing and line-spacing attributes of the current element with the same
    /// float.MaxValue convention for unreadable values as the indent reader. Keys 1200 and 1220
    /// accept only non-negative values, while the other keys store what was read.
    /// </summary>
    internal static void ApplySpacingProperties(DocumentReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 17;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
                continue;
            // Shared name table built once with 13 entries; the paired integers must match the
            // switch cases below.
            if (LookupTables.SpacingPropertyNames == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
                LookupTables.SpacingPropertyNames = table;
            }
            int index;
            if (!LookupTables.SpacingPropertyNames.TryGetValue(name, out index))
                continue;
            switch (index)
            {
                case 0:
                    {
                        // A read of -5 is dropped by SetIfNonNegative and key 1200 keeps its
                        // earlier value, while 0 is stored.
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            SetIfNonNegative(format, 1200, value);
                        break;
                    }
                case 1:
                case 2:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1205, value);
                        break;
                    }
                case 3:
                case 4:
                    // Keys 1210 and 1230 take the flag from ReadShadowFlag rather than a scaled
                    // number.
                    format.SetAttr(1210, reader.ReadShadowFlag());
                    break;
                case 5:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            SetIfNonNegative(format, 1220, value);
                        break;
                    }
                case 6:
                case 7:
                    {
                        float value = reader.ReadScaledValue(100f);
                        if (value != float.MaxValue)
                            format.SetAttr(1225, value);
                        break;
                    }
                case 8:
                case 9:
                    format.SetAttr(1230, reader.ReadShadowFlag());
                    break;
                case 10:
                    {
                        float value = reader.ReadScaledValue(20f);
                        if (value != float.MaxValue)
                            format.LineSpacing = Math.Abs(value);
                        break;
                    }
                case 11:
                case 12:
                    // The rule is parsed independently of LineSpacing, so the order of the two
                    // attributes does not matter.
                    format.LineSpacingRule = DocumentEnumConverter.ParseLineSpacingRule(reader.GetAttributeValue());
                    break;
            }
        }
    }

    /// <summary>
    /// Zero passes the check; only negative values are ignored, leaving whatever the key held
    /// before.
    /// </summary>
    private static void SetIfNonNegative(WelriTec.Formatting.ParagraphFormat format, int key, float value)
    {
        if (value >= 0f)
            format.SetAttr(key, value);
    }

    /// <summary>
    /// Reads tab stops from child elements into format.Tabs, reusing a tab at exactly the same
    /// position and adding one otherwise. A tab with Clear justification is recorded as a deletion
    /// instead of a stop: its DeletePosition gets the position times 20 and its Position is set to
    /// 0.
    /// </summary>
    internal static void ApplyTabStops(DocumentReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 19;
        WelriTec.Collections.TabCollection tabs = format.Tabs;
        // Only children whose local name equals the comparison string are treated as tab elements;
        // others are passed over.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", stringKey)))
        {
            string elementName = reader.GetLocalName();
            if (elementName == null || elementName != WelriTec.BookmarkStart.b("", stringKey))
                continue;
            WelriTec.Tab tab = null;
            // Justification and leader restart at Clear and NoLeader for each tab element, so
            // values never carry over from the previous tab.
            WelriTec.Documents.TabJustification justification = WelriTec.Documents.TabJustification.Clear;
            WelriTec.Documents.TabLeader leader = WelriTec.Documents.TabLeader.NoLeader;
            // Attribute order matters: the position branch chooses between a stop and a deletion
            // from the justification read so far, so a position attribute seen before the
            // justification attribute is handled as Clear.
            while (reader.MoveToNextAttribute())
            {
                string attributeName = reader.GetLocalName();
                if (attributeName == null)
                    continue;
                if (attributeName == WelriTec.BookmarkStart.b("", stringKey))
                {
                    reader.GetAttributeValue();
                    justification = DocumentEnumConverter.ParseTabJustification(reader.GetAttributeValue());
                }
                else if (attributeName == WelriTec.BookmarkStart.b("", stringKey))
                {
                    leader = DocumentEnumConverter.ParseTabLeader(reader.GetAttributeValue());
                }
                else if (attributeName == WelriTec.BookmarkStart.b("", stringKey))
                {
                    // float.MaxValue marks an unreadable position, and the attribute is skipped
                    // without touching any tab.
                    float position = reader.ReadSpacingPoints();
                    if (position == float.MaxValue)
                        continue;
                    // Matching uses exact float equality, so 36 and 36.0001 are treated as
                    // different tabs.
                    foreach (WelriTec.Tab existing in tabs)
                    {
                        if (existing.Position == position)
                        {
                            tab = existing;
                            break;
                        }
                    }
                    if (tab == null)
                        tab = tabs.AddTab();
                    if (justification != WelriTec.Documents.TabJustification.Clear)
                    {
                        tab.Position = position;
                    }
                    else
                    {
                        // Example: a cleared tab at position 36 gets Left justification,
                        // DeletePosition 720 and Position 0.
                        tab.Justification = WelriTec.Documents.TabJustification.Left;
                        tab.DeletePosition = position * 20f;
                        tab.Position = 0f;
                    }
                }
            }
            // The parsed justification is applied once all attributes are read; the leader is
            // assigned even without a leader attribute, resetting it to NoLeader.
            if (justification != WelriTec.Documents.TabJustification.Clear)
                tab.Justification = justification;
            tab.TabLeader = leader;
        }
    }

    /// <summary>
    /// Reads border children of the current element into the six sides of format.Borders via
    /// ReadShadowBorder; unknown child names are ignored.
    /// </summary>
    internal static void ApplyBorders(DocumentReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 12;
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", stringKey)))
        {
            string name = reader.GetLocalName();
            if (name == null)
                continue;
            if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Top);
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Left);
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Bottom);
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Right);
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Horizontal);
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
                reader.ReadShadowBorder(format.Borders.Vertical);
        }
        // Runs after the loop even when no child matched, so key 20 is set to the current Borders
        // object every time.
        format.SetAttr(20, format.Borders);
    }

    /// <summary>
    /// Reads list settings from the children of the element the reader is on when called. The
    /// ListFormat to fill comes from the owner of format: a Paragraph or ParagraphStyle, or their
    /// revised copy inside a revision, or the list format of a TableStyle3.
    /// </summary>
    internal static void ApplyListFormat(DocumentContext4 context, WelriTec.Formatting.ParagraphFormat format)
    {
        const int stringKey = 10;
        DocumentReader reader = context.GetReader();
        // The current element's name is captured before reading so the loop below stops at the end
        // of that element.
        string parentName = reader.GetLocalName();
        WelriTec.Formatting.ListFormat listFormat = null;
        if (format.OwnerBase is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph paragraph = format.OwnerBase as WelriTec.Documents.Paragraph;
            // Within a revision the revised ListFormat from FormatRevision is filled instead of
            // the paragraph's own.
            if (!context.IsInRevision)
                listFormat = paragraph.ListFormat;
            else
                listFormat = paragraph.ListFormat.FormatRevision.GetRevisedFormat() as WelriTec.Formatting.ListFormat;
        }
        else if (format.OwnerBase is WelriTec.Documents.ParagraphStyle)
        {
            WelriTec.Documents.ParagraphStyle paragraphStyle = format.OwnerBase as WelriTec.Documents.ParagraphStyle;
            if (!context.IsInRevision)
                listFormat = paragraphStyle.ListFormat;
            else
                listFormat = paragraphStyle.ListFormat.FormatRevision.GetRevisedFormat() as WelriTec.Formatting.ListFormat;
        }
        else if (format.OwnerBase is TableStyle3)
        {
            listFormat = (format.OwnerBase as TableStyle3).GetListFormat();
        }

        while (reader.ReadChildElement(parentName))
        {
            string name = reader.GetLocalName();
            // Nameless and unknown children are skipped whole with SkipElement, unlike
            // ApplyParagraphProperties, which sends them to run formatting.
            if (name == null)
            {
                reader.SkipElement();
                continue;
            }
            if (LookupTables.ListPropertyNames == null)
            {
                // Shared name table built once with 8 entries; its integers select the switch
                // cases below.
                Dictionary<string, int> table = new Dictionary<string, int>(8);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                table.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                LookupTables.ListPropertyNames = table;
            }
            int index;
            if (!LookupTables.ListPropertyNames.TryGetValue(name, out index))
            {
                reader.SkipElement();
                continue;
            }
            switch (index)
            {
                case 0:
                    {
                        // Negative levels are shifted by 256 and the result is capped at 8, so -1
                        // becomes 255 and then 8, while 3 stays 3. The same level goes to key 1110
                        // as a byte and to ListLevelNumber.
                        int level = reader.ReadInt();
                        if (level < 0)
                            level = 256 + level;
                        if (level > 8)
                            level = 8;
                        format.SetAttr(1110, (byte)level);
                        listFormat.ListLevelNumber = level;
                        break;
                    }
                case 1:
                case 2:
                    {
                        int listId = reader.ReadInt();
                        string listKey = listId.ToString();
                        // The raw id is stored under key 1120 before any lookup, so it remains
                        // even when no list style is found.
                        format.SetAttr(1120, listId);
                        // An id of 0 marks the list as empty and ends processing of this element.
                        if (listId == 0)
                        {
                            listFormat.IsEmptyList = true;
                            break;
                        }
                        // The id's decimal text is the key into the context's list style names; an
                        // id absent from that map leaves only key 1120 set.
                        if (!context.GetListStyleNames().ContainsKey(listKey))
                            break;
                        string styleName = context.GetListStyleNames()[listKey];
                        WelriTec.Documents.ListStyle listStyle = context.GetDocument().ListStyles.FindByName(styleName);
                        // When the found list style names a base style that is itself a key of the
                        // map, the lookup takes two steps: base name to an intermediate key, then
                        // that key to the style name, if present too.
                        if (context.GetListStyleNames() != null
                            && listStyle.BaseListStyleName != null
                            && listStyle.BaseListStyleName != string.Empty
                            && context.GetListStyleNames().ContainsKey(listStyle.BaseListStyleName))
                        {
                            string baseKey = context.GetListStyleNames()[listStyle.BaseListStyleName];
                            if (context.GetListStyleNames().ContainsKey(baseKey))
                                styleName = context.GetListStyleNames()[baseKey];
                        }
                        if (styleName != null)
                            listFormat.ApplyStyle(styleName);
                        // A list override recorded for this id sets LFOStyleName before the final
                        // ApplyStyle call.
                        if (context.GetListOverrideNames().ContainsKey(listId))
                            listFormat.LFOStyleName = context.GetListOverrideNames()[listId].ToString();
                        // Ends by applying the style name stored for the id itself, after any
                        // base-derived name applied above.
                        listFormat.ApplyStyle(context.GetListStyleNames()[listKey].ToString());
                        break;
                    }
                // These names are recognized but read no data and are not skipped.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    break;
                default:
                    reader.SkipElement();
                    break;
            }
        }
    }
}
