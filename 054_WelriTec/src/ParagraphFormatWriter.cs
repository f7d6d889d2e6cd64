/*
 * Writes a paragraph's formatting attributes through the FieldValueWriter returned by the document
 * part's Owner(), including tracked format revisions. WriteParagraphFormat calls
 * WriteFormatChanges and makes a follow-up ᜐ call only when something was written.
 * WriteFormatChanges takes one of two paths: it writes the attributes directly, or it writes the
 * current attributes, the revision record and then the revision's attributes in sequence.
 * WriteAttributes first scans the keyed attribute collection into local variables and resolves the
 * style id and list numbering from the owning paragraph or style. It then emits every value in a
 * fixed order, and WriteTabs emits the tab stops.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members, and all state lives in the writer and document part passed to each
/// call.
/// </summary>
internal class ParagraphFormatWriter
{
    #region Constant variables

    /// <summary>
    /// Lower bound for written tab positions
    /// </summary>
    const int MIN_INDENT = -31680;

    #endregion

    /// <summary>
    /// The private constructor stops instances from being created, so the type is used only through
    /// its static methods.
    /// </summary>
    private ParagraphFormatWriter()
    {
    }

    /// <summary>
    /// Entry point for one paragraph format. The extra ᜐ call on the owner writer happens only when
    /// WriteFormatChanges reports output, so a null or empty format produces no writer calls at
    /// all.
    /// </summary>
    internal static void WriteParagraphFormat(ParagraphFormat format, IDocumentPart wordDocument)
    {
        if (WriteFormatChanges(format, wordDocument))
            wordDocument.Owner().ᜐ();
    }

    /// <summary>
    /// Returns true when anything was written. On the plain path the result comes from
    /// WriteAttributes, which can still be false when no key is recognized. On the revision path
    /// the result is always true.
    /// </summary>
    internal static bool WriteFormatChanges(ParagraphFormat format, IDocumentPart wordDocument)
    {
        // A null or empty collection writes nothing and returns false, so WriteParagraphFormat
        // skips its follow-up call.
        if (format == null || format.Count == 0)
            return false;
        FieldValueWriter writer = wordDocument.Owner();
        // Revision output is used only when a revision object exists and the format reports a
        // change. Otherwise attrRev is true, so WriteAttributes makes its own ᜊ call before its
        // first value.
        if (format.FormatRevision == null || !format.IsChangedFormat)
        {
            //Output revision attributes
            return WriteAttributes(format, true, wordDocument, false);
        }
        // The order of writer calls here fixes the output order: ᜊ, current attributes, the
        // revision via ᜀ, a second ᜊ, the revision's attributes, then ᜇ and Finish. The calls to
        // WriteAttributes pass attrRev false because the ᜊ calls are made here instead.
        writer.ᜊ(BookmarkStart.b("", 8));
        WriteAttributes(format, false, wordDocument, false);
        // The revision record receives the part's Length() together with the revision object.
        writer.ᜀ(format.FormatRevision, BookmarkStart.b("", 8), wordDocument.Length());
        writer.ᜊ(BookmarkStart.b("", 8));
        // saveCurAttr true makes WriteAttributes skip key 1125. It also takes the style id and
        // list format from the owner's revision objects instead of the current ones.
        WriteAttributes(format.FormatRevision.ᜀ(), false, wordDocument, true);
        writer.ᜇ(BookmarkStart.b("", 8));
        writer.Finish();
        return true;
    }

    /// <summary>
    /// Collect-then-write design: one pass over the collection fills locals, so the output order
    /// depends only on the write sequence below, not on key order in the collection. Attributes
    /// whose key is absent stay null and are still handed to the writer. Returns false, without any
    /// writer call, when no key is recognized.
    /// </summary>
    private static bool WriteAttributes(WordAttrCollection format, bool attrRev, IDocumentPart wordDocument, bool saveCurAttr)
    {
        // isLinked picks one of the paired name arguments in the ternaries below. It also skips
        // ResolveText for style ids and changes how list ids are obtained.
        bool isLinked = wordDocument.IsLinked();
        FieldValueWriter writer = wordDocument.Owner();
        // Counts recognized keys: it is raised for every entry and lowered again for ignored keys,
        // so zero at the end means there is nothing to write.
        int count = 0;
        string styleId = null;
        object keepNext = null;
        object keepLines = null;
        object pageBreakBefore = null;
        string dropCap = null;
        object dropCapLines = null;
        object frameWidth = null;
        object frameHorizontalDistance = null;
        object frameHeight = null;
        object frameVerticalDistance = null;
        string frameHeightRule = null;
        string frameVerticalAnchor = null;
        string frameHorizontalAnchor = null;
        object frameX = null;
        string frameXAlign = null;
        object frameY = null;
        string frameYAlign = null;
        string frameWrap = null;
        object widowControl = null;
        object listId = null;
        object listLevelNumber = null;
        object suppressLineNumbers = null;
        Border top = null;
        Border left = null;
        Border bottom = null;
        Border right = null;
        Border between = null;
        Border bar = null;
        AttributeValue shading = null;
        TabCollection tabs = null;
        object suppressAutoHyphens = null;
        object kinsoku = null;
        object wordWrap = null;
        object overflowPunctuation = null;
        object topLinePunctuation = null;
        object autoSpaceDE = null;
        object autoSpaceDN = null;
        object rightToLeft = null;
        object adjustRightIndent = null;
        object snapToGrid = null;
        object spacingBefore = null;
        object spacingBeforeLines = null;
        object beforeAutoSpacing = null;
        object spacingAfter = null;
        object spacingAfterLines = null;
        object afterAutoSpacing = null;
        object lineSpacing = null;
        string lineSpacingRule = null;
        object linkedOnlyValue = null;
        object leftIndent = null;
        object rightIndent = null;
        object hangingIndent = null;
        object firstLineIndent = null;
        object leftIndentChars = null;
        object rightIndentChars = null;
        object hangingIndentChars = null;
        object firstLineIndentChars = null;
        object contextualSpacing = null;
        object mirrorIndents = null;
        string alignment = null;
        string textDirection = null;
        string textAlignment = null;
        object outlineLevel = null;
        ListLevel2 listLevel = null;

        #region Collect paragraph format properties
        // Each index yields a key through dwl and its value through dwm; a later duplicate key
        // overwrites the earlier value.
        for (int i = 0; i < format.Count; i++)
        {
            int key = format.dwl(i);
            object val = format.dwm(i);
            // Incremented before the switch, so branches that ignore an entry must decrement it to
            // keep the count accurate.
            count++;
            switch (key)
            {
                case 20:
                    // Key 20 holds a Borders object, and only its four sides are copied. The
                    // between and bar borders come from keys 1390 and 1400.
                    Borders borders = val as Borders;
                    bottom = borders.Bottom;
                    left = borders.Left;
                    right = borders.Right;
                    top = borders.Top;
                    break;
                case 40:
                    // Frame values are read only when the owning ParagraphFormat's Frame is not
                    // default. Inside, each sub-key is copied only if the bag has it, and the rest
                    // stay null.
                    if (!(format as ParagraphFormat).Frame.IsDefault)
                    {
                        PropertyBag frame = val as PropertyBag;
                        if (frame.HasKey(17))
                            frameWidth = frame.ᜤ();
                        if (frame.HasKey(6))
                            frameHorizontalDistance = frame.ᜎ();
                        if (frame.HasKey(7))
                            frameWrap = EnumStringConverter.FormatFrameTextWrap(frame.ffn(), isLinked);
                        if (frame.HasKey(9))
                            frameVerticalDistance = frame.ᜇ();
                        if (frame.HasKey(16))
                            frameHeight = frame.ffp();
                        if (frame.HasKey(18))
                            frameHeightRule = EnumStringConverter.FormatFrameSizeRule(frame.ᜍ(), isLinked);
                        if (frame.HasKey(11))
                            frameVerticalAnchor = EnumStringConverter.FormatFrameVertAnchorCode((byte)(int)frame.ᜭ());
                        if (frame.HasKey(12))
                            frameHorizontalAnchor = EnumStringConverter.FormatFrameHorzAnchorCode((byte)(int)frame.ᜌ());
                        if (frame.HasKey(3))
                            frameX = frame.ᜫ();
                        if (frame.HasKey(8))
                            frameXAlign = EnumStringConverter.FormatHorizontalPosition(frame.ᜧ());
                        if (frame.HasKey(4))
                            frameY = frame.ᜨ();
                        if (frame.HasKey(15))
                            frameYAlign = EnumStringConverter.FormatVerticalPosition(frame.ffm());
                        if (frame.HasKey(21))
                            dropCap = EnumStringConverter.FormatDropCapPosition(frame.ᜩ());
                        if (frame.HasKey(20))
                            dropCapLines = frame.ᜆ();
                    }
                    break;
                case 1020:
                    alignment = EnumStringConverter.FormatHorizontalAlignment((HorizontalAlignment)val, false);
                    break;
                case 1022:
                    contextualSpacing = val;
                    break;
                case 1040:
                    keepLines = val;
                    break;
                case 1050:
                    keepNext = val;
                    break;
                case 1060:
                    pageBreakBefore = val;
                    break;
                case 1070:
                    kinsoku = val;
                    break;
                case 1080:
                    wordWrap = val;
                    break;
                case 1090:
                    overflowPunctuation = val;
                    break;
                case 1100:
                    topLinePunctuation = val;
                    break;
                case 1110:
                    listLevelNumber = val;
                    break;
                case 1120:
                    listId = val;
                    break;
                case 1125:
                    // Key 1125 is ignored when writing revision attributes. Otherwise the level is
                    // kept only if ᜅ() returns true, and a rejected level is taken out of count so
                    // it cannot trigger output by itself.
                    if (!saveCurAttr)
                    {
                        listLevel = (ListLevel2)val;
                        if (!listLevel.ᜅ())
                        {
                            listLevel = null;
                            count--;
                        }
                    }
                    break;
                case 1130:
                    suppressLineNumbers = val;
                    break;
                case 1140:
                    tabs = (TabCollection)val;
                    break;
                case 1145:
                    linkedOnlyValue = val;
                    break;
                case 1150:
                    rightIndent = val;
                    break;
                case 1155:
                    rightIndentChars = val;
                    break;
                case 1160:
                    leftIndent = val;
                    break;
                case 1165:
                    leftIndentChars = val;
                    break;
                case 1170:
                    // Key 1170 stores one signed value: a negative value is a hanging indent kept
                    // as its magnitude, a non-negative value is a first-line indent. For example,
                    // -18 gives hangingIndent 18 with firstLineIndent null, and 12 gives
                    // firstLineIndent 12.
                    if ((float)val < 0.0f)
                        hangingIndent = -(float)val;
                    else
                        firstLineIndent = val;
                    break;
                case 1175:
                    // Same sign split as key 1170, for the character-based indent.
                    if ((float)val < 0.0f)
                        hangingIndentChars = -(float)val;
                    else
                        firstLineIndentChars = val;
                    break;
                case 1200:
                    spacingBefore = val;
                    break;
                case 1205:
                    spacingBeforeLines = val;
                    break;
                case 1210:
                    beforeAutoSpacing = val;
                    break;
                case 1220:
                    spacingAfter = val;
                    break;
                case 1225:
                    spacingAfterLines = val;
                    break;
                case 1230:
                    afterAutoSpacing = val;
                    break;
                case 1240:
                    autoSpaceDE = val;
                    break;
                case 1250:
                    autoSpaceDN = val;
                    break;
                case 1260:
                    snapToGrid = val;
                    break;
                case 1270:
                    adjustRightIndent = val;
                    break;
                case 1280:
                    // The boxed value is unboxed as a byte and then widened to short, so it must
                    // be stored as a byte.
                    outlineLevel = (short)(byte)val;
                    break;
                case 1390:
                    between = (Border)val;
                    break;
                case 1400:
                    bar = (Border)val;
                    break;
                case 1410:
                    suppressAutoHyphens = val;
                    break;
                case 1460:
                    shading = (AttributeValue)val;
                    break;
                case 1470:
                    widowControl = val;
                    break;
                case 1480:
                    textDirection = BinaryConverter.ᜀ((TextDirection)val, isLinked);
                    break;
                case 1510:
                    textAlignment = EnumStringConverter.FormatTextAlignment((TextAlignment)val);
                    break;
                case 1560:
                    rightToLeft = val;
                    break;
                case 1650:
                    // The sign is dropped, so -12 is kept as 12. The rule comes separately from
                    // key 1655.
                    lineSpacing = Math.Abs((float)val);
                    break;
                case 1655:
                    lineSpacingRule = EnumStringConverter.FormatLineSpacingRule((LineSpacingRule)val, isLinked);
                    break;
                case 1660:
                    mirrorIndents = val;
                    break;
                // Key 10010 and unknown keys are not counted, so they cannot make a format look
                // non-empty.
                case 10010:
                    count--;
                    break;
                default:
                    count--;
                    break;
            }
        }
        #endregion

        #region Resolve style and list format
        // The list format comes from the owner when it is a Paragraph or ParagraphStyle. For other
        // owners it stays null, and any list id and level from keys 1110 and 1120 stand unchanged.
        ListFormat listFormat = null;
        if (format.OwnerBase is Paragraph)
        {
            Paragraph paragraph = format.OwnerBase as Paragraph;
            if (saveCurAttr)
            {
                // For revision output the style id comes from the style owning the revision
                // format's base format. If there is no base format, styleId stays null.
                ParagraphFormat revisionFormat = paragraph.Format.FormatRevision.ᜀ() as ParagraphFormat;
                if (revisionFormat.BaseFormat != null)
                {
                    if (isLinked)
                        styleId = (revisionFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId;
                    else
                        styleId = wordDocument.ResolveText((revisionFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId);
                }
                listFormat = paragraph.ListFormat.FormatRevision.ᜀ() as ListFormat;
            }
            else
            {
                // Uses the paragraph style's id, passed through ResolveText unless linked.
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null)
                {
                    if (isLinked)
                        styleId = paragraph.ParaStyle.StyleId;
                    else
                        styleId = wordDocument.ResolveText(paragraph.ParaStyle.StyleId);
                }
                listFormat = paragraph.ListFormat;
            }
        }
        // A style owner supplies its own list format, or its revision's list format when
        // saveCurAttr is set.
        if (format.OwnerBase is ParagraphStyle)
        {
            ParagraphStyle paraStyle = format.OwnerBase as ParagraphStyle;
            if (saveCurAttr)
                listFormat = paraStyle.ListFormat.FormatRevision.ᜀ() as ListFormat;
            else
                listFormat = paraStyle.ListFormat;
        }

        #region Output list format in paragraph
        if (listFormat != null)
        {
            // A real, non-empty list that has key 1 overrides the list id and level collected from
            // keys 1110 and 1120. The id comes from the exporter, through its package when linked,
            // so wordDocument must be a WordMlExporter here.
            if (listFormat.ListType != ListType.NoList && listFormat.HasKey(1) && !listFormat.IsEmptyList)
            {
                if (isLinked)
                    listId = (wordDocument as WordMlExporter).package.ᜁ().ᜀ(listFormat);
                else
                    listId = (wordDocument as WordMlExporter).ᜀ(listFormat);
                listLevelNumber = listFormat.ListLevelNumber;
            }
            else if (listFormat.IsEmptyList)
            {
                listId = 0;
                listLevelNumber = 0;
            }
        }
        #endregion
        #endregion

        // Returning here happens before the attrRev ᜊ call, so a format with no recognized keys
        // produces no output.
        if (count == 0)
            return false;

        // Only the plain path in WriteFormatChanges sets attrRev, because the revision path makes
        // this call itself.
        if (attrRev)
            writer.ᜊ(BookmarkStart.b("", 8));
        writer.WriteText(BookmarkStart.b("", 8), styleId);
        writer.WriteValue(BookmarkStart.b("", 8), keepNext);
        writer.WriteValue(BookmarkStart.b("", 8), keepLines);
        writer.WriteValue(BookmarkStart.b("", 8), pageBreakBefore);

        #region Output frame
        // An explicit X or Y position wins over its alignment, which is cleared so the two are
        // never both written.
        if (frameX != null)
            frameXAlign = null;
        if (frameY != null)
            frameYAlign = null;
        // WriteElement takes alternating name and value entries. The last pair is passed with a
        // null value.
        writer.WriteElement(BookmarkStart.b("", 8), new object[]
        {
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), dropCap,
            BookmarkStart.b("", 8), dropCapLines,
            BookmarkStart.b("", 8), frameWidth,
            BookmarkStart.b("", 8), frameHorizontalDistance,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameWrap,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameVerticalDistance,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameHeight,
            BookmarkStart.b("", 8), frameHeightRule,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameHorizontalAnchor,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameVerticalAnchor,
            BookmarkStart.b("", 8), frameX,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameXAlign,
            BookmarkStart.b("", 8), frameY,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), frameYAlign,
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), null
        });
        #endregion

        writer.WriteValue(BookmarkStart.b("", 8), widowControl);

        #region Output numbering
        // The numbering block is written when any of these is present: level number, list id, a
        // valid list level, or the exporter's list text or font. In linked mode the text and font
        // are null.
        bool hasLevelNumber = listLevelNumber != null;
        bool hasListId = listId != null;
        // Outside linked mode wordDocument is cast to WordMlExporter, so it must be one.
        string listText = isLinked ? null : ((WordMlExporter)wordDocument).ListTextValue();
        string listFont = isLinked ? null : ((WordMlExporter)wordDocument).ListFontValue();
        bool hasListLevel = listLevel != null && listLevel.ᜅ();
        if (hasLevelNumber || hasListId || hasListLevel || listText != null || listFont != null)
        {
            writer.ᜊ(isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8));
            if (hasLevelNumber)
                writer.WriteValue(BookmarkStart.b("", 8), listLevelNumber);
            if (hasListId)
                writer.WriteValue(isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), listId);
            if (listText != null)
                writer.WriteText(BookmarkStart.b("", 8), listText);
            if (listFont != null)
                writer.WriteText(BookmarkStart.b("", 8), listFont);
            if (hasListLevel)
                writer.WriteListLevelIndex(listLevel, wordDocument.Length());
            // Ends the numbering block started by the ᜊ call above; both calls are made only
            // inside this if.
            writer.ᜐ();
        }
        #endregion

        writer.WriteValue(isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), suppressLineNumbers);
        writer.WriteBorders(BookmarkStart.b("", 8), isLinked, new object[]
        {
            BookmarkStart.b("", 8), top,
            BookmarkStart.b("", 8), left,
            BookmarkStart.b("", 8), bottom,
            BookmarkStart.b("", 8), right,
            BookmarkStart.b("", 8), between,
            BookmarkStart.b("", 8), bar
        });
        // Shading from key 1460 is passed straight to VisitNode, even when it is null.
        writer.VisitNode(shading);
        WriteTabs(tabs, wordDocument);
        writer.WriteValue(BookmarkStart.b("", 8), suppressAutoHyphens);
        writer.WriteValue(BookmarkStart.b("", 8), kinsoku);
        writer.WriteValue(BookmarkStart.b("", 8), wordWrap);
        writer.WriteValue(BookmarkStart.b("", 8), overflowPunctuation);
        writer.WriteValue(BookmarkStart.b("", 8), topLinePunctuation);
        writer.WriteValue(BookmarkStart.b("", 8), autoSpaceDE);
        writer.WriteValue(BookmarkStart.b("", 8), autoSpaceDN);
        writer.WriteValue(BookmarkStart.b("", 8), rightToLeft);
        writer.WriteValue(BookmarkStart.b("", 8), adjustRightIndent);
        writer.WriteValue(BookmarkStart.b("", 8), snapToGrid);

        #region Output spacing
        // Plain spacing values go through ScaleValue with factor 20, and the line-based ones with
        // factor 100. Line spacing has already lost its sign, so -12 reaches ScaleValue as 12.
        writer.WriteElement(BookmarkStart.b("", 8), new object[]
        {
            BookmarkStart.b("", 8), writer.ScaleValue(spacingBefore, 20f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(spacingBeforeLines, 100f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), beforeAutoSpacing,
            BookmarkStart.b("", 8), writer.ScaleValue(spacingAfter, 20f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(spacingAfterLines, 100f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), afterAutoSpacing,
            BookmarkStart.b("", 8), writer.ScaleValue(lineSpacing, 20f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), lineSpacingRule
        });
        #endregion

        #region Output indents
        // The four plain indents use factor 20 and the four character-based indents use factor
        // 100. A hanging indent and a first-line indent from the same key never both appear,
        // because key 1170 fills only one of them.
        writer.WriteElement(BookmarkStart.b("", 8), new object[]
        {
            BookmarkStart.b("", 8), writer.ScaleValue(leftIndent, 20f),
            BookmarkStart.b("", 8), writer.ScaleValue(rightIndent, 20f),
            BookmarkStart.b("", 8), writer.ScaleValue(hangingIndent, 20f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(firstLineIndent, 20f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(leftIndentChars, 100f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(rightIndentChars, 100f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(hangingIndentChars, 100f),
            isLinked ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8), writer.ScaleValue(firstLineIndentChars, 100f)
        });
        #endregion

        writer.WriteValue(BookmarkStart.b("", 8), contextualSpacing);
        writer.WriteValue(BookmarkStart.b("", 8), mirrorIndents);
        writer.WriteText(BookmarkStart.b("", 8), alignment);
        writer.WriteText(BookmarkStart.b("", 8), textDirection);
        writer.WriteText(BookmarkStart.b("", 8), textAlignment);
        writer.WriteValue(BookmarkStart.b("", 8), outlineLevel);
        // The value from key 1145 is collected in both modes but written only when linked.
        if (isLinked)
            writer.WriteValue(BookmarkStart.b("", 8), linkedOnlyValue);
        return true;
    }

    /// <summary>
    /// Writes nothing for a null or empty collection. Otherwise every tab becomes one element
    /// between a ᜊ call and the closing ᜐ call.
    /// </summary>
    private static void WriteTabs(TabCollection tabNum, IDocumentPart wordDocument)
    {
        if (tabNum == null)
            return;
        if (tabNum.Count != 0)
        {
            FieldValueWriter writer = wordDocument.Owner();
            writer.ᜊ(BookmarkStart.b("", 19));
            for (int i = 0; i < tabNum.Count; i++)
            {
                WelriTec.Tab tab = tabNum[i];
                string leader = EnumStringConverter.FormatTabLeader(tab.TabLeader, wordDocument.IsLinked());
                // The position is multiplied by 20, rounded by Convert.ToInt32 (halves go to the
                // even integer), then raised to at least MIN_INDENT. For example, 36 gives 720,
                // and -2000 gives -40000, which is raised to -31680. DeletePosition is rounded and
                // raised to the same bound but not multiplied.
                int val = Math.Max(Convert.ToInt32(tab.Position * 20), MIN_INDENT);
                int deletePosition = Math.Max(Convert.ToInt32(tab.DeletePosition), MIN_INDENT);
                // A tab with position 0 and a non-zero DeletePosition writes the delete position
                // and a fixed second value instead of the justification. Every other tab writes
                // its justification and scaled position.
                if (tab.Position == 0 && tab.DeletePosition != 0)
                    writer.WriteElement(BookmarkStart.b("", 19), new object[] { BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), leader != BookmarkStart.b("", 19) ? leader : null, BookmarkStart.b("", 19), deletePosition });
                else
                    writer.WriteElement(BookmarkStart.b("", 19), new object[] { BookmarkStart.b("", 19), EnumStringConverter.FormatTabJustification(tab.Justification, wordDocument.IsLinked()), BookmarkStart.b("", 19), leader != BookmarkStart.b("", 19) ? leader : null, BookmarkStart.b("", 19), val });
            }
            writer.ᜐ();
        }
    }
}
