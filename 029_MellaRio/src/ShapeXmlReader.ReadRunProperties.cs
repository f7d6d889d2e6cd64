/*
 * Parses DrawingML run properties and gradient fills from an XmlReader into chart text and fill
 * objects. ReadRunProperties first pushes any inherited TextSettings onto the text area through
 * ApplyFontSettings. It then lets the element's attributes and its latin, solidFill and uFill
 * children override those settings, so values in the XML win over inherited ones.
 * ApplyFontSettingsToWorkbook copies settings onto a font; given a workbook and data labels that
 * still use the workbook's first font, it builds a new workbook font instead of editing the shared
 * one. ReadGradientStops walks a gradFill element and collects its stop list, linear angle and
 * path data.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Reads a run-properties element whose attributes sit on the current reader node; reader and
    /// textArea must be non-null, and worksheetReader is used only by the fill children.
    /// </summary>
    public static void ReadRunProperties(XmlReader reader, IChartTextAreaExtended textArea, WorksheetXmlReader worksheetReader, TextSettings settings)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (textArea == null)
        {
            throw new ArgumentNullException("textArea");
        }

        // Settings are applied before any attribute is read, so each attribute that is present
        // overrides the inherited value.
        ApplyFontSettings(textArea, settings);

        // lang stores the language and, only when no font name is set yet, falls back to the
        // workbook's minor font registered under "lt".
        if (reader.MoveToAttribute("lang"))
        {
            textArea.Font.Language = reader.Value;
            XlsFont minorFont = null;
            if (workbook.MinorFonts != null
                && workbook.MinorFonts.TryGetValue("lt", out minorFont)
                && textArea.FontName == null)
            {
                textArea.FontName = minorFont.FontName;
            }
        }

        // XmlConvert accepts "true"/"false" and "1"/"0". When b is absent, bold is cleared only if
        // no settings were given; otherwise the value from settings stays, and italic has no such
        // reset.
        if (reader.MoveToAttribute("b"))
        {
            textArea.IsBold = XmlConvert.ToBoolean(reader.Value);
        }
        else if (settings == null)
        {
            textArea.IsBold = false;
        }

        if (reader.MoveToAttribute("i"))
        {
            textArea.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("strike"))
        {
            // Any value other than "noStrike", for example "sngStrike", turns strikethrough on and
            // keeps the raw value as the type; "noStrike" leaves StrikethroughType untouched.
            textArea.IsStrikethrough = (reader.Value != "noStrike");
            if (textArea.IsStrikethrough)
            {
                textArea.StrikethroughType = reader.Value;
            }
        }

        if (reader.MoveToAttribute("sz"))
        {
            // sz is in hundredths of a point, so "1100" becomes 11.0; a non-integer value makes
            // int.Parse throw FormatException.
            textArea.Size = int.Parse(reader.Value) / 100d;
        }

        // Only "sng" and "dbl" map to the enum; any other value, including "none", is kept as a
        // raw string on Font.UnderLineType and Underline is left as it was.
        if (reader.MoveToAttribute("u"))
        {
            if (reader.Value == "sng")
            {
                textArea.Underline = FontUnderlineType.Single;
            }
            else if (reader.Value == "dbl")
            {
                textArea.Underline = FontUnderlineType.Double;
            }
            else if (reader.Value != null)
            {
                textArea.Font.UnderLineType = reader.Value;
            }
        }

        // Returns to the element node after reading attributes, since IsEmptyElement and Skip act
        // on the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            // An empty element has no children, so Skip moves straight past it.
            reader.Skip();
            return;
        }

        reader.Read();
        // Loops over children until the run-properties end element; whitespace and other
        // non-element nodes are skipped.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == "latin")
            {
                // The raw typeface goes to ActualFontName, while FontName gets whatever
                // ResolveFontName returns for it.
                textArea.Font.HasLatin = true;
                if (reader.MoveToAttribute("typeface"))
                {
                    textArea.Font.ActualFontName = reader.Value;
                    textArea.FontName = ResolveFontName(reader.Value);
                    // Moves back to the element so the following Skip consumes the whole latin
                    // element rather than acting on the attribute.
                    reader.MoveToElement();
                }
                reader.Skip();
            }
            else if (localName == "solidFill")
            {
                // The colour is read into the text area's existing OColor and then converted
                // against a workbook: the chart area's parent workbook, else the active
                // worksheet's workbook; with neither, Color is left unchanged.
                OColor fillColor = textArea.OColor;
                ReadColor(reader, worksheetReader, fillColor);
                IWorkbook fillWorkbook = null;
                if (textArea is XlsChartTextArea)
                {
                    fillWorkbook = ((XlsChartTextArea)textArea).ParentWorkbook;
                }
                else if (worksheetReader.GetActiveWorksheet() != null)
                {
                    fillWorkbook = worksheetReader.GetActiveWorksheet().Workbook;
                }
                if (fillWorkbook != null)
                {
                    textArea.Color = fillColor.ToDrawingColor(fillWorkbook);
                }
                // An explicit solid fill marks a chart text area as no longer auto-coloured.
                if (textArea is XlsChartTextArea)
                {
                    ((XlsChartTextArea)textArea).IsAutoColor = false;
                }
            }
            else if (localName == "uFill")
            {
                textArea.Font.HasUnderLineFill = true;
                // The underline colour starts empty and is written to the font only when a
                // workbook is available for the conversion.
                OColor underlineColor = (OColor)Color.Empty;
                ReadColorValue(reader, worksheetReader, underlineColor);
                IWorkbook underlineWorkbook = null;
                if (textArea is XlsChartTextArea)
                {
                    underlineWorkbook = ((XlsChartTextArea)textArea).ParentWorkbook;
                }
                else if (worksheetReader.GetActiveWorksheet() != null)
                {
                    underlineWorkbook = worksheetReader.GetActiveWorksheet().Workbook;
                }
                if (underlineWorkbook != null)
                {
                    textArea.Font.UnderLineColor = underlineColor.ToDrawingColor(underlineWorkbook);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the run-properties end element.
        reader.Skip();
    }

    /// <summary>
    /// Passes no workbook, so the data-label branch of ApplyFontSettingsToWorkbook is never taken
    /// from here.
    /// </summary>
    internal static void ApplyFontSettings(IInternalFont font, TextSettings settings)
    {
        ApplyFontSettingsToWorkbook(font, settings, null);
    }

    /// <summary>
    /// With null settings nothing changes; each setting is copied only when it has a value, so
    /// unset fields keep the font's current state.
    /// </summary>
    internal static void ApplyFontSettingsToWorkbook(IInternalFont font, TextSettings settings, IWorkbook parentWorkbook)
    {
        // Data labels whose font still equals the workbook's first inner font get a fresh workbook
        // font instead, so that shared font is not edited; the cast requires parentWorkbook to be
        // an XlsWorkbook.
        if (settings != null
            && parentWorkbook != null
            && font is XlsChartDataLabels
            && font.Font.Equals(((XlsWorkbook)parentWorkbook).InnerFonts[0]))
        {
            // Bold, italic, size, name and colour go onto the new font, while strike, language and
            // the flag fields are written directly to the label font.
            IFont excelFont = parentWorkbook.CreateFont();
            font.Font.TextSettings = settings;

            if (settings.Bold.HasValue)
            {
                excelFont.IsBold = settings.Bold.Value;
            }
            if (settings.Italic.HasValue)
            {
                excelFont.IsItalic = settings.Italic.Value;
            }
            if (settings.FontSize.HasValue)
            {
                excelFont.Size = (float)settings.FontSize.Value;
            }
            if (settings.FontName != null)
            {
                excelFont.FontName = settings.FontName;
            }
            if (settings.Striked.HasValue)
            {
                font.IsStrikethrough = settings.Striked.Value;
                font.StrikethroughType = settings.StrikeType;
            }
            if (settings.Language != null)
            {
                font.Font.Language = settings.Language;
                XlsFont minorFont = null;
                // A language setting makes the "lt" minor font name replace the font name, even
                // one set from FontName just above.
                if (workbook.MinorFonts.TryGetValue("lt", out minorFont))
                {
                    excelFont.FontName = minorFont.FontName;
                }
            }
            if (settings.FontColor.HasValue)
            {
                excelFont.Color = settings.FontColor.Value;
            }
            if (settings.HasLatin.HasValue)
            {
                font.Font.HasLatin = settings.HasLatin.Value;
            }
            if (settings.HasComplexScripts.HasValue)
            {
                font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
            }
            if (settings.HasEastAsianFont.HasValue)
            {
                font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
            }
            if (settings.ActualFontName != null)
            {
                font.Font.ActualFontName = settings.ActualFontName.ToString();
            }
            // Underline details apply only when Underline is true; false or unset leaves all
            // underline fields alone.
            if (settings.Underline.HasValue && settings.Underline.Value)
            {
                font.Font.HasUnderLineFill = true;
                if (settings.UnderlineType != null)
                {
                    font.Font.UnderLineType = settings.UnderlineType;
                }
                if (settings.UnderlineColor.HasValue)
                {
                    font.Font.UnderLineColor = settings.UnderlineColor.Value;
                }
            }

            ((XlsChartDataLabels)font).TextArea.SetFont(excelFont);
            return;
        }

        if (settings == null)
        {
            return;
        }

        font.Font.TextSettings = settings;

        if (settings.Bold.HasValue)
        {
            font.IsBold = settings.Bold.Value;
        }
        if (settings.Italic.HasValue)
        {
            font.IsItalic = settings.Italic.Value;
        }
        if (settings.FontSize.HasValue)
        {
            font.Size = (float)settings.FontSize.Value;
        }
        if (settings.FontName != null)
        {
            font.FontName = settings.FontName;
        }
        if (settings.Striked.HasValue)
        {
            font.IsStrikethrough = settings.Striked.Value;
            font.StrikethroughType = settings.StrikeType;
        }
        if (settings.Language != null)
        {
            font.Font.Language = settings.Language;
            XlsFont minorFont = null;
            // As above, the minor font name overrides any FontName copied a few lines earlier.
            if (workbook.MinorFonts.TryGetValue("lt", out minorFont))
            {
                font.FontName = minorFont.FontName;
            }
        }
        if (settings.FontColor.HasValue)
        {
            font.Font.Color = settings.FontColor.Value;
        }
        if (settings.HasLatin.HasValue)
        {
            font.Font.HasLatin = settings.HasLatin.Value;
        }
        if (settings.HasComplexScripts.HasValue)
        {
            font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
        }
        if (settings.HasEastAsianFont.HasValue)
        {
            font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
        }
        if (settings.ActualFontName != null)
        {
            font.Font.ActualFontName = settings.ActualFontName.ToString();
        }
        if (settings.Underline.HasValue && settings.Underline.Value)
        {
            font.Font.HasUnderLineFill = true;
            if (settings.UnderlineType != null)
            {
                font.Font.UnderLineType = settings.UnderlineType;
            }
            if (settings.UnderlineColor.HasValue)
            {
                font.Font.UnderLineColor = settings.UnderlineColor.Value;
            }
        }
    }

    /// <summary>
    /// Expects the reader on a gradFill start element and throws XmlException otherwise; returns
    /// null when no gsLst child is present, and lin and path write onto the stops built for gsLst.
    /// </summary>
    public static GradientStops ReadGradientStops(XmlReader reader, WorksheetXmlReader worksheetReader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "gradFill")
        {
            throw new XmlException("reader");
        }

        GradientStops gradientStops = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes are stepped over with Read rather than Skip.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string text = reader.LocalName;
            if (text == "gsLst")
            {
                gradientStops = ReadGradientStops2(reader, worksheetReader);
            }
            else if (text == "lin")
            {
                gradientStops.GradientType = GradientType.Liniar;
                if (reader.MoveToAttribute("ang"))
                {
                    // ang is stored as the parsed integer without scaling; DrawingML gives it in
                    // 60000ths of a degree.
                    gradientStops.Angle = int.Parse(reader.Value);
                }
                // Moves to the next node after the lin element.
                reader.Read();
            }
            else if (text == "path")
            {
                ReadGradientFill(reader, gradientStops);
            }
            else
            {
                reader.Skip();
            }
        }
        // Steps past the gradFill end element before returning.
        reader.Read();
        return gradientStops;
    }
}
