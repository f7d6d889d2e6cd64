/*
 * Writes a section's headers, footers and page-setup properties as one element through the
 * context's writer. WriteSectionBody opens the element, emits the non-empty headers and footers,
 * and then calls WriteSectionProperties on the current attribute collection. When a format
 * revision is present, it also calls WriteSectionProperties on the revision's earlier attributes,
 * nested inside a revision block. WriteSectionProperties first collects each recognised attribute
 * into a formatted string or a raw object, then writes them in a fixed element order, so attribute
 * order in the collection does not change the output order.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SectionPropertiesWriter
{
    /// <summary>
    /// Private constructor: the class is used only through its static methods.
    /// </summary>
    private SectionPropertiesWriter() {  }

    /// <summary>
    /// Entry point for one section. Headers and footers are written before the property elements in
    /// both branches. In the revision branch, the current properties are written first (isRevision
    /// false). They are followed by a nested element holding the revision's attributes (isRevision
    /// true). CloseElement and EndRevision close that nested element and the revision block before
    /// the outer EndElement.
    /// </summary>
    internal static void WriteSectionBody(Section section, RtfContext context)
    {
        var sectPr = section.SectPr;
        var writer = context.GetWriter();
        writer.StartElement(BookmarkStart.b("", 9));
        // In extended mode the element carries an id attribute formatted from raw attribute 2250.
        // The same attribute is repeated on the nested revision element below.
        if (context.IsExtended())
        {
            writer.WriteAttribute(BookmarkStart.b("", 9), RevisionIdFormatter.Format(sectPr.GetRawValue(2250)));
        }
        // Both conditions must hold. A FormatRevision with IsChangedFormat false takes the plain
        // path and writes no revision block.
        if (sectPr.FormatRevision != null && sectPr.IsChangedFormat)
        {
            WriteHeadersFooters(section, context);
            WriteSectionProperties(sectPr, false, context);
            writer.WriteRevision(sectPr.FormatRevision, BookmarkStart.b("", 9), context.GetRevisionState());
            writer.StartElement(BookmarkStart.b("", 9));
            if (context.IsExtended())
            {
                writer.WriteAttribute(BookmarkStart.b("", 9), RevisionIdFormatter.Format(sectPr.GetRawValue(2250)));
            }
            WriteSectionProperties((AttrCollection)sectPr.FormatRevision.GetAttributes(), true, context);
            writer.CloseElement();
            writer.EndRevision();
        }
        else
        {
            WriteHeadersFooters(section, context);
            WriteSectionProperties(sectPr, false, context);
        }
        writer.EndElement(BookmarkStart.b("", 9));
    }

    /// <summary>
    /// Runs in two phases. The loop turns each known key into a local value; keys not listed in the
    /// switch are ignored. Then the writer calls emit those locals as elements and attributes in a
    /// fixed sequence. When isRevision is true, the inherited defaults are not filled in, so a
    /// revision snapshot writes only what it actually contains.
    /// </summary>
    private static void WriteSectionProperties(AttrCollection attributes, bool isRevision, RtfContext context)
    {
        var writer = context.GetWriter();
        bool extended = context.IsExtended();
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
        string borderApplyTo = null;
        string borderOffsetFrom = null;
        Border borderTop = null;
        Border borderLeft = null;
        Border borderBottom = null;
        Border borderRight = null;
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
        ColumnCollection columns = null;
        string gridType = null;
        string gridLinePitch = null;
        string gridCharSpace = null;
        string sectionBreakType = null;
        string verticalAlignment = null;
        object rawValue2450 = null;
        object rawValue2410 = null;
        object rawValue2040 = null;
        object invertedFlag = null;
        object rawValue2100 = null;
        object textDirection = null;

        // Iterates by index over the stored entries only. A key that is not present leaves its
        // local null, and inherited values are consulted only where noted below.
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            switch (key)
            {
                case 1990:
                    borderBottom = (value as Borders).Bottom;
                    borderLeft = (value as Borders).Left;
                    borderTop = (value as Borders).Top;
                    borderRight = (value as Borders).Right;
                    break;
                case 2000:
                    // All five margin values, including the gutter, go through ScaleValue with
                    // factor 20 and are stored as strings.
                    var margins = (MarginsF)value;
                    marginTop = context.GetWriter().ScaleValue(margins.Top, 20f).ToString();
                    marginLeft = context.GetWriter().ScaleValue(margins.Left, 20f).ToString();
                    marginRight = context.GetWriter().ScaleValue(margins.Right, 20f).ToString();
                    marginBottom = context.GetWriter().ScaleValue(margins.Bottom, 20f).ToString();
                    gutter = context.GetWriter().ScaleValue(margins.Gutter, 20f).ToString();
                    break;
                case 2010:
                    pageNumberFormat = EnumTextMapper.GetText((object)(ListPatternType)value);
                    break;
                case 2020:
                    chapterSeparator = EnumFormatter.Format((PageSeparator)value, extended);
                    break;
                case 2030:
                    sectionBreakType = EnumFormatter.Format((SectionBreakType)value, extended);
                    break;
                case 2040:
                    rawValue2040 = value;
                    break;
                case 2060:
                    columnSeparator = value;
                    break;
                case 2070:
                    firstPageTray = NumberFormatter.FormatInt((int)value);
                    break;
                case 2080:
                    otherPagesTray = NumberFormatter.FormatInt((int)value);
                    break;
                case 2090:
                    paperCode = NumberFormatter.FormatInt((int)value);
                    break;
                case 2100:
                    rawValue2100 = value;
                    break;
                case 2110:
                    lineNumberRestart = EnumFormatter.Format((LineNumberingRestartMode)value, extended);
                    break;
                case 2120:
                    lineNumberCountBy = NumberFormatter.FormatInt((int)value);
                    break;
                case 2170:
                    gridLinePitch = context.GetWriter().ScaleValue(value, 20f).ToString();
                    break;
                case 2180:
                    // The stored value is written one lower. For example, a stored 1 is emitted as
                    // "0" and a stored 5 as "4".
                    lineNumberStart = NumberFormatter.FormatInt((int)value - 1);
                    break;
                case 2190:
                    chapterStyle = NumberFormatter.FormatInt((int)value);
                    break;
                case 2200:
                    // The start number is kept only when the inherited value of key 2050 is true.
                    // Otherwise pageNumberStart stays null even though key 2200 is present.
                    if ((bool)attributes.GetInheritedValue(2050))
                    {
                        pageNumberStart = NumberFormatter.FormatInt((int)value);
                    }
                    break;
                case 2210:
                    orientation = EnumFormatter.Format((PageOrientation)value);
                    break;
                case 2220:
                    borderApplyTo = EnumFormatter.Format((PageBordersApplyType)value, extended);
                    break;
                case 2230:
                    borderZOrder = (bool)value ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18);
                    break;
                case 2240:
                    borderOffsetFrom = EnumFormatter.Format((PageBorderOffsetFrom)value);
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
                    verticalAlignment = EnumFormatter.Format((PageAlignment)value);
                    break;
                case 2350:
                    columnCount = NumberFormatter.FormatInt((int)value);
                    break;
                case 2360:
                    equalColumnWidth = value;
                    break;
                case 2370:
                    columnSpacing = NumberFormatter.FormatInt((int)value);
                    break;
                case 2380:
                    columns = (ColumnCollection)value;
                    // Setting the column list also overwrites columnCount with the list's size. If
                    // both 2350 and 2380 are present, whichever is visited later in the loop
                    // decides the count.
                    columnCount = columns.Count.ToString();
                    break;
                case 2390:
                    // The flag is stored negated: a stored true is written as false, and a stored
                    // false as true.
                    invertedFlag = !(bool)value;
                    break;
                case 2400:
                    // Convert.ToUInt32 accepts any convertible numeric type, but throws
                    // OverflowException for a negative or too-large value.
                    lineNumberDistance = NumberFormatter.FormatUInt(Convert.ToUInt32(value));
                    break;
                case 2410:
                    rawValue2410 = value;
                    break;
                case 2420:
                    gridCharSpace = NumberFormatter.FormatInt((int)value);
                    break;
                case 2430:
                    gridType = EnumFormatter.Format((GridPitchType)value, extended);
                    break;
                case 2440:
                    textDirection = EnumTextMapper.GetText((TextDirection)value);
                    break;
                case 2450:
                    rawValue2450 = value;
                    break;
            }
        }

        // Defaults apply only to the main properties. Header and footer distances fall back to the
        // inherited values of 2320 and 2330, scaled by 20.
        if (!isRevision)
        {
            if (headerDistance == null)
            {
                headerDistance = context.GetWriter().ScaleValue((float)attributes.GetInheritedValue(2320), 20f).ToString();
            }
            if (footerDistance == null)
            {
                footerDistance = context.GetWriter().ScaleValue((float)attributes.GetInheritedValue(2330), 20f).ToString();
            }
            // Without an explicit spacing, the first column's Space is multiplied by 20. For
            // example, a Space of 36 gives "720". An empty or absent column list leaves
            // columnSpacing null.
            if (columnSpacing == null && columns != null && columns.Count > 0)
            {
                float space = columns[0].Space * 20f;
                columnSpacing = space.ToString();
            }
        }

        // Called after the loop and before any child element is written, with the same collection
        // that was just read.
        context.ProcessAttributes(attributes, false);
        writer.WriteValueElement(BookmarkStart.b("", 18), sectionBreakType);

        // Orientation is read directly by key 2210, independent of whether the loop saw that key.
        bool landscape = (PageOrientation)attributes[2210] == PageOrientation.Landscape;
        string width = pageWidth;
        string height = pageHeight;
        // These sizes come from the collection viewed as PageSizeInfo and are multiplied by 20
        // directly, not through ScaleValue.
        float actualWidth = ((object)attributes as PageSizeInfo).GetPageWidth() * 20f;
        float actualHeight = ((object)attributes as PageSizeInfo).GetPageHeight() * 20f;
        // In landscape, a page that is taller than it is wide is written with its sides swapped.
        // For example, 612 by 792 gives actual sizes 12240 by 15840, which are written as width
        // "15840" and height "12240". In every other case, the values collected from keys 2260 and
        // 2270 are used, and they may be null.
        if (landscape && actualWidth < actualHeight)
        {
            width = actualHeight.ToString();
            height = actualWidth.ToString();
        }

        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), width,
            BookmarkStart.b("", 18), height,
            BookmarkStart.b("", 18), orientation,
            BookmarkStart.b("", 18), paperCode
        });
        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), marginTop,
            BookmarkStart.b("", 18), marginRight,
            BookmarkStart.b("", 18), marginBottom,
            BookmarkStart.b("", 18), marginLeft,
            BookmarkStart.b("", 18), headerDistance,
            BookmarkStart.b("", 18), footerDistance,
            BookmarkStart.b("", 18), gutter
        });
        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), firstPageTray,
            BookmarkStart.b("", 18), otherPagesTray
        });

        // The border element is opened only if at least one side was found under key 1990. The
        // z-order, apply-to and offset attributes are written only together with the borders.
        if (borderTop != null || borderLeft != null || borderBottom != null || borderRight != null)
        {
            writer.StartElement(BookmarkStart.b("", 18));
            writer.WriteAttribute(extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), borderZOrder);
            writer.WriteAttribute(BookmarkStart.b("", 18), borderApplyTo);
            writer.WriteAttribute(extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), borderOffsetFrom);
            writer.WriteBorder(BookmarkStart.b("", 18), borderTop, extended);
            writer.WriteBorder(BookmarkStart.b("", 18), borderLeft, extended);
            writer.WriteBorder(BookmarkStart.b("", 18), borderBottom, extended);
            writer.WriteBorder(BookmarkStart.b("", 18), borderRight, extended);
            writer.CloseElement();
        }

        // Line numbering follows the borders. Each pair is an attribute name followed by the value
        // collected above.
        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), lineNumberCountBy,
            BookmarkStart.b("", 18), lineNumberStart,
            BookmarkStart.b("", 18), lineNumberDistance,
            BookmarkStart.b("", 18), lineNumberRestart
        });
        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), pageNumberFormat,
            BookmarkStart.b("", 18), pageNumberStart,
            extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), chapterStyle,
            extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), chapterSeparator
        });

        // StartElementWithAttributes returns whether it opened the element. The per-column
        // children and the matching CloseElement are written only when it returns true.
        if (writer.StartElementWithAttributes(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), columnCount,
            BookmarkStart.b("", 18), columnSeparator,
            BookmarkStart.b("", 18), columnSpacing,
            BookmarkStart.b("", 18), equalColumnWidth
        }))
        {
            if (columns != null)
            {
                // One child per column, in list order. A column's width or space is passed only
                // when it is greater than 0, multiplied by 20; otherwise null is passed in its
                // place.
                for (int i = 0; i < columns.Count; i++)
                {
                    writer.WriteElement(BookmarkStart.b("", 18), new object[]
                    {
                        BookmarkStart.b("", 18), columns[i].Width > 0f ? (object)(columns[i].Width * 20f) : null,
                        BookmarkStart.b("", 18), columns[i].Space > 0f ? (object)(columns[i].Space * 20f) : null
                    });
                }
            }
            writer.CloseElement();
        }

        // The remaining single-value elements follow in a fixed order. The raw objects from keys
        // 2100, 2040, 2450 and 2410 are handed to the writer unconverted.
        writer.WriteOptionalElement(BookmarkStart.b("", 18), invertedFlag);
        writer.WriteValueElement(BookmarkStart.b("", 18), verticalAlignment);
        writer.WriteOptionalElement(BookmarkStart.b("", 18), rawValue2100);
        writer.WriteOptionalElement(BookmarkStart.b("", 18), rawValue2040);
        writer.WriteOptionalElement(extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), textDirection);
        writer.WriteOptionalElement(BookmarkStart.b("", 18), rawValue2450);
        writer.WriteOptionalElement(BookmarkStart.b("", 18), rawValue2410);
        // The document grid is written last. Its type, line pitch and character spacing come from
        // keys 2430, 2170 and 2420.
        writer.WriteElement(BookmarkStart.b("", 18), new object[]
        {
            BookmarkStart.b("", 18), gridType,
            extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), gridLinePitch,
            extended ? BookmarkStart.b("", 18) : BookmarkStart.b("", 18), gridCharSpace
        });
    }

    /// <summary>
    /// Headers come first, then footers. Within each, the order is even, odd, then first page.
    /// </summary>
    private static void WriteHeadersFooters(Section section, RtfContext context)
    {
        WriteHeaderFooter(section, HeaderFooterType.HeaderEven, context);
        WriteHeaderFooter(section, HeaderFooterType.HeaderOdd, context);
        WriteHeaderFooter(section, HeaderFooterType.HeaderFirstPage, context);
        WriteHeaderFooter(section, HeaderFooterType.FooterEven, context);
        WriteHeaderFooter(section, HeaderFooterType.FooterOdd, context);
        WriteHeaderFooter(section, HeaderFooterType.FooterFirstPage, context);
    }

    /// <summary>
    /// A header or footer is skipped when the section has none of that type, or when it has no
    /// child objects. The context writes the rest.
    /// </summary>
    private static void WriteHeaderFooter(Section section, HeaderFooterType type, RtfContext context)
    {
        HeaderFooter headerFooter = section.HeadersFooters[type];
        if (headerFooter != null && headerFooter.ChildObjects.Count > 0)
        {
            context.WriteHeaderFooter(headerFooter);
        }
    }
}
