/*
 * Writes a paragraph format's attribute collection as paragraph properties through the
 * Utf8RtfWriter taken from an IWriterContext. Many names and conversions depend on whether
 * context.ᜂ() reports the alternate format. WriteParagraphFormat calls WriteParagraphProperties,
 * which either writes the attributes directly or, for a changed format with a revision, writes the
 * current attributes followed by the revision's attributes. WriteFormatAttributes works in two
 * passes: a loop sorts each keyed attribute into a local slot, then a fixed sequence of writes
 * emits them in an order that does not follow the collection. The style ID and list numbering are
 * also filled in from the owning paragraph or style, and tab stops are handed to WriteTabs.
 */
using WelriTec;

internal class ParagraphFormatWriter {
    /// <summary>
    /// Lower bound for converted tab and delete positions in WriteTabs; Math.Max raises any smaller
    /// result to this value.
    /// </summary>
    private const int MinTabPosition = -31680;

    /// <summary>
    /// Private, so the class is used only through its static members and holds no instance state.
    /// </summary>
    private ParagraphFormatWriter() {
    }

    /// <summary>
    /// Calls writer.ᜐ() only when WriteParagraphProperties reports that something was written, so a
    /// null or empty format produces no output at all.
    /// </summary>
    internal static void WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, IWriterContext context) {
        if (ParagraphFormatWriter.WriteParagraphProperties(format, context)) {
            context.ᜁ().ᜐ();
        }
    }

    /// <summary>
    /// Returns false without touching the writer when the format is null or has no entries.
    /// Otherwise it returns what WriteFormatAttributes reports, except on the revision path, which
    /// always returns true.
    /// </summary>
    internal static bool WriteParagraphProperties(WelriTec.Formatting.ParagraphFormat format, IWriterContext context) {
        if (format == null) {
            return false;
        }
        if (format.Count == 0) {
            return false;
        }
        Utf8RtfWriter writer = context.ᜁ();
        // Both conditions are needed: a FormatRevision alone is not enough, and the format must
        // also be flagged as changed. The current attributes are written with openElement false,
        // since this method makes its own ᜊ call first. WriteRunProperty follows for the revision,
        // then the revised attributes from FormatRevision.ᜀ() with isRevision true, so the later
        // style and list lookups take the revised values.
        if (format.FormatRevision != null && format.IsChangedFormat) {
            writer.ᜊ(BookmarkStart.b("", 16));
            ParagraphFormatWriter.WriteFormatAttributes(format, false, context, false);
            writer.WriteRunProperty(format.FormatRevision, BookmarkStart.b("", 16), context.ᜃ());
            writer.ᜊ(BookmarkStart.b("", 16));
            ParagraphFormatWriter.WriteFormatAttributes(format.FormatRevision.ᜀ(), false, context, true);
            writer.WriteEnd(BookmarkStart.b("", 16));
            // Finish is called only on this path; the plain path returns straight after
            // WriteFormatAttributes.
            writer.Finish();
            return true;
        }
        return ParagraphFormatWriter.WriteFormatAttributes(format, true, context, false);
    }

    /// <summary>
    /// Returns false and writes nothing when no recognised key is found. writtenCount counts every
    /// key handled by a case and is reduced again for unknown keys and for dropped key 1125
    /// entries. openElement controls only the opening ᜊ call; isRevision changes where the style ID
    /// and list format are read from and makes key 1125 values ignored.
    /// </summary>
    private static bool WriteFormatAttributes(WelriTec.Formatting.WordAttrCollection attrs, bool openElement, IWriterContext context, bool isRevision) {
        // isAltFormat is read once and decides many name choices and some value conversions below,
        // so one answer holds for the whole call.
        bool isAltFormat = context.ᜂ();
        Utf8RtfWriter writer = context.ᜁ();
        int writtenCount = 0;
        string styleId = null;
        // Each slot stays null unless its key occurs, and the write calls in the second pass
        // receive null for an absent attribute.
        object attr1050 = null;
        object attr1040 = null;
        object attr1060 = null;
        string frame21 = null;
        object frame20 = null;
        object frame17 = null;
        object frame6 = null;
        string frame7 = null;
        object frame9 = null;
        object frame16 = null;
        string frame18 = null;
        string frame11 = null;
        string frame12 = null;
        object frame3 = null;
        string frame8 = null;
        object frame4 = null;
        string frame15 = null;
        object attr1470 = null;
        object listStyleId = null;
        object listLevel = null;
        object attr1130 = null;
        WelriTec.Formatting.Border topBorder = null;
        WelriTec.Formatting.Border leftBorder = null;
        WelriTec.Formatting.Border bottomBorder = null;
        WelriTec.Formatting.Border rightBorder = null;
        WelriTec.Formatting.Border border1390 = null;
        WelriTec.Formatting.Border border1400 = null;
        ShadingInfo cellBorders = null;
        WelriTec.Collections.TabCollection tabs = null;
        object attr1410 = null;
        object attr1070 = null;
        object attr1080 = null;
        object attr1090 = null;
        object attr1100 = null;
        object attr1240 = null;
        object attr1250 = null;
        object attr1560 = null;
        object attr1270 = null;
        object attr1260 = null;
        object spaceBefore = null;
        object spaceBeforeLines = null;
        object spaceBeforeAuto = null;
        object spaceAfter = null;
        object spaceAfterLines = null;
        object spaceAfterAuto = null;
        object lineSpacing = null;
        string lineSpacingRule = null;
        object attr1145 = null;
        object leftIndent = null;
        object rightIndent = null;
        object hangingIndent = null;
        object firstLineIndent = null;
        object leftIndentChars = null;
        object rightIndentChars = null;
        object hangingIndentChars = null;
        object firstLineIndentChars = null;
        object attr1022 = null;
        object attr1660 = null;
        string horizontalAlignment = null;
        string textDirection = null;
        string textAlignment = null;
        object attr1280 = null;
        CountTarget listFormat2 = null;
        // First pass: values are only recorded here, so the second pass fixes the output order
        // whatever the collection's order is. If a key appears twice, the later value wins while
        // writtenCount counts both.
        for (int index = 0; index < attrs.Count; ++index) {
            int key = attrs.GetKeyAt(index);
            object value = attrs.GetValueAt(index);
            ++writtenCount;
            switch (key) {
                // The value must be a Borders instance, since each as-cast result is dereferenced
                // directly; its four sides fill the matching slots.
                case 20:
                    bottomBorder = (value as WelriTec.Documents.Borders).Bottom;
                    leftBorder = (value as WelriTec.Documents.Borders).Left;
                    rightBorder = (value as WelriTec.Documents.Borders).Right;
                    topBorder = (value as WelriTec.Documents.Borders).Top;
                    continue;
                case 40: {
                    // A default frame contributes nothing, but its key still counts toward
                    // writtenCount, so a format holding only a default frame still goes on to the
                    // write pass.
                    if ((attrs as WelriTec.Formatting.ParagraphFormat).Frame.IsDefault) {
                        continue;
                    }
                    WelriTec.Formatting.FrameProperties frame = value as WelriTec.Formatting.FrameProperties;
                    // A frame property is copied only if the frame explicitly holds its key, so
                    // unset frame values stay null; the anchors are cast to byte before
                    // conversion.
                    if (frame.HasKey(17)) {
                        frame17 = frame.Width;
                    }
                    if (frame.HasKey(6)) {
                        frame6 = frame.Height;
                    }
                    if (frame.HasKey(7)) {
                        frame7 = EnumStringConverter.FormatFrameSizeRule(frame.HeightRule, isAltFormat);
                    }
                    if (frame.HasKey(9)) {
                        frame9 = frame.HorizontalDistance;
                    }
                    if (frame.HasKey(16)) {
                        frame16 = frame.VerticalDistance;
                    }
                    if (frame.HasKey(18)) {
                        frame18 = EnumStringConverter.FormatFrameTextWrap(frame.WrapType, isAltFormat);
                    }
                    if (frame.HasKey(11)) {
                        frame11 = EnumStringConverter.FormatFrameHorzAnchorCode((byte) (int) frame.HorizontalAnchor);
                    }
                    if (frame.HasKey(12)) {
                        frame12 = EnumStringConverter.FormatFrameVertAnchorCode((byte) (int) frame.VerticalAnchor);
                    }
                    if (frame.HasKey(3)) {
                        frame3 = frame.X;
                    }
                    if (frame.HasKey(8)) {
                        frame8 = EnumStringConverter.FormatHorizontalPosition(frame.XAlign);
                    }
                    if (frame.HasKey(4)) {
                        frame4 = frame.Y;
                    }
                    if (frame.HasKey(15)) {
                        frame15 = EnumStringConverter.FormatVerticalPosition(frame.YAlign);
                    }
                    if (frame.HasKey(21)) {
                        frame21 = EnumStringConverter.FormatDropCapPosition(frame.DropCap);
                    }
                    if (frame.HasKey(20)) {
                        frame20 = frame.DropCapLines;
                    }
                    continue;
                }
                case 1020:
                    horizontalAlignment = EnumStringConverter.FormatHorizontalAlignment((WelriTec.Documents.HorizontalAlignment) value, false);
                    continue;
                case 1022:
                    attr1022 = value;
                    continue;
                case 1040:
                    attr1040 = value;
                    continue;
                case 1050:
                    attr1050 = value;
                    continue;
                case 1060:
                    attr1060 = value;
                    continue;
                case 1070:
                    attr1070 = value;
                    continue;
                case 1080:
                    attr1080 = value;
                    continue;
                case 1090:
                    attr1090 = value;
                    continue;
                case 1100:
                    attr1100 = value;
                    continue;
                case 1110:
                    listLevel = value;
                    continue;
                case 1120:
                    listStyleId = value;
                    continue;
                // Outside a revision, an entry whose HasNumRM() is false is dropped and uncounted.
                // Inside a revision the value is ignored, but the key still counts.
                case 1125:
                    if (!isRevision) {
                        listFormat2 = (CountTarget) value;
                        if (!listFormat2.HasNumRM()) {
                            listFormat2 = null;
                            --writtenCount;
                        }
                    }
                    continue;
                case 1130:
                    attr1130 = value;
                    continue;
                case 1140:
                    tabs = (WelriTec.Collections.TabCollection) value;
                    continue;
                case 1145:
                    attr1145 = value;
                    continue;
                case 1150:
                    rightIndent = value;
                    continue;
                case 1155:
                    rightIndentChars = value;
                    continue;
                case 1160:
                    leftIndent = value;
                    continue;
                case 1165:
                    leftIndentChars = value;
                    continue;
                // The sign chooses the slot: -18f stores 18f as hangingIndent and leaves
                // firstLineIndent null, while 18f goes to firstLineIndent. 0f is not negative, so
                // it is stored as a first-line indent. Key 1175 follows the same rule for the
                // character-based pair.
                case 1170:
                    if ((float) value < 0f) {
                        hangingIndent = -(float) value;
                        continue;
                    }
                    firstLineIndent = value;
                    continue;
                case 1175:
                    if ((float) value < 0f) {
                        hangingIndentChars = -(float) value;
                        continue;
                    }
                    firstLineIndentChars = value;
                    continue;
                case 1200:
                    spaceBefore = value;
                    continue;
                case 1205:
                    spaceBeforeLines = value;
                    continue;
                case 1210:
                    spaceBeforeAuto = value;
                    continue;
                case 1220:
                    spaceAfter = value;
                    continue;
                case 1225:
                    spaceAfterLines = value;
                    continue;
                case 1230:
                    spaceAfterAuto = value;
                    continue;
                case 1240:
                    attr1240 = value;
                    continue;
                case 1250:
                    attr1250 = value;
                    continue;
                case 1260:
                    attr1260 = value;
                    continue;
                case 1270:
                    attr1270 = value;
                    continue;
                // The boxed value must be exactly a byte, since unboxing to another type throws
                // InvalidCastException; it is then widened to short, so 200 stays 200.
                case 1280:
                    attr1280 = (short) (byte) value;
                    continue;
                case 1390:
                    border1390 = (WelriTec.Formatting.Border) value;
                    continue;
                case 1400:
                    border1400 = (WelriTec.Formatting.Border) value;
                    continue;
                case 1410:
                    attr1410 = value;
                    continue;
                case 1460:
                    cellBorders = (ShadingInfo) value;
                    continue;
                case 1470:
                    attr1470 = value;
                    continue;
                case 1480:
                    textDirection = EmptyMarker.FormatTextDirection((WelriTec.Documents.TextDirection) value, isAltFormat);
                    continue;
                case 1510:
                    textAlignment = EnumStringConverter.FormatTextAlignment((WelriTec.Documents.TextAlignment) value);
                    continue;
                case 1560:
                    attr1560 = value;
                    continue;
                // The sign is dropped: -12f and 12f are both stored as 12f.
                case 1650:
                    lineSpacing = System.Math.Abs((float) value);
                    continue;
                case 1655:
                    lineSpacingRule = EnumStringConverter.FormatLineSpacingRule((WelriTec.LineSpacingRule) value, isAltFormat);
                    continue;
                case 1660:
                    attr1660 = value;
                    continue;
                // Keys without a case are never written, and the decrement undoes the count taken
                // before the switch.
                default:
                    --writtenCount;
                    continue;
            }
        }
        // The collection's owner is a second source for the style ID and list settings. The owner
        // may be a paragraph, a paragraph style, or neither; with neither, styleId stays null and
        // list values come only from keys 1110 and 1120.
        WelriTec.Formatting.ListFormat listFormat = null;
        if (attrs.OwnerBase is WelriTec.Documents.Paragraph) {
            WelriTec.Documents.Paragraph paragraph = attrs.OwnerBase as WelriTec.Documents.Paragraph;
            // In a revision, the style comes from the owner of the revised format's BaseFormat,
            // taken as a ParagraphStyle. The list format comes from the paragraph's list format
            // revision.
            if (isRevision) {
                WelriTec.Formatting.ParagraphFormat revisedFormat = paragraph.Format.FormatRevision.ᜀ() as WelriTec.Formatting.ParagraphFormat;
                if (revisedFormat.BaseFormat != null) {
                    WelriTec.Documents.ParagraphStyle baseStyle = revisedFormat.BaseFormat.OwnerBase as WelriTec.Documents.ParagraphStyle;
                    // The alternate format uses the StyleId as it stands; otherwise the ID is
                    // passed through context.ᜀ before it is written.
                    if (isAltFormat) {
                        styleId = baseStyle.StyleId;
                    } else {
                        styleId = context.ᜀ(baseStyle.StyleId);
                    }
                }
                listFormat = paragraph.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat;
            } else {
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null) {
                    if (isAltFormat) {
                        styleId = paragraph.ParaStyle.StyleId;
                    } else {
                        styleId = context.ᜀ(paragraph.ParaStyle.StyleId);
                    }
                }
                listFormat = paragraph.ListFormat;
            }
        }
        if (attrs.OwnerBase is WelriTec.Documents.ParagraphStyle) {
            WelriTec.Documents.ParagraphStyle style = attrs.OwnerBase as WelriTec.Documents.ParagraphStyle;
            if (isRevision) {
                listFormat = style.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat;
            } else {
                listFormat = style.ListFormat;
            }
        }
        // A real list with key 1 set and not marked empty replaces any level and ID taken from
        // keys 1110 and 1120. An empty list forces both to 0, and a NoList format without the
        // empty flag leaves the key values untouched. For example, an owner list with IsEmptyList
        // true writes level 0 and ID 0 even if key 1110 held 3.
        if (listFormat != null) {
            if (listFormat.ListType != WelriTec.Documents.ListType.NoList && listFormat.HasKey(1) && !listFormat.IsEmptyList) {
                if (isAltFormat) {
                    listStyleId = (context as WordMlWriter).documentContext.Options.GetListIdentifier(listFormat);
                } else {
                    listStyleId = (context as WordMlWriter).GetListStyleId(listFormat);
                }
                listLevel = listFormat.ListLevelNumber;
            } else if (listFormat.IsEmptyList) {
                listStyleId = 0;
                listLevel = 0;
            }
        }
        // Checked only after the owner lookups, but those lookups never change writtenCount. So a
        // collection of unknown keys returns false even when its owner has a list.
        if (writtenCount == 0) {
            return false;
        }
        // Second pass: the writes below follow a fixed order, each fed the slot gathered above.
        if (openElement) {
            writer.ᜊ(BookmarkStart.b("", 11));
        }
        writer.ᜆ(BookmarkStart.b("", 11), styleId);
        writer.WriteValue(BookmarkStart.b("", 11), attr1050);
        writer.WriteValue(BookmarkStart.b("", 11), attr1040);
        writer.WriteValue(BookmarkStart.b("", 11), attr1060);
        // An explicit position wins over an alignment: when X is set, XAlign is discarded, and
        // when Y is set, YAlign is discarded. At most one of each pair reaches the frame element.
        if (frame3 != null) {
            frame8 = null;
        }
        if (frame4 != null) {
            frame15 = null;
        }
        // The frame element takes alternating name and value entries, and the last pair always
        // passes null as its value.
        writer.WriteElement(BookmarkStart.b("", 11), new object[] {
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame21,
            BookmarkStart.b("", 11),
            frame20,
            BookmarkStart.b("", 11),
            frame17,
            BookmarkStart.b("", 11),
            frame6,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame7,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame9,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame16,
            BookmarkStart.b("", 11),
            frame18,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame12,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame11,
            BookmarkStart.b("", 11),
            frame3,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame8,
            BookmarkStart.b("", 11),
            frame4,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            frame15,
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            null
        });
        writer.WriteValue(BookmarkStart.b("", 11), attr1470);
        bool hasListLevel = listLevel != null;
        bool hasListStyle = listStyleId != null;
        // The list text and font name are read from the WordMlWriter only outside the alternate
        // format. In that format both stay null and cannot trigger the list block by themselves.
        string listText = isAltFormat ? null : ((WordMlWriter) context).ListText;
        string listFontName = isAltFormat ? null : ((WordMlWriter) context).ListFontName;
        // HasNumRM() is checked again here, so listFormat2 writes its level index only if the
        // condition still holds at write time.
        bool hasListFormat2 = listFormat2 != null && listFormat2.HasNumRM();
        // The list block is produced only when at least one list value exists. Within it each part
        // is written only if present, in this order: level, ID, text, font name, level index.
        if (hasListLevel || hasListStyle || hasListFormat2 || listText != null || listFontName != null) {
            writer.ᜊ(isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11));
            if (hasListLevel) {
                writer.WriteValue(BookmarkStart.b("", 11), listLevel);
            }
            if (hasListStyle) {
                writer.WriteValue(isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11), listStyleId);
            }
            if (listText != null) {
                writer.ᜆ(BookmarkStart.b("", 11), listText);
            }
            if (listFontName != null) {
                writer.ᜆ(BookmarkStart.b("", 11), listFontName);
            }
            if (hasListFormat2) {
                writer.WriteListLevelIndex(listFormat2, context.ᜃ());
            }
            writer.ᜐ();
        }
        writer.WriteValue(isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11), attr1130);
        // Borders go as six name and value pairs: top, left, bottom and right from key 20, then
        // the separate keys 1390 and 1400.
        writer.WriteBorders(BookmarkStart.b("", 11), isAltFormat, new object[] {
            BookmarkStart.b("", 11),
            topBorder,
            BookmarkStart.b("", 11),
            leftBorder,
            BookmarkStart.b("", 11),
            bottomBorder,
            BookmarkStart.b("", 11),
            rightBorder,
            BookmarkStart.b("", 11),
            border1390,
            BookmarkStart.b("", 11),
            border1400
        });
        writer.VisitNode(cellBorders);
        // Tabs are written between the shading and the remaining values; WriteTabs does nothing
        // for a null or empty collection.
        ParagraphFormatWriter.WriteTabs(tabs, context);
        writer.WriteValue(BookmarkStart.b("", 11), attr1410);
        writer.WriteValue(BookmarkStart.b("", 11), attr1070);
        writer.WriteValue(BookmarkStart.b("", 11), attr1080);
        writer.WriteValue(BookmarkStart.b("", 11), attr1090);
        writer.WriteValue(BookmarkStart.b("", 11), attr1100);
        writer.WriteValue(BookmarkStart.b("", 11), attr1240);
        writer.WriteValue(BookmarkStart.b("", 11), attr1250);
        writer.WriteValue(BookmarkStart.b("", 11), attr1560);
        writer.WriteValue(BookmarkStart.b("", 11), attr1270);
        writer.WriteValue(BookmarkStart.b("", 11), attr1260);
        // Spacing values pass through ScaleValue with factor 20, except the before and after line
        // counts, which use 100. The auto flags go through unchanged, and lineSpacing is already
        // non-negative here.
        writer.WriteElement(BookmarkStart.b("", 11), new object[] {
            BookmarkStart.b("", 11),
            writer.ScaleValue(spaceBefore, 20f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(spaceBeforeLines, 100f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            spaceBeforeAuto,
            BookmarkStart.b("", 11),
            writer.ScaleValue(spaceAfter, 20f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(spaceAfterLines, 100f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            spaceAfterAuto,
            BookmarkStart.b("", 11),
            writer.ScaleValue(lineSpacing, 20f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            lineSpacingRule
        });
        // Indents follow the same rule: point-based indents use 20 and the character-based ones
        // use 100. Hanging and first-line values are both non-negative after the sign split in the
        // first pass.
        writer.WriteElement(BookmarkStart.b("", 11), new object[] {
            BookmarkStart.b("", 11),
            writer.ScaleValue(leftIndent, 20f),
            BookmarkStart.b("", 11),
            writer.ScaleValue(rightIndent, 20f),
            BookmarkStart.b("", 11),
            writer.ScaleValue(hangingIndent, 20f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(firstLineIndent, 20f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(leftIndentChars, 100f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(rightIndentChars, 100f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(hangingIndentChars, 100f),
            isAltFormat ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11),
            writer.ScaleValue(firstLineIndentChars, 100f)
        });
        writer.WriteValue(BookmarkStart.b("", 11), attr1022);
        writer.WriteValue(BookmarkStart.b("", 11), attr1660);
        writer.ᜆ(BookmarkStart.b("", 11), horizontalAlignment);
        writer.ᜆ(BookmarkStart.b("", 11), textDirection);
        writer.ᜆ(BookmarkStart.b("", 11), textAlignment);
        writer.WriteValue(BookmarkStart.b("", 11), attr1280);
        // Key 1145 is collected in every case but written only in the alternate format.
        if (isAltFormat) {
            writer.WriteValue(BookmarkStart.b("", 11), attr1145);
        }
        // Returns true once any recognised key was counted, even if every slot ended up null.
        return true;
    }

    /// <summary>
    /// Writes nothing for a null or empty collection. Otherwise it writes one element per tab, in
    /// collection order, between the ᜊ and ᜐ calls.
    /// </summary>
    private static void WriteTabs(WelriTec.Collections.TabCollection tabs, IWriterContext context)
    {
        if (tabs == null)
            return;
        if (tabs.Count == 0)
            return;
        Utf8RtfWriter writer = context.ᜁ();
        writer.ᜊ(BookmarkStart.b("", 3));
        for (int index = 0; index < tabs.Count; ++index)
        {
            WelriTec.Tab tab = tabs[index];
            // The leader string depends on the alternate-format flag. Below, it is replaced with
            // null when it equals the fixed BookmarkStart.b string at that slot.
            string leader = EnumStringConverter.FormatTabLeader(tab.TabLeader, context.ᜂ());
            // The position is multiplied by 20 and rounded by Convert.ToInt32, which rounds halves
            // to even. For example 36f becomes 720, and -2000f becomes -40000, which Math.Max
            // raises to -31680. DeletePosition is converted without the factor and clamped the
            // same way.
            int position = System.Math.Max(System.Convert.ToInt32(tab.Position * 20f), MinTabPosition);
            int deletePosition = System.Math.Max(System.Convert.ToInt32(tab.DeletePosition), MinTabPosition);
            // A tab at position zero with a nonzero DeletePosition is written with fixed entries
            // and the delete position. Every other tab is written with its justification and
            // scaled position.
            if (tab.Position == 0f && tab.DeletePosition != 0f)
                writer.WriteElement(BookmarkStart.b("", 3), new object[] { BookmarkStart.b("", 3), BookmarkStart.b("", 3), BookmarkStart.b("", 3), leader != BookmarkStart.b("", 3) ? leader : null, BookmarkStart.b("", 3), deletePosition });
            else
                writer.WriteElement(BookmarkStart.b("", 3), new object[] { BookmarkStart.b("", 3), EnumStringConverter.FormatTabJustification(tab.Justification, context.ᜂ()), BookmarkStart.b("", 3), leader != BookmarkStart.b("", 3) ? leader : null, BookmarkStart.b("", 3), position });
        }
        writer.ᜐ();
    }
}
