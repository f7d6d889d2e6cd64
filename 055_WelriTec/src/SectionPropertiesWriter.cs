/// <summary>
/// Writes a section's properties as nested elements through the visitor's ElementWriter, with a few
/// elements and attribute names that differ when the visitor reports WordML output.
/// WriteSectionProperties is the entry point: it opens the outer element and writes the section's
/// non-empty headers and footers before any property elements. WriteAttributes then reads the
/// attribute collection in one pass into local values and writes them in a fixed order. When the
/// section carries a format revision, the accepted values are written first and the unaccepted
/// values follow inside a revision wrapper, flagged as the original.
/// </summary>
internal class SectionPropertiesWriter
{
    /// <summary>
    /// The private constructor stops instances from being created, so the class is used only
    /// through its static methods.
    /// </summary>
    private SectionPropertiesWriter()
    {
    }

    /// <summary>
    /// The outer element stays open across every later write and is closed only by CloseElement at
    /// the end, so headers, footers, properties and any revision block all land inside it.
    /// </summary>
    internal static void WriteSectionProperties(WelriTec.Section section, BaseVisitor visitor)
    {
        WelriTec.Formatting.WordAttrCollection sectionProperties = section.SectPr;
        ElementWriter writer = visitor.GetWriter();
        writer.WriteStartElement(WelriTec.Collections.ColumnCollection.Decrypt("", 6));
        // In WordML mode only, the outer element gets one attribute, which is the direct value
        // stored under key 2250 and formatted by CellConverter.
        if (visitor.IsWordML())
        {
            writer.WriteAttribute(WelriTec.Collections.ColumnCollection.Decrypt("", 6), CellConverter.Format(sectionProperties.GetDirectValue(2250)));
        }
        // With no format revision there is a single pass: headers and footers first, then the
        // current attributes with isOriginal false, which turns on the default fills in
        // WriteAttributes.
        if (sectionProperties.FormatRevision == null)
        {
            WriteHeadersFooters(section, visitor);
            WriteAttributes(sectionProperties, false, visitor);
        }
        else
        {
            WriteHeadersFooters(section, visitor);
            // AcceptFormatRevision is applied to the object returned by Clone, not to
            // sectionProperties, so the unaccepted values are still there for the original block
            // written below.
            WelriTec.Formatting.WordAttrCollection accepted = (WelriTec.Formatting.WordAttrCollection)sectionProperties.Clone();
            accepted.AcceptFormatRevision();
            WriteAttributes(accepted, false, visitor);
            // The revision block repeats the outer structure: a nested element with the same
            // optional WordML attribute holds the unaccepted attributes written with isOriginal
            // true. Both WriteEndElement and WriteEndRevision are needed before CloseElement so
            // that the nesting stays balanced.
            writer.WriteRevisionStart(sectionProperties.FormatRevision, WelriTec.Collections.ColumnCollection.Decrypt("", 6), visitor.GetRevisionContext());
            writer.WriteStartElement(WelriTec.Collections.ColumnCollection.Decrypt("", 6));
            if (visitor.IsWordML())
            {
                writer.WriteAttribute(WelriTec.Collections.ColumnCollection.Decrypt("", 6), CellConverter.Format(sectionProperties.GetDirectValue(2250)));
            }
            WriteAttributes(sectionProperties, true, visitor);
            writer.WriteEndElement();
            writer.WriteEndRevision();
        }
        writer.CloseElement(WelriTec.Collections.ColumnCollection.Decrypt("", 6));
    }

