/*
 * Writes a section's properties, headers and footers to a document part through the part's
 * FieldValueWriter. WriteSectionProperties opens one element, writes the section's headers and
 * footers and then its attributes, and closes the element again. When the section's format
 * revision is non-null and marked as changed, it also writes that revision and a nested element
 * holding the revision's own attributes. WriteSectionAttributes first reads every attribute into
 * locals in one pass and then writes them as grouped elements in a fixed order. The part's
 * IsLinked result is read again at each step and chooses between two names or formats.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members, so it is never instantiated and keeps no state between calls.
/// </summary>
internal class SectionPropertiesWriter
{
    /// <summary>
    /// Private so that the class cannot be constructed from outside.
    /// </summary>
    private SectionPropertiesWriter()
    {
    }

    /// <summary>
    /// The start element opened first is closed by the WriteClosingElement call at the end, so
    /// every branch in between must leave the writer balanced.
    /// </summary>
    internal static void WriteSectionProperties(Section section, IDocumentPart part)
    {
        WordAttrCollection wordAttrCollection = section.SectPr;
        FieldValueWriter fieldCode = part.Owner();
        fieldCode.WriteStartElement(BookmarkStart.DecodeText("", 2));
        // The stored value under key 2250 is written only for linked parts, both here and inside
        // the revision element below.
        if (part.IsLinked())
        {
            fieldCode.WriteNonEmptyText(BookmarkStart.DecodeText("", 2), ValueFormatter.Format(wordAttrCollection.GetStoredValue(2250)));
        }
        // Both conditions must hold: a revision that exists but is not marked changed takes the
        // plain branch and is not written at all.
        if (wordAttrCollection.FormatRevision != null && wordAttrCollection.IsChangedFormat)
        {
            // Headers, footers and current attributes come before the revision record, so the
            // revision only follows the section's present state.
            WriteHeadersFooters(section, part);
            WriteSectionAttributes(wordAttrCollection, false, part);
            fieldCode.WriteFormatRevision(wordAttrCollection.FormatRevision, BookmarkStart.DecodeText("", 2), part.Length());
            fieldCode.WriteStartElement(BookmarkStart.DecodeText("", 2));
            if (part.IsLinked())
            {
                fieldCode.WriteNonEmptyText(BookmarkStart.DecodeText("", 2), ValueFormatter.Format(wordAttrCollection.GetStoredValue(2250)));
            }
            // The revision's format is written with isRevision true, which skips the header
            // distance, footer distance and column spacing defaults that the current attributes
            // receive.
            WriteSectionAttributes((FormatBase)wordAttrCollection.FormatRevision.GetFormat(), true, part);
            // WriteEndElement closes the nested start element opened just above, and Finish then
            // ends the revision record begun by WriteFormatRevision.
            fieldCode.WriteEndElement();
            fieldCode.Finish();
        }
        else
        {
            WriteHeadersFooters(section, part);
            WriteSectionAttributes(wordAttrCollection, false, part);
        }
        fieldCode.WriteClosingElement(BookmarkStart.DecodeText("", 2));
    }

    /// <summary>
    /// Each local stays null unless its key is present in attributes, and the writer calls below
    /// receive these nulls as they are, so only keys found in the collection carry values.
    /// </summary>
    private static void WriteSectionAttributes(FormatBase attributes, bool isRevision, IDocumentPart part)
    {
        FieldValueWriter fieldCode = part.Owner();
        // flag is read once here and used both by the enum formatters and to pick between two
        // alternative names when writing.
        bool flag = part.IsLinked();
        string pageWidth = null;
        string pageHeight = null;
        string pgOrientation = null;
        string paperCode = null;
        string top = null;
        string right = null;
        string bottom = null;
        string left = null;
        string headerDis = null;
        string footerDis = null;
        string gutter = null;
        string firstPageTray = null;
        string otherPagesTray = null;
        string pgBorderZOrder = null;
        string pgBorderApplyType = null;
        string pgBorderOffsetFrom = null;
        Border borderTop = null;
        Border borderLeft = null;
        Border borderRight = null;
        Border borderBottom = null;
        string lnCountBy = null;
        string lnStart = null;
        string lnDistance = null;
        string lnRestart = null;
        string pgNumFormat = null;
        string pageNumberStart = null;
        string chapterStyle = null;
        string pageNumSeparator = null;
        object lnBetween = null;
        string colSpace = null;
        string columnCount = null;
        object equalWidth = null;
        ColumnCollection columns = null;
        string docGridType = null;
        string linePitch = null;
        string charSpace = null;
        string sectionType = null;
        string vAlign = null;
        object formProtection = null;
        object noEndnote = null;
        object titlePage = null;
        object textDirection = null;
        object bidi = null;
        object rtlGutter = null;

        // Keys are read in the collection's own order, so when two keys set the same local, such
        // as 2350 and 2380 for columnCount, the one read later wins.
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            switch (key)
            {
                // All four page borders come from the single Borders value stored under this key.
                case 1990:
                    borderBottom = (value as Borders).Bottom;
                    borderLeft = (value as Borders).Left;
                    borderTop = (value as Borders).Top;
                    borderRight = (value as Borders).Right;
                    break;
                case 2000:
                    {
                        // Each margin is passed through ScaleValue with a factor of 20 and turned
                        // into a string, so all five values use the same unit.
                        MarginsF margins = (MarginsF)value;
                        top = part.Owner().ScaleValue((object)margins.Top, 20f).ToString();
                        left = part.Owner().ScaleValue((object)margins.Left, 20f).ToString();
                        right = part.Owner().ScaleValue((object)margins.Right, 20f).ToString();
                        bottom = part.Owner().ScaleValue((object)margins.Bottom, 20f).ToString();
                        gutter = part.Owner().ScaleValue((object)margins.Gutter, 20f).ToString();
                    }
                    break;
                case 2010:
                    pgNumFormat = BorderStyleConverter.ToText((object)(WelriTec.Documents.ListPatternType)value);
                    break;
                case 2020:
                    pageNumSeparator = EnumFormatter2.Format((WelriTec.PageSeparator)value, flag);
                    break;
                case 2030:
                    sectionType = EnumFormatter2.Format((WelriTec.Documents.SectionBreakType)value, flag);
                    break;
                case 2040:
                    titlePage = value;
                    break;
                case 2060:
                    equalWidth = value;
                    break;
                case 2070:
                    firstPageTray = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2080:
                    otherPagesTray = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2090:
                    paperCode = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2100:
                    noEndnote = value;
                    break;
                case 2110:
                    lnRestart = EnumFormatter2.Format((WelriTec.LineNumberingRestartMode)value, flag);
                    break;
                case 2120:
                    lnCountBy = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2170:
                    linePitch = part.Owner().ScaleValue(value, 20f).ToString();
                    break;
                case 2180:
                    // The stored value is lowered by one before it is formatted, so a stored 1 is
                    // written as "0".
                    lnStart = ConversionHelper.FormatIntegerDefault((int)value - 1);
                    break;
                case 2190:
                    chapterStyle = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2200:
                    // The start number is kept only when the flag under key 2050 is true, so a
                    // start value without that flag is not written.
                    if ((bool)attributes.FetchValue(2050))
                    {
                        pageNumberStart = ConversionHelper.FormatIntegerDefault((int)value);
                    }
                    break;
                case 2210:
                    pgOrientation = EnumFormatter2.Format((WelriTec.Documents.PageOrientation)value);
                    break;
                case 2220:
                    pgBorderApplyType = EnumFormatter2.Format((WelriTec.PageBordersApplyType)value, flag);
                    break;
                case 2230:
                    // The bool is turned into one of two decoded strings rather than being written
                    // directly.
                    pgBorderZOrder = (bool)value ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10);
                    break;
                case 2240:
                    pgBorderOffsetFrom = EnumFormatter2.Format((WelriTec.PageBorderOffsetFrom)value);
                    break;
                case 2260:
                    pageWidth = part.Owner().ScaleValue(value, 20f).ToString();
                    break;
                case 2270:
                    pageHeight = part.Owner().ScaleValue(value, 20f).ToString();
                    break;
                case 2320:
                    headerDis = part.Owner().ScaleValue(value, 20f).ToString();
                    break;
                case 2330:
                    footerDis = part.Owner().ScaleValue(value, 20f).ToString();
                    break;
                case 2340:
                    vAlign = EnumFormatter2.Format((WelriTec.Documents.PageAlignment)value);
                    break;
                case 2350:
                    columnCount = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2360:
                    lnBetween = value;
                    break;
                case 2370:
                    colSpace = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2380:
                    columns = (ColumnCollection)value;
                    // Storing columns overrides columnCount with the collection's size, for
                    // example three columns give "3", unless key 2350 is read later.
                    columnCount = columns.Count.ToString();
                    break;
                case 2390:
                    // The stored bool is inverted, so a stored true is written as false.
                    formProtection = !(bool)value;
                    break;
                case 2400:
                    // Convert.ToUInt32 takes any numeric value here, but it throws on a negative
                    // number or on one too large for a uint.
                    lnDistance = ConversionHelper.FormatUnsignedInvariant(Convert.ToUInt32(value));
                    break;
                case 2410:
                    rtlGutter = value;
                    break;
                case 2420:
                    charSpace = ConversionHelper.FormatIntegerDefault((int)value);
                    break;
                case 2430:
                    docGridType = EnumFormatter2.Format((WelriTec.Documents.GridPitchType)value, flag);
                    break;
                case 2440:
                    textDirection = BorderStyleConverter.ToText((WelriTec.Documents.TextDirection)value);
                    break;
                case 2450:
                    bidi = value;
                    break;
            }
        }

        // Defaults are filled only for the current state; a revision writes only the keys it
        // actually holds.
        if (!isRevision)
        {
            if (headerDis == null)
            {
                // FetchValue supplies a value even when the key was not read in the loop, and it
                // is cast straight to float before scaling.
                headerDis = part.Owner().ScaleValue((object)(float)attributes.FetchValue(2320), 20f).ToString();
            }
            if (footerDis == null)
            {
                footerDis = part.Owner().ScaleValue((object)(float)attributes.FetchValue(2330), 20f).ToString();
            }
            // Without an explicit spacing, the first column's space is multiplied by 20, so a
            // space of 36 becomes "720".
            if (colSpace == null && columns != null && columns.Count > 0)
            {
                float space = columns[0].Space * 20f;
                colSpace = space.ToString();
            }
        }

        part.ApplyAttributes(attributes, false);
        // The section type is written first, directly after the attributes are applied to the
        // part.
        fieldCode.WriteText(BookmarkStart.DecodeText("", 10), sectionType);

        // The indexer result is compared against Landscape to decide whether the page size must be
        // swapped.
        bool landscape = (WelriTec.Documents.PageOrientation)attributes[2210] == WelriTec.Documents.PageOrientation.Landscape;
        string width = pageWidth;
        string height = pageHeight;
        float widthValue = ((object)attributes as SectionFormat).GetPageWidth() * 20f;
        float heightValue = ((object)attributes as SectionFormat).GetPageHeight() * 20f;
        // Width and height come from the raw page size times 20, not from pageWidth and
        // pageHeight. For example, a landscape page stored as 612 by 792 gives 12240 and 15840, so
        // it is written as 15840 wide and 12240 high. In every other case the loop's scaled values
        // are kept.
        if (landscape && widthValue < heightValue)
        {
            width = heightValue.ToString();
            height = widthValue.ToString();
        }

        // Each WriteElement array alternates a name with its value, so names and values must stay
        // paired when entries are added.
        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                width,
                BookmarkStart.DecodeText("", 10),
                height,
                BookmarkStart.DecodeText("", 10),
                pgOrientation,
                BookmarkStart.DecodeText("", 10),
                paperCode
            });
        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                top,
                BookmarkStart.DecodeText("", 10),
                right,
                BookmarkStart.DecodeText("", 10),
                bottom,
                BookmarkStart.DecodeText("", 10),
                left,
                BookmarkStart.DecodeText("", 10),
                headerDis,
                BookmarkStart.DecodeText("", 10),
                footerDis,
                BookmarkStart.DecodeText("", 10),
                gutter
            });
        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                firstPageTray,
                BookmarkStart.DecodeText("", 10),
                otherPagesTray
            });

        // The border group is written only when at least one side is set, and the z-order, apply
        // type and offset go inside it.
        if (borderTop != null || borderLeft != null || borderBottom != null || borderRight != null)
        {
            fieldCode.WriteStartElement(BookmarkStart.DecodeText("", 10));
            fieldCode.WriteNonEmptyText(flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10), pgBorderZOrder);
            fieldCode.WriteNonEmptyText(BookmarkStart.DecodeText("", 10), pgBorderApplyType);
            fieldCode.WriteNonEmptyText(flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10), pgBorderOffsetFrom);
            fieldCode.WriteBorder(BookmarkStart.DecodeText("", 10), borderTop, flag);
            fieldCode.WriteBorder(BookmarkStart.DecodeText("", 10), borderLeft, flag);
            fieldCode.WriteBorder(BookmarkStart.DecodeText("", 10), borderBottom, flag);
            fieldCode.WriteBorder(BookmarkStart.DecodeText("", 10), borderRight, flag);
            // This end element closes the border start element, which is why it sits inside the
            // same if.
            fieldCode.WriteEndElement();
        }

        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10),
                lnCountBy,
                BookmarkStart.DecodeText("", 10),
                lnStart,
                BookmarkStart.DecodeText("", 10),
                lnDistance,
                BookmarkStart.DecodeText("", 10),
                lnRestart
            });
        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                pgNumFormat,
                BookmarkStart.DecodeText("", 10),
                pageNumberStart,
                flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10),
                chapterStyle,
                flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10),
                pageNumSeparator
            });

        // WriteEndElement below is called only when this returns true, so each true result is
        // paired with one closing call. The column entries are written only in that case.
        if (fieldCode.WriteNamedValues(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                columnCount,
                BookmarkStart.DecodeText("", 10),
                equalWidth,
                BookmarkStart.DecodeText("", 10),
                colSpace,
                BookmarkStart.DecodeText("", 10),
                lnBetween
            }))
        {
            if (columns != null)
            {
                for (int index = 0; index < columns.Count; index++)
                {
                    // One child element is written per column, with width and space multiplied by
                    // 20. A zero or negative value is passed as null: a width of 0 gives null,
                    // while 72 gives 1440.
                    fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
                        {
                            BookmarkStart.DecodeText("", 10),
                            columns[index].Width > 0f ? (object)(columns[index].Width * 20f) : null,
                            BookmarkStart.DecodeText("", 10),
                            columns[index].Space > 0f ? (object)(columns[index].Space * 20f) : null
                        });
                }
            }
            fieldCode.WriteEndElement();
        }

        // These single values are written even when they are null, because it is left to the
        // writer to handle a missing value.
        fieldCode.WriteValue(BookmarkStart.DecodeText("", 10), formProtection);
        fieldCode.WriteText(BookmarkStart.DecodeText("", 10), vAlign);
        fieldCode.WriteValue(BookmarkStart.DecodeText("", 10), noEndnote);
        fieldCode.WriteValue(BookmarkStart.DecodeText("", 10), titlePage);
        fieldCode.WriteValue(flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10), textDirection);
        fieldCode.WriteValue(BookmarkStart.DecodeText("", 10), bidi);
        fieldCode.WriteValue(BookmarkStart.DecodeText("", 10), rtlGutter);
        // The document grid group comes last. Two of its names depend on flag, in the same way as
        // the line numbering and page numbering groups.
        fieldCode.WriteElement(BookmarkStart.DecodeText("", 10), new object[]
            {
                BookmarkStart.DecodeText("", 10),
                docGridType,
                flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10),
                linePitch,
                flag ? BookmarkStart.DecodeText("", 10) : BookmarkStart.DecodeText("", 10),
                charSpace
            });
    }

    /// <summary>
    /// All six header and footer kinds are visited in a fixed order: even, odd and first-page
    /// headers, then the same three footers.
    /// </summary>
    private static void WriteHeadersFooters(Section section, IDocumentPart part)
    {
        WriteHeaderFooter(section, HeaderFooterType.HeaderEven, part);
        WriteHeaderFooter(section, HeaderFooterType.HeaderOdd, part);
        WriteHeaderFooter(section, HeaderFooterType.HeaderFirstPage, part);
        WriteHeaderFooter(section, HeaderFooterType.FooterEven, part);
        WriteHeaderFooter(section, HeaderFooterType.FooterOdd, part);
        WriteHeaderFooter(section, HeaderFooterType.FooterFirstPage, part);
    }

    private static void WriteHeaderFooter(Section section, HeaderFooterType type, IDocumentPart part)
    {
        HeaderFooter headerFooter = section.HeadersFooters[type];
        // A missing header or footer, or one with no child objects, is skipped, so empty ones
        // produce no output.
        if (headerFooter != null && headerFooter.ChildObjects.Count > 0)
        {
            part.ApplyHeaderFooter(headerFooter);
        }
    }
}
