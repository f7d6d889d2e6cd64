using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlExporter : IDisposable
{
    private const string PointUnit = "pt";
    private const string PixelUnit = "px";
    private const string EmUnit = "em";
    private const LicenseType FullLicenseType = (LicenseType)2;

    private XmlTextWriter xmlWriter;
    private Dictionary<string, LinkedList<string>> styles;
    private int[,] cellSpans;
    private List<MergeCellsRecord.CellRange2> mergedRanges;
    private string currentStyle;
    private ConversionMode mode;
    private TextMeasurer textMeasurer;
    private InternalLicense license;
    private static readonly object syncRoot = new object();
    private static Dictionary<ImageFormat, string> mimeTypes;
    private StringBuilder styleBuilder = new StringBuilder();

    internal InternalLicense License
    {
        get { return license; }
        set { license = value; }
    }

    private XmlTextWriter Writer
    {
        get { return xmlWriter; }
    }

    public SpreadsheetXmlExporter()
    {
        textMeasurer = new TextMeasurer();
    }

    public void Save(Stream stream, XlsWorkbook workbook, string outputDirectory, HTMLOptions options)
    {
        mode = ConversionMode.Workbook;
        xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
        styles = new Dictionary<string, LinkedList<string>>();
        mergedRanges = new List<MergeCellsRecord.CellRange2>();
        WriteDocumentStart();
        WriteFrameset(workbook, outputDirectory, options);
        WriteSheetIndex(workbook, outputDirectory);
        WriteWorksheetFiles(workbook, outputDirectory, options);
    }

    public void Save(Stream stream, XlsWorksheet worksheet, string outputDirectory, HTMLOptions options)
    {
        mode = ConversionMode.Worksheet;
        xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
        styles = new Dictionary<string, LinkedList<string>>();
        mergedRanges = new List<MergeCellsRecord.CellRange2>();
        WriteDocumentStart();
        WriteStyleSheet(worksheet, options, xmlWriter);
        Writer.WriteEndElement();
        WriteEvaluationWarning(Writer);
        Writer.WriteStartElement(ElementNames.BodyElement);
        // the sheet-body writer (WriteWorksheetBody: table, rows, cells, pictures) is held by no file
#if MELLARIO_UNSETTLED_HTMLSHEETBODY
        WriteWorksheetBody(worksheet, outputDirectory, options, xmlWriter);
#endif
        Writer.WriteEndElement();
        CloseElement();
    }

    private void WriteEvaluationWarning(XmlTextWriter writer)
    {
        LicenseType licenseType;
        if (license != null && LicenseHelper.ValidateAssemblyList(license))
        {
            licenseType = FullLicenseType;
        }
        else
        {
            System.ComponentModel.License componentLicense = null;
            LicenseManager.IsValid(typeof(Workbook), this, out componentLicense);
            licenseType = LicenseHelper.GetLicenseType(componentLicense);
        }

        if (licenseType == FullLicenseType)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 5));
        WriteEscaped(RecordTableEnumerator.b("", 5));
        writer.WriteEndElement();
    }

    private void WriteFrameset(XlsWorkbook workbook, string outputDirectory, HTMLOptions options)
    {
        string folderName = new DirectoryInfo(outputDirectory).Name;
        Writer.WriteStartElement(ElementNames.FramesetElement);
        Writer.WriteAttributeString(AttributeNames.ColumnsAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteAttributeString(AttributeNames.LanguageAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteStartElement(ElementNames.FrameElement);
        string firstSheetFile = string.Format(RecordTableEnumerator.b("", 8), workbook.Worksheets[0].Name);
        Writer.WriteAttributeString(AttributeNames.SourceAttribute, Path.Combine(folderName, firstSheetFile));
        Writer.WriteAttributeString(AttributeNames.MarginAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteAttributeString(AttributeNames.ScrollingAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteEndElement();
        Writer.WriteStartElement(ElementNames.FrameElement);
        Writer.WriteAttributeString(AttributeNames.SourceAttribute, Path.Combine(folderName, RecordTableEnumerator.b("", 8)));
        Writer.WriteAttributeString(AttributeNames.MarginAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteAttributeString(AttributeNames.ScrollingAttribute, RecordTableEnumerator.b("", 8));
        Writer.WriteEndElement();
        Writer.WriteStartElement(ElementNames.NoFramesElement);
        Writer.WriteStartElement(ElementNames.BodyElement);
        WriteEscaped(RecordTableEnumerator.b("", 8));
        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
    }

    private void WriteSheetIndex(XlsWorkbook workbook, string outputDirectory)
    {
        int sheetCount = workbook.Worksheets.Count;
        string indexPath = Path.Combine(outputDirectory, RecordTableEnumerator.b("", 16));
        FileStream stream = new FileStream(indexPath, FileMode.Create);
        xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
        Writer.WriteStartElement(ElementNames.HtmlElement);
        Writer.WriteStartElement(ElementNames.StyleElement);
        Writer.WriteAttributeString(AttributeNames.IndexAttribute, RecordTableEnumerator.b("", 16));

        WriteEscaped(ElementNames.TableElement);
        WriteEscaped(PunctuationTokens.Newline);
        WriteEscaped(AttributeNames.DisplayStyleAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.ListStyleAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.BorderCollapseAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.TextStyleAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(PunctuationTokens.BlockEnd);

        WriteEscaped(ElementNames.AnchorElement);
        WriteEscaped(PunctuationTokens.Newline);
        WriteEscaped(AttributeNames.SpanClassAttribute + PunctuationTokens.PropertySeparator + AttributeNames.ColonSeparator + PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.ColorAttribute + PunctuationTokens.PropertySeparator + RecordTableEnumerator.b("", 16) + PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.FontFamilyAttribute + PunctuationTokens.PropertySeparator + RecordTableEnumerator.b("", 16) + PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.TextDecorationAttribute + PunctuationTokens.PropertySeparator + AttributeNames.NoneValue + PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.FontSizeAttribute + PunctuationTokens.PropertySeparator + RecordTableEnumerator.b("", 16) + PunctuationTokens.Terminator);
        WriteEscaped(PunctuationTokens.BlockEnd);

        WriteEscaped(AttributeNames.HoverSelector);
        WriteEscaped(PunctuationTokens.Newline);
        WriteEscaped(AttributeNames.SpanClassAttribute + PunctuationTokens.PropertySeparator + AttributeNames.ColonSeparator + PunctuationTokens.Terminator);
        WriteEscaped(PunctuationTokens.BlockEnd);

        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Newline);
        WriteEscaped(AttributeNames.PositionAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(AttributeNames.AbsoluteValue);
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.BackgroundColorAttribute);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(AttributeNames.ContentFrameName);
        WriteEscaped(PunctuationTokens.PropertySeparator);
        WriteEscaped(RecordTableEnumerator.b("", 16));
        WriteEscaped(PunctuationTokens.Terminator);
        WriteEscaped(PunctuationTokens.BlockEnd);
        CloseElement();

        Writer.WriteStartElement(ElementNames.BodyElement);
        Writer.WriteAttributeString(AttributeNames.LeftMarginAttribute, RecordTableEnumerator.b("", 16));
        Writer.WriteAttributeString(AttributeNames.TopMarginAttribute, RecordTableEnumerator.b("", 16));
        Writer.WriteAttributeString(AttributeNames.PageOrientationAttribute, RecordTableEnumerator.b("", 16));
        Writer.WriteAttributeString(AttributeNames.BackgroundAttribute, RecordTableEnumerator.b("", 16));
        Writer.WriteStartElement(ElementNames.TableElement);
        Writer.WriteAttributeString(AttributeNames.BorderAttribute, RecordTableEnumerator.b("", 16));
        Writer.WriteStartElement(ElementNames.TableRowElement);
        Writer.WriteAttributeString(AttributeNames.IdAttribute, RecordTableEnumerator.b("", 16));

        for (int i = 0; i < sheetCount; i++)
        {
            Writer.WriteStartElement(ElementNames.TableCellElement);
            string sheetFile = string.Format(RecordTableEnumerator.b("", 16), workbook.Worksheets[i].Name);
            Writer.WriteStartElement(ElementNames.AnchorElement);
            Writer.WriteAttributeString(AttributeNames.HrefAttribute, sheetFile);
            Writer.WriteAttributeString(AttributeNames.TypeAttribute, AttributeNames.ContentFrameName);
            WriteEscaped(workbook.Worksheets[i].Name);
            Writer.WriteEndElement();
            Writer.WriteEndElement();
        }

        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
        Writer.Close();
    }

    private void WriteStyleSheet(XlsWorksheet worksheet, HTMLOptions options, XmlWriter writer)
    {
        Writer.WriteStartElement(ElementNames.StyleElement);
        Writer.WriteAttributeString(AttributeNames.IndexAttribute, RecordTableEnumerator.b("", 10));
        // the CSS builder (BuildStyleSheet) is held by no file
#if MELLARIO_UNSETTLED_HTMLSTYLESHEET
        string css = BuildStyleSheet(worksheet, options);
        Writer.WriteString(css);
#endif
        CloseElement();
    }

    private void WriteDocumentStart()
    {
        Writer.WriteStartElement(ElementNames.HtmlElement);
        Writer.WriteStartElement(ElementNames.HeadElement);
    }

    private void CloseElement()
    {
        Writer.WriteEndElement();
        Writer.Flush();
    }

    private Color ToOpaque(Color color)
    {
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    private string AppendBorderStyles(IXLSRange range, string style, ref int height, ref int width)
    {
        string noneStyle = RecordTableEnumerator.b("", 4);
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();

        Color topBorderColor = range.Style.Borders[BordersLineType.EdgeTop].Color;
        string topColor = topBorderColor.ToArgb() != 0
            ? topBorderColor.ToArgb().ToString(RecordTableEnumerator.b("", 4)).Substring(2)
            : RecordTableEnumerator.b("", 4);
        Color bottomBorderColor = range.Style.Borders[BordersLineType.EdgeBottom].Color;
        string bottomColor = bottomBorderColor.ToArgb() != 0
            ? bottomBorderColor.ToArgb().ToString(RecordTableEnumerator.b("", 4)).Substring(2)
            : RecordTableEnumerator.b("", 4);
        Color leftBorderColor = range.Style.Borders[BordersLineType.EdgeLeft].Color;
        string leftColor = leftBorderColor.ToArgb() != 0
            ? leftBorderColor.ToArgb().ToString(RecordTableEnumerator.b("", 4)).Substring(2)
            : RecordTableEnumerator.b("", 4);
        Color rightBorderColor = range.Style.Borders[BordersLineType.EdgeRight].Color;
        string rightColor = rightBorderColor.ToArgb() != 0
            ? rightBorderColor.ToArgb().ToString(RecordTableEnumerator.b("", 4)).Substring(2)
            : RecordTableEnumerator.b("", 4);

        int borderWidth = 0;
        if (topStyle != noneStyle)
        {
            borderWidth = (int)GetBorderWidth(topStyle);
            height -= borderWidth;
            if (borderWidth > 0 && topColor != RecordTableEnumerator.b("", 4))
            {
                style = style + AttributeNames.TopColorAttribute + PunctuationTokens.PropertySeparator + topColor + PunctuationTokens.Terminator
                    + AttributeNames.TopStyleAttribute + PunctuationTokens.PropertySeparator + GetBorderStyle(topStyle) + PunctuationTokens.Terminator
                    + AttributeNames.BottomBorderWidth + PunctuationTokens.PropertySeparator + borderWidth + PunctuationTokens.Terminator;
            }
        }

        if (bottomStyle != noneStyle)
        {
            borderWidth = (int)GetBorderWidth(bottomStyle);
            height -= borderWidth;
            if (borderWidth > 0 && bottomColor != RecordTableEnumerator.b("", 4))
            {
                style = style + AttributeNames.BottomColorAttribute + PunctuationTokens.PropertySeparator + bottomColor + PunctuationTokens.Terminator
                    + AttributeNames.TopBorderAttribute + PunctuationTokens.PropertySeparator + GetBorderStyle(bottomStyle) + PunctuationTokens.Terminator
                    + AttributeNames.BottomWidthAttribute + PunctuationTokens.PropertySeparator + borderWidth + PunctuationTokens.Terminator;
            }
        }

        if (leftStyle != noneStyle)
        {
            borderWidth = (int)GetBorderWidth(leftStyle);
            width -= borderWidth;
            if (borderWidth > 0 && leftColor != RecordTableEnumerator.b("", 4))
            {
                style = style + AttributeNames.LeftColorAttribute + PunctuationTokens.PropertySeparator + leftColor + PunctuationTokens.Terminator
                    + AttributeNames.RightBorderAttribute + PunctuationTokens.PropertySeparator + GetBorderStyle(leftStyle) + PunctuationTokens.Terminator
                    + AttributeNames.RightBorderWidth + PunctuationTokens.PropertySeparator + borderWidth + PunctuationTokens.Terminator;
            }
        }

        if (rightStyle != noneStyle)
        {
            borderWidth = (int)GetBorderWidth(rightStyle);
            width -= borderWidth;
            if (borderWidth > 0 && rightColor != RecordTableEnumerator.b("", 4))
            {
                style = style + AttributeNames.LeftStyleAttribute + PunctuationTokens.PropertySeparator + rightColor + PunctuationTokens.Terminator
                    + AttributeNames.RightStyleAttribute + PunctuationTokens.PropertySeparator + GetBorderStyle(rightStyle) + PunctuationTokens.Terminator
                    + AttributeNames.LeftBorderWidth + PunctuationTokens.PropertySeparator + borderWidth + PunctuationTokens.Terminator;
            }
        }

        return style;
    }

    private float GetBorderWidth(string lineStyle)
    {
        float width = 0f;
        if (lineStyle != null)
        {
            if (LookupTables.LookupTable189 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(RecordTableEnumerator.b("", 0), 0);
                table.Add(RecordTableEnumerator.b("", 0), 1);
                table.Add(RecordTableEnumerator.b("", 0), 2);
                table.Add(RecordTableEnumerator.b("", 0), 3);
                table.Add(RecordTableEnumerator.b("", 0), 4);
                table.Add(RecordTableEnumerator.b("", 0), 5);
                table.Add(RecordTableEnumerator.b("", 0), 6);
                table.Add(RecordTableEnumerator.b("", 0), 7);
                table.Add(RecordTableEnumerator.b("", 0), 8);
                table.Add(RecordTableEnumerator.b("", 0), 9);
                table.Add(RecordTableEnumerator.b("", 0), 10);
                table.Add(RecordTableEnumerator.b("", 0), 11);
                table.Add(RecordTableEnumerator.b("", 0), 12);
                LookupTables.LookupTable189 = table;
            }

            int index;
            if (LookupTables.LookupTable189.TryGetValue(lineStyle, out index))
            {
                switch (index)
                {
                    case 0:
                        width = 0.5f;
                        break;
                    case 1:
                        width = 3f;
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        width = 1f;
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        width = 2f;
                        break;
                    case 12:
                        width = 3f;
                        break;
                }
            }
        }
        return width;
    }

    private string GetBorderStyle(string lineStyle)
    {
        string result = AttributeNames.DefaultFontName;
        if (lineStyle != null)
        {
            if (LookupTables.LookupTable190 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(RecordTableEnumerator.b("", 15), 0);
                table.Add(RecordTableEnumerator.b("", 15), 1);
                table.Add(RecordTableEnumerator.b("", 15), 2);
                table.Add(RecordTableEnumerator.b("", 15), 3);
                table.Add(RecordTableEnumerator.b("", 15), 4);
                table.Add(RecordTableEnumerator.b("", 15), 5);
                table.Add(RecordTableEnumerator.b("", 15), 6);
                table.Add(RecordTableEnumerator.b("", 15), 7);
                table.Add(RecordTableEnumerator.b("", 15), 8);
                table.Add(RecordTableEnumerator.b("", 15), 9);
                table.Add(RecordTableEnumerator.b("", 15), 10);
                table.Add(RecordTableEnumerator.b("", 15), 11);
                table.Add(RecordTableEnumerator.b("", 15), 12);
                LookupTables.LookupTable190 = table;
            }

            int index;
            if (LookupTables.LookupTable190.TryGetValue(lineStyle, out index))
            {
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        result = AttributeNames.DefaultFontName;
                        break;
                    case 4:
                        result = AttributeNames.DashedStyleValue;
                        break;
                    case 5:
                    case 6:
                        result = AttributeNames.DottedStyleValue;
                        break;
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        result = AttributeNames.DoubleStyleValue;
                        break;
                }
            }
        }
        return result;
    }

    private Dictionary<string, string> GetBorderProperties(IXLSRange range)
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        string noneStyle = RecordTableEnumerator.b("", 6);
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();
        string color = string.Empty;

        if (topStyle != noneStyle)
        {
            Color topColor = range.Borders[BordersLineType.EdgeTop].Color;
            color = topColor.ToArgb() != 0
                ? topColor.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2)
                : RecordTableEnumerator.b("", 6);
            if (color != RecordTableEnumerator.b("", 6))
            {
                properties.Add(AttributeNames.TopStyleAttribute, GetBorderStyle(topStyle));
                properties.Add(AttributeNames.BottomBorderWidth, GetBorderWidth(topStyle).ToString());
                properties.Add(AttributeNames.TopColorAttribute, color);
            }
        }

        if (bottomStyle != noneStyle)
        {
            Color bottomColor = range.Borders[BordersLineType.EdgeBottom].Color;
            color = bottomColor.ToArgb() != 0
                ? bottomColor.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2)
                : RecordTableEnumerator.b("", 6);
            if (color != RecordTableEnumerator.b("", 6))
            {
                properties.Add(AttributeNames.TopBorderAttribute, GetBorderStyle(bottomStyle));
                properties.Add(AttributeNames.BottomWidthAttribute, GetBorderWidth(bottomStyle).ToString());
                properties.Add(AttributeNames.BottomColorAttribute, color);
            }
        }

        if (leftStyle != noneStyle)
        {
            Color leftColor = range.Borders[BordersLineType.EdgeLeft].Color;
            color = leftColor.ToArgb() != 0
                ? leftColor.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2)
                : RecordTableEnumerator.b("", 6);
            if (color != RecordTableEnumerator.b("", 6))
            {
                properties.Add(AttributeNames.RightBorderAttribute, GetBorderStyle(leftStyle));
                properties.Add(AttributeNames.RightBorderWidth, GetBorderWidth(leftStyle).ToString());
                properties.Add(AttributeNames.LeftColorAttribute, color);
            }
        }

        if (rightStyle != noneStyle)
        {
            Color rightColor = range.Borders[BordersLineType.EdgeRight].Color;
            color = rightColor.ToArgb() != 0
                ? rightColor.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2)
                : RecordTableEnumerator.b("", 6);
            if (color != RecordTableEnumerator.b("", 6))
            {
                properties.Add(AttributeNames.RightStyleAttribute, GetBorderStyle(rightStyle));
                properties.Add(AttributeNames.LeftBorderWidth, GetBorderWidth(rightStyle).ToString());
                properties.Add(AttributeNames.LeftStyleAttribute, color);
            }
        }

        return properties;
    }

    private void AppendPictureStyles(XlsWorksheet worksheet, StringBuilder builder)
    {
        IPictures pictures = worksheet.Pictures;
        for (int i = 0; i < pictures.Count; i++)
        {
            IPictureShape picture = pictures[i];
            int left = picture.Left;
            int top = picture.Top - 1;
            int height = picture.Height;
            int width = picture.Width;
            string selector = RecordTableEnumerator.b("", 2) + i;
            string css = selector + PunctuationTokens.Newline;
            css = css + AttributeNames.LeftAttribute + PunctuationTokens.PropertySeparator + left + RecordTableEnumerator.b("", 2) + PunctuationTokens.Terminator;
            css = css + AttributeNames.TopAttribute + PunctuationTokens.PropertySeparator + top + RecordTableEnumerator.b("", 2) + PunctuationTokens.Terminator;
            css = css + AttributeNames.HeightStyleAttribute + PunctuationTokens.PropertySeparator + height.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b("", 2) + PunctuationTokens.Terminator;
            css = css + AttributeNames.WidthAttribute + PunctuationTokens.PropertySeparator + width + RecordTableEnumerator.b("", 2) + PunctuationTokens.Terminator;
            css = css + AttributeNames.PositionAttribute + PunctuationTokens.PropertySeparator + AttributeNames.AbsoluteValue + PunctuationTokens.BlockEnd;
            builder.Append(css);
            builder.AppendLine();
        }
    }

    private static bool UseDisplayText(HTMLOptions options)
    {
        return (int)options.TextMode == 0;
    }

    private void WriteCellText(string text, IXLSRange range, int columnSpan, List<int> columnWidths, int columnIndex, XlsWorksheet worksheet, HTMLOptions options)
    {
        int totalWidth = 0;
        for (int column = columnIndex; column <= columnIndex + columnSpan; column++)
        {
            totalWidth += columnWidths[column - 1];
        }

        if (range.IsWrapText)
        {
            Writer.WriteStartElement(ElementNames.DivElement);
            Writer.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 5) + totalWidth);
            WriteRichText(range, Writer, worksheet, text, text.Length);
            Writer.WriteEndElement();
            return;
        }

        bool hasHyperlink = false;
        if (range != null && range.Hyperlinks != null && range.Hyperlinks.Count > 0
            && !string.IsNullOrEmpty(range.Hyperlinks[0].Address))
        {
            hasHyperlink = true;
        }

        Font font = range.Style.Font.GenerateNativeFont();
        SizeF textSize = UseDisplayText(options)
            ? textMeasurer.MeasureString2(range.NumberText, font)
            : textMeasurer.MeasureString2(range.Value, font);
        double textWidth = double.Parse(textSize.Width.ToString());
        int textPixels = Convert.ToInt32(textWidth);

        if (textPixels > totalWidth && columnIndex != worksheet.AllocatedRange.LastColumn)
        {
            double availableWidth = totalWidth;
            string fullText = UseDisplayText(options) ? range.NumberText : range.Value;
            string fittingText = "";
            int cutLength = 0;
            for (; cutLength < fullText.Length; cutLength++)
            {
                string candidate = fullText.Substring(0, fullText.Length - cutLength);
                SizeF candidateSize = textMeasurer.MeasureString2(candidate, font);
                double candidateWidth = double.Parse(candidateSize.Width.ToString());
                if (candidateWidth <= availableWidth)
                {
                    fittingText = candidate;
                    break;
                }
            }

            string overflowText = fullText.Substring(fullText.Length - cutLength, cutLength);
            Writer.WriteStartElement(ElementNames.AnchorElement);
            if (hasHyperlink)
            {
                Writer.WriteAttributeString(RecordTableEnumerator.b("", 5), range.Hyperlinks[0].Address);
            }
            Writer.WriteAttributeString(ElementNames.TitleElement, fullText);
            WriteRichText(range, Writer, worksheet, text, fittingText.Length);
            Writer.WriteEndElement();
            Writer.WriteStartElement(ElementNames.SpanElement);
            Writer.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 5));
            WriteEscaped(overflowText);
            Writer.WriteEndElement();
            return;
        }

        if (textPixels > totalWidth)
        {
            totalWidth = textPixels + 5;
        }

        Writer.WriteStartElement(ElementNames.DivElement);
        Writer.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 5) + totalWidth);
        if (hasHyperlink)
        {
            Writer.WriteStartElement(ElementNames.AnchorElement);
            Writer.WriteAttributeString(RecordTableEnumerator.b("", 5), range.Hyperlinks[0].Address);
        }
        WriteEscaped(text);
        if (hasHyperlink)
        {
            Writer.WriteEndElement();
        }
        Writer.WriteEndElement();
    }

    private int GetColumnSpan(IXLSRange range, XmlTextWriter writer, List<int> columnWidths, int columnIndex, string rowName, XlsWorksheet worksheet, HTMLOptions options)
    {
        if (range.IsWrapText)
        {
            return 0;
        }

        Font font = range.Style.Font.GenerateNativeFont();
        int span = 0;
        string text = UseDisplayText(options) ? range.NumberText : range.Value;
        if (text != "")
        {
            SizeF textSize = UseDisplayText(options)
                ? textMeasurer.MeasureString2(range.NumberText, font)
                : textMeasurer.MeasureString2(range.Value, font);
            int textWidth = Convert.ToInt32(double.Parse(textSize.Width.ToString()));
            int index = columnIndex - 1;
            int nextColumn = columnIndex + 1;
            int availableWidth = columnWidths[index];
            for (int i = index + 1; i < columnWidths.Count && textWidth >= availableWidth; i++)
            {
                string columnName = GetColumnName(nextColumn);
                nextColumn++;
                IXLSRange nextCell = worksheet.AllocatedRange[rowName + columnName];
                string nextText = UseDisplayText(options) ? nextCell.NumberText : nextCell.Value;
                if (nextText != "")
                {
                    break;
                }
                availableWidth += columnWidths[i];
                span++;
            }
        }

        if (span > 0)
        {
            writer.WriteAttributeString(AttributeNames.ColumnSpanAttribute, (span + 1).ToString());
        }
        return span;
    }

    private void WriteRichText(IXLSRange range, XmlTextWriter writer, XlsWorksheet worksheet, string text, int length)
    {
        RichTextString richText = (RichTextString)range.RichText;
        if (!range.HasRichText || richText == null || richText.TextObject.PeekRuns() == null || richText.TextObject.PeekRuns().Count <= 0)
        {
            WriteEscaped(text.Substring(0, length));
            return;
        }

        SortedList<int, int> fontRuns = richText.TextObject.PeekRuns();
        string richTextValue = richText.Text;
        int position = text.IndexOf(richTextValue);
        if (position > 0 || (position == 0 && richTextValue.Length < length))
        {
            WriteEscaped(text.Substring(0, length));
            return;
        }

        int fontIndex = -1;
        int runLength = 0;
        int start = 0;
        foreach (KeyValuePair<int, int> run in fontRuns)
        {
            if (run.Key > length)
            {
                WriteEscaped(richTextValue.Substring(start, length - start));
                return;
            }

            runLength = run.Key - start;
            if (fontIndex == -1)
            {
                WriteEscaped(richTextValue.Substring(start, runLength));
            }
            else
            {
                WriteFontRun(writer, worksheet, fontIndex, richTextValue.Substring(start, runLength));
            }
            fontIndex = run.Value;
            start += runLength;
        }

        if (text.Length > length && length - start > 0)
        {
            WriteEscaped(richTextValue.Substring(start, length - start));
            return;
        }

        runLength = text.Length - start;
        if (fontIndex == -1)
        {
            WriteEscaped(richTextValue.Substring(start, runLength));
        }
        else
        {
            WriteFontRun(writer, worksheet, fontIndex, richTextValue.Substring(start, runLength));
        }
    }

    private void WriteFontRun(XmlTextWriter writer, XlsWorksheet worksheet, int fontIndex, string segment)
    {
        var font = (worksheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
        if (font.VerticalAlignment == FontVertialAlignmentType.Superscript)
        {
            writer.WriteStartElement(ElementNames.SuperscriptElement);
        }
        else if (font.VerticalAlignment == FontVertialAlignmentType.Subscript)
        {
            writer.WriteStartElement(ElementNames.SubscriptElement);
        }

        WriteEscaped(segment);

        if (font.VerticalAlignment == FontVertialAlignmentType.Superscript
            || font.VerticalAlignment == FontVertialAlignmentType.Subscript)
        {
            writer.WriteEndElement();
        }
    }

    private void WriteEscaped(string text)
    {
        string[] outerParts = text.Split(new string[] { RecordTableEnumerator.b("", 11) }, StringSplitOptions.None);
        for (int i = 0; i < outerParts.Length; i++)
        {
            if (i > 0)
            {
                Writer.WriteRaw(RecordTableEnumerator.b("", 11));
            }
            string[] innerParts = outerParts[i].Split(new string[] { RecordTableEnumerator.b("", 11) }, StringSplitOptions.None);
            for (int j = 0; j < innerParts.Length; j++)
            {
                if (j > 0)
                {
                    Writer.WriteRaw(RecordTableEnumerator.b("", 11));
                }
                Writer.WriteString(innerParts[j]);
            }
        }
    }

    private void WritePictures(XlsWorksheetBase worksheet, XmlTextWriter writer, string outputDirectory, HTMLOptions options)
    {
        IPictures pictures = ((MellaRio.Core.ITabSheet)worksheet).Pictures;
        for (int i = 0; i < pictures.Count; i++)
        {
            IPictureShape picture = pictures[i];
            Image image = picture.Picture;
            ImageFormat format = image.RawFormat;
            string pictureId = RecordTableEnumerator.b("", 6) + i;
            writer.WriteStartElement(ElementNames.ImageElement);
            writer.WriteAttributeString(AttributeNames.IdAttribute, pictureId.Substring(1));

            if (options.ImageEmbedded)
            {
                string base64 = ToBase64(image, format);
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 6), string.Format(RecordTableEnumerator.b("", 6), GetMimeType(image), base64));
            }
            else
            {
                string folderName = new DirectoryInfo(outputDirectory).Name;
                string extension = GetImageExtension(format);
                string sheetName = worksheet.Name;
                string fileName = string.Format(RecordTableEnumerator.b("", 6) + extension, sheetName + i);
                string filePath = Path.Combine(outputDirectory, fileName);
                string source = string.Format(RecordTableEnumerator.b("", 6) + extension, sheetName + i);
                if (mode != ConversionMode.Worksheet)
                {
                    writer.WriteAttributeString(AttributeNames.SourceAttribute, source);
                }
                else
                {
                    source = Path.Combine(folderName, string.Format(RecordTableEnumerator.b("", 6) + extension, sheetName + i));
                    writer.WriteAttributeString(AttributeNames.SourceAttribute, source);
                }
                image.Save(filePath);
            }

            string alternativeText = string.IsNullOrEmpty(picture.AlternativeText)
                ? RecordTableEnumerator.b("", 6)
                : picture.AlternativeText;
            writer.WriteAttributeString(AttributeNames.AltAttribute, alternativeText);
            writer.WriteEndElement();
        }
        options.ImagePath = null;
    }

    private string ToBase64(Image image, ImageFormat format)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            image.Save(stream, format);
            byte[] bytes = stream.ToArray();
            return Convert.ToBase64String(bytes);
        }
    }

    private string GetMimeType(Image image)
    {
        if (mimeTypes == null)
        {
            lock (syncRoot)
            {
                if (mimeTypes == null)
                {
                    mimeTypes = new Dictionary<ImageFormat, string>();
                    mimeTypes[ImageFormat.Bmp] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Emf] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Exif] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Gif] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Icon] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Jpeg] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.MemoryBmp] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Png] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Tiff] = RecordTableEnumerator.b("", 17);
                    mimeTypes[ImageFormat.Wmf] = RecordTableEnumerator.b("", 17);
                }
            }
        }

        if (!mimeTypes.ContainsKey(image.RawFormat))
        {
            return RecordTableEnumerator.b("", 17);
        }
        return mimeTypes[image.RawFormat];
    }

    private string GetImageExtension(ImageFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (format.Equals(ImageFormat.Bmp))
        {
            return RecordTableEnumerator.b("", 9);
        }
        if (format.Equals(ImageFormat.Jpeg))
        {
            return RecordTableEnumerator.b("", 9);
        }
        if (format.Equals(ImageFormat.Png))
        {
            return RecordTableEnumerator.b("", 9);
        }
        if (format.Equals(ImageFormat.Emf))
        {
            return RecordTableEnumerator.b("", 9);
        }
        if (format.Equals(ImageFormat.Gif))
        {
            return RecordTableEnumerator.b("", 9);
        }
        return RecordTableEnumerator.b("", 9);
    }

    private string GetColumnName(int columnNumber)
    {
        int index = columnNumber - 1;
        string name = string.Empty;
        do
        {
            int remainder = index % 26;
            index = index / 26 - 1;
            name = (char)('A' + remainder) + name;
        }
        while (index >= 0);
        return name;
    }

    private void WriteWorksheetFiles(XlsWorkbook workbook, string outputDirectory, HTMLOptions options)
    {
        int sheetCount = workbook.Worksheets.Count;
        for (int i = 0; i < sheetCount; i++)
        {
            string filePath = string.Format(RecordTableEnumerator.b("", 14), workbook.Worksheets[i].Name);
            filePath = Path.Combine(outputDirectory, filePath);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            using (FileStream stream = new FileStream(filePath, FileMode.CreateNew))
            {
                XlsWorksheet worksheet = (XlsWorksheet)workbook.Worksheets[i];
                xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                styles = new Dictionary<string, LinkedList<string>>();
                mergedRanges = new List<MergeCellsRecord.CellRange2>();
                WriteDocumentStart();
                WriteStyleSheet(worksheet, options, xmlWriter);
                Writer.WriteStartElement(ElementNames.BodyElement);
                // the sheet-body writer (WriteWorksheetBody: table, rows, cells, pictures) is held by no file
#if MELLARIO_UNSETTLED_HTMLSHEETBODY
                WriteWorksheetBody(worksheet, outputDirectory, options, xmlWriter);
#endif
                Writer.WriteEndElement();
                CloseElement();
                stream.Close();
            }
        }
    }

    private int ColumnWidthToPixels(XlsWorksheet worksheet, double width)
    {
        if (width < 0.0001)
        {
            return 0;
        }
        double fileWidth = worksheet.ParentWorkbook.WidthToFileWidth(width);
        double maxDigitWidth = worksheet.ParentWorkbook.MaxDigitWidth;
        return (int)NumericUtil.Truncate((256d * fileWidth + NumericUtil.Truncate(128d / maxDigitWidth)) / 256d * maxDigitWidth);
    }

    public void Dispose()
    {
        styles.Clear();
        xmlWriter.Close();
    }

    private class TextMeasurer
    {
        private System.Drawing.Graphics graphics;

        internal System.Drawing.Graphics Graphics
        {
            get { return graphics; }
        }

        public TextMeasurer()
        {
            InitializeGraphics();
        }

        public void InitializeGraphics()
        {
            Bitmap bitmap = new Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
        }

        public SizeF MeasureString2(string text, Font font)
        {
            return Graphics.MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), StringFormat.GenericTypographic);
        }
    }

    private class ElementNames
    {
        public static string HtmlElement = RecordTableEnumerator.b("", 0);
        public static string HeadElement = RecordTableEnumerator.b("", 0);
        public static string TitleElement = RecordTableEnumerator.b("", 0);
        public static string StyleElement = RecordTableEnumerator.b("", 0);
        public static string BodyElement = RecordTableEnumerator.b("", 0);
        public static string AnchorElement = RecordTableEnumerator.b("", 0);
        public static string ColumnElement = RecordTableEnumerator.b("", 0);
        public static string CellElement = RecordTableEnumerator.b("", 0);
        public static string TableElement = RecordTableEnumerator.b("", 0);
        public static string TableCellElement = RecordTableEnumerator.b("", 0);
        public static string TableRowElement = RecordTableEnumerator.b("", 0);
        public static string ListElement = RecordTableEnumerator.b("", 0);
        public static string ImageElement = RecordTableEnumerator.b("", 0);
        public static string PictureElement = RecordTableEnumerator.b("", 0);
        public static string SpanElement = RecordTableEnumerator.b("", 0);
        public static string LinkElement = RecordTableEnumerator.b("", 0);
        public static string MetaElement = RecordTableEnumerator.b("", 0);
        public static string ScriptElement = RecordTableEnumerator.b("", 0);
        public static string FramesetElement = RecordTableEnumerator.b("", 0);
        public static string FrameElement = RecordTableEnumerator.b("", 0);
        public static string NoFramesElement = RecordTableEnumerator.b("", 0);
        public static string SubscriptElement = RecordTableEnumerator.b("", 0);
        public static string SuperscriptElement = RecordTableEnumerator.b("", 0);
        public static string DivElement = RecordTableEnumerator.b("", 0);
    }

    private class AttributeNames
    {
        public static string AlignAttribute = RecordTableEnumerator.b("", 1);
        public static string VerticalAlignAttribute = RecordTableEnumerator.b("", 1);
        public static string NoneValue = RecordTableEnumerator.b("", 1);
        public static string DashedStyleValue = RecordTableEnumerator.b("", 1);
        public static string FontWeightAttribute = RecordTableEnumerator.b("", 1);
        public static string FontSizeAttribute = RecordTableEnumerator.b("", 1);
        public static string BackgroundAttribute = RecordTableEnumerator.b("", 1);
        public static string ClassAttribute = RecordTableEnumerator.b("", 1);
        public static string IdAttribute = RecordTableEnumerator.b("", 1);
        public static string BorderAttribute = RecordTableEnumerator.b("", 1);
        public static string CellPaddingAttribute = RecordTableEnumerator.b("", 1);
        public static string CellSpacingAttribute = RecordTableEnumerator.b("", 1);
        public static string WhiteSpaceAttribute = RecordTableEnumerator.b("", 1);
        public static string FontFamilyAttribute = RecordTableEnumerator.b("", 1);
        public static string NoWrapValue = RecordTableEnumerator.b("", 1);
        public static string LineHeightAttribute = RecordTableEnumerator.b("", 1);
        public static string BackgroundColorAttribute = RecordTableEnumerator.b("", 1);
        public static string TextIndentAttribute = RecordTableEnumerator.b("", 1);
        public static string BoldValue = RecordTableEnumerator.b("", 1);
        public static string LeftAttribute = RecordTableEnumerator.b("", 1);
        public static string TopAttribute = RecordTableEnumerator.b("", 1);
        public static string PositionAttribute = RecordTableEnumerator.b("", 1);
        public static string AbsoluteValue = RecordTableEnumerator.b("", 1);
        public static string SourceAttribute = RecordTableEnumerator.b("", 1);
        public static string AltAttribute = RecordTableEnumerator.b("", 1);
        public static string TopStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string TopBorderAttribute = RecordTableEnumerator.b("", 1);
        public static string RightBorderAttribute = RecordTableEnumerator.b("", 1);
        public static string RightStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string TopColorAttribute = RecordTableEnumerator.b("", 1);
        public static string BottomColorAttribute = RecordTableEnumerator.b("", 1);
        public static string LeftColorAttribute = RecordTableEnumerator.b("", 1);
        public static string LeftStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string RgbFunction = RecordTableEnumerator.b("", 1);
        public static string DefaultFontName = RecordTableEnumerator.b("", 1);
        public static string ItalicStyleValue = RecordTableEnumerator.b("", 1);
        public static string ColumnSpanAttribute = RecordTableEnumerator.b("", 1);
        public static string TextDecorationAttribute = RecordTableEnumerator.b("", 1);
        public static string BottomBorderWidth = RecordTableEnumerator.b("", 1);
        public static string BottomWidthAttribute = RecordTableEnumerator.b("", 1);
        public static string RightBorderWidth = RecordTableEnumerator.b("", 1);
        public static string LeftBorderWidth = RecordTableEnumerator.b("", 1);
        public static string DottedStyleValue = RecordTableEnumerator.b("", 1);
        public static string DoubleStyleValue = RecordTableEnumerator.b("", 1);
        public static string ColorAttribute = RecordTableEnumerator.b("", 1);
        public static string UnderlineValue = RecordTableEnumerator.b("", 1);
        public static string SpanClassAttribute = RecordTableEnumerator.b("", 1);
        public static string PatternAttribute = RecordTableEnumerator.b("", 1);
        public static string ContentFrameName = RecordTableEnumerator.b("", 1);
        public static string BottomAttribute = RecordTableEnumerator.b("", 1);
        public static string HorizontalAttribute = RecordTableEnumerator.b("", 1);
        public static string ZIndexAttribute = RecordTableEnumerator.b("", 1);
        public static string OpacityAttribute = RecordTableEnumerator.b("", 1);
        public static string RotationAttribute = RecordTableEnumerator.b("", 1);
        public static string IndexAttribute = RecordTableEnumerator.b("", 1);
        public static string VisibilityAttribute = RecordTableEnumerator.b("", 1);
        public static string HeightStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string WidthAttribute = RecordTableEnumerator.b("", 1);
        public static string RowsAttribute = RecordTableEnumerator.b("", 1);
        public static string ColumnsAttribute = RecordTableEnumerator.b("", 1);
        public static string LanguageAttribute = RecordTableEnumerator.b("", 1);
        public static string MarginAttribute = RecordTableEnumerator.b("", 1);
        public static string ScrollingAttribute = RecordTableEnumerator.b("", 1);
        public static string ColonSeparator = RecordTableEnumerator.b("", 1);
        public static string LeftMarginAttribute = RecordTableEnumerator.b("", 1);
        public static string TopMarginAttribute = RecordTableEnumerator.b("", 1);
        public static string PageOrientationAttribute = RecordTableEnumerator.b("", 1);
        public static string TypeAttribute = RecordTableEnumerator.b("", 1);
        public static string HrefAttribute = RecordTableEnumerator.b("", 1);
        public static string HoverSelector = RecordTableEnumerator.b("", 1);
        public static string DisplayStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string BorderCollapseAttribute = RecordTableEnumerator.b("", 1);
        public static string ListStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string TextStyleAttribute = RecordTableEnumerator.b("", 1);
        public static string CaptionAttribute = RecordTableEnumerator.b("", 1);
        public static string RowSpanAttribute = RecordTableEnumerator.b("", 1);
    }

    private class PunctuationTokens
    {
        public static string Newline = RecordTableEnumerator.b("", 6);
        public static string BlockEnd = RecordTableEnumerator.b("", 6);
        public static string Quote = RecordTableEnumerator.b("", 6);
        public static string Colon = RecordTableEnumerator.b("", 6);
        public static string PropertySeparator = RecordTableEnumerator.b("", 6);
        public static string Terminator = RecordTableEnumerator.b("", 6);
        public static string OpenBrace = RecordTableEnumerator.b("", 6);
        public static string CloseBrace = RecordTableEnumerator.b("", 6);
    }

    private enum ConversionMode
    {
        Workbook = 0,
        Worksheet = 1,
    }
}
