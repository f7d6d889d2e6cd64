/*
 * Writes a ParagraphFormat's attributes through the DocumentWriter3 that the context returns, with
 * some values varying by the context flag held in isOoxml. WriteParagraphFormat calls
 * WriteParagraphProperties and, if that reports output, ends with writer.jij.
 * WriteParagraphProperties either writes the attributes once, or, for a changed format that has a
 * FormatRevision, writes the current attributes, the revision object and the revision's attributes
 * as a nested sequence. WriteAttributes reads every keyed entry in one pass, takes the style and
 * list from the owning Paragraph or ParagraphStyle, and then writes in a fixed order, calling
 * WriteTabs for tab stops.
 */
using System;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Holds only static members and a private constructor, so callers use it without creating an
/// instance.
/// </summary>
internal class ParagraphFormatWriter {
    /// <summary>
    /// Lower bound for tab positions and delete positions in WriteTabs; any computed value below it
    /// is raised to it.
    /// </summary>
    private const int MinTabPosition = -31680;

    private ParagraphFormatWriter() {
    }

    /// <summary>
    /// Closes with jij only when WriteParagraphProperties returns true, so an empty or null format
    /// leaves the writer untouched.
    /// </summary>
    internal static void WriteParagraphFormat(ParagraphFormat format, IDocumentContext context) {
        if (WriteParagraphProperties(format, context)) {
            context.__n6b86b273ff34fce19d6b804e().jij();
        }
    }

    /// <summary>
    /// Returns true when something was written; the caller must then call writer.jij, which is what
    /// WriteParagraphFormat does.
    /// </summary>
    internal static bool WriteParagraphProperties(ParagraphFormat format, IDocumentContext context) {
        // Null and empty formats write nothing and return false.
        if (format == null || format.Count == 0) {
            return false;
        }

        DocumentWriter3 writer = context.__n6b86b273ff34fce19d6b804e();
        // Without a revision, or when the format is not flagged as changed, the result is whatever
        // WriteAttributes returns, and writeStart is true, so WriteAttributes issues the opening
        // jii itself.
        if (format.FormatRevision == null || !format.IsChangedFormat) {
            return WriteAttributes(format, true, context, false);
        }

        // Every string lookup in this method uses the same key, so each call in the revision path
        // passes the same looked-up value.
        int nameKey = 19;
        writer.jii(BookmarkStart.b("", nameKey));
        // In the revision path the opening jii is issued here rather than inside WriteAttributes,
        // so writeStart is false, and its false return, when no key is recognized, is ignored.
        WriteAttributes(format, false, context, false);
        writer.pwg(format.FormatRevision, BookmarkStart.b("", nameKey), context.__n4e07408562bedb8b60ce05c1());
        writer.jii(BookmarkStart.b("", nameKey));
        // The revision's own collection is written with isRevision true, which takes the style and
        // list from the owner's FormatRevision instead of the live ones.
        WriteAttributes(format.FormatRevision.abwg(), false, context, true);
        writer.jik(BookmarkStart.b("", nameKey));
        // This path returns true whatever either WriteAttributes call returned, so the caller's
        // jij follows even when neither call wrote attributes.
        writer.pwf();
        return true;
    }

