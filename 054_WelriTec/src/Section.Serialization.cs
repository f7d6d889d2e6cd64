/*
 * Writes a section's properties as a "w:sectPr" element through the AttributeSink that the passed
 * IDocumentElement supplies. WriteSectionProperties opens the element and writes header and footer
 * references followed by the current attributes. When the section carries a changed format
 * revision, it also hands the revision to the writer and writes a nested "w:sectPr" that holds the
 * old attribute values. WriteSectAttrs reads the whole attribute collection in one pass into
 * locals, fills a few defaults, and only then writes the child elements in a fixed order. Because
 * of this, the output order does not depend on the order in which keys are stored.
 */
using System;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

using WelriTec;

internal class SectionWriter
{
      /// <summary>
      /// The class has only static members, and this private constructor keeps it from being
      /// instantiated.
      /// </summary>
      private SectionWriter()
	  {}

    /// <summary>
    /// Writes the properties of the specified section.
    /// </summary>
    /// <param name="section">The section.</param>
    /// <param name="element">The element that provides the writer.</param>
    internal static void WriteSectionProperties(Section section, IDocumentElement element)
    {
        WelriTec.Formatting.WordAttrCollection sectPr = section.SectPr;


        // The outer element, the revision output and every helper all get the writer from the same
        // element, so their output goes into one stream in the order of these calls.
        AttributeSink writer = element.GetWriter();
        writer.WriteStartElement("w:sectPr");
        // The rsidR attribute is written only when IsEnabled returns true. The same flag is
        // checked again for the nested element below.
        if (element.IsEnabled())
        {
            writer.WriteAttribute("w:rsidR", ByteReader2.ToHexString(sectPr.GetInt(2250)));
        }
        // A revision that exists but is not marked as changed is ignored, and the section is
        // written as if it had no revision.
        if (sectPr.FormatRevision != null && sectPr.IsChangedFormat)
        {
            // References and current attributes come first so that they sit directly inside the
            // outer element, ahead of the revision output.
            WriteHFReferences(section, element);
            WriteSectAttrs((AttrCollection)sectPr, false, element);
            // The revision is passed with the element name and the context before the nested
            // element is opened. The nested element and its old values therefore follow whatever
            // this call writes.
            writer.Process(sectPr.FormatRevision, "w:sectPr", element.GetContext());
            writer.WriteStartElement("w:sectPr");
            if (element.IsEnabled())
            {
                writer.WriteAttribute("w:rsidR", ByteReader2.ToHexString(sectPr.GetInt(2250)));
            }
            // isRevision is true here, so WriteSectAttrs writes only the old values that are
            // stored. It does not fill in header distance, footer distance or column space.
            WriteSectAttrs((AttrCollection)sectPr.FormatRevision.GetOldAttributes(), true, element);
            // This closes only the nested element. The outer one stays open until CloseElement at
            // the end.
            writer.WriteEndElement();
            writer.WriteElement();
        }
        else
        {
            WriteHFReferences(section, element);
            WriteSectAttrs((AttrCollection)sectPr, false, element);
        }
        // Both branches end here, so the outer element is always closed exactly once.
        writer.CloseElement("w:sectPr");
    }

