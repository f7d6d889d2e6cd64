/*
 * Serializes workbook formatting into spreadsheet XML through an XmlWriter that the caller has
 * already opened: a font's properties, colors, the number formats, and a deduplicated fill table.
 * Each writer method opens its own element, writes child elements or attributes, and closes that
 * element, so calls can nest inside whatever element the caller has open. WriteFont and
 * WritePatternFill hand color output to WriteColor. WriteFills builds the fill list from the
 * workbook's extended formats, writes each unique fill through WriteFill, and returns the fill
 * index chosen for each extended format. The workbook field is the only shared state these methods
 * read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
    /// <summary>
    /// Writes the flag children first (b, i, u, strike), then sz, the name element, charset, color,
    /// vertAlign and scheme, and closes elementName last. Child elements are emitted only when the
    /// property differs from its plain value, apart from sz and the name element, which are always
    /// written.
    /// </summary>
    private void WriteFont(XmlWriter xmlWriter, IFont font, String elementName)
    {
        FontUnderlineType underline = default;
        String nameElement = default;
        Int32 charSet = default;
        String scheme = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        if (font == null)
            throw new ArgumentNullException(nameof(font));

        xmlWriter.WriteStartElement(elementName);

        if (font.IsBold)
            xmlWriter.WriteElementString("b", String.Empty);

        if (font.IsItalic)
            xmlWriter.WriteElementString("i", String.Empty);

        underline = font.Underline;

        if (underline != FontUnderlineType.None)
        {
            xmlWriter.WriteStartElement("u");
            String str = underline.ToString();
            // Lowercases only the first character of the enum name, so a name shaped like AbcDef
            // is written as abcDef.
            str = str[0].ToString().ToLower() + str.Remove(0, 1);

            xmlWriter.WriteAttributeString("val", str);
            xmlWriter.WriteEndElement();
        }

        if (font.IsStrikethrough)
            xmlWriter.WriteElementString("strike", font.StrikethroughType);

        xmlWriter.WriteStartElement("sz");
        // XmlConvert formats the size without regard to the current culture, so 10.5 is always
        // written with a dot.
        xmlWriter.WriteAttributeString("val", XmlConvert.ToString(font.Size));
        xmlWriter.WriteEndElement();

        nameElement = "rFont";
        if (elementName == "color")
            nameElement = "color";

        xmlWriter.WriteStartElement(nameElement);
        xmlWriter.WriteAttributeString("val", font.FontName);
        xmlWriter.WriteEndElement();

        // A charset of 1 is left out of the output; any other value, including 0, is written.
        charSet = (font as XlsFont).CharSet;

        if (charSet != 1)
        {
            xmlWriter.WriteStartElement("charset");
            xmlWriter.WriteAttributeString("val", charSet.ToString());
            xmlWriter.WriteEndElement();
        }

        // The color written comes from the font's OColor, but whether it is written at all depends
        // on KnownColor.
        if (font.KnownColor != ExcelColors.None)
            WriteColor(xmlWriter, "color", (font as IInternalFont).Font.OColor);

        if (font.VerticalAlignment != FontVertialAlignmentType.Baseline)
        {
            xmlWriter.WriteStartElement("vertAlign");
            xmlWriter.WriteAttributeString("val", font.VerticalAlignment.ToString().ToLower(CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();
        }

        scheme = (font as XlsFont).Scheme;

        if (!String.IsNullOrEmpty(scheme))
        {
            xmlWriter.WriteStartElement("scheme");
            xmlWriter.WriteAttributeString("val", scheme.ToLower(CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Chooses exactly one selector attribute from the color type: indexed and theme take the
    /// decimal value, rgb takes uppercase hex, so 16711680 becomes FF0000. Any other color type
    /// writes no selector attribute, only the element and the tint step.
    /// </summary>
    private void WriteColor(XmlWriter xmlWriter, String elementName, OColor color)
    {
        MellaRio.ColorType colorType;

        xmlWriter.WriteStartElement(elementName);

        colorType = color.ColorType;

        switch (colorType)
        {
            case MellaRio.ColorType.Known:
                xmlWriter.WriteAttributeString("indexed", color.Value.ToString());
                break;
            case MellaRio.ColorType.RGB:
                xmlWriter.WriteAttributeString("rgb", color.Value.ToString("X"));
                break;
            case MellaRio.ColorType.Theme:
                xmlWriter.WriteAttributeString("theme", color.Value.ToString());
                break;
        }
        // The tint is handed to WriteAttribute together with 0d.
        WriteAttribute(xmlWriter, "tint", color.Tint, 0d);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Only the 2007-version format records are written; when there are none, no numFmts element
    /// appears at all.
    /// </summary>
    private void WriteNumberFormats(XmlWriter xmlWriter)
    {
        List<FormatRecord2> formats = default;
        Int32 count = default, index = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        formats = workbook.InnerFormats.GetRecordsForVersion(ExcelVersion.Version2007);
        count = formats.Count;

        if (count != 0)
        {
            xmlWriter.WriteStartElement("numFmts");
            xmlWriter.WriteAttributeString("count", count.ToString());

            for (index = 0; index < count; index++)
                WriteNumberFormat(xmlWriter, formats[index]);

            xmlWriter.WriteEndElement();
        }
    }

    private void WriteNumberFormat(XmlWriter xmlWriter, FormatRecord2 format)
    {
        String formatText = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        if (format == null)
            throw new ArgumentNullException("format");

        xmlWriter.WriteStartElement("numFmt");
        xmlWriter.WriteAttributeString("numFmtId", format.Index.ToString());
        formatText = format.FormatText;

        // When the stored text equals the string returned by RecordTableEnumerator.b with argument
        // 7, the attribute gets a fresh result of that same call instead of the stored text.
        if (format.FormatText.Equals(RecordTableEnumerator.b("", 7)))
            formatText = RecordTableEnumerator.b("", 7);

        xmlWriter.WriteAttributeString("formatCode", formatText);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The returned array has one entry per extended format, holding the position of its fill in
    /// the written list.
    /// </summary>
    private Int32[] WriteFills(XmlWriter xmlWriter)
    {
        Dictionary<XlsFill, Int32> fillIndexByFill = default;
        XfRecordCollection formats = default;
        Int32 count = default;
        Int32[] fillIndexes = default;
        XlsFill[] uniqueFills = default;
        Int32 lastIndex = default;
        XlsFill fill = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        fillIndexByFill = new Dictionary<XlsFill, Int32>();

        formats = workbook.InnerExtFormats;
        count = formats.Count;
        fillIndexes = new Int32[count];
        uniqueFills = new XlsFill[count];

        // -1 means no fill has been added yet. The method keys on this value and on 0 and 1 to
        // insert two fixed fills before any format's fill.
        lastIndex = -1;

        for (Int32 i = 0; i < count; i++)
        {
            // Step one: the first reserved fill, with pattern None, is added as index 0.
            if (lastIndex == -1)
            {
                fill = new XlsFill();
                fill.Pattern = ExcelPatternType.None;
                fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
                fill.OColor.SetKnownColor(ExcelColors.None);
            }
            else if (lastIndex == 0)
            {
                fill = new XlsFill();
                fill.Pattern = ExcelPatternType.Percent10;
                fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
                fill.OColor.SetKnownColor(ExcelColors.None);
            }
            else
                fill = new XlsFill(formats.GetAt(i));

            // Equal fills share an index. This depends on how XlsFill implements Equals and
            // GetHashCode.
            if (fillIndexByFill.ContainsKey(fill))
                fillIndexes[i] = fillIndexByFill[fill];
            else
            {
                lastIndex = fillIndexByFill.Count;
                fillIndexByFill.Add(fill, lastIndex);
                // Two reserved entries come on top of one per format, so the array can fill up and
                // is grown by one slot.
                if (lastIndex >= uniqueFills.Length)
                    Array.Resize(ref uniqueFills, lastIndex + 1);
                uniqueFills[lastIndex] = fill;
                fillIndexes[i] = lastIndex;

                // After each reserved fill is added, i steps back so the same format is processed
                // again. Trace: i=0 adds index 0, i=0 again adds index 1, and on the third pass
                // format 0's own fill overwrites fillIndexes[0].
                if (lastIndex == 0 || lastIndex == 1)
                    i--;
            }
        }

        xmlWriter.WriteStartElement("fills");
        // The count is lastIndex + 1, the number of unique fills. With zero formats the loop never
        // runs, lastIndex stays -1, and count 0 is written with no children.
        xmlWriter.WriteAttributeString("count", (lastIndex + 1).ToString());

        for (Int32 n = 0; n <= lastIndex; n++)
            WriteFill(xmlWriter, uniqueFills[n]);

        xmlWriter.WriteEndElement();
        return fillIndexes;
    }

    /// <summary>
    /// Gradient fills go to WriteGradientFill2 and every other pattern goes to WritePatternFill,
    /// both inside one wrapper element.
    /// </summary>
    private void WriteFill(XmlWriter xmlWriter, XlsFill fill)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        if (fill == null)
            throw new ArgumentNullException("pattern");

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 2));

        if (fill.Pattern != ExcelPatternType.Gradient)
            WritePatternFill(xmlWriter, fill);
        else
        {
            WriteGradientFill2(xmlWriter, fill);
        }

        xmlWriter.WriteEndElement();
    }

    private void WritePatternFill(XmlWriter xmlWriter, XlsFill fill)
    {
        OColor color = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        if (fill == null)
            throw new ArgumentNullException("pattern");

        xmlWriter.WriteStartElement("patternFill");
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 6), GetPatternName(fill.Pattern));

        // A solid fill always writes both colors. OColor goes under the element named by the same
        // b("", 6) call used for the pattern attribute, and the pattern color goes under bgColor.
        if (fill.Pattern == ExcelPatternType.Solid)
        {
            WriteColor(xmlWriter, RecordTableEnumerator.b("", 6), fill.OColor);
            WriteColor(xmlWriter, "bgColor", fill.PatternColorObject);
        }
        else
        {
            color = fill.PatternColorObject;
            // For non-solid patterns the colors are swapped. The pattern color is skipped only
            // when it is a known color resolving to None, and OColor is skipped only when it is a
            // known color resolving to BlackCustom.
            if (color.ColorType != MellaRio.ColorType.Known ||
                color.ResolveKnownColor(workbook) != ExcelColors.None)
                WriteColor(xmlWriter, RecordTableEnumerator.b("", 6), color);

            color = fill.OColor;
            if (color.ColorType != MellaRio.ColorType.Known ||
                color.ResolveKnownColor(workbook) != ExcelColors.BlackCustom)
                WriteColor(xmlWriter, "bgColor", color);
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteGradientFill2(XmlWriter xmlWriter, XlsFill fill)
    {
        GradientStyleType gradientStyle = default;

        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");

        if (fill == null)
            throw new ArgumentNullException("pattern");

        xmlWriter.WriteStartElement("gradientFill");
        gradientStyle = fill.GradientStyle;

        // Corner and center styles both take the path-gradient serializer; every other style goes
        // to WriteGradientFill, and all of them stay inside the same gradientFill element.
        switch (gradientStyle)
        {
            case GradientStyleType.From_Corner:
                SerializePathGradient(xmlWriter, fill);
                break;

            case GradientStyleType.From_Center:
                SerializePathGradient(xmlWriter, fill);
                break;

            default:
                WriteGradientFill(xmlWriter, fill);
                break;
        }

        xmlWriter.WriteEndElement();
    }
}
