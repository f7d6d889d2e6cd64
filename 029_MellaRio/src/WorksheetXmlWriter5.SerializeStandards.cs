/*
 * Writes a worksheet's conditional formatting as SpreadsheetML XML, putting the rules into one new
 * stream and their differential formats (dxf entries) into a second stream. SerializeStandards
 * opens both writers, seeds two running counters from the workbook's existing dxf count and hands
 * each conditional format group to WriteConditionalFormatting. The counters are passed by
 * reference through every call, so they carry across all groups. WriteDifferentialFormat builds
 * one dxf element from a rule and an optional cell style, delegating to WriteFont, WriteFill and
 * the FillBorderTag overloads, with GetConditionalFormatType mapping rule types to attribute text.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
    /// <summary>
    /// Throws ArgumentNullException for null formats; an empty collection returns null and leaves
    /// dataStream and count unchanged. Otherwise dataStream is replaced by a new MemoryStream
    /// holding the rules, and the returned stream holds the dxf markup. Both are flushed but
    /// neither is rewound, so their positions sit at the end of the written data.
    /// </summary>
    public Stream SerializeStandards(ref Stream dataStream, XlsWorksheetConditionalFormats formats, ref int count)
    {
        if (formats == null)
            throw new ArgumentNullException();
        int formatCount = formats.Count;
        if (formatCount == 0)
        {
            return null;
        }
        // int.MinValue from GetDxfCount is treated as having no existing count, which leaves count
        // untouched and count2 at 1.
        int dxfID = workbook.DataHolder.GetDxfCount();
        MemoryStream mStream = new MemoryStream();
        StreamWriter sWriter = new StreamWriter(mStream);
        XmlWriter xWriter = UtilityMethods.CreateWriter(sWriter);
        Stream standardStyles = new MemoryStream();
        StreamWriter sWriterStandard = new StreamWriter(standardStyles);
        XmlWriter xWriterStandard = UtilityMethods.CreateWriter(sWriterStandard);
        const string emptyPrefix = "";
        xWriter.WriteStartElement(emptyPrefix, Tags.xmlNsSpreadsheetMLMain);
        xWriter.WriteStartElement(emptyPrefix);
        // The caller's original dataStream is read here, before the loop, because dataStream is
        // only overwritten with the new stream after all groups are written.
        WriteConditionalFormattingTag(xWriter, dataStream, emptyPrefix);
        xWriterStandard.WriteStartElement(emptyPrefix, Tags.xmlNsSpreadsheetMLMain);
        // With an existing count, for example dxfID 3, count becomes 3 and count2 becomes 4. Both
        // then advance inside WriteConditionalFormatting across every group.
        int count2 = 1;
        if (dxfID != int.MinValue)
        {
            count = dxfID;
            count2 = dxfID + 1;
        }
        for (int i = 0; i < formatCount; i++)
        {
            XlsConditionalFormats cfcol = formats[i];
            this.WriteConditionalFormatting(xWriterStandard, xWriter, cfcol, ref count, ref count2);
        }
        // The dxf writer closes its single element, while xWriter closes the two elements opened
        // before the loop; the Flush calls push the buffered text into the memory streams.
        xWriterStandard.WriteEndElement();
        xWriterStandard.Flush();
        xWriter.WriteEndElement();
        xWriter.WriteEndElement();
        xWriter.Flush();
        dataStream = mStream;
        return standardStyles;
    }

    /// <summary>
    /// Maps a rule type to its type attribute text, for example Formula to "expression" and
    /// CellValue to "cellIs". ContainsBlanks, DuplicateValues and any unlisted value return an
    /// empty string.
    /// </summary>
    private string GetConditionalFormatType(ConditionalFormatType cfType)
    {
        string conditional_type;
        switch (cfType)
        {
            case ConditionalFormatType.NotContainsBlanks:
                conditional_type = "notContainsBlanks";
                break;
            case ConditionalFormatType.Top10:
                conditional_type = "top10";
                break;
            case ConditionalFormatType.TimePeriod:
                conditional_type = "timePeriod";
                break;
            case ConditionalFormatType.Formula:
                conditional_type = "expression";
                break;
            case ConditionalFormatType.DataBar:
                conditional_type = "dataBar";
                break;
            case ConditionalFormatType.NotContainsText:
                conditional_type = "notContainsText";
                break;
            case ConditionalFormatType.IconSet:
                conditional_type = "iconSet";
                break;
            case ConditionalFormatType.UniqueValues:
                conditional_type = "uniqueValues";
                break;
            case ConditionalFormatType.ContainsErrors:
                conditional_type = "containsErrors";
                break;
            case ConditionalFormatType.BeginsWith:
                conditional_type = "beginsWith";
                break;
            case ConditionalFormatType.ColorScale:
                conditional_type = "colorScale";
                break;
            case ConditionalFormatType.CellValue:
                conditional_type = "cellIs";
                break;
            case ConditionalFormatType.ContainsText:
                conditional_type = "containsText";
                break;
            case ConditionalFormatType.NotContainsErrors:
                conditional_type = "notContainsErrors";
                break;
            case ConditionalFormatType.AboveAverage:
                conditional_type = "aboveAverage";
                break;
            case ConditionalFormatType.EndsWith:
                conditional_type = "endsWith";
                break;
            case ConditionalFormatType.ContainsBlanks:
                conditional_type = "";
                break;
            case ConditionalFormatType.DuplicateValues:
                conditional_type = "";
                break;
            default:
                conditional_type = "";
                break;
        }
        return conditional_type;
    }

    /// <summary>
    /// Writes one dxf element for a rule. hasExtension needs a non-null style, a non-null
    /// StyleExtension() and a non-null Record; only then is a number format written from that
    /// record.
    /// </summary>
    private void WriteDifferentialFormat(XmlWriter writer, ConditionalFormatRule format, CellStyle6 style)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (format == null)
            throw new ArgumentNullException("format");
        const string dxfName = "dxf";
        writer.WriteStartElement(dxfName);
        bool hasExtension = style != null && style.StyleExtension() != null && style.StyleExtension().Record != null;
        // If none of the four parts would produce output, an empty font element is written so the
        // dxf element still has a child. At most one font element results, because this branch
        // needs IsFontFormatPresent to be false, which makes WriteFont return at once.
        if (!hasExtension && !format.IsPatternFormatPresent && !format.IsBorderFormatPresent && !format.IsFontFormatPresent)
        {
            writer.WriteStartElement("font");
            writer.WriteEndElement();
        }
        // Children follow the dxf sequence order of SpreadsheetML: font, then number format, then
        // fill, then border.
        WriteFont(writer, format);
        if (hasExtension)
        {
            WriteNumberFormat(writer, style.StyleExtension().Record);
        }
        WriteFill(writer, format);
        FillBorderTag(writer, format, style);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the border element only when the rule has a border format. The four sides come from
    /// the rule, while vertical and horizontal come from the style's border collection at indexes 6
    /// and 7. That collection must be a CollectionExtended&lt;IBorder&gt;, or the casts throw
    /// InvalidCastException.
    /// </summary>
    private void FillBorderTag(XmlWriter writer, ConditionalFormatRule format, CellStyle6 style)
    {
        if (writer == null)
            throw new ArgumentNullException();
        if (format == null)
            throw new ArgumentNullException();
        if (!format.IsBorderFormatPresent)
            return;
        writer.WriteStartElement("border");

        FillBorderTag(writer, BorderIndex2007.left, format.LeftBorderStyle, format.LeftBorderColorObject);
        FillBorderTag(writer, BorderIndex2007.right, format.RightBorderStyle, format.RightBorderColorObject);
        FillBorderTag(writer, BorderIndex2007.top, format.TopBorderStyle, format.TopBorderColorObject);
        FillBorderTag(writer, BorderIndex2007.bottom, format.BottomBorderStyle, format.BottomBorderColorObject);

        if (style != null && style.Borders() != null)
        {
            if (((CollectionExtended<IBorder>)style.Borders())[6] != null)
            {
                FillBorderTag(writer, BorderIndex2007.vertical, ((CollectionExtended<IBorder>)style.Borders())[6].LineStyle, ((CollectionExtended<IBorder>)style.Borders())[6].OColor);
            }
            if (((CollectionExtended<IBorder>)style.Borders())[7] != null)
                FillBorderTag(writer, BorderIndex2007.horizontal, ((CollectionExtended<IBorder>)style.Borders())[7].LineStyle, ((CollectionExtended<IBorder>)style.Borders())[7].OColor);
        }
        writer.WriteEndElement();

    }

    /// <summary>
    /// Writes one side element named after the BorderIndex2007 value. A None line style writes
    /// nothing at all, so sides without a line are left out of the border element. The style
    /// attribute is the camel-cased LineStyleType name, followed by its color child.
    /// </summary>
    private void FillBorderTag(XmlWriter writer, BorderIndex2007 borderType, MellaRio.LineStyleType style, OColor color)
    {
        if (writer == null)
            throw new ArgumentNullException();
        const string strColor = "color";
        if (style == MellaRio.LineStyleType.None)
            return;
        writer.WriteStartElement(borderType.ToString());

        string styleString = style.ToString();
        styleString = ToCamelCase(styleString);
        writer.WriteAttributeString("style", styleString);
        WriteColor(writer, strColor, color);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Does nothing unless the rule has a pattern format; otherwise it writes two nested elements
    /// holding the pattern and its colors.
    /// </summary>
    private void WriteFill(XmlWriter writer, ConditionalFormatRule format)
    {
        if (writer == null)
            throw new ArgumentNullException();
        if (format == null)
            throw new ArgumentNullException();
        if (!format.IsPatternFormatPresent)
            return;
        const string strPatternType = "patternType";
        writer.WriteStartElement("");
        writer.WriteStartElement("");

        // A None pattern gets a patternType attribute only when the foreground is the known color
        // value 65 and the background is the known color value 64. Any other None pattern gets no
        // attribute, and a non-None pattern always gets its own pattern name.
        if (format.FillPattern == ExcelPatternType.None
            && format.OColor.ColorType == MellaRio.ColorType.Known && format.OColor.Value == 65
            && format.BackColorObject.ColorType == MellaRio.ColorType.Known && format.BackColorObject.Value == 64)
        {
            writer.WriteAttributeString(strPatternType, GetPatternName(ExcelPatternType.None));
        }
        else if (format.FillPattern != ExcelPatternType.None)
        {
            writer.WriteAttributeString(strPatternType, GetPatternName(format.FillPattern));
        }
        OColor forecolor = format.OColor;
        OColor backcolor = format.BackColorObject;
        // The foreground color is written unless it is the known color value 65; the background
        // color is always written.
        if (forecolor.ColorType != MellaRio.ColorType.Known || forecolor.Value != 65)
            WriteColor(writer, strPatternType, forecolor);
        WriteColor(writer, strPatternType, backcolor);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the rule's font element only when a font format is present. Bold, italic and
    /// strike-through become empty elements, while underline and color are written only when set.
    /// </summary>
    private void WriteFont(XmlWriter writer, ConditionalFormatRule format)
    {
        if (writer == null)
            throw new ArgumentNullException();
        if (format == null)
            throw new ArgumentNullException();
        if (!format.IsFontFormatPresent)
            return;
        const string val = "val";
        writer.WriteStartElement("font");

        if (format.IsBold)
        {
            writer.WriteElementString("b", string.Empty);
        }
        if (format.IsItalic)
        {
            writer.WriteElementString("i", string.Empty);
        }
        FontUnderlineType underline = format.Underline;
        if (underline != FontUnderlineType.None)
        {
            writer.WriteStartElement("u");
            // An underline value outside the defined enum members falls back to Single before
            // being camel-cased into the val attribute.
            if (!Enum.IsDefined(typeof(FontUnderlineType), underline))
            {
                underline = FontUnderlineType.Single;
            }
            string fsValueString = underline.ToString();
            fsValueString = ToCamelCase(fsValueString);
            writer.WriteAttributeString(val, fsValueString);
            writer.WriteEndElement();
        }
        if (format.IsStrikeThrough)
        {
            writer.WriteElementString("strike", string.Empty);
        }
        // The font color is written only when FontKnownColor is neither the cast value -1 nor
        // None; the color itself comes from FontColorObject.
        if (format.FontKnownColor != (ExcelColors)(-1) && format.FontKnownColor != ExcelColors.None)
        {
            WriteColor(writer, "color", format.FontColorObject);
        }
        writer.WriteEndElement();
    }

}
