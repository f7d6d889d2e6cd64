/*
 * Writes one section's settings to the output through the session's ContentWriter. It writes the
 * six header and footer parts first, then the section's page, margin, border, line-numbering,
 * page-numbering, column and grid settings. When the section carries a changed-format revision,
 * the current settings are followed by a nested block holding the revision's settings.
 * WriteSectionFormat first collects every attribute into a local, then writes them in a fixed
 * order, so the output order does not depend on the order in which the collection stores its keys.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class SectionWriter2
{
    private SectionWriter2() { }

    /// <summary>
    /// Entry point for one section; the writer taken from the session is reused by
    /// WriteSectionFormat, which asks the session for it again, so both write into the same stream
    /// of elements. The jha call here is closed by the jhc call at the end in both branches.
    /// </summary>
    internal static void WriteSectionProperties(WelriTec.Section section, DocumentSession context)
    {
        WelriTec.Formatting.WordAttrCollection attrs = section.SectPr;
        ContentWriter bmkLayout = context.__n6b86b273ff34fce19d6b804e();
        bmkLayout.jha(WelriTec.BookmarkStart.b("", 2));

        // The value under key 2250 is written as a hex color only when the session flag is set;
        // the same check is repeated inside the revision block so the nested copy matches.
        if (context.__nd4735e3a265e16eee03f5971())
        {
            bmkLayout.WriteStringValue(WelriTec.BookmarkStart.b("", 2), HtmlColorCodec.ObjectToHex(attrs.dbf(2250)));
        }

        // Both conditions must hold; a revision object that is not marked as changed falls through
        // to the plain path and only the current settings are written.
        if (attrs.FormatRevision != null && attrs.IsChangedFormat)
        {
            // Headers and footers are written once, before the current settings, and are not
            // repeated for the revision's settings.
            WriteHeadersFooters(section, context);
            WriteSectionFormat(attrs, false, context);
            // The nested block opened here and at 28 is closed by jhb at 34; Reset is then called
            // so the rest of the section is written outside that block.
            bmkLayout.pul(attrs.FormatRevision, WelriTec.BookmarkStart.b("", 2), context.__n4e07408562bedb8b60ce05c1());
            bmkLayout.jha(WelriTec.BookmarkStart.b("", 2));
            if (context.__nd4735e3a265e16eee03f5971())
            {
                bmkLayout.WriteStringValue(WelriTec.BookmarkStart.b("", 2), HtmlColorCodec.ObjectToHex(attrs.dbf(2250)));
            }
            // Passing true skips the defaults WriteSectionFormat fills in for header, footer and
            // column spacing, so the revision block holds only the keys the revision itself
            // stores.
            WriteSectionFormat((WelriTec.Formatting.AttrCollection)attrs.FormatRevision.abui(), true, context);
            bmkLayout.jhb();
            bmkLayout.Reset();
        }
        else
        {
            WriteHeadersFooters(section, context);
            WriteSectionFormat(attrs, false, context);
        }
        bmkLayout.jhc(WelriTec.BookmarkStart.b("", 2));
    }

    /// <summary>
    /// Gathers the attributes in one pass, then writes them as grouped name and value lists. A
    /// setting whose key is absent stays null, and the writer receives that null in its group.
    /// </summary>
    private static void WriteSectionFormat(WelriTec.Formatting.AttrCollection attrs, bool isRevision, DocumentSession context)
    {
        ContentWriter bmkLayout = context.__n6b86b273ff34fce19d6b804e();
        bool dsplCtx = context.__nd4735e3a265e16eee03f5971();

        string pW = null;
        string pH = null;
        string orient = null;
        string paperCode = null;
        string textMargin = null;
        string rgtMargin = null;
        string bottomMargin = null;
        string lftMargin = null;
        string headerMargin = null;
        string footerMargin = null;
        string gutterMargin = null;
        string firstTray = null;
        string otherTray = null;
        string borderZOrder = null;
        string borderDisplay = null;
        string borderOffsetFrom = null;
        WelriTec.Formatting.Border topBorder = null;
        WelriTec.Formatting.Border leftBorder = null;
        WelriTec.Formatting.Border bottomBorder = null;
        WelriTec.Formatting.Border rightBorder = null;
        string lineCountBy = null;
        string lineStart = null;
        string lineDistance = null;
        string lineRestart = null;
        string pageNumberFormat = null;
        string pageNumberStart = null;
        string chapterStyle = null;
        string chapterSeparator = null;
        object equalWidth = null;
        string columnSpace = null;
        string columnCount = null;
        object columnSeparator = null;
        WelriTec.Collections.ColumnCollection cols = null;
        string gridType = null;
        string linePitch = null;
        string charSpace = null;
        string sectionBreak = null;
        string verticalAlign = null;
        object bidi = null;
        object rtlGutter = null;
        object titlePage = null;
        object formProtection = null;
        object noEndnote = null;
        object textDirection = null;

        // Entries are read by index, so when two keys set the same local, such as 2350 and 2380
        // for columnCount, the one stored later wins.
        for (int i = 0; i < attrs.Count; i++)
        {
            int key = attrs.jcq(i);
            object value = attrs.jcr(i);
            switch (key)
            {
                case 1990:
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    bottomBorder = borders.Bottom;
                    leftBorder = borders.Left;
                    topBorder = borders.Top;
                    rightBorder = borders.Right;
                    break;
                case 2000:
                    // Each margin edge goes through ScaleToInt with factor 20 and is turned into a
                    // string; the same call is used for page size, line pitch and header and
                    // footer distances.
                    WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
                    textMargin = bmkLayout.ScaleToInt(margins.Top, 20f).ToString();
                    lftMargin = bmkLayout.ScaleToInt(margins.Left, 20f).ToString();
                    rgtMargin = bmkLayout.ScaleToInt(margins.Right, 20f).ToString();
                    bottomMargin = bmkLayout.ScaleToInt(margins.Bottom, 20f).ToString();
                    gutterMargin = bmkLayout.ScaleToInt(margins.Gutter, 20f).ToString();
                    break;
                case 2010: pageNumberFormat = BorderTypeConverter.zmz((object)(WelriTec.Documents.ListPatternType)value); break;
                case 2020: chapterSeparator = EnumNameMapper.hus((SectionFlagKind)value, dsplCtx); break;
                case 2030: sectionBreak = EnumNameMapper.hus((WelriTec.Documents.SectionBreakType)value, dsplCtx); break;
                case 2040: titlePage = value; break;
                case 2060: columnSeparator = value; break;
                case 2070: firstTray = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2080: otherTray = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2090: paperCode = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2100: noEndnote = value; break;
                case 2110: lineRestart = EnumNameMapper.hus((WelriTec.LineNumberingRestartMode)value, dsplCtx); break;
                case 2120: lineCountBy = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2170: linePitch = bmkLayout.ScaleToInt(value, 20f).ToString(); break;
                // The stored value is lowered by one before formatting, so a stored 1 is written
                // as "0".
                case 2180: lineStart = ValueConverter2.FormatIntegerDefault((int)value - 1); break;
                case 2190: chapterStyle = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2200:
                    // The starting page number is kept only when key 2050 reads true; key 2050 has
                    // no case of its own.
                    if ((bool)attrs.dbg(2050))
                    {
                        pageNumberStart = ValueConverter2.FormatIntegerDefault((int)value);
                    }
                    break;
                case 2210: orient = EnumNameMapper.hus((WelriTec.Documents.PageOrientation)value); break;
                case 2220: borderDisplay = EnumNameMapper.hus((WelriTec.PageBordersApplyType)value, dsplCtx); break;
                case 2230:
                    borderZOrder = (bool)value ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6);
                    break;
                case 2240: borderOffsetFrom = EnumNameMapper.hus((WelriTec.PageBorderOffsetFrom)value); break;
                case 2260: pW = bmkLayout.ScaleToInt(value, 20f).ToString(); break;
                case 2270: pH = bmkLayout.ScaleToInt(value, 20f).ToString(); break;
                case 2320: headerMargin = bmkLayout.ScaleToInt(value, 20f).ToString(); break;
                case 2330: footerMargin = bmkLayout.ScaleToInt(value, 20f).ToString(); break;
                case 2340: verticalAlign = EnumNameMapper.hus((WelriTec.Documents.PageAlignment)value); break;
                case 2350: columnCount = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2360: equalWidth = value; break;
                case 2370: columnSpace = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2380:
                    // The column count written out is taken from the collection size, replacing
                    // any count from key 2350 read earlier.
                    cols = (WelriTec.Collections.ColumnCollection)value;
                    int cnt = cols.Count;
                    columnCount = cnt.ToString();
                    break;
                // The stored flag is inverted, so a stored true is written as false.
                case 2390: formProtection = !(bool)value; break;
                // Convert.ToUInt32 accepts any convertible numeric type here, unlike the int casts
                // used for the other integer keys.
                case 2400: lineDistance = ValueConverter2.FormatUnsignedDefault(Convert.ToUInt32(value)); break;
                case 2410: rtlGutter = value; break;
                case 2420: charSpace = ValueConverter2.FormatIntegerDefault((int)value); break;
                case 2430: gridType = EnumNameMapper.hus((WelriTec.Documents.GridPitchType)value, dsplCtx); break;
                case 2440: textDirection = BorderTypeConverter.zmz((WelriTec.Documents.TextDirection)value); break;
                case 2450: bidi = value; break;
            }
        }

        // Defaults are filled in only for the current settings; revision blocks keep these fields
        // null when the revision does not store them.
        if (!isRevision)
        {
            if (headerMargin == null)
            {
                // dbg supplies a value even when the loop met no stored entry for key 2320, so the
                // header distance is always written for current settings.
                headerMargin = bmkLayout.ScaleToInt((float)attrs.dbg(2320), 20f).ToString();
            }
            if (footerMargin == null)
            {
                footerMargin = bmkLayout.ScaleToInt((float)attrs.dbg(2330), 20f).ToString();
            }
            // With no explicit spacing and at least one column, the first column's spacing is
            // used; a Space of 36 gives 720.
            if (columnSpace == null && cols != null && cols.Count > 0)
            {
                float space = cols[0].Space * 20f;
                columnSpace = space.ToString();
            }
        }

        // The whole collection is handed to the session before the first element of the format is
        // written.
        context.__n5feceb66ffc86f38d952786c(attrs, false);
        bmkLayout.WriteNonEmptyString(WelriTec.BookmarkStart.b("", 6), sectionBreak);

        // The orientation is read through the indexer, not from the loop, so it is known even when
        // key 2210 was not stored.
        bool isLndscp = (WelriTec.Documents.PageOrientation)attrs[2210] == WelriTec.Documents.PageOrientation.Landscape;
        string width = pW;
        string height = pH;
        float shortSide = ((object)attrs as SectionProperties).agvb() * 20f;
        float longSide = ((object)attrs as SectionProperties).agvc() * 20f;
        // In landscape, when the short side is smaller, the two sizes are swapped and replace the
        // values from keys 2260 and 2270. For example, 12240 and 15840 give a width of 15840 and a
        // height of 12240. In portrait, the loop's values are kept.
        if (isLndscp && shortSide < longSide)
        {
            width = longSide.ToString();
            height = shortSide.ToString();
        }

        // Each array alternates a name and its value.
        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), width,
            WelriTec.BookmarkStart.b("", 6), height,
            WelriTec.BookmarkStart.b("", 6), orient,
            WelriTec.BookmarkStart.b("", 6), paperCode });
        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), textMargin,
            WelriTec.BookmarkStart.b("", 6), rgtMargin,
            WelriTec.BookmarkStart.b("", 6), bottomMargin,
            WelriTec.BookmarkStart.b("", 6), lftMargin,
            WelriTec.BookmarkStart.b("", 6), headerMargin,
            WelriTec.BookmarkStart.b("", 6), footerMargin,
            WelriTec.BookmarkStart.b("", 6), gutterMargin });
        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), firstTray,
            WelriTec.BookmarkStart.b("", 6), otherTray });

        // The border group, with its placement settings, is opened only when at least one edge was
        // set by key 1990; otherwise none of the border settings are written.
        if (topBorder != null || leftBorder != null || bottomBorder != null || rightBorder != null)
        {
            bmkLayout.jha(WelriTec.BookmarkStart.b("", 6));
            bmkLayout.WriteStringValue(dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), borderZOrder);
            bmkLayout.WriteStringValue(WelriTec.BookmarkStart.b("", 6), borderDisplay);
            bmkLayout.WriteStringValue(dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), borderOffsetFrom);
            bmkLayout.WriteBorder(WelriTec.BookmarkStart.b("", 6), topBorder, dsplCtx);
            bmkLayout.WriteBorder(WelriTec.BookmarkStart.b("", 6), leftBorder, dsplCtx);
            bmkLayout.WriteBorder(WelriTec.BookmarkStart.b("", 6), bottomBorder, dsplCtx);
            bmkLayout.WriteBorder(WelriTec.BookmarkStart.b("", 6), rightBorder, dsplCtx);
            bmkLayout.jhb();
        }

        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), lineCountBy,
            WelriTec.BookmarkStart.b("", 6), lineStart,
            WelriTec.BookmarkStart.b("", 6), lineDistance,
            WelriTec.BookmarkStart.b("", 6), lineRestart });
        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), pageNumberFormat,
            WelriTec.BookmarkStart.b("", 6), pageNumberStart,
            dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), chapterStyle,
            dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), chapterSeparator });

        // Column widths are written only when WritePairs returns true, and the jhb that closes the
        // column group runs only in that case.
        if (bmkLayout.WritePairs(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), columnCount,
            WelriTec.BookmarkStart.b("", 6), columnSeparator,
            WelriTec.BookmarkStart.b("", 6), columnSpace,
            WelriTec.BookmarkStart.b("", 6), equalWidth }))
        {
            if (cols != null)
            {
                for (int colIndex = 0; colIndex < cols.Count; colIndex++)
                {
                    // Each column gets its own entry. A width or spacing of zero or less is passed
                    // as null, and a positive one is multiplied by 20, so a Width of 216 becomes
                    // 4320.
                    bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
                        WelriTec.BookmarkStart.b("", 6), cols[colIndex].Width > 0f ? (object)(cols[colIndex].Width * 20f) : null,
                        WelriTec.BookmarkStart.b("", 6), cols[colIndex].Space > 0f ? (object)(cols[colIndex].Space * 20f) : null });
                }
            }
            bmkLayout.jhb();
        }

        bmkLayout.WriteValue(WelriTec.BookmarkStart.b("", 6), formProtection);
        bmkLayout.WriteNonEmptyString(WelriTec.BookmarkStart.b("", 6), verticalAlign);
        bmkLayout.WriteValue(WelriTec.BookmarkStart.b("", 6), noEndnote);
        bmkLayout.WriteValue(WelriTec.BookmarkStart.b("", 6), titlePage);
        bmkLayout.WriteValue(dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), textDirection);
        bmkLayout.WriteValue(WelriTec.BookmarkStart.b("", 6), bidi);
        bmkLayout.WriteValue(WelriTec.BookmarkStart.b("", 6), rtlGutter);
        // Grid type, line pitch and character spacing are written last, after the single-value
        // settings.
        bmkLayout.WriteProperties(WelriTec.BookmarkStart.b("", 6), new object[] {
            WelriTec.BookmarkStart.b("", 6), gridType,
            dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), linePitch,
            dsplCtx ? WelriTec.BookmarkStart.b("", 6) : WelriTec.BookmarkStart.b("", 6), charSpace });
    }

    /// <summary>
    /// The six parts are written in a fixed order: the three headers, then the three footers.
    /// </summary>
    private static void WriteHeadersFooters(WelriTec.Section section, DocumentSession context)
    {
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderEven, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderOdd, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterEven, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterOdd, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterFirstPage, context);
    }

    private static void WriteHeaderFooter(WelriTec.Section section, WelriTec.Documents.HeaderFooterType hfTypeRef, DocumentSession context)
    {
        WelriTec.HeaderFooter headerFooter = section.HeadersFooters[hfTypeRef];
        // A missing part or one with no child objects is skipped, so empty headers and footers
        // produce no output.
        if (headerFooter == null
            || headerFooter.ChildObjects.Count <= 0)
        { return; }
        context.__n5feceb66ffc86f38d952786c(headerFooter);
    }
}
