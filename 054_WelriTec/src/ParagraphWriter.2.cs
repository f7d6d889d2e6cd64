/// <summary>
/// Serializes a paragraph format's attribute collection into the AttributeSink obtained from a
/// document element. WriteParagraph calls WriteParagraphFormat, which takes one of two paths. The
/// plain path writes the attributes inside a single opened element. For a changed format with a
/// revision, it writes the current attributes and then the revised attributes inside a
/// BeginRevision/EndRevision bracket. WriteParagraph closes the outer element only when one was
/// opened. WriteAttributes gathers every recognized key into locals, merges list numbering from the
/// owning paragraph or style, emits the values in a fixed order, and hands the tab stops to
/// WriteTabs.
/// </summary>
internal class ParagraphWriter {
    /// <summary>
    /// Lower bound for every converted tab position and delete position. A tab at -2000 gives
    /// -40000 after the factor of 20 in WriteTabs and is raised to -31680.
    /// </summary>
    private const int MinTabPosition = -31680;
    /// <summary>
    /// The private constructor leaves only the static members usable, so the class is never
    /// instantiated.
    /// </summary>
    private ParagraphWriter() {
    }
    /// <summary>
    /// Writes nothing at all when the format is null, empty or holds no recognized key, because
    /// WriteParagraphFormat then reports false.
    /// </summary>
    internal static void WriteParagraph(WelriTec.Formatting.ParagraphFormat format, IDocumentElement element) {
        // A false result means no start element was written, so calling WriteEndElement here would
        // unbalance the sink's element nesting.
        if (!WriteParagraphFormat(format, element)) {
            return;
        }
        element.GetSink().WriteEndElement();
    }
    /// <summary>
    /// Returns true when it left exactly one element open for the caller to close. Null or
    /// zero-count formats return false before the sink is touched.
    /// </summary>
    internal static bool WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, IDocumentElement element) {
        if (format == null) {
            return false;
        }
        if (format.Count == 0) {
            return false;
        }
        AttributeSink sink = element.GetSink();
        // Both conditions are needed. A revision object alone, or the changed flag alone, falls
        // through to the plain path, which ignores the revision.
        if (format.FormatRevision != null && format.IsChangedFormat)
        {
            // This outer element stays open on return and WriteParagraph closes it. The attributes
            // are written with writeStart false because this line already opened the element. The
            // results of both WriteAttributes calls are ignored, so these elements are written
            // even when a collection holds no recognized key.
            sink.WriteStartElement(WelriTec.BookmarkStart.b("", 4));
            WriteAttributes(format, false, element, false);
            // The revised values sit between BeginRevision and EndRevision in their own element
            // closed with CloseElement. isRevision true makes WriteAttributes ignore key 1125 and
            // take the style and list data from the revised formats.
            sink.BeginRevision(format.FormatRevision, WelriTec.BookmarkStart.b("", 4), element.GetContext());
            sink.WriteStartElement(WelriTec.BookmarkStart.b("", 4));
            WriteAttributes(format.FormatRevision.GetRevisedFormat(), false, element, true);
            sink.CloseElement(WelriTec.BookmarkStart.b("", 4));
            sink.EndRevision();
            return true;
        }
        // On the plain path WriteAttributes opens the element itself and returns false when
        // nothing was recognized.
        return WriteAttributes(format, true, element, false);
    }
    /// <summary>
    /// Works in two phases. The loop copies each recognized key into a local and leaves absent ones
    /// null. After the count check, the values are emitted in a fixed order whatever order the keys
    /// came in.
    /// </summary>
    private static bool WriteAttributes(WelriTec.Formatting.WordAttrCollection attributes, bool writeStart, IDocumentElement element, bool isRevision) {
        // IsEnabled is read once. It chooses the converter mode, how style and list ids are
        // resolved, and several of the names passed to the sink.
        bool enabled = element.IsEnabled;
        AttributeSink sink = element.GetSink();
        // Incremented for every entry and decremented again for unknown keys and for an empty
        // numbering revision, so it counts only entries the switch accepts.
        int count = 0;
        string styleId = null;
        object keepNext = null, keepLines = null, pageBreakBefore = null;
        string dropCap = null;
        object dropCapLines = null, frameWidth = null, frameHeight = null, horizontalSpace = null, verticalSpace = null;
        string frameWrap = null, verticalAnchor = null, horizontalAnchor = null;
        object frameX = null;
        string frameXAlign = null;
        object frameY = null;
        string frameYAlign = null, heightRule = null;
        object anchorLock = null, widowControl = null, numId = null, level = null, suppressLineNumbers = null;
        WelriTec.Formatting.Border topBorder = null, leftBorder = null, bottomBorder = null, rightBorder = null, betweenBorder = null, barBorder = null;
        TabInfo shading = null;
        WelriTec.Collections.TabCollection tabs = null;
        object suppressAutoHyphens = null, kinsoku = null, wordWrap = null, overflowPunct = null, topLinePunct = null, autoSpaceDE = null, autoSpaceDN = null, bidi = null, adjustRightInd = null, snapToGrid = null;
        object spacingBefore = null, spacingBeforeLines = null, beforeAutospacing = null, spacingAfter = null, spacingAfterLines = null, afterAutospacing = null, lineSpacing = null;
        string lineRule = null;
        object suppressOverlap = null, indentLeft = null, indentRight = null, indentHanging = null, indentFirstLine = null, indentLeftChars = null, indentRightChars = null, indentHangingChars = null, indentFirstLineChars = null, contextualSpacing = null, mirrorIndents = null;
        string justification = null, textDirection = null, textAlignment = null;
        object outlineLevel = null;
        FlagSource numberingRevision = null;
        int index = 0;
        // Entries are read by position through GetKey and GetValue, so a key that appears twice
        // leaves the later value in its local.
        while (index < attributes.Count) {
            int key = attributes.GetKey(index);
            object value = attributes.GetValue(index);
            count++;
            switch (key) {
            // The value must be a Borders instance, otherwise the as cast yields null and the
            // member access throws. Only the four side borders come from here; the between and bar
            // borders have their own keys, 1390 and 1400.
            case 20:
                bottomBorder = (value as WelriTec.Documents.Borders).Bottom;
                leftBorder = (value as WelriTec.Documents.Borders).Left;
                rightBorder = (value as WelriTec.Documents.Borders).Right;
                topBorder = (value as WelriTec.Documents.Borders).Top;
                break;
            case 40:
                // Assumes the collection is a ParagraphFormat. When its Frame reports IsDefault,
                // no frame local is set, but the entry still counts toward count.
                if (!(attributes as WelriTec.Formatting.ParagraphFormat).Frame.IsDefault) {
                    AttributeSet frame = value as AttributeSet;
                    if (frame.HasKey(17)) {
                        frameWidth = frame.GetWidth();
                    }
                    if (frame.HasKey(6)) {
                        frameHeight = frame.GetHeight();
                    }
                    if (frame.HasKey(7)) {
                        heightRule = EnumStringConverter.FormatLineSpacingRule(frame.GetHeightRule(), enabled);
                    }
                    if (frame.HasKey(9)) {
                        horizontalSpace = frame.GetHorizontalSpace();
                    }
                    if (frame.HasKey(16)) {
                        verticalSpace = frame.GetVerticalSpace();
                    }
                    if (frame.HasKey(18)) {
                        frameWrap = EnumStringConverter.FormatUnderlineStyle(frame.GetWrap(), enabled);
                    }
                    if (frame.HasKey(11)) {
                        // The anchor enums are cast through int to byte before conversion, so only
                        // their low eight bits reach the converter.
                        verticalAnchor = EnumStringConverter.FormatByteSetting((byte)(int)frame.GetVerticalAnchor());
                    }
                    if (frame.HasKey(12)) {
                        horizontalAnchor = EnumStringConverter.FormatByteOption((byte)(int)frame.GetHorizontalAnchor());
                    }
                    if (frame.HasKey(3)) {
                        frameX = frame.GetHorizontalPosition();
                    }
                    if (frame.HasKey(8)) {
                        frameXAlign = EnumStringConverter.FormatHorizontalPosition(frame.GetHorizontalAlignment());
                    }
                    if (frame.HasKey(4)) {
                        frameY = frame.GetVerticalPosition();
                    }
                    if (frame.HasKey(15)) {
                        frameYAlign = EnumStringConverter.FormatVerticalPosition(frame.GetVerticalAlignment());
                    }
                    if (frame.HasKey(21)) {
                        dropCap = EnumStringConverter.FormatToggleState(frame.GetDropCap());
                    }
                    if (frame.HasKey(20)) {
                        dropCapLines = frame.GetLines();
                    }
                }
                break;
            case 1020:
                // Passes false rather than the enabled flag, so the justification text does not
                // depend on IsEnabled.
                justification = EnumStringConverter.FormatHorizontalAlignment((WelriTec.Documents.HorizontalAlignment)value, false);
                break;
            case 1022:
                contextualSpacing = value;
                break;
            case 1040:
                keepLines = value;
                break;
            case 1050:
                keepNext = value;
                break;
            case 1060:
                pageBreakBefore = value;
                break;
            case 1070:
                kinsoku = value;
                break;
            case 1080:
                wordWrap = value;
                break;
            case 1090:
                overflowPunct = value;
                break;
            case 1100:
                topLinePunct = value;
                break;
            case 1110:
                level = value;
                break;
            case 1120:
                numId = value;
                break;
            // In a revision pass key 1125 is ignored but still counted. Otherwise an entry whose
            // FlagSource has no content is dropped and uncounted, so a collection holding only
            // such an entry writes nothing.
            case 1125:
                if (!isRevision) {
                    numberingRevision = (FlagSource)value;
                    if (!numberingRevision.HasContent()) {
                        numberingRevision = null;
                        count--;
                    }
                }
                break;
            case 1130:
                suppressLineNumbers = value;
                break;
            case 1140:
                tabs = (WelriTec.Collections.TabCollection)value;
                break;
            case 1145:
                suppressOverlap = value;
                break;
            case 1150:
                indentRight = value;
                break;
            // Splits the signed value: a negative value goes to indentHanging as its magnitude,
            // and zero or positive goes to indentFirstLine. For -18, indentHanging is 18 and
            // indentFirstLine stays null. The boxed value must be a float for the unboxing cast to
            // succeed.
            case 1155:
                indentRightChars = value;
                break;
            case 1160:
                indentLeft = value;
                break;
            case 1165:
                indentLeftChars = value;
                break;
            case 1170:
                if ((float)value < 0f) {
                    indentHanging = -(float)value;
                }
                else {
                    indentFirstLine = value;
                }
                break;
            // Same split for the character-based indent, which is later scaled with 100 instead of
            // 20.
            case 1175:
                if ((float)value < 0f) {
                    indentHangingChars = -(float)value;
                }
                else {
                    indentFirstLineChars = value;
                }
                break;
            case 1200:
                spacingBefore = value;
                break;
            case 1205:
                spacingBeforeLines = value;
                break;
            case 1210:
                beforeAutospacing = value;
                break;
            case 1220:
                spacingAfter = value;
                break;
            case 1225:
                spacingAfterLines = value;
                break;
            case 1230:
                afterAutospacing = value;
                break;
            case 1240:
                autoSpaceDE = value;
                break;
            case 1250:
                autoSpaceDN = value;
                break;
            case 1260:
                snapToGrid = value;
                break;
            case 1270:
                adjustRightInd = value;
                break;
            case 1280:
                // Unboxing succeeds only when the stored value is a boxed byte. It is then widened
                // to short and boxed again.
                outlineLevel = (short)(byte)value;
                break;
            case 1390:
                betweenBorder = (WelriTec.Formatting.Border)value;
                break;
            case 1400:
                barBorder = (WelriTec.Formatting.Border)value;
                break;
            case 1410:
                suppressAutoHyphens = value;
                break;
            case 1460:
                shading = (TabInfo)value;
                break;
            case 1470:
                widowControl = value;
                break;
            case 1480:
                textDirection = DirectionConverter.FormatTextDirection((WelriTec.Documents.TextDirection)value, enabled);
                break;
            case 1510:
                textAlignment = EnumStringConverter.FormatTextAlignment((WelriTec.Documents.TextAlignment)value);
                break;
            case 1560:
                bidi = value;
                break;
            case 1650:
                // Only the magnitude is kept, so -12 and 12 both give 12. The rule comes
                // separately from key 1655.
                lineSpacing = System.Math.Abs((float)value);
                break;
            case 1655:
                lineRule = EnumStringConverter.FormatLineSpacingRule((WelriTec.LineSpacingRule)value, enabled);
                break;
            case 1660:
                mirrorIndents = value;
                break;
            default:
                count--;
                break;
            }
            index++;
        }
        // After the loop, list numbering is taken from the owning paragraph or paragraph style.
        // When that list format qualifies below, it replaces any numId and level read from keys
        // 1120 and 1110.
        WelriTec.Formatting.ListFormat listFormat = null;
        if (attributes.OwnerBase is WelriTec.Documents.Paragraph) {
            WelriTec.Documents.Paragraph paragraph = attributes.OwnerBase as WelriTec.Documents.Paragraph;
            // In a revision pass both the style id and the list format come from the paragraph's
            // revised formats, reached through the paragraph rather than the collection passed in.
            if (isRevision) {
                WelriTec.Formatting.ParagraphFormat revisedFormat = paragraph.Format.FormatRevision.GetRevisedFormat() as WelriTec.Formatting.ParagraphFormat;
                // Without a base format on the revised format, styleId stays null and the current
                // paragraph style is not used.
                if (revisedFormat.BaseFormat != null) {
                    if (enabled) {
                        styleId = (revisedFormat.BaseFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).StyleId;
                    }
                    else {
                        styleId = element.ResolveStyleId((revisedFormat.BaseFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).StyleId);
                    }
                }
                listFormat = paragraph.ListFormat.FormatRevision.GetRevisedFormat() as WelriTec.Formatting.ListFormat;
            }
            else {
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null) {
                    if (enabled) {
                        styleId = paragraph.ParaStyle.StyleId;
                    }
                    else {
                        // When IsEnabled is false, the style id is mapped through ResolveStyleId
                        // before it is written.
                        styleId = element.ResolveStyleId(paragraph.ParaStyle.StyleId);
                    }
                }
                listFormat = paragraph.ListFormat;
            }
        }
        // A ParagraphStyle owner supplies only the list format; styleId stays null in this case.
        if (attributes.OwnerBase is WelriTec.Documents.ParagraphStyle) {
            if (isRevision) {
                listFormat = (attributes.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision.GetRevisedFormat() as WelriTec.Formatting.ListFormat;
            }
            else {
                listFormat = (attributes.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat;
            }
        }
        if (listFormat != null) {
            // A list with a type, key 1 present and not empty gets its id from the list table when
            // enabled, or from ResolveListId otherwise. Both branches require element to be a
            // ContextHolder, or the cast throws.
            if (listFormat.ListType != WelriTec.Documents.ListType.NoList && listFormat.HasKey(1) && !listFormat.IsEmptyList) {
                if (enabled) {
                    numId = ((ContextHolder)element).Lists.GetListTable().GetListId(listFormat);
                }
                else {
                    numId = ((ContextHolder)element).ResolveListId(listFormat);
                }
                level = listFormat.ListLevelNumber;
            }
            else if (listFormat.IsEmptyList) {
                numId = 0;
                level = 0;
            }
        }
        // Values taken from the list format do not raise count, so a collection with only
        // unrecognized keys writes nothing even when its owner is in a list. Returning here also
        // skips the start element, which is why callers check the result.
        if (count == 0) {
            return false;
        }
        // writeStart is false on the revision path, where WriteParagraphFormat has already opened
        // the element.
        if (writeStart) {
            sink.WriteStartElement(WelriTec.BookmarkStart.b("", 2));
        }
        sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), styleId);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), keepNext);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), keepLines);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), pageBreakBefore);
        // An explicit position overrides the alignment on the same axis. With frameX 100 and
        // frameXAlign set, frameXAlign is passed as null; the same holds for frameY.
        if (frameX != null) {
            frameXAlign = null;
        }
        if (frameY != null) {
            frameYAlign = null;
        }
        // Frame properties go to the sink in one call as alternating name and value entries, in
        // the order fixed here.
        sink.WriteElement(WelriTec.BookmarkStart.b("", 2), new object[] {
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), dropCap,
            WelriTec.BookmarkStart.b("", 2), dropCapLines,
            WelriTec.BookmarkStart.b("", 2), frameWidth,
            WelriTec.BookmarkStart.b("", 2), frameHeight,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), heightRule,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), horizontalSpace,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), verticalSpace,
            WelriTec.BookmarkStart.b("", 2), frameWrap,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), horizontalAnchor,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), verticalAnchor,
            WelriTec.BookmarkStart.b("", 2), frameX,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), frameXAlign,
            WelriTec.BookmarkStart.b("", 2), frameY,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), frameYAlign,
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), anchorLock });
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), widowControl);
        bool hasLevel = level != null;
        bool hasNumId = numId != null;
        // The change and insert texts come from the ContextHolder only when IsEnabled is false.
        // When enabled they stay null and cannot trigger the numbering element.
        string listChange = enabled ? null : ((ContextHolder)element).GetListChangeText();
        string listInsert = enabled ? null : ((ContextHolder)element).GetListInsertText();
        bool hasNumberingRevision = numberingRevision != null && numberingRevision.HasContent();
        // The numbering element is opened only when at least one of its parts exists, so a
        // paragraph outside any list gets no empty element.
        if (hasLevel || hasNumId || hasNumberingRevision || listChange != null || listInsert != null) {
            sink.WriteStartElement(enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2));
            if (hasLevel) {
                sink.WriteValue(WelriTec.BookmarkStart.b("", 2), level);
            }
            if (hasNumId) {
                sink.WriteValue(enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), numId);
            }
            if (listChange != null) {
                sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), listChange);
            }
            if (listInsert != null) {
                sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), listInsert);
            }
            // Flags are written last inside the numbering element, after the level, the id and the
            // texts, using the element's context.
            if (hasNumberingRevision) {
                sink.WriteFlags(numberingRevision, element.GetContext());
            }
            sink.WriteEndElement();
        }
        sink.WriteValue(enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), suppressLineNumbers);
        // All six borders go in one call as name and value pairs together with IsEnabled; sides
        // that were never set are passed as null.
        sink.WriteBorders(WelriTec.BookmarkStart.b("", 2), enabled, new object[] {
            WelriTec.BookmarkStart.b("", 2), topBorder,
            WelriTec.BookmarkStart.b("", 2), leftBorder,
            WelriTec.BookmarkStart.b("", 2), bottomBorder,
            WelriTec.BookmarkStart.b("", 2), rightBorder,
            WelriTec.BookmarkStart.b("", 2), betweenBorder,
            WelriTec.BookmarkStart.b("", 2), barBorder });
        // WriteTabInfo receives the key 1460 value even when it is null. WriteTabs returns early
        // for a null or empty collection.
        sink.WriteTabInfo(shading);
        WriteTabs(tabs, element);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), suppressAutoHyphens);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), kinsoku);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), wordWrap);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), overflowPunct);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), topLinePunct);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), autoSpaceDE);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), autoSpaceDN);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), bidi);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), adjustRightInd);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), snapToGrid);
        // Spacing amounts go through sink.Scale with factor 20 and line-based amounts with factor
        // 100. The auto-spacing flags and the rule string are passed unscaled.
        sink.WriteElement(WelriTec.BookmarkStart.b("", 2), new object[] {
            WelriTec.BookmarkStart.b("", 2), sink.Scale(spacingBefore, 20f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(spacingBeforeLines, 100f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), beforeAutospacing,
            WelriTec.BookmarkStart.b("", 2), sink.Scale(spacingAfter, 20f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(spacingAfterLines, 100f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), afterAutospacing,
            WelriTec.BookmarkStart.b("", 2), sink.Scale(lineSpacing, 20f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), lineRule });
        // Indents use the same factors: 20 for plain amounts and 100 for character-based ones. The
        // hanging and first-line values come from the sign split in the loop, so one entry sets
        // only one of each pair.
        sink.WriteElement(WelriTec.BookmarkStart.b("", 2), new object[] {
            WelriTec.BookmarkStart.b("", 2), sink.Scale(indentLeft, 20f),
            WelriTec.BookmarkStart.b("", 2), sink.Scale(indentRight, 20f),
            WelriTec.BookmarkStart.b("", 2), sink.Scale(indentHanging, 20f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(indentFirstLine, 20f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(indentLeftChars, 100f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(indentRightChars, 100f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(indentHangingChars, 100f),
            enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2), sink.Scale(indentFirstLineChars, 100f) });
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), contextualSpacing);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), mirrorIndents);
        sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), justification);
        sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), textDirection);
        sink.WriteStringValue(WelriTec.BookmarkStart.b("", 2), textAlignment);
        sink.WriteValue(WelriTec.BookmarkStart.b("", 2), outlineLevel);
        // suppressOverlap is collected in every pass but written only when IsEnabled is true.
        if (enabled) {
            sink.WriteValue(WelriTec.BookmarkStart.b("", 2), suppressOverlap);
        }
        // Returns true even if every value passed was null, because the decision rests on count
        // alone.
        return true;
    }
    /// <summary>
    /// Writes one container element with a child per tab, in collection order. A null or empty
    /// collection writes nothing, not even the container.
    /// </summary>
    private static void WriteTabs(WelriTec.Collections.TabCollection tabs, IDocumentElement element) {
        if (tabs == null) {
            return;
        }
        if (tabs.Count == 0) {
            return;
        }
        AttributeSink sink = element.GetSink();
        sink.WriteStartElement(WelriTec.BookmarkStart.b("", 17));
        for (int i = 0; i < tabs.Count; i++) {
            WelriTec.Tab tab = tabs[i];
            string leader = EnumStringConverter.FormatTabLeader(tab.TabLeader, element.IsEnabled);
            // Position is multiplied by 20, rounded with Convert.ToInt32 and clamped at
            // MinTabPosition, so 36 becomes 720.
            int position = System.Math.Max(System.Convert.ToInt32(tab.Position * 20f), MinTabPosition);
            // The delete position is rounded as stored and clamped to the same minimum.
            int deletePosition = System.Math.Max(System.Convert.ToInt32(tab.DeletePosition), MinTabPosition);
            // A tab at position zero with a nonzero delete position is written with its delete
            // position and no justification. Every other tab, including one with both values zero,
            // is written with its justification and scaled position.
            if (tab.Position == 0f && tab.DeletePosition != 0f)
            {
                // When the leader equals the comparison string, null is passed in its place
                // instead of the text.
                sink.WriteElement(WelriTec.BookmarkStart.b("", 17), new object[] { WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), WelriTec.BookmarkStart.b("", 17), leader != WelriTec.BookmarkStart.b("", 17) ? leader : null, WelriTec.BookmarkStart.b("", 17), deletePosition });
            }
            else
            {
                sink.WriteElement(WelriTec.BookmarkStart.b("", 17), new object[] { WelriTec.BookmarkStart.b("", 17), EnumStringConverter.FormatTabJustification(tab.Justification, element.IsEnabled), WelriTec.BookmarkStart.b("", 17), leader != WelriTec.BookmarkStart.b("", 17) ? leader : null, WelriTec.BookmarkStart.b("", 17), position });
            }
        }
        sink.WriteEndElement();
    }
}
