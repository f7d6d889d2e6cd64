/*
 * Reads one XML style element's attributes into an ExtendedFormat2, with separate readers for
 * alignment, font, fill and number-format settings. Each reader first rejects a null reader or
 * format, then returns at once if the element has no attributes. Otherwise it looks up each
 * attribute by name with MoveToAttribute and converts the value with XmlConvert, Enum.Parse or a
 * lookup table. It then moves the reader back to the element so the caller resumes from there. For
 * cell-type formats, each reader finally clears the matching include flag on the format.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderReader : XlsObject
{
    /// <summary>
    /// An element with no attributes returns before MoveToElement and before the include flag is
    /// touched, so the format keeps its existing alignment flag.
    /// </summary>
    private void ReadAlignment(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 17));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 17));
        }
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            double num = 0;
            // If TryParse fails, num stays 0 and the rotation becomes 0 instead of throwing.
            double.TryParse(reader.Value, out num);
            int rotation;
            // Negative angles are mapped above 90, so -45 becomes 90 - (-45) = 135; non-negative
            // angles are truncated, so 30.7 becomes 30.
            if (num < 0.0)
            {
                rotation = (int)(90.0 - num);
            }
            else
            {
                rotation = (int)num;
            }
            format.SetRotation(rotation);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
            // whitespace allowed) and throws FormatException on anything else.
            format.SetShrinkToFit(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            format.SetIndent(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            // The parse ignores case, but an unknown name makes Enum.Parse throw
            // ArgumentException.
            format.SetReadingOrder((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            format.SetWrapText(XmlConvert.ToBoolean(reader.Value));
        }
        // This check runs after the angle attribute, so a true value here overrides any parsed
        // rotation with 255.
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            if (XmlConvert.ToBoolean(reader.Value))
            {
                format.SetRotation(255);
            }
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            format.SetHorizontalAlignment(HorizontalAlignLookup[reader.Value]);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 17), RecordTableEnumerator.GetString(string.Empty, 17)))
        {
            format.SetVerticalAlignment(VerticalAlignLookup[reader.Value]);
        }

        // Returns the reader from its last attribute to the owning element so the caller's next
        // read starts from the element.
        reader.MoveToElement();
        if (format.GetXfType() == XfType.Cell)
        {
            format.SetIncludeAlignment(false);
        }
    }

    /// <summary>
    /// Builds a new font from the attributes and registers it with the parent workbook's font
    /// collection. The resulting font's index is then stored on the format through SetFormatIndex.
    /// </summary>
    private void ReadFont(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 4));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 4));
        }
        if (reader.AttributeCount == 0)
        {
            return;
        }

        // The font is created against the workbook's InnerFonts collection but is not part of that
        // collection until the Add call below.
        IFont iFont = new XlsFont(ReservedHandle, format.GetParentWorkbook().InnerFonts);
        XlsFont xlsFont;

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            iFont.IsBold = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            iFont.Color = ParseColor(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            string value = reader.Value;
            iFont.FontName = value;
        }
        else
        {
            // When the name attribute is missing, a fixed default name is assigned, so the font
            // always has a name.
            iFont.FontName = RecordTableEnumerator.GetString(string.Empty, 4);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            iFont.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            ((XlsFont)iFont).MacOSOutlineFont = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            ((XlsFont)iFont).MacOSShadow = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            // The size is parsed as a double and truncated, so "10.5" gives 10.
            iFont.Size = (int)XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            iFont.IsStrikethrough = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            iFont.Underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), reader.Value, true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 4), RecordTableEnumerator.GetString(string.Empty, 4)))
        {
            // ApplyVerticalAlign returns the font to use from here on, which is why its result
            // replaces iFont.
            iFont = ApplyVerticalAlign(iFont, reader.Value);
        }

        // A format with a non-zero extended index gets its font through InnerFonts.Add, which
        // returns the font whose Index is stored. A format with index 0 instead copies the parsed
        // settings over the workbook's first font and reuses that font's index.
        if (format.GetExtendedIndex() != 0)
        {
            iFont = format.GetParentWorkbook().InnerFonts.Add(iFont);
            format.SetFormatIndex(((IInternalFont)iFont).Index);
        }
        else
        {
            xlsFont = (XlsFont)iFont;
            xlsFont.CopyTo((XlsFont)format.GetParentWorkbook().InnerFonts[0]);
            format.SetFormatIndex(((IInternalFont)format.GetParentWorkbook().InnerFonts[0]).Index);
        }

        reader.MoveToElement();
        if (format.GetXfType() == XfType.Cell)
        {
            format.SetIncludeFont(false);
        }
    }

    /// <summary>
    /// The fill colour and the pattern colour are each converted by ParseColor. The pattern comes
    /// from a name table, not an enum parse.
    /// </summary>
    private void ReadFill(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 2));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 2));
        }
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 2), RecordTableEnumerator.GetString(string.Empty, 2)))
        {
            format.SetFillColor(ParseColor(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 2), RecordTableEnumerator.GetString(string.Empty, 2)))
        {
            format.SetPatternColor(ParseColor(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 2), RecordTableEnumerator.GetString(string.Empty, 2)))
        {
            // The pattern value is the name's position in BorderLineNames.PatternNames; a name not
            // in that array gives -1, which is cast to ExcelPatternType unchanged.
            format.SetFillPattern((ExcelPatternType)Array.IndexOf<string>(BorderLineNames.PatternNames, reader.Value));
        }

        reader.MoveToElement();
        if (format.GetXfType() == XfType.Cell)
        {
            format.SetIncludePatterns(false);
        }
    }

    /// <summary>
    /// Unlike the other readers, this one sets a default format string before checking attributes.
    /// An element with no attributes still receives that default, then returns before the include
    /// flag or MoveToElement.
    /// </summary>
    private void ReadStringValue(XmlReader reader, ExtendedFormat2 format)
    {
        string text = null;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 16));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString(string.Empty, 16));
        }

        format.SetFormatString(RecordTableEnumerator.GetString(string.Empty, 16));
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString(string.Empty, 16), RecordTableEnumerator.GetString(string.Empty, 16)))
        {
            text = reader.Value;
            // Known names are replaced by their mapped format string; any other value is used as
            // written.
            if (StringValueLookup.ContainsKey(text))
            {
                text = StringValueLookup[text];
            }
            format.SetFormatString(text);
        }

        // Here the include flag is cleared before the reader returns to the element, the reverse
        // of the other readers' order. Neither step depends on the other.
        if (format.GetXfType() == XfType.Cell)
        {
            format.SetIncludeNumberFormat(false);
        }
        reader.MoveToElement();
    }
}