    /// <summary>
    /// Writes all section attributes.
    /// </summary>
    /// <param name="collection">The attributes.</param>
    /// <param name="isRevision">Whether the attributes are the old values of a format revision.</param>
    /// <param name="element">The element that provides the writer.</param>
    private static void WriteSectAttrs(AttrCollection collection, bool isRevision, IDocumentElement element)
    {
        AttributeSink writer = element.GetWriter();
        // The flag is passed to several converters and selects between alternative attribute and
        // element names throughout the writing phase.
        bool isSect = element.IsEnabled();
        // Each local stays null unless its key turns up in the loop below. Only header distance,
        // footer distance and column space can get a value afterwards, in the default block.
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
        string firstPaperSource = null;
        string otherPaperSource = null;
        string zOrder = null;
        string borderDisplay = null;
        string borderOffset = null;
        Border borderTop = null;
        Border borderLeft = null;
        Border borderBottom = null;
        Border borderRight = null;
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
        object separator = null;
        ColumnCollection columns = null;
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

        // This loop only collects values and writes nothing. Writing happens later, in a fixed
        // order.
        for (int i = 0; i < collection.Count; i++)
        {
            int key = collection.GetKey(i);
            object value = collection.GetValueAt(i);
            switch (key)
            {
                // One Borders value supplies all four sides at once. The later border block is
                // written if at least one of them is non-null.
                case 1990:
                    borderBottom = (value as Borders).Bottom;
                    borderLeft = (value as Borders).Left;
                    borderTop = (value as Borders).Top;
                    borderRight = (value as Borders).Right;
                    break;
                case 2000:
                    // The four margins and the gutter all come from a single MarginsF, and each is
                    // scaled by 20 through writer.Process.
                    MarginsF margins = (MarginsF)value;
                    marginTop = writer.Process((object)margins.Top, 20f).ToString();
                    marginLeft = writer.Process((object)margins.Left, 20f).ToString();
                    marginRight = writer.Process((object)margins.Right, 20f).ToString();
                    marginBottom = writer.Process((object)margins.Bottom, 20f).ToString();
                    gutter = writer.Process((object)margins.Gutter, 20f).ToString();
                    break;
                case 2010:
                    pageNumberFormat = BorderTypeConverter.ToXmlValue((object)(ListPatternType)value);
                    break;
                case 2020:
                    chapterSeparator = AttributeConverter2.ToXmlValue((ZoomLevel)value, isSect);
                    break;
                case 2030:
                    sectionType = AttributeConverter2.ToXmlValue((SectionBreakType)value, isSect);
                    break;
                case 2040:
                    titlePage = value;
                    break;
                case 2060:
                    separator = value;
                    break;
                case 2070:
                    firstPaperSource = ValueConverter.FromInt32((int)value);
                    break;
                case 2080:
                    otherPaperSource = ValueConverter.FromInt32((int)value);
                    break;
                case 2090:
                    paperCode = ValueConverter.FromInt32((int)value);
                    break;
                case 2100:
                    noEndnote = value;
                    break;
                case 2110:
                    lineRestart = AttributeConverter2.ToXmlValue((LineNumberingRestartMode)value, isSect);
                    break;
                case 2120:
                    lineCountBy = ValueConverter.FromInt32((int)value);
                    break;
                case 2170:
                    linePitch = writer.Process(value, 20f).ToString();
                    break;
                case 2180:
                    // The stored value is reduced by one before conversion, so a stored 1 is
                    // written as "0".
                    lineStart = ValueConverter.FromInt32((int)value - 1);
                    break;
                case 2190:
                    chapterStyle = ValueConverter.FromInt32((int)value);
                    break;
                case 2200:
                    // The start number is kept only when the value under key 2050 is true.
                    // Otherwise pageNumberStart stays null.
                    bool restartNumbering = (bool)collection.GetValue(2050);
                    if (restartNumbering)
                    {
                        pageNumberStart = ValueConverter.FromInt32((int)value);
                    }
                    break;
                case 2210:
                    orientation = AttributeConverter2.ToXmlValue((PageOrientation)value);
                    break;
                case 2220:
                    borderDisplay = AttributeConverter2.ToXmlValue((PageBordersApplyType)value, isSect);
                    break;
                case 2230:
                    zOrder = (bool)value ? "" : "";
                    break;
                case 2240:
                    borderOffset = AttributeConverter2.ToXmlValue((PageBorderOffsetFrom)value);
                    break;
                case 2260:
                    pageWidth = writer.Process(value, 20f).ToString();
                    break;
                case 2270:
                    pageHeight = writer.Process(value, 20f).ToString();
                    break;
                case 2320:
                    headerDistance = writer.Process(value, 20f).ToString();
                    break;
                case 2330:
                    footerDistance = writer.Process(value, 20f).ToString();
                    break;
                case 2340:
                    verticalAlignment = AttributeConverter2.ToXmlValue((PageAlignment)value);
                    break;
                case 2350:
                    columnCount = ValueConverter.FromInt32((int)value);
                    break;
                case 2360:
                    equalWidth = value;
                    break;
                case 2370:
                    columnSpace = ValueConverter.FromInt32((int)value);
                    break;
                case 2380:
                    columns = (ColumnCollection)value;
                    // This overwrites any count taken from key 2350, and key 2350 overwrites it in
                    // turn if it comes later in the collection. The value found last wins.
                    columnCount = columns.Count.ToString();
                    break;
                case 2390:
                    // The stored flag is inverted before it is written.
                    formProtection = !(bool)value;
                    break;
                case 2400:
                    // Convert.ToUInt32 accepts any convertible numeric value, and it throws
                    // OverflowException for negative values or values that are too large.
                    lineDistance = ValueConverter.FromUInt32(System.Convert.ToUInt32(value));
                    break;
                case 2410:
                    rtlGutter = value;
                    break;
                case 2420:
                    charSpace = ValueConverter.FromInt32((int)value);
                    break;
                case 2430:
                    gridType = AttributeConverter2.ToXmlValue((GridPitchType)value, isSect);
                    break;
                case 2440:
                    textDirection = BorderTypeConverter.ToXmlValue((TextDirection)value);
                    break;
                case 2450:
                    bidi = value;
                    break;
            }
        }

        // Defaults are filled only for current values, never for a revision's old values.
        if (!isRevision)
        {
            if (headerDistance == null)
            {
                // If the loop found no header distance entry, the value is read directly from the
                // collection and scaled by 20.
                headerDistance = writer.Process((object)(float)collection.GetValue(2320), 20f).ToString();
            }
            if (footerDistance == null)
            {
                footerDistance = writer.Process((object)(float)collection.GetValue(2330), 20f).ToString();
            }
            // Column space falls back to the first column's Space times 20. For example, a Space
            // of 36 gives "720".
            if (columnSpace == null && columns != null && columns.Count > 0)
            {
                float space = columns[0].Space * 20f;
                columnSpace = space.ToString();
            }
        }

        // The collection is written through the element before the section type, so that output
        // comes first inside the element.
        element.WriteContent(collection, false);
        writer.WriteStringElement("", sectionType);

        // page size
        bool isLandscape = (PageOrientation)collection[2210] == PageOrientation.Landscape;
        string width = pageWidth;
        string height = pageHeight;
        // These sizes come from the section's page getters, not from the stored key values, and
        // are scaled by 20.
        float widthTwips = (collection as SectionProperties).GetPageWidth() * 20f;
        float heightTwips = (collection as SectionProperties).GetPageHeight() * 20f;
        // For example, a page that is 612 by 792 and marked landscape gives 12240 and 15840. The
        // code then writes width 15840 and height 12240. In every other case the stored pageWidth
        // and pageHeight are written unchanged.
        if (isLandscape && widthTwips < heightTwips)
        {
            width = heightTwips.ToString();
            height = widthTwips.ToString();
        }
        // The array alternates names and values, which lets one call write several attributes of a
        // single element.
        writer.Process("", new object[] { "", width, "", height, "", orientation, "", paperCode });

        // margins
        writer.Process("", new object[] { "", marginTop, "", marginRight, "", marginBottom, "", marginLeft, "", headerDistance, "", footerDistance, "", gutter });

        // paper source
        writer.Process("", new object[] { "", firstPaperSource, "", otherPaperSource });

        // page borders
        if (borderTop != null || borderLeft != null || borderBottom != null || borderRight != null)
        {
            // The border element, its attributes and the four sides are written only when at least
            // one side exists. The sides go in the order top, left, bottom, right.
            writer.WriteStartElement("");
            writer.WriteAttribute(isSect ? "" : "", zOrder);
            writer.WriteAttribute("", borderDisplay);
            writer.WriteAttribute(isSect ? "" : "", borderOffset);
            writer.WriteElement("", borderTop, isSect);
            writer.WriteElement("", borderLeft, isSect);
            writer.WriteElement("", borderBottom, isSect);
            writer.WriteElement("", borderRight, isSect);
            writer.WriteEndElement();
        }

        // line numbering
        writer.Process("", new object[] { isSect ? "" : "", lineCountBy, "", lineStart, "", lineDistance, "", lineRestart });

        // page numbering
        writer.Process("", new object[] { "", pageNumberFormat, "", pageNumberStart, isSect ? "" : "", chapterStyle, isSect ? "" : "", chapterSeparator });

        // cols
        if (writer.WriteElement("", new object[] { "", columnCount, "", separator, "", columnSpace, "", equalWidth }))
        {
            if (columns != null)
            {
                for (int j = 0; j < columns.Count; j++)
                {
                    // A column's width and space are written only when they are positive, scaled
                    // by 20, so a Width of 200 becomes 4000. A value of zero or less is passed as
                    // null.
                    writer.Process("", new object[]
                    {
                        "",
                        columns[j].Width > 0f ? (object)(columns[j].Width * 20f) : null,
                        "",
                        columns[j].Space > 0f ? (object)(columns[j].Space * 20f) : null
                    });
                }
            }
            writer.WriteEndElement();
        }

        // The flags are written in a fixed order after the columns. Each one is the raw stored
        // object, except formProtection, which was inverted.
        writer.WriteElement("", formProtection);
        writer.WriteStringElement("", verticalAlignment);
        writer.WriteElement("", noEndnote);
        writer.WriteElement("", titlePage);
        writer.WriteElement(isSect ? "" : "", textDirection);
        writer.WriteElement("", bidi);
        writer.WriteElement("", rtlGutter);

        //docGrid
        writer.Process("", new object[] { "", gridType, isSect ? "" : "", linePitch, isSect ? "" : "", charSpace });
    }

