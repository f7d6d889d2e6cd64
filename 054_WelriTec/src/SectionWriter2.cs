/// <summary>
/// Writes one section's settings as nested markup elements through the context's DocumentWriter3,
/// with the section's headers and footers emitted before its properties. WriteSection opens the
/// outer element, calls WriteHeadersFooters and then WriteProperties on the section's attribute
/// collection. When a format revision exists and is flagged as changed, it then writes that
/// revision's format a second time inside a revision wrapper. WriteProperties makes one pass over
/// the collection's keys and stores each known key as a string or raw object in a local. It then
/// writes the child elements in a fixed order, whatever order the keys arrived in. All element and
/// attribute names come from BookmarkStart.GetText, and the UseAlternateNames flag picks between
/// alternative names and decides whether key 2250 is written as an attribute.
/// </summary>
internal class SectionWriter2 {
    private SectionWriter2() {
    }
    /// <summary>
    /// Both branches below write headers, footers and the current properties in the same order. The
    /// revised branch only adds a nested copy of the earlier format after them, so the current
    /// settings always come first inside the outer element.
    /// </summary>
    internal static void WriteSection(WelriTec.Section section, IDocumentContext context) {
        int stringKey = 15;
        WelriTec.Formatting.WordAttrCollection sectPr = section.SectPr;
        DocumentWriter3 writer = context.GetWriter();
        writer.WriteStartElement(WelriTec.BookmarkStart.GetText("", stringKey));
        // Key 2250 is converted through MeasureConverter and written only in alternate-name mode;
        // the same check is repeated for the nested revision element further down.
        if (context.UseAlternateNames()) {
            writer.WriteAttribute(WelriTec.BookmarkStart.GetText("", stringKey), MeasureConverter.ToText(sectPr.GetAttr(2250)));
        }
        // The plain path is taken when there is no revision object at all or when the revision is
        // not marked as a changed format. A non-null FormatRevision alone is not enough to write
        // revision markup.
        if (sectPr.FormatRevision == null || !sectPr.IsChangedFormat) {
            WriteHeadersFooters(section, context);
            WriteProperties(sectPr, false, context);
        } else {
            WriteHeadersFooters(section, context);
            WriteProperties(sectPr, false, context);
            // The revision start, the inner start element, the inner end and the revision end must
            // stay paired in this order. WriteEndElement at the bottom closes the outer element,
            // not this inner one.
            writer.WriteRevisionStart(sectPr.FormatRevision, WelriTec.BookmarkStart.GetText("", stringKey), context.GetRevisionInfo());
            writer.WriteStartElement(WelriTec.BookmarkStart.GetText("", stringKey));
            if (context.UseAlternateNames()) {
                writer.WriteAttribute(WelriTec.BookmarkStart.GetText("", stringKey), MeasureConverter.ToText(sectPr.GetAttr(2250)));
            }
            // Passing true makes WriteProperties skip the inherited fallbacks, so the earlier
            // format carries only the values it stores itself.
            WriteProperties((WelriTec.Formatting.FormatBase)sectPr.FormatRevision.GetFormat(), true, context);
            writer.WriteEndElement();
            writer.WriteRevisionEnd();
        }
        writer.WriteEndElement(WelriTec.BookmarkStart.GetText("", stringKey));
    }
    /// <summary>
    /// Collects values in one loop and writes afterwards. This lets each output element combine
    /// values from several keys, such as margins with header and footer distances, or columns with
    /// their spacing.
    /// </summary>
    private static void WriteProperties(WelriTec.Formatting.FormatBase attributes, bool isRevisionFormat, IDocumentContext context) {
        int stringKey = 9;
        DocumentWriter3 writer = context.GetWriter();
        bool alternate = context.UseAlternateNames();
        // Every local starts as null, and a key missing from the collection leaves its local null.
        // Values stored as object rather than string are passed to the writer unconverted.
        string pageWidth = null;
        string pageHeight = null;
        string orientation = null;
        string paperCode = null;
        string marginTop = null;
        string marginRight = null;
        string marginBottom = null;
        string marginLeft = null;
        string headerDistance = null;
        string footerDistance = null;
        string gutter = null;
        string firstPageTray = null;
        string otherPagesTray = null;
        string bordersZOrder = null;
        string bordersApplyTo = null;
        string bordersOffsetFrom = null;
        WelriTec.Formatting.Border topBorder = null;
        WelriTec.Formatting.Border leftBorder = null;
        WelriTec.Formatting.Border bottomBorder = null;
        WelriTec.Formatting.Border rightBorder = null;
        string lineNumberCountBy = null;
        string lineNumberStart = null;
        string lineNumberDistance = null;
        string lineNumberRestart = null;
        string pageNumberFormat = null;
        string pageNumberStart = null;
        string chapterStyle = null;
        string chapterSeparator = null;
        object columnsEqualWidth = null;
        string columnSpacing = null;
        string columnCount = null;
        object columnsLineBetween = null;
        WelriTec.Collections.ColumnCollection columns = null;
        string gridType = null;
        string linePitch = null;
        string charSpace = null;
        string breakType = null;
        string verticalAlignment = null;
        object bidi = null;
        object rtlGutter = null;
        object titlePage = null;
        object formProtection = null;
        object suppressEndnotes = null;
        object textDirection = null;
        // Keys not listed in the switch are ignored here. If a key occurs more than once, the
        // later occurrence overwrites the earlier value.
        for (int index = 0; index < attributes.Count; index++) {
            int key = attributes.GetKey(index);
            object value = attributes.GetValue(index);
            switch (key) {
            case 1990:
                // One borders object fills all four sides at once. A side that the object returns
                // as null stays null and counts as absent for the borders element below.
                bottomBorder = (value as WelriTec.Documents.Borders).Bottom;
                leftBorder = (value as WelriTec.Documents.Borders).Left;
                topBorder = (value as WelriTec.Documents.Borders).Top;
                rightBorder = (value as WelriTec.Documents.Borders).Right;
                break;
            case 2000:
                WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
                // Each margin, including the gutter, is scaled by 20 through the writer and turned
                // into text. One key therefore sets five separate attributes.
                marginTop = context.GetWriter().ScaleValue(margins.Top, 20f).ToString();
                marginLeft = context.GetWriter().ScaleValue(margins.Left, 20f).ToString();
                marginRight = context.GetWriter().ScaleValue(margins.Right, 20f).ToString();
                marginBottom = context.GetWriter().ScaleValue(margins.Bottom, 20f).ToString();
                gutter = context.GetWriter().ScaleValue(margins.Gutter, 20f).ToString();
                break;
            case 2010:
                pageNumberFormat = BorderTypeNames.GetName((object)(WelriTec.Documents.ListPatternType)value);
                break;
            case 2020:
                chapterSeparator = DocEnumConverter.FormatTabAlignment((SectionFlag)value, alternate);
                break;
            case 2030:
                breakType = DocEnumConverter.FormatSectionBreakType((WelriTec.Documents.SectionBreakType)value, alternate);
                break;
            case 2040:
                titlePage = value;
                break;
            case 2060:
                columnsLineBetween = value;
                break;
            case 2070:
                firstPageTray = NumberParser.FormatInt32((int)value);
                break;
            case 2080:
                otherPagesTray = NumberParser.FormatInt32((int)value);
                break;
            case 2090:
                paperCode = NumberParser.FormatInt32((int)value);
                break;
            case 2100:
                suppressEndnotes = value;
                break;
            case 2110:
                lineNumberRestart = DocEnumConverter.FormatLineNumberingRestartMode((WelriTec.LineNumberingRestartMode)value, alternate);
                break;
            case 2120:
                lineNumberCountBy = NumberParser.FormatInt32((int)value);
                break;
            case 2170:
                linePitch = context.GetWriter().ScaleValue(value, 20f).ToString();
                break;
            case 2180:
                // The stored value is written one lower, so a stored start of 1 becomes "0".
                lineNumberStart = NumberParser.FormatInt32((int)value - 1);
                break;
            case 2190:
                chapterStyle = NumberParser.FormatInt32((int)value);
                break;
            case 2200:
                // The start number is written only when the inherited value of key 2050 is true.
                // Otherwise pageNumberStart stays null even though key 2200 is present.
                bool restartNumbering = (bool)attributes.GetInheritedAttr(2050);
                if (restartNumbering) {
                    pageNumberStart = NumberParser.FormatInt32((int)value);
                }
                break;
            case 2210:
                orientation = DocEnumConverter.FormatPageOrientation((WelriTec.Documents.PageOrientation)value);
                break;
            case 2220:
                bordersApplyTo = DocEnumConverter.FormatPageBordersApplyType((WelriTec.PageBordersApplyType)value, alternate);
                break;
            case 2230:
                if ((bool)value) {
                    bordersZOrder = WelriTec.BookmarkStart.GetText("", stringKey);
                } else {
                    bordersZOrder = WelriTec.BookmarkStart.GetText("", stringKey);
                }
                break;
            case 2240:
                bordersOffsetFrom = DocEnumConverter.FormatPageBorderOffsetFrom((WelriTec.PageBorderOffsetFrom)value);
                break;
            case 2260:
                pageWidth = context.GetWriter().ScaleValue(value, 20f).ToString();
                break;
            case 2270:
                pageHeight = context.GetWriter().ScaleValue(value, 20f).ToString();
                break;
            case 2320:
                headerDistance = context.GetWriter().ScaleValue(value, 20f).ToString();
                break;
            case 2330:
                footerDistance = context.GetWriter().ScaleValue(value, 20f).ToString();
                break;
            case 2340:
                verticalAlignment = DocEnumConverter.FormatPageAlignment((WelriTec.Documents.PageAlignment)value);
                break;
            case 2350:
                columnCount = NumberParser.FormatInt32((int)value);
                break;
            case 2360:
                columnsEqualWidth = value;
                break;
            case 2370:
                columnSpacing = NumberParser.FormatInt32((int)value);
                break;
            case 2380:
                columns = (WelriTec.Collections.ColumnCollection)value;
                // The column count is taken from the collection size, e.g. three columns give "3".
                // This and key 2350 both set columnCount, and whichever key comes later in the
                // collection wins.
                int count = columns.Count;
                columnCount = count.ToString();
                break;
            case 2390:
                // The stored flag is inverted, so a stored true is written as false and the
                // reverse.
                formProtection = !(bool)value;
                break;
            case 2400:
                // System.Convert.ToUInt32 accepts any convertible numeric type here, unlike the
                // direct int casts used for other keys.
                lineNumberDistance = NumberParser.FormatUInt32(System.Convert.ToUInt32(value));
                break;
            case 2410:
                rtlGutter = value;
                break;
            case 2420:
                charSpace = NumberParser.FormatInt32((int)value);
                break;
            case 2430:
                gridType = DocEnumConverter.FormatGridPitchType((WelriTec.Documents.GridPitchType)value, alternate);
                break;
            case 2440:
                textDirection = BorderTypeNames.GetName((WelriTec.Documents.TextDirection)value);
                break;
            case 2450:
                bidi = value;
                break;
            }
        }
        // Fallbacks run only for the current format. A missing header or footer distance is read
        // from inherited key 2320 or 2330 and scaled by 20.
        if (!isRevisionFormat) {
            if (headerDistance == null) {
                headerDistance = context.GetWriter().ScaleValue((float)attributes.GetInheritedAttr(2320), 20f).ToString();
            }
            if (footerDistance == null) {
                footerDistance = context.GetWriter().ScaleValue((float)attributes.GetInheritedAttr(2330), 20f).ToString();
            }
            // Column spacing falls back to the first column's Space times 20 when key 2370 was
            // absent and columns exist. For example, a Space of 36 gives "720".
            if (columnSpacing == null && columns != null && columns.Count > 0) {
                float spacing = columns[0].Space * 20f;
                columnSpacing = spacing.ToString();
            }
        }
        // The whole attribute collection goes to the context before any of the fixed elements
        // below are written.
        context.Write(attributes, false);
        writer.WriteValueElement(WelriTec.BookmarkStart.GetText("", stringKey), breakType);
        // Width and height are recomputed from GetPageWidth and GetPageHeight, each times 20. They
        // are swapped only when the orientation is landscape and the width is the smaller. For
        // example, a landscape width of 612 and height of 792 give 12240 and 15840, so 15840 is
        // written as the width and 12240 as the height. In every other case the texts from keys
        // 2260 and 2270 are used unchanged.
        bool isLandscape = (WelriTec.Documents.PageOrientation)attributes[2210] == WelriTec.Documents.PageOrientation.Landscape;
        string widthText = pageWidth;
        string heightText = pageHeight;
        float widthTwips = (attributes as SectionProperties).GetPageWidth() * 20f;
        float heightTwips = (attributes as SectionProperties).GetPageHeight() * 20f;
        if (isLandscape && widthTwips < heightTwips) {
            widthText = heightTwips.ToString();
            heightText = widthTwips.ToString();
        }
        // Each WriteElementWithAttributes call takes a flat array of alternating attribute names
        // and values, so the pairs must stay in step.
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), widthText,
            WelriTec.BookmarkStart.GetText("", stringKey), heightText,
            WelriTec.BookmarkStart.GetText("", stringKey), orientation,
            WelriTec.BookmarkStart.GetText("", stringKey), paperCode });
        // The margin element joins the five values from key 2000 with the header and footer
        // distances, which may have come from the inherited fallbacks.
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), marginTop,
            WelriTec.BookmarkStart.GetText("", stringKey), marginRight,
            WelriTec.BookmarkStart.GetText("", stringKey), marginBottom,
            WelriTec.BookmarkStart.GetText("", stringKey), marginLeft,
            WelriTec.BookmarkStart.GetText("", stringKey), headerDistance,
            WelriTec.BookmarkStart.GetText("", stringKey), footerDistance,
            WelriTec.BookmarkStart.GetText("", stringKey), gutter });
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), firstPageTray,
            WelriTec.BookmarkStart.GetText("", stringKey), otherPagesTray });
        // The borders element and its three attributes are written only if at least one side was
        // set by key 1990. The z-order, apply-to and offset values alone produce nothing.
        if (topBorder != null || leftBorder != null || bottomBorder != null || rightBorder != null) {
            writer.WriteStartElement(WelriTec.BookmarkStart.GetText("", stringKey));
            // Under alternate names, this attribute and the offset attribute two lines below take
            // the first GetText name in their ternary instead of the second.
            writer.WriteAttribute(alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), bordersZOrder);
            writer.WriteAttribute(WelriTec.BookmarkStart.GetText("", stringKey), bordersApplyTo);
            writer.WriteAttribute(alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), bordersOffsetFrom);
            writer.WriteBorder(WelriTec.BookmarkStart.GetText("", stringKey), topBorder, alternate);
            writer.WriteBorder(WelriTec.BookmarkStart.GetText("", stringKey), leftBorder, alternate);
            writer.WriteBorder(WelriTec.BookmarkStart.GetText("", stringKey), bottomBorder, alternate);
            writer.WriteBorder(WelriTec.BookmarkStart.GetText("", stringKey), rightBorder, alternate);
            writer.WriteEndElement();
        }
        // The line-numbering element combines keys 2120, 2180, 2400 and 2110. Only its first
        // attribute name depends on alternate mode.
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), lineNumberCountBy,
            WelriTec.BookmarkStart.GetText("", stringKey), lineNumberStart,
            WelriTec.BookmarkStart.GetText("", stringKey), lineNumberDistance,
            WelriTec.BookmarkStart.GetText("", stringKey), lineNumberRestart });
        // Page numbering combines the format, the conditional start number, the chapter style and
        // the chapter separator. The last two attribute names depend on alternate mode.
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), pageNumberFormat,
            WelriTec.BookmarkStart.GetText("", stringKey), pageNumberStart,
            alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), chapterStyle,
            alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), chapterSeparator });
        // The child column elements and the matching WriteEndElement run only when
        // TryWriteStartElement reports that it opened the element, which keeps the end call paired
        // with a start.
        if (writer.TryWriteStartElement(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), columnCount,
            WelriTec.BookmarkStart.GetText("", stringKey), columnsLineBetween,
            WelriTec.BookmarkStart.GetText("", stringKey), columnSpacing,
            WelriTec.BookmarkStart.GetText("", stringKey), columnsEqualWidth })) {
            if (columns != null) {
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++) {
                    // Each column's width and space are multiplied by 20 and passed as boxed
                    // floats. A value of zero or less is passed as null, e.g. a Space of 0 gives
                    // null while 18 gives 360.
                    writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
                        WelriTec.BookmarkStart.GetText("", stringKey), columns[columnIndex].Width > 0f ? (object)(columns[columnIndex].Width * 20f) : null,
                        WelriTec.BookmarkStart.GetText("", stringKey), columns[columnIndex].Space > 0f ? (object)(columns[columnIndex].Space * 20f) : null });
                }
            }
            writer.WriteEndElement();
        }
        // These calls receive the raw objects kept from the loop, with formProtection already
        // inverted. Their order here fixes the order of the elements in the output.
        writer.WriteOptionalElement(WelriTec.BookmarkStart.GetText("", stringKey), formProtection);
        writer.WriteValueElement(WelriTec.BookmarkStart.GetText("", stringKey), verticalAlignment);
        writer.WriteOptionalElement(WelriTec.BookmarkStart.GetText("", stringKey), suppressEndnotes);
        writer.WriteOptionalElement(WelriTec.BookmarkStart.GetText("", stringKey), titlePage);
        writer.WriteOptionalElement(alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), textDirection);
        writer.WriteOptionalElement(WelriTec.BookmarkStart.GetText("", stringKey), bidi);
        writer.WriteOptionalElement(WelriTec.BookmarkStart.GetText("", stringKey), rtlGutter);
        // The grid element comes last and combines keys 2430, 2170 and 2420. The line-pitch and
        // character-spacing attribute names depend on alternate mode.
        writer.WriteElementWithAttributes(WelriTec.BookmarkStart.GetText("", stringKey), new object[] {
            WelriTec.BookmarkStart.GetText("", stringKey), gridType,
            alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), linePitch,
            alternate ? WelriTec.BookmarkStart.GetText("", stringKey) : WelriTec.BookmarkStart.GetText("", stringKey), charSpace });
    }
    /// <summary>
    /// Headers are written before footers. Within each group the order is even, odd, then first
    /// page.
    /// </summary>
    private static void WriteHeadersFooters(WelriTec.Section section, IDocumentContext context) {
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderEven, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderOdd, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterEven, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterOdd, context);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterFirstPage, context);
    }
    private static void WriteHeaderFooter(WelriTec.Section section, WelriTec.Documents.HeaderFooterType type, IDocumentContext context) {
        WelriTec.HeaderFooter headerFooter = section.HeadersFooters[type];
        // A header or footer is skipped when the section has none of that type or when it has no
        // child objects, so empty ones produce no output.
        if (headerFooter != null && headerFooter.ChildObjects.Count > 0) {
            context.Write(headerFooter);
        }
    }
}