    /// <summary>
    /// Works in two phases: the loop only collects values into locals keyed by attribute ID, and
    /// the write calls later emit them in a fixed order, so the output order never depends on the
    /// collection's order. Returns false, writing nothing, when no entry is recognized.
    /// </summary>
    private static bool WriteAttributes(WordAttrCollection attributes, bool writeStart, IDocumentContext context, bool isRevision) {
        int nameKey = 2;
        bool isOoxml = context.__nd4735e3a265e16eee03f5971();
        DocumentWriter3 writer = context.__n6b86b273ff34fce19d6b804e();
        // Counts recognized entries: incremented for each entry, decremented for unknown keys and
        // for a key 1125 level format that fails nvs.
        int count = 0;
        string styleId = null;
        object keepNext = null, keepLines = null, pageBreakBefore = null;
        string dropCap = null;
        object frameLines = null, frameWidth = null, frameHeight = null, frameVSpace = null, frameHSpace = null;
        string frameHeightRule = null, frameWrap = null, frameVAnchor = null, frameHAnchor = null;
        object frameX = null;
        string frameXAlign = null;
        object frameY = null;
        string frameYAlign = null;
        object widowControl = null, listId = null, listLevel = null, suppressLineNumbers = null;
        Border topBorder = null, leftBorder = null, bottomBorder = null, rightBorder = null, betweenBorder = null, barBorder = null;
        ColorBorder shading = null;
        TabCollection tabs = null;
        object suppressAutoHyphens = null, kinsoku = null, wordWrap = null, overflowPunct = null, topLinePunct = null;
        object autoSpaceDE = null, autoSpaceDN = null, bidi = null, adjustRightInd = null, snapToGrid = null;
        object spaceBefore = null, spaceBeforeLines = null, beforeAutoSpacing = null;
        object spaceAfter = null, spaceAfterLines = null, afterAutoSpacing = null, lineSpacing = null;
        string lineSpacingRule = null;
        object ooxmlOnlyValue = null;
        object leftIndent = null, rightIndent = null, hangingIndent = null, firstLineIndent = null;
        object leftChars = null, rightChars = null, hangingChars = null, firstLineChars = null;
        object contextualSpacing = null, mirrorIndents = null;
        string justification = null, textDirection = null, textAlignment = null;
        object outlineLevel = null;
        ListLevel2 listLevelFormat = null;

        for (int index = 0; index < attributes.Count; index++) {
            int key = attributes.jdy(index);
            object value = attributes.jdz(index);
            count++;

            switch (key) {
                case 20:
                    bottomBorder = (value as Borders).Bottom;
                    leftBorder = (value as Borders).Left;
                    rightBorder = (value as Borders).Right;
                    topBorder = (value as Borders).Top;
                    break;
                case 40: {
                    // A default frame is skipped but stays counted, so a collection holding only a
                    // default frame still produces output.
                    if ((attributes as ParagraphFormat).Frame.IsDefault) {
                        break;
                    }

                    // Each frame sub-value is read only when its key is present; absent ones stay
                    // null and reach the writer as null.
                    AttributeMap2 frame = value as AttributeMap2;

                    if (frame.HasKey(17)) {
                        frameWidth = frame.nds();
                    }

                    if (frame.HasKey(6)) {
                        frameHeight = frame.ndu();
                    }

                    if (frame.HasKey(7)) {
                        frameHeightRule = DocumentEnumConverter.FormatFrameStyle(frame.ndw(), isOoxml);
                    }

                    if (frame.HasKey(9)) {
                        frameVSpace = frame.ndx();
                    }

                    if (frame.HasKey(16)) {
                        frameHSpace = frame.ndz();
                    }

                    if (frame.HasKey(18)) {
                        frameWrap = DocumentEnumConverter.FormatTextWrapStyle(frame.ncw(), isOoxml);
                    }

                    if (frame.HasKey(11)) {
                        frameHAnchor = DocumentEnumConverter.FormatFrameHorzAnchor((byte)frame.ncu());
                    }

                    if (frame.HasKey(12)) {
                        frameVAnchor = DocumentEnumConverter.FormatFrameVertAnchor((byte)frame.ndq());
                    }

                    if (frame.HasKey(3)) {
                        frameX = frame.ndd();
                    }

                    if (frame.HasKey(8)) {
                        frameXAlign = DocumentEnumConverter.FormatHorizontalPosition(frame.ndk());
                    }

                    if (frame.HasKey(4)) {
                        frameY = frame.ndh();
                    }

                    if (frame.HasKey(15)) {
                        frameYAlign = DocumentEnumConverter.FormatVerticalPosition(frame.ndm());
                    }

                    if (frame.HasKey(21)) {
                        dropCap = DocumentEnumConverter.FormatWrapType(frame.neb());
                    }

                    if (frame.HasKey(20)) {
                        frameLines = frame.nec();
                    }

                    break;
                }
                case 1020:
                    justification = DocumentEnumConverter.FormatHorizontalAlignment((HorizontalAlignment)value, false);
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
                    listLevel = value;
                    break;
                case 1120:
                    listId = value;
                    break;
                case 1125:
                    // In a revision pass the level format is ignored but still counted.
                    if (!isRevision) {
                        listLevelFormat = (ListLevel2)value;
                        // A level format failing nvs is dropped and uncounted, and
                        // hasListLevelFormat later repeats the same nvs check before writing it.
                        if (!listLevelFormat.nvs()) {
                            listLevelFormat = null;
                            count--;
                        }
                    }
                    break;
                case 1130:
                    suppressLineNumbers = value;
                    break;
                case 1140:
                    tabs = (TabCollection)value;
                    break;
                case 1145:
                    // Collected for every format but written only at the end and only when isOoxml
                    // is true.
                    ooxmlOnlyValue = value;
                    break;
                case 1150:
                    rightIndent = value;
                    break;
                case 1155:
                    rightChars = value;
                    break;
                case 1160:
                    leftIndent = value;
                    break;
                case 1165:
                    leftChars = value;
                    break;
                case 1170:
                    // A negative first-line value becomes a positive hanging value and leaves
                    // firstLineIndent null; for example -18 gives hangingIndent 18, while 12 gives
                    // firstLineIndent 12. The value must be a boxed float or the cast throws.
                    if ((float)value < 0f) {
                        hangingIndent = -(float)value;
                    } else {
                        firstLineIndent = value;
                    }
                    break;
                case 1175:
                    // Same split as key 1170 for the character-based value: -2 becomes
                    // hangingChars 2.
                    if ((float)value < 0f) {
                        hangingChars = -(float)value;
                    } else {
                        firstLineChars = value;
                    }
                    break;
                case 1200:
                    spaceBefore = value;
                    break;
                case 1205:
                    spaceBeforeLines = value;
                    break;
                case 1210:
                    beforeAutoSpacing = value;
                    break;
                case 1220:
                    spaceAfter = value;
                    break;
                case 1225:
                    spaceAfterLines = value;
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
                case 1280:
                    // Unboxes a byte and widens it to short, so the stored value must be a boxed
                    // byte; an int here would make the cast throw.
                    outlineLevel = (short)(byte)value;
                    break;
                case 1390:
                    betweenBorder = (Border)value;
                    break;
                case 1400:
                    barBorder = (Border)value;
                    break;
                case 1410:
                    suppressAutoHyphens = value;
                    break;
                case 1460:
                    shading = (ColorBorder)value;
                    break;
                case 1470:
                    widowControl = value;
                    break;
                case 1480:
                    textDirection = AttributeParser.jqt((TextDirection)value, isOoxml);
                    break;
                case 1510:
                    textAlignment = DocumentEnumConverter.FormatTextAlignment((TextAlignment)value);
                    break;
                case 1560:
                    bidi = value;
                    break;
                case 1650:
                    // Only the magnitude is kept; for example -14 becomes 14, and the rule from
                    // key 1655 is written separately.
                    lineSpacing = Math.Abs((float)value);
                    break;
                case 1655:
                    lineSpacingRule = DocumentEnumConverter.FormatLineSpacingRule((LineSpacingRule)value, isOoxml);
                    break;
                case 1660:
                    mirrorIndents = value;
                    break;
                // Unrecognized keys are undone from the count so they cannot make the method
                // produce output on their own.
                default:
                    count--;
                    break;
            }
        }

        // The list and style come from the owner, not the collection, and they are resolved before
        // the count check, so an owner with a style but no recognized attributes still writes
        // nothing.
        WelriTec.Formatting.ListFormat listFormat = null;
        if (attributes.OwnerBase is Paragraph) {
            Paragraph paragraph = attributes.OwnerBase as Paragraph;
            if (isRevision) {
                // For a revision the style is the owner of the revision format's BaseFormat; with
                // no BaseFormat, styleId stays null.
                ParagraphFormat revisionFormat = paragraph.Format.FormatRevision.abwg() as ParagraphFormat;
                if (revisionFormat.BaseFormat != null) {
                    if (isOoxml) {
                        styleId = (revisionFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId;
                    } else {
                        // In the non-isOoxml case the StyleId is passed through the context's
                        // lookup rather than written as it stands.
                        styleId = context.__n5feceb66ffc86f38d952786c((revisionFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId);
                    }
                }
                listFormat = paragraph.ListFormat.FormatRevision.abwg() as WelriTec.Formatting.ListFormat;
            } else {
                // styleId is still null at this point, so the check passes whenever ParaStyle is
                // non-null.
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null) {
                    if (isOoxml) {
                        styleId = paragraph.ParaStyle.StyleId;
                    } else {
                        styleId = context.__n5feceb66ffc86f38d952786c(paragraph.ParaStyle.StyleId);
                    }
                }
                listFormat = paragraph.ListFormat;
            }
        }

        // A ParagraphStyle owner supplies only the list format; styleId is never set on this path.
        if (attributes.OwnerBase is ParagraphStyle) {
            ParagraphStyle paragraphStyle = attributes.OwnerBase as ParagraphStyle;
            if (isRevision) {
                listFormat = paragraphStyle.ListFormat.FormatRevision.abwg() as WelriTec.Formatting.ListFormat;
            } else {
                listFormat = paragraphStyle.ListFormat;
            }
        }

        if (listFormat != null) {
            // For NoList, a list without key 1, or an empty list, the IDs from keys 1110 and 1120
            // are kept, except that an empty list forces both to 0.
            if (listFormat.ListType == ListType.NoList || !listFormat.HasKey(1) || listFormat.IsEmptyList) {
                if (listFormat.IsEmptyList) {
                    listId = 0;
                    listLevel = 0;
                }
            } else {
                // A real list replaces any key 1110 and 1120 values: the ID comes from the
                // context, cast to DocumentContext9, and the level from ListLevelNumber.
                if (isOoxml) {
                    listId = (context as DocumentContext9).lsf.jjj().kod(listFormat);
                } else {
                    listId = (context as DocumentContext9).__n5feceb66ffc86f38d952786c(listFormat);
                }
                listLevel = listFormat.ListLevelNumber;
            }
        }

        // Nothing is written, not even the opening jii, when no entry was recognized.
        if (count == 0) {
            return false;
        }

        // Only the direct path asks for jii here; the revision path in WriteParagraphProperties
        // issues its own before calling.
        if (writeStart) {
            writer.jii(BookmarkStart.b("", nameKey));
        }

        writer.pwh(BookmarkStart.b("", nameKey), styleId);
        writer.pwf(BookmarkStart.b("", nameKey), keepNext);
        writer.pwf(BookmarkStart.b("", nameKey), keepLines);
        writer.pwf(BookmarkStart.b("", nameKey), pageBreakBefore);

        // An explicit X offset clears the horizontal alignment, so when both were read only frameX
        // goes to the writer; frameY and frameYAlign follow the same rule.
        if (frameX != null) {
            frameXAlign = null;
        }

        if (frameY != null) {
            frameYAlign = null;
        }

        // The array alternates a looked-up name and its value; the final pair passes null as its
        // value.
        writer.pwg(BookmarkStart.b("", nameKey), new object[] {
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), dropCap,
            BookmarkStart.b("", nameKey), frameLines,
            BookmarkStart.b("", nameKey), frameWidth,
            BookmarkStart.b("", nameKey), frameHeight,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameHeightRule,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameVSpace,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameHSpace,
            BookmarkStart.b("", nameKey), frameWrap,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameVAnchor,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameHAnchor,
            BookmarkStart.b("", nameKey), frameX,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameXAlign,
            BookmarkStart.b("", nameKey), frameY,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), frameYAlign,
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), null
        });
        writer.pwf(BookmarkStart.b("", nameKey), widowControl);

        bool hasListLevel = listLevel != null;
        bool hasListId = listId != null;
        // The two extra numbering values are read from DocumentContext9 only when isOoxml is
        // false; otherwise they stay null.
        string numberingValue = isOoxml ? null : ((DocumentContext9)context).ltq();
        string numberingValue2 = isOoxml ? null : ((DocumentContext9)context).ltr();
        bool hasListLevelFormat = listLevelFormat != null && listLevelFormat.nvs();

        // The list group is opened with jii and closed with jij only when at least one of its five
        // values exists, so an unlisted paragraph writes no list group at all.
        if (hasListLevel || hasListId || hasListLevelFormat || numberingValue != null || numberingValue2 != null) {
            writer.jii(isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey));
            if (hasListLevel) {
                writer.pwf(BookmarkStart.b("", nameKey), listLevel);
            }

            if (hasListId) {
                writer.pwf(isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), listId);
            }

            if (numberingValue != null) {
                writer.pwh(BookmarkStart.b("", nameKey), numberingValue);
            }

            if (numberingValue2 != null) {
                writer.pwh(BookmarkStart.b("", nameKey), numberingValue2);
            }

            if (hasListLevelFormat) {
                writer.pwg(listLevelFormat, context.__n4e07408562bedb8b60ce05c1());
            }

            writer.jij();
        }

        // The remaining calls pass their values whether null or not, in this fixed order after the
        // list group.
        writer.pwf(isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), suppressLineNumbers);
        writer.pwg(BookmarkStart.b("", nameKey), isOoxml, new object[] {
            BookmarkStart.b("", nameKey), topBorder,
            BookmarkStart.b("", nameKey), leftBorder,
            BookmarkStart.b("", nameKey), bottomBorder,
            BookmarkStart.b("", nameKey), rightBorder,
            BookmarkStart.b("", nameKey), betweenBorder,
            BookmarkStart.b("", nameKey), barBorder
        });
        writer.pwg(shading);
        // Tabs are written as their own group by WriteTabs, which writes nothing for a null or
        // empty collection.
        WriteTabs(tabs, context);
        writer.pwf(BookmarkStart.b("", nameKey), suppressAutoHyphens);
        writer.pwf(BookmarkStart.b("", nameKey), kinsoku);
        writer.pwf(BookmarkStart.b("", nameKey), wordWrap);
        writer.pwf(BookmarkStart.b("", nameKey), overflowPunct);
        writer.pwf(BookmarkStart.b("", nameKey), topLinePunct);
        writer.pwf(BookmarkStart.b("", nameKey), autoSpaceDE);
        writer.pwf(BookmarkStart.b("", nameKey), autoSpaceDN);
        writer.pwf(BookmarkStart.b("", nameKey), bidi);
        writer.pwf(BookmarkStart.b("", nameKey), adjustRightInd);
        writer.pwf(BookmarkStart.b("", nameKey), snapToGrid);

        // Point-based spacing values are passed with 20f and line-based ones with 100f; the
        // auto-spacing flags and the rule go in unscaled.
        writer.pwg(BookmarkStart.b("", nameKey), new object[] {
            BookmarkStart.b("", nameKey), writer.pwg(spaceBefore, 20f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(spaceBeforeLines, 100f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), beforeAutoSpacing,
            BookmarkStart.b("", nameKey), writer.pwg(spaceAfter, 20f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(spaceAfterLines, 100f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), afterAutoSpacing,
            BookmarkStart.b("", nameKey), writer.pwg(lineSpacing, 20f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), lineSpacingRule
        });

        // Indents follow the same split: lengths with 20f and the character-based values with
        // 100f, including the hanging and first-line values derived from keys 1170 and 1175.
        writer.pwg(BookmarkStart.b("", nameKey), new object[] {
            BookmarkStart.b("", nameKey), writer.pwg(leftIndent, 20f),
            BookmarkStart.b("", nameKey), writer.pwg(rightIndent, 20f),
            BookmarkStart.b("", nameKey), writer.pwg(hangingIndent, 20f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(firstLineIndent, 20f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(leftChars, 100f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(rightChars, 100f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(hangingChars, 100f),
            isOoxml ? BookmarkStart.b("", nameKey) : BookmarkStart.b("", nameKey), writer.pwg(firstLineChars, 100f)
        });

        writer.pwf(BookmarkStart.b("", nameKey), contextualSpacing);
        writer.pwf(BookmarkStart.b("", nameKey), mirrorIndents);
        writer.pwh(BookmarkStart.b("", nameKey), justification);
        writer.pwh(BookmarkStart.b("", nameKey), textDirection);
        writer.pwh(BookmarkStart.b("", nameKey), textAlignment);
        writer.pwf(BookmarkStart.b("", nameKey), outlineLevel);

        // The key 1145 value is written only when isOoxml is true and is dropped in the other
        // case.
        if (isOoxml) {
            writer.pwf(BookmarkStart.b("", nameKey), ooxmlOnlyValue);
        }

        // Returns true without closing the group it opened; the caller closes it.
        return true;
    }

    /// <summary>
    /// Writes every tab inside one jii and jij pair, choosing for each tab between a
    /// delete-position entry and a normal entry.
    /// </summary>
    private static void WriteTabs(TabCollection tabs, IDocumentContext context) {
        if (tabs == null || tabs.Count == 0) {
            return;
        }

        DocumentWriter3 writer = context.__n6b86b273ff34fce19d6b804e();
        int nameKey = 18;
        writer.jii(BookmarkStart.b("", nameKey));
        for (int index = 0; index < tabs.Count; index++) {
            Tab tab = tabs[index];
            string leader = DocumentEnumConverter.FormatTabLeader(tab.TabLeader, context.__nd4735e3a265e16eee03f5971());
            // Position is multiplied by 20, rounded by Convert.ToInt32, then clamped: 36.4 gives
            // 728, while -2000 gives -40000, raised to -31680.
            int position = Math.Max(Convert.ToInt32(tab.Position * 20f), MinTabPosition);
            // DeletePosition is rounded and clamped but not multiplied by 20, unlike Position; for
            // example 720 stays 720.
            int deletePosition = Math.Max(Convert.ToInt32(tab.DeletePosition), MinTabPosition);
            // A tab at position 0 with a nonzero delete position is written with the delete
            // position and no justification.
            if (tab.Position == 0f && tab.DeletePosition != 0f) {
                // The leader is passed as null when it equals the looked-up string, in both
                // branches.
                writer.pwg(BookmarkStart.b("", nameKey), new object[] {
                    BookmarkStart.b("", nameKey), BookmarkStart.b("", nameKey),
                    BookmarkStart.b("", nameKey), leader != BookmarkStart.b("", nameKey) ? leader : null,
                    BookmarkStart.b("", nameKey), deletePosition
                });
            } else {
                // Every other tab, including one with position 0 and delete position 0, is written
                // with its justification and the scaled position.
                writer.pwg(BookmarkStart.b("", nameKey), new object[] {
                    BookmarkStart.b("", nameKey), DocumentEnumConverter.FormatTabJustification(tab.Justification, context.__nd4735e3a265e16eee03f5971()),
                    BookmarkStart.b("", nameKey), leader != BookmarkStart.b("", nameKey) ? leader : null,
                    BookmarkStart.b("", nameKey), position
                });
            }
        }

        writer.jij();
    }
}