    /// <summary>
    /// Every local starts as null and stays null when its key is absent, so the element writes at
    /// the end receive null for unset properties. The isOriginal flag only turns off the default
    /// fills for header distance, footer distance and column spacing.
    /// </summary>
    private static void WriteAttributes(WelriTec.Formatting.AttrCollection attributes, bool isOriginal, BaseVisitor visitor)
    {
        ElementWriter writer = visitor.GetWriter();
        bool isWordML = visitor.IsWordML();
        object value = null;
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
        string borderZOrder = null;
        string borderDisplay = null;
        string borderOffsetFrom = null;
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
        object equalColumnWidth = null;
        string columnSpacing = null;
        string columnCount = null;
        object columnSeparator = null;
        WelriTec.Collections.ColumnCollection columns = null;
        string gridType = null;
        string linePitch = null;
        string charSpace = null;
        string sectionType = null;
        string verticalAlignment = null;
        object bidi = null;
        object rtlGutter = null;
        object titlePage = null;
        object formProtection = null;
        object noEndnote = null;
        object textDirection = null;
        // The loop walks the stored key/value pairs by position. Keys with no case are skipped
        // here, although ProcessAttributes still receives the whole collection below.
        int index = 0;
        while (index < attributes.Count)
        {
            int key = attributes.GetKeyAt(index);
            value = attributes.GetValueAt(index);
            switch (key)
            {
                // One Borders value supplies all four sides. The border element is written later
                // only if at least one side is non-null.
                case 1990:
                    bottomBorder = (value as WelriTec.Documents.Borders).Bottom;
                    leftBorder = (value as WelriTec.Documents.Borders).Left;
                    topBorder = (value as WelriTec.Documents.Borders).Top;
                    rightBorder = (value as WelriTec.Documents.Borders).Right;
                    break;
                case 2000:
                    // All five margin values pass through ConvertValue with a factor of 20, the
                    // same factor this method uses for page size, header and footer distances and
                    // line pitch.
                    WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
                    marginTop = visitor.GetWriter().ConvertValue(margins.Top, 20f).ToString();
                    marginLeft = visitor.GetWriter().ConvertValue(margins.Left, 20f).ToString();
                    marginRight = visitor.GetWriter().ConvertValue(margins.Right, 20f).ToString();
                    marginBottom = visitor.GetWriter().ConvertValue(margins.Bottom, 20f).ToString();
                    gutter = visitor.GetWriter().ConvertValue(margins.Gutter, 20f).ToString();
                    break;
                case 2010:
                    pageNumberFormat = StyleTypeParser.ToXmlValue((WelriTec.Documents.ListPatternType)value);
                    break;
                case 2020:
                    chapterSeparator = SectionEnumConverter.ToXmlValue((WelriTec.PageSeparator)value, isWordML);
                    break;
                case 2030:
                    sectionType = SectionEnumConverter.ToXmlValue((WelriTec.Documents.SectionBreakType)value, isWordML);
                    break;
                case 2040:
                    titlePage = value;
                    break;
                case 2060:
                    columnSeparator = value;
                    break;
                case 2070:
                    firstPageTray = DateFormatter.FormatInt((int)value);
                    break;
                case 2080:
                    otherPagesTray = DateFormatter.FormatInt((int)value);
                    break;
                case 2090:
                    paperCode = DateFormatter.FormatInt((int)value);
                    break;
                case 2100:
                    noEndnote = value;
                    break;
                case 2110:
                    lineNumberRestart = SectionEnumConverter.ToXmlValue((WelriTec.LineNumberingRestartMode)value, isWordML);
                    break;
                case 2120:
                    lineNumberCountBy = DateFormatter.FormatInt((int)value);
                    break;
                case 2170:
                    linePitch = visitor.GetWriter().ConvertValue(value, 20f).ToString();
                    break;
                case 2180:
                    // The stored start number is written one lower, so a stored value of 1 becomes
                    // "0".
                    lineNumberStart = DateFormatter.FormatInt((int)value - 1);
                    break;
                case 2190:
                    chapterStyle = DateFormatter.FormatInt((int)value);
                    break;
                case 2200:
                    // The start page number is emitted only when the boolean stored under key 2050
                    // is true, and the cast requires FetchValue to return a bool there. Otherwise
                    // pageNumberStart stays null.
                    bool restartPageNumbering = (bool)attributes.FetchValue(2050);
                    if (restartPageNumbering)
                    {
                        pageNumberStart = DateFormatter.FormatInt((int)value);
                    }
                    break;
                case 2210:
                    orientation = SectionEnumConverter.ToXmlValue((WelriTec.Documents.PageOrientation)value);
                    break;
                case 2220:
                    borderDisplay = SectionEnumConverter.ToXmlValue((WelriTec.PageBordersApplyType)value, isWordML);
                    break;
                case 2230:
                    borderZOrder = (bool)value ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13);
                    break;
                case 2240:
                    borderOffsetFrom = SectionEnumConverter.ToXmlValue((WelriTec.PageBorderOffsetFrom)value);
                    break;
                case 2260:
                    pageWidth = visitor.GetWriter().ConvertValue(value, 20f).ToString();
                    break;
                case 2270:
                    pageHeight = visitor.GetWriter().ConvertValue(value, 20f).ToString();
                    break;
                case 2320:
                    headerDistance = visitor.GetWriter().ConvertValue(value, 20f).ToString();
                    break;
                case 2330:
                    footerDistance = visitor.GetWriter().ConvertValue(value, 20f).ToString();
                    break;
                case 2340:
                    verticalAlignment = SectionEnumConverter.ToXmlValue((WelriTec.Documents.PageAlignment)value);
                    break;
                case 2350:
                    columnCount = DateFormatter.FormatInt((int)value);
                    break;
                case 2360:
                    equalColumnWidth = value;
                    break;
                case 2370:
                    columnSpacing = DateFormatter.FormatInt((int)value);
                    break;
                case 2380:
                    columns = (WelriTec.Collections.ColumnCollection)value;
                    // Both key 2350 and key 2380 set columnCount, so the result depends on order.
                    // Whichever key comes later in the collection wins, and with this key the
                    // value is the number of entries in the collection.
                    int count = columns.Count;
                    columnCount = count.ToString();
                    break;
                case 2390:
                    // The stored flag is inverted before writing, so a stored true is written as
                    // false.
                    formProtection = !(bool)value;
                    break;
                case 2400:
                    // Convert.ToUInt32 accepts any convertible numeric value but throws
                    // OverflowException for negative numbers.
                    lineNumberDistance = DateFormatter.FormatUInt(System.Convert.ToUInt32(value));
                    break;
                case 2410:
                    rtlGutter = value;
                    break;
                case 2420:
                    charSpace = DateFormatter.FormatInt((int)value);
                    break;
                case 2430:
                    gridType = SectionEnumConverter.ToXmlValue((WelriTec.Documents.GridPitchType)value, isWordML);
                    break;
                case 2440:
                    textDirection = StyleTypeParser.ToXmlValue((WelriTec.Documents.TextDirection)value);
                    break;
                case 2450:
                    bidi = value;
                    break;
            }
            ++index;
        }
        // Only the current-values pass fills gaps. The header and footer distances fall back to
        // FetchValue for their keys, which must return a float because of the cast. Column spacing
        // falls back to the first column's Space times 20, so a Space of 36 gives "720".
        if (!isOriginal)
        {
            if (headerDistance == null)
            {
                headerDistance = visitor.GetWriter().ConvertValue((float)attributes.FetchValue(2320), 20f).ToString();
            }
            if (footerDistance == null)
            {
                footerDistance = visitor.GetWriter().ConvertValue((float)attributes.FetchValue(2330), 20f).ToString();
            }
            if (columnSpacing == null && columns != null && columns.Count > 0)
            {
                float spacing = columns[0].Space * 20f;
                columnSpacing = spacing.ToString();
            }
        }
        // ProcessAttributes is called with the full collection before any property element is
        // written, so anything it emits comes ahead of the section-type element.
        visitor.ProcessAttributes(attributes, false);
        writer.WriteStringValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), sectionType);
        // The orientation is read through the indexer rather than from the loop, so it is used
        // even when key 2210 was not among the stored pairs.
        bool isLandscape = (WelriTec.Documents.PageOrientation)attributes[2210] == WelriTec.Documents.PageOrientation.Landscape;
        string width = pageWidth;
        string height = pageHeight;
        // The builder sizes, multiplied by 20, are used only for the landscape swap. For example,
        // a width of 612 and a height of 792 give 12240 and 15840; in landscape, because 12240 <
        // 15840, width becomes "15840" and height becomes "12240".
        float builderWidth = ((object)attributes as AttributeSetBuilder).GetPageWidth() * 20f;
        float builderHeight = ((object)attributes as AttributeSetBuilder).GetPageHeight() * 20f;
        if (isLandscape && builderWidth < builderHeight)
        {
            width = builderHeight.ToString();
            height = builderWidth.ToString();
        }
        // Unless the swap above applied, the page-size element uses the width and height collected
        // in the loop, along with orientation and paper code.
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), width, WelriTec.Collections.ColumnCollection.Decrypt("", 13), height, WelriTec.Collections.ColumnCollection.Decrypt("", 13), orientation, WelriTec.Collections.ColumnCollection.Decrypt("", 13), paperCode);
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), marginTop, WelriTec.Collections.ColumnCollection.Decrypt("", 13), marginRight, WelriTec.Collections.ColumnCollection.Decrypt("", 13), marginBottom, WelriTec.Collections.ColumnCollection.Decrypt("", 13), marginLeft, WelriTec.Collections.ColumnCollection.Decrypt("", 13), headerDistance, WelriTec.Collections.ColumnCollection.Decrypt("", 13), footerDistance, WelriTec.Collections.ColumnCollection.Decrypt("", 13), gutter);
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), firstPageTray, WelriTec.Collections.ColumnCollection.Decrypt("", 13), otherPagesTray);
        // The border element and its three attributes are written only when at least one side is
        // present. The four sides then follow in the order top, left, bottom, right.
        if (topBorder != null || leftBorder != null || bottomBorder != null || rightBorder != null)
        {
            writer.WriteStartElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13));
            writer.WriteAttribute(isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), borderZOrder);
            writer.WriteAttribute(WelriTec.Collections.ColumnCollection.Decrypt("", 13), borderDisplay);
            writer.WriteAttribute(isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), borderOffsetFrom);
            writer.WriteBorder(WelriTec.Collections.ColumnCollection.Decrypt("", 13), topBorder, isWordML);
            writer.WriteBorder(WelriTec.Collections.ColumnCollection.Decrypt("", 13), leftBorder, isWordML);
            writer.WriteBorder(WelriTec.Collections.ColumnCollection.Decrypt("", 13), bottomBorder, isWordML);
            writer.WriteBorder(WelriTec.Collections.ColumnCollection.Decrypt("", 13), rightBorder, isWordML);
            writer.WriteEndElement();
        }
        // Line numbering and page numbering each become one element whose attribute values may be
        // null when unset. Several attribute names switch on isWordML.
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), lineNumberCountBy, WelriTec.Collections.ColumnCollection.Decrypt("", 13), lineNumberStart, WelriTec.Collections.ColumnCollection.Decrypt("", 13), lineNumberDistance, WelriTec.Collections.ColumnCollection.Decrypt("", 13), lineNumberRestart);
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), pageNumberFormat, WelriTec.Collections.ColumnCollection.Decrypt("", 13), pageNumberStart, isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), chapterStyle, isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), chapterSeparator);
        // Child elements and WriteEndElement are written only when TryWriteStartElement returns
        // true. Ending the element outside this branch would close an element that was never
        // opened.
        if (writer.TryWriteStartElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), columnCount, WelriTec.Collections.ColumnCollection.Decrypt("", 13), columnSeparator, WelriTec.Collections.ColumnCollection.Decrypt("", 13), columnSpacing, WelriTec.Collections.ColumnCollection.Decrypt("", 13), equalColumnWidth))
        {
            if (columns != null)
            {
                for (int columnIndex = 0; columnIndex < columns.Count; ++columnIndex)
                {
                    // A column's width and spacing are scaled by 20 and written only when they are
                    // positive. A width of 216 gives 4320, and a width of 0 is passed as null.
                    writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), columns[columnIndex].Width > 0f ? (object)(columns[columnIndex].Width * 20f) : null, WelriTec.Collections.ColumnCollection.Decrypt("", 13), columns[columnIndex].Space > 0f ? (object)(columns[columnIndex].Space * 20f) : null);
                }
            }
            writer.WriteEndElement();
        }
        // The remaining single-value elements follow in a fixed order, each with a value that may
        // still be null if its key was never seen.
        writer.WriteValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), formProtection);
        writer.WriteStringValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), verticalAlignment);
        writer.WriteValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), noEndnote);
        writer.WriteValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), titlePage);
        writer.WriteValueElement(isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), textDirection);
        writer.WriteValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), bidi);
        writer.WriteValueElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), rtlGutter);
        // The document-grid element comes last, holding the grid type, line pitch and character
        // spacing, with two attribute names chosen by isWordML.
        writer.WriteElement(WelriTec.Collections.ColumnCollection.Decrypt("", 13), WelriTec.Collections.ColumnCollection.Decrypt("", 13), gridType, isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), linePitch, isWordML ? WelriTec.Collections.ColumnCollection.Decrypt("", 13) : WelriTec.Collections.ColumnCollection.Decrypt("", 13), charSpace);
    }

    /// <summary>
    /// The six header and footer kinds are written in a fixed order: even, odd and first-page
    /// headers, then the footers in the same order.
    /// </summary>
    private static void WriteHeadersFooters(WelriTec.Section section, BaseVisitor visitor)
    {
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderEven, visitor);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderOdd, visitor);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, visitor);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterEven, visitor);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterOdd, visitor);
        WriteHeaderFooter(section, WelriTec.Documents.HeaderFooterType.FooterFirstPage, visitor);
    }

    private static void WriteHeaderFooter(WelriTec.Section section, WelriTec.Documents.HeaderFooterType type, BaseVisitor visitor)
    {
        // A kind missing from the section, or one with no child objects, is skipped, so only
        // headers and footers with content reach VisitHeaderFooter.
        WelriTec.HeaderFooter headerFooter = section.HeadersFooters[type];
        if (headerFooter != null)
        {
            if (headerFooter.ChildObjects.Count > 0)
            {
                visitor.VisitHeaderFooter(headerFooter);
            }
        }
    }
}