    /// <summary>
    /// Writes references of header and foorter.
    /// </summary>
    /// <param name="sec">The sec.</param>
    /// <param name="element">The element that writes the header or footer.</param>
    private static void WriteHFReferences(Section sec, IDocumentElement element)
    {
        // References are written in a fixed order, first the three headers (even, odd, first page)
        // and then the three footers.
        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.HeaderEven, element);

        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.HeaderOdd, element);

        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, element);

        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.FooterEven, element);

        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.FooterOdd, element);

        WriteHFRererence(sec, WelriTec.Documents.HeaderFooterType.FooterFirstPage, element);
    }

    /// <summary>
    /// Writes header or footer reference.
    /// </summary>
    /// <param name="sec">The sec.</param>
    /// <param name="type">The type.</param>
    /// <param name="element">The element that writes the header or footer.</param>
    private static void WriteHFRererence(Section sec, WelriTec.Documents.HeaderFooterType type, IDocumentElement element)
    {
        // A type with no header or footer, or one with no child objects, writes nothing, so empty
        // headers and footers produce no reference.
        HeaderFooter hf = sec.HeadersFooters[type];
        if (hf != null)
        {
            if (hf.ChildObjects.Count > 0)
            {
                element.WriteContent(hf);
            }
        }
    }
}
