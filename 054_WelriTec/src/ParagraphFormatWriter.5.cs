/// <summary>
/// Writes a paragraph's formatting attributes through the context's ElementWriter. The output is
/// either a single block or, when the format carries a FormatRevision and reports IsChangedFormat,
/// the current format followed by a revision record holding the revision's own format.
/// WriteParagraph is the entry point: it calls TryWriteParagraphFormat and closes the block only
/// when that call reports output. WriteFormat makes one pass over the attributes, keeping each
/// recognized key's value in a local, then resolves style and list numbering from the owner and
/// emits everything in a fixed order. WriteTabs emits the tab list, and the context's
/// IsExtendedFormat flag changes converter options, style-id mapping and list-id lookup.
/// </summary>
internal class ParagraphFormatWriter {
    /// <summary>
    /// Lower bound for the integer positions WriteTabs emits; both the scaled tab position and the
    /// delete position are raised to at least this value with Math.Max.
    /// </summary>
    private const int MinTabPosition = -31680;
    /// <summary>
    /// All members are static, so the private constructor stops the type from being instantiated.
    /// </summary>
    private ParagraphFormatWriter() {
    }
    /// <summary>
    /// WriteEnd is called only on a true result, so an open block is always closed and nothing is
    /// closed when nothing was opened.
    /// </summary>
    internal static void WriteParagraph(WelriTec.Formatting.ParagraphFormat format, RtfContext context) {
        if (TryWriteParagraphFormat(format, context)) {
            context.GetWriter().WriteEnd();
        }
    }
    /// <summary>
    /// Returns false without touching the writer for a null or empty format. Without a
    /// FormatRevision, or when IsChangedFormat is false, the result is whatever WriteFormat
    /// returns. The revision branch always returns true, even if neither WriteFormat call wrote
    /// anything.
    /// </summary>
    internal static bool TryWriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, RtfContext context) {
        int num = 14;
        if (format == null || format.Count == 0) {
            return false;
        }
        ElementWriter writer = context.GetWriter();
        // In this plain case WriteFormat opens its own block (writeStart true), and WriteParagraph
        // closes it.
        if (format.FormatRevision == null || !format.IsChangedFormat) {
            return WriteFormat(format, true, context, false);
        }
        // Revision path: the caller opens the outer block here, so WriteFormat is called with
        // writeStart false. The current attributes come first, then the revision record, then a
        // nested block with the revision's format written with isRevision true.
        writer.WriteStart(WelriTec.BookmarkStart.b("", num));
        WriteFormat(format, false, context, false);
        writer.WriteRevision(format.FormatRevision, WelriTec.BookmarkStart.b("", num), context.GetRevisionContext());
        writer.WriteStart(WelriTec.BookmarkStart.b("", num));
        WriteFormat(format.FormatRevision.GetFormat(), false, context, true);
        writer.CloseElement(WelriTec.BookmarkStart.b("", num));
        // The nested block is closed by name before CloseAll runs; WriteParagraph still calls
        // WriteEnd afterwards because this branch returns true.
        writer.CloseAll();
        return true;
    }
    /// <summary>
    /// Returns true only if at least one recognized attribute was found. The loop only collects
    /// values into locals, so the order of keys in attrs has no effect on output order, which is
    /// fixed by the sequence of writer calls below. writeStart false means the caller has already
    /// opened the enclosing block. isRevision true makes the method skip layout state and take
    /// style and list data from the owner's FormatRevision.
    /// </summary>
    private static bool WriteFormat(WelriTec.Formatting.WordAttrCollection attrs, bool writeStart, RtfContext context, bool isRevision) {
        // num is passed unchanged to every BookmarkStart.b call in this method.
        int num = 7;
        // Read once and reused for every converter call and branch below.
        bool extended = context.IsExtendedFormat();
        ElementWriter writer = context.GetWriter();
        // Counts recognized keys; unrecognized keys and a layout state without data are subtracted
        // again, so only they leave it unchanged.
        int count = 0;
        string styleId = null;
        object keepNext = null;
        object keepLines = null;
        object pageBreakBefore = null;
        string dropCap = null;
        object frameLines = null;
        object frameWidth = null;
        object frameHeight = null;
        string frameHeightRule = null;
        object frameVerticalSpace = null;
        object frameHorizontalSpace = null;
        string frameWrap = null;
        string frameHorizontalAnchor = null;
        string frameVerticalAnchor = null;
        object frameX = null;
        string frameXAlign = null;
        object frameY = null;
        string frameYAlign = null;
        object widowControl = null;
        object numberingId = null;
        object numberingLevel = null;
        object suppressLineNumbers = null;
        WelriTec.Formatting.Border topBorder = null;
        WelriTec.Formatting.Border leftBorder = null;
        WelriTec.Formatting.Border bottomBorder = null;
        WelriTec.Formatting.Border rightBorder = null;
        WelriTec.Formatting.Border betweenBorder = null;
        WelriTec.Formatting.Border barBorder = null;
        AttrKey shading = null;
        WelriTec.Collections.TabCollection tabs = null;
        object suppressAutoHyphens = null;
        object kinsoku = null;
        object wordWrap = null;
        object overflowPunct = null;
        object topLinePunct = null;
        object autoSpaceDE = null;
        object autoSpaceDN = null;
        object bidi = null;
        object adjustRightInd = null;
        object snapToGrid = null;
        object spaceBefore = null;
        object beforeLines = null;
        object beforeAutoSpacing = null;
        object spaceAfter = null;
        object afterLines = null;
        object afterAutoSpacing = null;
        object lineSpacing = null;
        string lineSpacingRule = null;
        object extraValue = null;
        object leftIndent = null;
        object rightIndent = null;
        object hangingIndent = null;
        object firstLineIndent = null;
        object leftIndentChars = null;
        object rightIndentChars = null;
        object hangingChars = null;
        object firstLineChars = null;
        object contextualSpacing = null;
        object mirrorIndents = null;
        string justification = null;
        string textDirection = null;
        string textAlignment = null;
        object outlineLevel = null;
        LayoutState layoutState = null;
        // Keys and values are read by index in parallel, so GetKey(i) and GetValue(i) must
        // describe the same entry.
        for (int i = 0; i < attrs.Count; i++) {
            int attrKey = attrs.GetKey(i);
            object value = attrs.GetValue(i);
            count++;
            switch (attrKey) {
            // One Borders value supplies four of the six border locals; the between and bar
            // borders come from separate keys.
            case 20:
                bottomBorder = (value as WelriTec.Documents.Borders).Bottom;
                leftBorder = (value as WelriTec.Documents.Borders).Left;
                rightBorder = (value as WelriTec.Documents.Borders).Right;
                topBorder = (value as WelriTec.Documents.Borders).Top;
                break;
            case 40:
                // When the owning ParagraphFormat's Frame reports IsDefault, no frame fields are
                // collected, but count has already been incremented, so a default frame alone
                // still makes the method write a block.
                if ((attrs as WelriTec.Formatting.ParagraphFormat).Frame.IsDefault) {
                    break;
                }
                // Each frame property is copied only if the PropertyMap holds its key, so absent
                // properties stay null. Enumerated properties go through ValueConverter, and some
                // of those calls pass the extended flag.
                PropertyMap frame = value as PropertyMap;
                if (frame.HasKey(17))
                    frameWidth = frame.GetWidth();
                if (frame.HasKey(6))
                    frameHeight = frame.GetHeight();
                if (frame.HasKey(7))
                    frameHeightRule = ValueConverter.ToText(frame.GetHeightRule(), extended);
                if (frame.HasKey(9))
                    frameVerticalSpace = frame.GetVerticalSpace();
                if (frame.HasKey(16))
                    frameHorizontalSpace = frame.GetHorizontalSpace();
                if (frame.HasKey(18))
                    frameWrap = ValueConverter.ToText(frame.GetWrap(), extended);
                if (frame.HasKey(11))
                    frameVerticalAnchor = ValueConverter.ToVerticalAnchorText((byte)frame.GetVerticalAnchor());
                if (frame.HasKey(12))
                    frameHorizontalAnchor = ValueConverter.ToText((byte)frame.GetHorizontalAnchor());
                if (frame.HasKey(3))
                    frameX = frame.GetX();
                if (frame.HasKey(8))
                    frameXAlign = ValueConverter.ToText(frame.GetXAlign());
                if (frame.HasKey(4))
                    frameY = frame.GetY();
                if (frame.HasKey(15))
                    frameYAlign = ValueConverter.ToText(frame.GetYAlign());
                if (frame.HasKey(21))
                    dropCap = ValueConverter.ToText(frame.GetDropCap());
                if (frame.HasKey(20))
                    frameLines = frame.GetLines();
                break;
            case 1020:
                justification = ValueConverter.ToText((WelriTec.Documents.HorizontalAlignment)value, false);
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
            // Numbering level and id collected here can be replaced after the loop by values
            // derived from the owner's ListFormat.
            case 1110:
                numberingLevel = value;
                break;
            case 1120:
                numberingId = value;
                break;
            case 1125:
                // Layout state is ignored for the revision copy. A state whose HasData is false is
                // dropped and uncounted, so it alone cannot cause output.
                if (!isRevision) {
                    layoutState = (LayoutState)value;
                    if (!layoutState.HasData()) {
                        layoutState = null;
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
                extraValue = value;
                break;
            case 1150:
                rightIndent = value;
                break;
            case 1155:
                rightIndentChars = value;
                break;
            case 1160:
                leftIndent = value;
                break;
            case 1165:
                leftIndentChars = value;
                break;
            // The value must unbox as float, otherwise the cast throws InvalidCastException. The
            // sign picks the target: -18f becomes hangingIndent 18f and leaves firstLineIndent
            // null, while 18f goes to firstLineIndent unchanged.
            case 1170:
                if ((float)value < 0f)
                    hangingIndent = -(float)value;
                else
                    firstLineIndent = value;
                break;
            // Same sign split as the key above, for the character-based indent pair.
            case 1175:
                if ((float)value < 0f)
                    hangingChars = -(float)value;
                else
                    firstLineChars = value;
                break;
            case 1200:
                spaceBefore = value;
                break;
            case 1205:
                beforeLines = value;
                break;
            case 1210:
                beforeAutoSpacing = value;
                break;
            case 1220:
                spaceAfter = value;
                break;
            case 1225:
                afterLines = value;
                break;
            case 1230:
                afterAutoSpacing = value;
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
            // The value must be a boxed byte; it is unboxed and widened to short before being
            // written.
            case 1280:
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
                shading = (AttrKey)value;
                break;
            case 1470:
                widowControl = value;
                break;
            case 1480:
                textDirection = ValueConverter.ToText((WelriTec.Documents.TextDirection)value, extended);
                break;
            case 1510:
                textAlignment = ValueConverter.ToText((WelriTec.Documents.TextAlignment)value);
                break;
            case 1560:
                bidi = value;
                break;
            // Only the magnitude is kept, so -12f and 12f both give 12f; the rule from the next
            // key is written separately.
            case 1650:
                lineSpacing = System.Math.Abs((float)value);
                break;
            case 1655:
                lineSpacingRule = ValueConverter.ToText((WelriTec.LineSpacingRule)value, extended);
                break;
            case 1660:
                mirrorIndents = value;
                break;
            // Unrecognized keys are skipped and taken back out of count.
            default:
                count--;
                break;
            }
        }
        // The owner decides where style and list data come from; for any owner other than a
        // Paragraph or ParagraphStyle, both stay null.
        WelriTec.Formatting.ListFormat listFormat = null;
        if (attrs.OwnerBase is WelriTec.Documents.Paragraph) {
            WelriTec.Documents.Paragraph paragraph = attrs.OwnerBase as WelriTec.Documents.Paragraph;
            // For the revision copy, the style comes from the BaseFormat owner of the paragraph's
            // revision format, and the list from the ListFormat's revision format.
            if (isRevision) {
                WelriTec.Formatting.ParagraphFormat paragraphFormat = paragraph.Format.FormatRevision.GetFormat() as WelriTec.Formatting.ParagraphFormat;
                if (paragraphFormat.BaseFormat != null) {
                    // Extended output uses the style's StyleId as is; otherwise it is translated
                    // through context.MapStyleId.
                    if (extended)
                        styleId = (paragraphFormat.BaseFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).StyleId;
                    else
                        styleId = context.MapStyleId((paragraphFormat.BaseFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).StyleId);
                }
                listFormat = paragraph.ListFormat.FormatRevision.GetFormat() as WelriTec.Formatting.ListFormat;
            } else {
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null) {
                    if (extended)
                        styleId = paragraph.ParaStyle.StyleId;
                    else
                        styleId = context.MapStyleId(paragraph.ParaStyle.StyleId);
                }
                listFormat = paragraph.ListFormat;
            }
        }
        // A style owner supplies only list data; styleId stays null.
        if (attrs.OwnerBase is WelriTec.Documents.ParagraphStyle) {
            if (isRevision)
                listFormat = (attrs.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat.FormatRevision.GetFormat() as WelriTec.Formatting.ListFormat;
            else
                listFormat = (attrs.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat;
        }
        // An active list (not NoList, holding key 1 and not empty) overrides any numbering id and
        // level collected in the loop. An empty list forces both to 0. Any other list leaves the
        // loop's values as they are.
        if (listFormat != null) {
            if (listFormat.ListType != WelriTec.Documents.ListType.NoList && listFormat.HasKey(1) && !listFormat.IsEmptyList) {
                // In extended mode the id comes from the list table on the context's Lists;
                // otherwise from RtfStyleContext.GetListId. Both paths need the context to be an
                // RtfStyleContext.
                if (extended)
                    numberingId = ((object)context as RtfStyleContext).Lists.GetListTable().GetListId(listFormat);
                else
                    numberingId = ((object)context as RtfStyleContext).GetListId(listFormat);
                numberingLevel = listFormat.ListLevelNumber;
            } else if (listFormat.IsEmptyList) {
                numberingId = 0;
                numberingLevel = 0;
            }
        }
        // The check runs after list resolution, so numbering taken only from the owner's
        // ListFormat does not produce output. Returning here writes nothing, not even the opening
        // block.
        if (count == 0) {
            return false;
        }
        if (writeStart) {
            writer.WriteStart(WelriTec.BookmarkStart.b("", num));
        }
        writer.WriteText(WelriTec.BookmarkStart.b("", num), styleId);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), keepNext);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), keepLines);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), pageBreakBefore);
        // An absolute frame coordinate takes precedence: when X or Y is set, its alignment
        // counterpart is cleared so only one of the pair is passed on.
        if (frameX != null)
            frameXAlign = null;
        if (frameY != null)
            frameYAlign = null;
        // Frame attributes go out as one flat array of alternating name and value entries; any
        // local still null is passed as null, and the final pair's value is always null.
        writer.WriteAttributes(WelriTec.BookmarkStart.b("", num), new object[] {
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), dropCap,
            WelriTec.BookmarkStart.b("", num), frameLines,
            WelriTec.BookmarkStart.b("", num), frameWidth,
            WelriTec.BookmarkStart.b("", num), frameHeight,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameHeightRule,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameVerticalSpace,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameHorizontalSpace,
            WelriTec.BookmarkStart.b("", num), frameWrap,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameHorizontalAnchor,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameVerticalAnchor,
            WelriTec.BookmarkStart.b("", num), frameX,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameXAlign,
            WelriTec.BookmarkStart.b("", num), frameY,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), frameYAlign,
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), null });
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), widowControl);
        bool hasLevel = numberingLevel != null;
        bool hasId = numberingId != null;
        // Pending list text and change are read only outside extended mode; in extended mode both
        // stay null and never trigger the numbering group.
        string pendingListText = extended ? null : ((RtfStyleContext)(object)context).GetPendingListText();
        string pendingListChange = extended ? null : ((RtfStyleContext)(object)context).GetPendingListChange();
        // Re-checks HasData, so a layout state is written only when present and holding data.
        bool hasLayoutState = layoutState != null && layoutState.HasData();
        // The numbering group is opened only if one of its five parts is present, and every
        // WriteStart here is paired with the WriteEnd at its end.
        if (hasLevel || hasId || hasLayoutState || pendingListText != null || pendingListChange != null) {
            writer.WriteStart(extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num));
            if (hasLevel)
                writer.WriteValue(WelriTec.BookmarkStart.b("", num), numberingLevel);
            if (hasId)
                writer.WriteValue(extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), numberingId);
            if (pendingListText != null)
                writer.WriteText(WelriTec.BookmarkStart.b("", num), pendingListText);
            if (pendingListChange != null)
                writer.WriteText(WelriTec.BookmarkStart.b("", num), pendingListChange);
            if (hasLayoutState)
                writer.WriteLayoutState(layoutState, context.GetRevisionContext());
            writer.WriteEnd();
        }
        writer.WriteValue(extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), suppressLineNumbers);
        // Border sides are passed as name and border pairs in a fixed order: top, left, bottom,
        // right, between, bar. Sides never set are passed as null.
        writer.WriteBorders(WelriTec.BookmarkStart.b("", num), extended, new object[] {
            WelriTec.BookmarkStart.b("", num), topBorder,
            WelriTec.BookmarkStart.b("", num), leftBorder,
            WelriTec.BookmarkStart.b("", num), bottomBorder,
            WelriTec.BookmarkStart.b("", num), rightBorder,
            WelriTec.BookmarkStart.b("", num), betweenBorder,
            WelriTec.BookmarkStart.b("", num), barBorder });
        writer.WriteAttrKey(shading);
        // Writes nothing when no tab collection was collected or it is empty.
        WriteTabs(tabs, context);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), suppressAutoHyphens);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), kinsoku);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), wordWrap);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), overflowPunct);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), topLinePunct);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), autoSpaceDE);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), autoSpaceDN);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), bidi);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), adjustRightInd);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), snapToGrid);
        // Spacing values are passed through writer.Scale with factor 20, and line-count values
        // with factor 100. The auto-spacing flags and the line-spacing rule are passed unchanged.
        writer.WriteAttributes(WelriTec.BookmarkStart.b("", num), new object[] {
            WelriTec.BookmarkStart.b("", num), writer.Scale(spaceBefore, 20f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(beforeLines, 100f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), beforeAutoSpacing,
            WelriTec.BookmarkStart.b("", num), writer.Scale(spaceAfter, 20f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(afterLines, 100f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), afterAutoSpacing,
            WelriTec.BookmarkStart.b("", num), writer.Scale(lineSpacing, 20f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), lineSpacingRule });
        // Length indents use factor 20 and character-count indents factor 100. The hanging values
        // here are the magnitudes produced by the sign split in the loop.
        writer.WriteAttributes(WelriTec.BookmarkStart.b("", num), new object[] {
            WelriTec.BookmarkStart.b("", num), writer.Scale(leftIndent, 20f),
            WelriTec.BookmarkStart.b("", num), writer.Scale(rightIndent, 20f),
            WelriTec.BookmarkStart.b("", num), writer.Scale(hangingIndent, 20f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(firstLineIndent, 20f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(leftIndentChars, 100f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(rightIndentChars, 100f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(hangingChars, 100f),
            extended ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num), writer.Scale(firstLineChars, 100f) });
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), contextualSpacing);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), mirrorIndents);
        writer.WriteText(WelriTec.BookmarkStart.b("", num), justification);
        writer.WriteText(WelriTec.BookmarkStart.b("", num), textDirection);
        writer.WriteText(WelriTec.BookmarkStart.b("", num), textAlignment);
        writer.WriteValue(WelriTec.BookmarkStart.b("", num), outlineLevel);
        // The value stored for key 1145 is written only in extended mode; otherwise it is
        // collected and then dropped.
        if (extended) {
            writer.WriteValue(WelriTec.BookmarkStart.b("", num), extraValue);
        }
        return true;
    }
    /// <summary>
    /// Emits one entry per tab inside a single block, and returns before opening the block when
    /// tabs is null or empty.
    /// </summary>
    private static void WriteTabs(WelriTec.Collections.TabCollection tabs, RtfContext context) {
        // num is passed unchanged to every BookmarkStart.b call in this method.
        int num = 18;
        if (tabs == null || tabs.Count == 0) {
            return;
        }
        ElementWriter writer = context.GetWriter();
        writer.WriteStart(WelriTec.BookmarkStart.b("", num));
        for (int i = 0; i < tabs.Count; i++) {
            WelriTec.Tab tab = tabs[i];
            // The leader text is compared with a BookmarkStart.b result below; when they match,
            // null is written so no leader value is passed.
            string text = ValueConverter.ToText(tab.TabLeader, context.IsExtendedFormat());
            // The position is multiplied by 20 and rounded by Convert.ToInt32, which rounds halves
            // to even. For example 36f gives 720, and -2000f gives -40000, which is raised to
            // -31680. The delete position is rounded without scaling, so 72f stays 72.
            int position = System.Math.Max(System.Convert.ToInt32(tab.Position * 20f), MinTabPosition);
            int deletePosition = System.Math.Max(System.Convert.ToInt32(tab.DeletePosition), MinTabPosition);
            // A tab at position 0 with a nonzero delete position takes the second branch, which
            // writes a fixed name pair and the delete position instead of justification and
            // position. Every other tab, including one where both values are 0, writes
            // justification, leader and position.
            if (tab.Position != 0f || tab.DeletePosition == 0f) {
                writer.WriteAttributes(WelriTec.BookmarkStart.b("", num), new object[] {
                    WelriTec.BookmarkStart.b("", num), ValueConverter.ToText(tab.Justification, context.IsExtendedFormat()),
                    WelriTec.BookmarkStart.b("", num), (text != WelriTec.BookmarkStart.b("", num)) ? text : null,
                    WelriTec.BookmarkStart.b("", num), position });
            } else {
                writer.WriteAttributes(WelriTec.BookmarkStart.b("", num), new object[] {
                    WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num),
                    WelriTec.BookmarkStart.b("", num), (text != WelriTec.BookmarkStart.b("", num)) ? text : null,
                    WelriTec.BookmarkStart.b("", num), deletePosition });
            }
        }
        writer.WriteEnd();
    }
}
