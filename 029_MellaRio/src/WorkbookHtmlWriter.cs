/*
 * Renders a spreadsheet workbook, or a single worksheet, as HTML by driving an indented UTF-8
 * XmlTextWriter. In workbook mode the caller's stream gets a head and a frame layout, then a
 * navigation file listing sheet links is written into the HTML files directory, then one page per
 * sheet. In worksheet mode everything goes into the single stream. Every stage writes through
 * m_xmlWriter, which later stages replace with a writer over their own file, so the stages must
 * run in the order the public methods call them. Cell text is measured with GDI+ to pick column
 * spans and to split overflowing text, and border line styles are turned into CSS widths and
 * styles through lookup tables built once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookHtmlWriter : IDisposable
{
    /// <summary>
    /// CSS length unit suffixes for points, pixels and em.
    /// </summary>
    private const string UnitPT = "pt";
    private const string UnitPix = "px";
    private const string UnitEM = "em";
    /// <summary>
    /// Current output writer; CreateWorkbookFrame and CreateWorksheetPages each replace it, so
    /// every write after them goes to the newest target.
    /// </summary>
    XmlTextWriter m_xmlWriter;

    /// <summary>
    /// Reset for each output page; Dispose clears it, and it is set only by the Write methods, so
    /// Dispose expects one of them to have run first.
    /// </summary>
    Dictionary<string, LinkedList<string>> m_dicStyles;
    int[,] m_aryActualBounds;
    /// <summary>
    /// Reset to an empty list at the start of each generated page, so merged ranges never carry
    /// over between sheets.
    /// </summary>
    List<MergeCellsRecord.CellRange2> m_lstMergedRanges;
    string m_strStylePrefix;
    /// <summary>
    /// Set by the public entry points before anything is written; WriteImages reads it to decide
    /// whether image links need the directory name as a prefix.
    /// </summary>
    ConversionMode m_enumConversionMode;
    /// <summary>
    /// Created once per writer and reused for every width measurement in GetColumnSpan and
    /// WriteCellText.
    /// </summary>
    TextMeasurer m_measureString;
    /// <summary>
    /// Optional license supplied through SetLicense; WriteEvaluationWarning checks it before
    /// falling back to the component-model license manager.
    /// </summary>
    Spire.License.InternalLicense m_license;
    /// <summary>
    /// Lock object guarding the one-time creation of the static imageExtensions map, which every
    /// instance shares.
    /// </summary>
    private static object syncObj = new object();
    /// <summary>
    /// Maps image formats to file extensions; built lazily in GetImageExtension(Image) and kept for
    /// the life of the process.
    /// </summary>
    private static Dictionary<ImageFormat, string> imageExtensions;

    internal Spire.License.InternalLicense GetLicense()
    {
        return m_license;
    }

    /// <summary>
    /// A license that passes LicenseHelper.ValidateAssemblyList makes WriteEvaluationWarning return
    /// without writing anything.
    /// </summary>
    internal void SetLicense(Spire.License.InternalLicense license)
    {
        m_license = license;
    }

    /// <summary>
    /// Alias that always returns the current m_xmlWriter, so it follows every reassignment of that
    /// field.
    /// </summary>
    XmlTextWriter m_xmlWriterBody
    {
        get { return m_xmlWriter; }
    }

    StringBuilder m_sbBody = new StringBuilder();

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkbookHtmlWriter"/> class.
    /// </summary>
    public WorkbookHtmlWriter()
    {
        // The measurer keeps a Graphics over a 1x1 bitmap for the writer's whole lifetime.
        m_measureString = new TextMeasurer();
    }

    /// <summary>
    /// Converts a workbook to HTML.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="workbook">The workbook.</param>
    /// <param name="strHtmlFilesDirectory">The directory of HTML pages.</param>
    /// <param name="options">The options.</param>
    public void WriteWorkbook(Stream stream, XlsWorkbook workbook, string strHtmlFilesDirectory, HTMLOptions options)
    {
        // The mode must be set before any page is written, because WriteImages reads it while each
        // sheet page is produced.
        m_enumConversionMode = ConversionMode.Workbook;
        // This writer over the caller's stream is only flushed, through CloseElement, and is never
        // closed here; once CreateWorkbookFrame reassigns m_xmlWriter nothing refers to it, so the
        // caller keeps ownership of the stream.
        m_xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
        m_xmlWriter.Formatting = Formatting.Indented;
        // A fresh style dictionary and merged-range list for the page written to the caller's
        // stream.
        m_dicStyles = new Dictionary<string, LinkedList<string>>();
        m_lstMergedRanges = new List<MergeCellsRecord.CellRange2>();
        // Order matters: the header and frame layout go to the caller's stream,
        // CreateWorkbookFrame then switches m_xmlWriter to the navigation file and closes it, and
        // CreateWorksheetPages switches it once for each sheet file.
        CreateHtmlHeader();
        CreateNavigationBar(workbook, strHtmlFilesDirectory, options);
        CreateWorkbookFrame(workbook, strHtmlFilesDirectory);
        CreateWorksheetPages(workbook, strHtmlFilesDirectory, options);
    }

    /// <summary>
    /// Converts a worksheet to HTML.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="worksheet">The worksheet.</param>
    /// <param name="strHtmlFilesDirectory">The directory of HTML pages.</param>
    /// <param name="options">The options.</param>
    public void WriteWorksheet(Stream stream, XlsWorksheet worksheet, string strHtmlFilesDirectory, HTMLOptions options)
    {
        // Worksheet mode makes WriteImages prefix image links with the directory name, because
        // this page lives outside that directory.
        m_enumConversionMode = ConversionMode.Worksheet;
        m_xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
        m_xmlWriter.Formatting = Formatting.Indented;
        m_dicStyles = new Dictionary<string, LinkedList<string>>();
        m_lstMergedRanges = new List<MergeCellsRecord.CellRange2>();
        CreateHtmlHeader();
        // The style element is written inside the head that CreateHtmlHeader left open.
        WriteStyleElement(worksheet, options, m_xmlWriter);
        // Closes the head, so the warning and the body below become children of the html element.
        m_xmlWriterBody.WriteEndElement();
        // Writes the evaluation notice, if any, between head and body.
        WriteEvaluationWarning(m_xmlWriterBody);
        m_xmlWriterBody.WriteStartElement(ElementNames.BodyElement);
        WriteWorksheetBody(worksheet, strHtmlFilesDirectory, options, m_xmlWriter);
        m_xmlWriterBody.WriteEndElement();
        // Closes the html element and flushes, so all output reaches the caller's stream before
        // the method returns.
        CloseElement();
    }

    /// <summary>
    /// The license type is Commercial when a stored license passes the assembly-list check.
    /// Otherwise it comes from LicenseManager.IsValid on the Workbook type. Only a non-commercial
    /// result writes the notice element. The text goes through WriteText, which always writes to
    /// m_xmlWriter, so the writer argument must be that same writer for the text to land inside the
    /// element; both callers pass it.
    /// </summary>
    private void WriteEvaluationWarning(XmlTextWriter writer)
    {
        Spire.License.LicenseType licenseType;
        if (m_license != null && LicenseHelper.ValidateAssemblyList(m_license))
        {
            licenseType = Spire.License.LicenseType.Commercial;
        }
        else
        {
            System.ComponentModel.License license = null;
            // IsValid fills the out argument whenever it can; GetLicenseType receives the result,
            // possibly null, either way.
            System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), this, out license);
            licenseType = LicenseHelper.GetLicenseType(license);
        }
        if (licenseType == Spire.License.LicenseType.Commercial)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 7));
        WriteText(RecordTableEnumerator.b("", 7));
        writer.WriteEndElement();
    }

    /// <summary>
    /// fileName is the last segment of strDir, used as a relative prefix so the frame sources
    /// resolve against the directory beside the main page. The first frame shows the page of the
    /// first worksheet, so the workbook needs at least one sheet, or Worksheets[0] fails. The
    /// second frame points to a fixed file in the same directory.
    /// </summary>
    private void CreateNavigationBar(XlsWorkbook book, string strDir, HTMLOptions options)
    {
        string fileName = new DirectoryInfo(strDir).Name;
        m_xmlWriterBody.WriteStartElement(ElementNames.MetaElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.ColumnsAttribute, RecordTableEnumerator.b("", 16));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.RowsAttribute, RecordTableEnumerator.b("", 16));

        m_xmlWriterBody.WriteStartElement(ElementNames.FrameElement);
        string strFilePath = string.Format(RecordTableEnumerator.b("", 16), book.Worksheets[0].Name);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.HrefAttribute, Path.Combine(fileName, strFilePath));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.ContentAttribute, RecordTableEnumerator.b("", 16));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.ScrollingAttribute, RecordTableEnumerator.b("", 16));
        m_xmlWriterBody.WriteEndElement();

        m_xmlWriterBody.WriteStartElement(ElementNames.FrameElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.HrefAttribute, Path.Combine(fileName, RecordTableEnumerator.b("", 16)));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.ContentAttribute, RecordTableEnumerator.b("", 16));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.ScrollingAttribute, RecordTableEnumerator.b("", 16));
        m_xmlWriterBody.WriteEndElement();

        // Fallback content for clients that do not show frames.
        m_xmlWriterBody.WriteStartElement(ElementNames.NoFramesElement);
        m_xmlWriterBody.WriteStartElement(ElementNames.BodyElement);
        WriteText(RecordTableEnumerator.b("", 16));
        // The four closes end the body, the no-frames element, the element opened at the top of
        // this method, and the head from CreateHtmlHeader, leaving html open on this writer.
        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
    }

    /// <summary>
    /// Writes the navigation page to its own file in strDir. It holds an inline stylesheet
    /// assembled piece by piece, then a body containing a table with one link row per worksheet.
    /// Each link points to the page that CreateWorksheetPages later writes for that sheet.
    /// </summary>
    private void CreateWorkbookFrame(XlsWorkbook workbook, string strDir)
    {
        int iWorksheetCount = workbook.Worksheets.Count;
        string strNavPath = Path.Combine(strDir, RecordTableEnumerator.b("", 5));

        // FileMode.Create truncates any existing navigation file, so a re-export overwrites it.
        FileStream fs = new FileStream(strNavPath, FileMode.Create);
        // From here on m_xmlWriter, and every helper that uses it, writes to the navigation file
        // instead of the caller's stream.
        m_xmlWriter = new XmlTextWriter(fs, Encoding.UTF8);
        m_xmlWriter.Formatting = Formatting.Indented;

        m_xmlWriterBody.WriteStartElement(ElementNames.HtmlElement);
        m_xmlWriterBody.WriteStartElement(ElementNames.StyleElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.TypeAttribute, RecordTableEnumerator.b("", 5));

        // The CSS is emitted with WriteText, which writes raw, so braces, colons and semicolons
        // reach the style element unescaped.
        WriteText(ElementNames.TableElement);
        WriteText(Punctuation.OpenBrace);
        WriteText(AttributeNames.TableBorderProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(AttributeNames.TableSpacingProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(AttributeNames.TableWidthProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(AttributeNames.TableAlignProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(Punctuation.CloseBrace);

        // Anchor rule: zero margin and no text decoration, plus font style, weight and alignment
        // values.
        WriteText(ElementNames.AnchorElement);
        WriteText(Punctuation.OpenBrace);
        WriteText(AttributeNames.MarginProperty + Punctuation.Colon + AttributeNames.ZeroValue + Punctuation.Semicolon);
        WriteText(AttributeNames.FontStyleProperty + Punctuation.Colon + RecordTableEnumerator.b("", 5) + Punctuation.Semicolon);
        WriteText(AttributeNames.FontWeightProperty + Punctuation.Colon + RecordTableEnumerator.b("", 5) + Punctuation.Semicolon);
        WriteText(AttributeNames.TextDecorationProperty + Punctuation.Colon + AttributeNames.NoneValue + Punctuation.Semicolon);
        WriteText(AttributeNames.TextAlignProperty + Punctuation.Colon + RecordTableEnumerator.b("", 5) + Punctuation.Semicolon);
        WriteText(Punctuation.CloseBrace);

        WriteText(AttributeNames.LinkSelector);
        WriteText(Punctuation.OpenBrace);
        WriteText(AttributeNames.MarginProperty + Punctuation.Colon + AttributeNames.ZeroValue + Punctuation.Semicolon);
        WriteText(Punctuation.CloseBrace);

        // Rule that positions its selector absolutely at fixed left and top offsets.
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.OpenBrace);
        WriteText(AttributeNames.PositionProperty);
        WriteText(Punctuation.Colon);
        WriteText(AttributeNames.AbsoluteValue);
        WriteText(Punctuation.Semicolon);
        WriteText(AttributeNames.LeftProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(AttributeNames.TopProperty);
        WriteText(Punctuation.Colon);
        WriteText(RecordTableEnumerator.b("", 5));
        WriteText(Punctuation.Semicolon);
        WriteText(Punctuation.CloseBrace);
        // Closes the style element only; html stays open for the body.
        CloseElement();

        m_xmlWriterBody.WriteStartElement(ElementNames.BodyElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.LeftMarginAttribute, RecordTableEnumerator.b("", 5));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.TopMarginAttribute, RecordTableEnumerator.b("", 5));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.MarginWidthAttribute, RecordTableEnumerator.b("", 5));
        m_xmlWriterBody.WriteAttributeString(AttributeNames.VerticalAlignProperty, RecordTableEnumerator.b("", 5));
        m_xmlWriterBody.WriteStartElement(ElementNames.TableElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.RowSpanAttribute, RecordTableEnumerator.b("", 5));
        m_xmlWriterBody.WriteStartElement(ElementNames.TableBodyElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.IdAttribute, RecordTableEnumerator.b("", 5));

        // Rows follow workbook sheet order; each sheet name is both the link text and the value
        // formatted into the link path.
        for (int i = 0; i < iWorksheetCount; i++)
        {
            m_xmlWriterBody.WriteStartElement(ElementNames.TableRowElement);
            string strSheetPath = string.Format(RecordTableEnumerator.b("", 5), workbook.Worksheets[i].Name);
            m_xmlWriterBody.WriteStartElement(ElementNames.AnchorElement);
            m_xmlWriterBody.WriteAttributeString(AttributeNames.LinkAttribute, strSheetPath);
            // The target attribute reuses the string held in TopProperty as its value.
            m_xmlWriterBody.WriteAttributeString(AttributeNames.TargetAttribute, AttributeNames.TopProperty);
            WriteText(workbook.Worksheets[i].Name);
            m_xmlWriterBody.WriteEndElement();
            m_xmlWriterBody.WriteEndElement();
        }

        // The four closes end the tbody, table, body and html elements opened above.
        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
        // XmlTextWriter.Close also closes the FileStream created above, so the navigation file is
        // complete once this returns.
        m_xmlWriterBody.Close();
    }

    /// <summary>
    /// Always writes to m_xmlWriterBody, whatever writer is passed. The CSS text comes from
    /// GetCssStyles, and WriteString escapes XML special characters in it, unlike the raw WriteText
    /// path.
    /// </summary>
    private void WriteStyleElement(XlsWorksheet worksheet, HTMLOptions options, XmlWriter writer)
    {
        m_xmlWriterBody.WriteStartElement(ElementNames.StyleElement);
        m_xmlWriterBody.WriteAttributeString(AttributeNames.TypeAttribute, RecordTableEnumerator.b("", 14));
        string css = GetCssStyles(worksheet, options);
        m_xmlWriterBody.WriteString(css);
        CloseElement();
    }

    /// <summary>
    /// Leaves both html and head open; every caller must close them itself.
    /// </summary>
    private void CreateHtmlHeader()
    {
        m_xmlWriterBody.WriteStartElement(ElementNames.HtmlElement);
        m_xmlWriterBody.WriteStartElement(ElementNames.HeadElement);
    }

    /// <summary>
    /// Ends the innermost open element and flushes, so the content reaches the stream before
    /// m_xmlWriter is replaced by a later stage.
    /// </summary>
    private void CloseElement()
    {
        m_xmlWriterBody.WriteEndElement();
        m_xmlWriterBody.Flush();
    }

    /// <summary>
    /// Keeps red, green and blue but forces alpha to 255, e.g. ARGB (0,10,20,30) becomes
    /// (255,10,20,30).
    /// </summary>
    private Color ToOpaqueColor(Color color)
    {
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    /// <summary>
    /// Line styles are read from range.Borders and colors from range.Style.Borders. Each edge whose
    /// style differs from the none marker shrinks height (top and bottom) or width (left and right)
    /// by its width. The edge's CSS is appended only when the width is positive and the color is
    /// not the marker string. GetBorderWidth returns a float that is cast to int here, so a 0.5
    /// width becomes 0: nothing is subtracted and no CSS is written. Example: height 20 with a top
    /// width of 2 and a bottom width of 1 comes back as 17.
    /// </summary>
    private string AppendBorderStyles(IXLSRange range, string style, ref int height, ref int width)
    {
        string none = RecordTableEnumerator.b("", 18);
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();

        Color topColor = range.Style.Borders[BordersLineType.EdgeTop].Color;
        // An ARGB value of 0 is replaced by the marker string, which suppresses that edge's CSS;
        // any other value is formatted and its first two characters are dropped.
        string topColorText = topColor.ToArgb() != 0
            ? topColor.ToArgb().ToString(RecordTableEnumerator.b("", 18)).Substring(2)
            : RecordTableEnumerator.b("", 18);
        Color bottomColor = range.Style.Borders[BordersLineType.EdgeBottom].Color;
        string bottomColorText = bottomColor.ToArgb() != 0
            ? bottomColor.ToArgb().ToString(RecordTableEnumerator.b("", 18)).Substring(2)
            : RecordTableEnumerator.b("", 18);
        Color leftColor = range.Style.Borders[BordersLineType.EdgeLeft].Color;
        string leftColorText = leftColor.ToArgb() != 0
            ? leftColor.ToArgb().ToString(RecordTableEnumerator.b("", 18)).Substring(2)
            : RecordTableEnumerator.b("", 18);
        Color rightColor = range.Style.Borders[BordersLineType.EdgeRight].Color;
        string rightColorText = rightColor.ToArgb() != 0
            ? rightColor.ToArgb().ToString(RecordTableEnumerator.b("", 18)).Substring(2)
            : RecordTableEnumerator.b("", 18);

        // borderWidth is reassigned for each edge, so only the current edge's value feeds its
        // subtraction and its CSS.
        int borderWidth = 0;
        if (topStyle != none)
        {
            borderWidth = (int)GetBorderWidth(topStyle);
            height -= borderWidth;
            if (borderWidth > 0 && topColorText != RecordTableEnumerator.b("", 18))
            {
                style = style
                    + AttributeNames.BorderTopColor + Punctuation.Colon + topColorText + Punctuation.Semicolon
                    + AttributeNames.BorderTopStyle + Punctuation.Colon + GetBorderStyle(topStyle) + Punctuation.Semicolon
                    + AttributeNames.BorderTopThickness + Punctuation.Colon + borderWidth + Punctuation.Semicolon;
            }
        }
        if (bottomStyle != none)
        {
            borderWidth = (int)GetBorderWidth(bottomStyle);
            height -= borderWidth;
            if (borderWidth > 0 && bottomColorText != RecordTableEnumerator.b("", 18))
            {
                style = style
                    + AttributeNames.BorderBottomColor + Punctuation.Colon + bottomColorText + Punctuation.Semicolon
                    + AttributeNames.BorderTopWidth + Punctuation.Colon + GetBorderStyle(bottomStyle) + Punctuation.Semicolon
                    + AttributeNames.BorderBottomThickness + Punctuation.Colon + borderWidth + Punctuation.Semicolon;
            }
        }
        if (leftStyle != none)
        {
            borderWidth = (int)GetBorderWidth(leftStyle);
            width -= borderWidth;
            if (borderWidth > 0 && leftColorText != RecordTableEnumerator.b("", 18))
            {
                style = style
                    + AttributeNames.BorderLeftColor + Punctuation.Colon + leftColorText + Punctuation.Semicolon
                    + AttributeNames.BorderLeftStyle + Punctuation.Colon + GetBorderStyle(leftStyle) + Punctuation.Semicolon
                    + AttributeNames.BorderLeftThickness + Punctuation.Colon + borderWidth + Punctuation.Semicolon;
            }
        }
        if (rightStyle != none)
        {
            borderWidth = (int)GetBorderWidth(rightStyle);
            width -= borderWidth;
            if (borderWidth > 0 && rightColorText != RecordTableEnumerator.b("", 18))
            {
                style = style
                    + AttributeNames.BorderRightColor + Punctuation.Colon + rightColorText + Punctuation.Semicolon
                    + AttributeNames.BorderRightStyle + Punctuation.Colon + GetBorderStyle(rightStyle) + Punctuation.Semicolon
                    + AttributeNames.BorderRightThickness + Punctuation.Colon + borderWidth + Punctuation.Semicolon;
            }
        }
        return style;
    }

    /// <summary>
    /// A null or unrecognised line-style name returns 0. The name-to-index table is built on first
    /// use and stored in the static FunctionTable.azrr, so later calls only look it up.
    /// Dictionary.Add throws on duplicates, so its 13 keys must all be distinct. Index mapping: 0
    /// gives 0.5, 1 and 12 give 3, 2 to 7 give 1, and 8 to 11 give 2.
    /// </summary>
    private float GetBorderWidth(string lineStyle)
    {
        float borderWidth = 0f;
        int index;
        if (lineStyle == null)
        {
            return borderWidth;
        }
        if (FunctionTable.azrr == null)
        {
            Dictionary<string, int> indices = new Dictionary<string, int>(13);
            indices.Add(RecordTableEnumerator.b("", 5), 0);
            indices.Add(RecordTableEnumerator.b("", 5), 1);
            indices.Add(RecordTableEnumerator.b("", 5), 2);
            indices.Add(RecordTableEnumerator.b("", 5), 3);
            indices.Add(RecordTableEnumerator.b("", 5), 4);
            indices.Add(RecordTableEnumerator.b("", 5), 5);
            indices.Add(RecordTableEnumerator.b("", 5), 6);
            indices.Add(RecordTableEnumerator.b("", 5), 7);
            indices.Add(RecordTableEnumerator.b("", 5), 8);
            indices.Add(RecordTableEnumerator.b("", 5), 9);
            indices.Add(RecordTableEnumerator.b("", 5), 10);
            indices.Add(RecordTableEnumerator.b("", 5), 11);
            indices.Add(RecordTableEnumerator.b("", 5), 12);
            FunctionTable.azrr = indices;
        }
        if (!FunctionTable.azrr.TryGetValue(lineStyle, out index))
        {
            return borderWidth;
        }
        switch (index)
        {
            case 0:
                borderWidth = 0.5f;
                break;
            case 1:
                borderWidth = 3f;
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                borderWidth = 1f;
                break;
            case 8:
            case 9:
            case 10:
            case 11:
                borderWidth = 2f;
                break;
            case 12:
                borderWidth = 3f;
                break;
        }
        return borderWidth;
    }

    /// <summary>
    /// Same lookup pattern as GetBorderWidth, but with its own table in FunctionTable.azrs. Null or
    /// unknown names fall back to the solid value. Indices 0 to 3 give solid, 4 dotted, 5 and 6
    /// double, and 7 to 12 dash-dot.
    /// </summary>
    private string GetBorderStyle(string lineStyle)
    {
        string borderStyle = AttributeNames.SolidValue;
        int index;
        if (lineStyle == null)
        {
            return borderStyle;
        }
        if (FunctionTable.azrs == null)
        {
            Dictionary<string, int> indices = new Dictionary<string, int>(13);
            indices.Add(RecordTableEnumerator.b("", 14), 0);
            indices.Add(RecordTableEnumerator.b("", 14), 1);
            indices.Add(RecordTableEnumerator.b("", 14), 2);
            indices.Add(RecordTableEnumerator.b("", 14), 3);
            indices.Add(RecordTableEnumerator.b("", 14), 4);
            indices.Add(RecordTableEnumerator.b("", 14), 5);
            indices.Add(RecordTableEnumerator.b("", 14), 6);
            indices.Add(RecordTableEnumerator.b("", 14), 7);
            indices.Add(RecordTableEnumerator.b("", 14), 8);
            indices.Add(RecordTableEnumerator.b("", 14), 9);
            indices.Add(RecordTableEnumerator.b("", 14), 10);
            indices.Add(RecordTableEnumerator.b("", 14), 11);
            indices.Add(RecordTableEnumerator.b("", 14), 12);
            FunctionTable.azrs = indices;
        }
        if (!FunctionTable.azrs.TryGetValue(lineStyle, out index))
        {
            return borderStyle;
        }
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                borderStyle = AttributeNames.SolidValue;
                break;
            case 4:
                borderStyle = AttributeNames.DottedValue;
                break;
            case 5:
            case 6:
                borderStyle = AttributeNames.DoubleValue;
                break;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                borderStyle = AttributeNames.DashDotValue;
                break;
        }
        return borderStyle;
    }

    /// <summary>
    /// Dictionary form of the border rules: for each edge whose style is not the none marker and
    /// whose color formats to something other than the marker, it adds the style, width and color
    /// entries. Unlike AppendBorderStyles, colors come from range.Borders, and widths are kept as
    /// floats formatted with the current culture, so a 0.5 width is still included.
    /// </summary>
    private Dictionary<string, string> GetBorderStyles(IXLSRange range)
    {
        Dictionary<string, string> styles = new Dictionary<string, string>();
        string none = RecordTableEnumerator.b("", 2);
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();
        // color is shared across the four edge blocks, but each block assigns it before use, so no
        // edge's value leaks into the next.
        string color = string.Empty;

        if (topStyle != none)
        {
            Color topColor = range.Borders[BordersLineType.EdgeTop].Color;
            if (topColor.ToArgb() != 0)
            {
                color = topColor.ToArgb().ToString(RecordTableEnumerator.b("", 2)).Substring(2);
            }
            else
            {
                color = RecordTableEnumerator.b("", 2);
            }
            if (color != RecordTableEnumerator.b("", 2))
            {
                styles.Add(AttributeNames.BorderTopStyle, GetBorderStyle(topStyle));
                styles.Add(AttributeNames.BorderTopThickness, GetBorderWidth(topStyle).ToString());
                styles.Add(AttributeNames.BorderTopColor, color);
            }
        }
        if (bottomStyle != none)
        {
            Color bottomColor = range.Borders[BordersLineType.EdgeBottom].Color;
            if (bottomColor.ToArgb() != 0)
            {
                color = bottomColor.ToArgb().ToString(RecordTableEnumerator.b("", 2)).Substring(2);
            }
            else
            {
                color = RecordTableEnumerator.b("", 2);
            }
            if (color != RecordTableEnumerator.b("", 2))
            {
                styles.Add(AttributeNames.BorderTopWidth, GetBorderStyle(bottomStyle));
                styles.Add(AttributeNames.BorderBottomThickness, GetBorderWidth(bottomStyle).ToString());
                styles.Add(AttributeNames.BorderBottomColor, color);
            }
        }
        if (leftStyle != none)
        {
            Color leftColor = range.Borders[BordersLineType.EdgeLeft].Color;
            if (leftColor.ToArgb() != 0)
            {
                color = leftColor.ToArgb().ToString(RecordTableEnumerator.b("", 2)).Substring(2);
            }
            else
            {
                color = RecordTableEnumerator.b("", 2);
            }
            if (color != RecordTableEnumerator.b("", 2))
            {
                styles.Add(AttributeNames.BorderLeftStyle, GetBorderStyle(leftStyle));
                styles.Add(AttributeNames.BorderLeftThickness, GetBorderWidth(leftStyle).ToString());
                styles.Add(AttributeNames.BorderLeftColor, color);
            }
        }
        if (rightStyle != none)
        {
            Color rightColor = range.Borders[BordersLineType.EdgeRight].Color;
            if (rightColor.ToArgb() != 0)
            {
                color = rightColor.ToArgb().ToString(RecordTableEnumerator.b("", 2)).Substring(2);
            }
            else
            {
                color = RecordTableEnumerator.b("", 2);
            }
            if (color != RecordTableEnumerator.b("", 2))
            {
                styles.Add(AttributeNames.BorderRightStyle, GetBorderStyle(rightStyle));
                styles.Add(AttributeNames.BorderRightThickness, GetBorderWidth(rightStyle).ToString());
                styles.Add(AttributeNames.BorderRightColor, color);
            }
        }
        return styles;
    }

    /// <summary>
    /// Emits one absolutely positioned CSS rule per picture, in the order of worksheet.Pictures,
    /// which is also the order WriteImages uses. The selector is a fixed prefix followed by the
    /// picture index. Top is the shape's Top minus 1, and each value is followed by a unit suffix.
    /// A newline follows every rule.
    /// </summary>
    private void AppendPictureStyles(XlsWorksheet worksheet, StringBuilder sbStyles)
    {
        IPictures pictures = worksheet.Pictures;
        for (int index = 0; index < pictures.Count; index++)
        {
            IPictureShape shape = pictures[index];
            int left = shape.Left;
            int top = shape.Top - 1;
            int height = shape.Height;
            int width = shape.Width;
            string name = RecordTableEnumerator.b("", 14) + index;

            string attrs = name + Punctuation.OpenBrace;
            attrs = attrs + AttributeNames.ImageSourceAttribute + Punctuation.Colon + left + RecordTableEnumerator.b("", 14) + Punctuation.Semicolon;
            attrs = attrs + AttributeNames.ImageTopProperty + Punctuation.Colon + top + RecordTableEnumerator.b("", 14) + Punctuation.Semicolon;
            attrs = attrs + AttributeNames.ImageHeightProperty + Punctuation.Colon + height.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b("", 14) + Punctuation.Semicolon;
            attrs = attrs + AttributeNames.ImageWidthProperty + Punctuation.Colon + width + RecordTableEnumerator.b("", 14) + Punctuation.Semicolon;
            attrs = attrs + AttributeNames.PositionProperty + Punctuation.Colon + AttributeNames.AbsoluteValue + Punctuation.CloseBrace;

            sbStyles.Append(attrs);
            sbStyles.AppendLine();
        }
    }

    /// <summary>
    /// cellWidth sums the widths of 1-based columns column through column + columnSpan from the
    /// 0-based list, e.g. column 2 with span 1 adds columnWidths[1] and columnWidths[2], so column
    /// + columnSpan must not exceed the list count. Wrapped cells are written whole inside a cell
    /// element and the method returns. Otherwise the text is measured and either split across an
    /// anchor and a span, or written in a cell element widened to fit.
    /// </summary>
    private void WriteCellText(string text, IXLSRange cell, int columnSpan, List<int> columnWidths, int column, XlsWorksheet sheet, HTMLOptions options)
    {
        int cellWidth = 0;
        for (int index = column; index <= column + columnSpan; index++)
        {
            cellWidth += columnWidths[index - 1];
        }

        if (cell.IsWrapText)
        {
            m_xmlWriterBody.WriteStartElement(ElementNames.TableCellElement);
            m_xmlWriterBody.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 12) + cellWidth);
            WriteRichText(cell, m_xmlWriterBody, sheet, text, text.Length);
            m_xmlWriterBody.WriteEndElement();
            return;
        }

        // A link is used only when the first hyperlink of the cell has a non-empty address; other
        // hyperlinks are ignored.
        bool hasHyperlink = false;
        if (cell != null && cell.Hyperlinks != null && cell.Hyperlinks.Count > 0 && !string.IsNullOrEmpty(cell.Hyperlinks[0].Address))
        {
            hasHyperlink = true;
        }

        IFont cellFont = cell.Style.Font;
        System.Drawing.Font font = cellFont.GenerateNativeFont();
        SizeF textSize;
        // Every non-DisplayText mode measures the raw Value; DisplayText measures the formatted
        // NumberText.
        if (options.TextMode != GetText.DisplayText)
        {
            textSize = m_measureString.MeasureText(cell.Value, font);
        }
        else
        {
            textSize = m_measureString.MeasureText(cell.NumberText, font);
        }
        // The width goes through a string round-trip in the current culture, then Convert.ToInt32
        // rounds half to even, e.g. 80.5 becomes 80 and 81.5 becomes 82.
        double textWidth = double.Parse(textSize.Width.ToString());
        int textPixels = Convert.ToInt32(textWidth);

        // Splitting happens only when the text is wider than its cells and the column is not the
        // last allocated one; in the last column the cell is widened instead.
        if (textPixels > cellWidth && column != sheet.AllocatedRange.LastColumn)
        {
            double availableWidth = cellWidth;
            string fullText;
            if (options.TextMode != GetText.DisplayText)
            {
                fullText = cell.Value;
            }
            else
            {
                fullText = cell.NumberText;
            }

            string fittedText = "";
            int trimmed = 0;
            // Drops one character at a time from the end until the remaining prefix fits, e.g.
            // "Quarterly" with 3 characters dropped gives the prefix "Quarte". If no prefix fits,
            // the loop ends with trimmed equal to the length, fittedText empty, and the whole text
            // as overflow.
            while (trimmed < fullText.Length)
            {
                string candidate;
                if (options.TextMode != GetText.DisplayText)
                {
                    candidate = cell.Value.Substring(0, cell.Value.Length - trimmed);
                }
                else
                {
                    candidate = cell.NumberText.Substring(0, cell.NumberText.Length - trimmed);
                }
                SizeF candidateSize = m_measureString.MeasureText(candidate, font);
                if (double.Parse(candidateSize.Width.ToString()) <= availableWidth)
                {
                    fittedText = candidate;
                    break;
                }
                trimmed++;
            }

            // The overflow is the suffix removed by the loop, "rly" in the example above.
            string overflowText = fullText.Substring(fullText.Length - trimmed, trimmed);
            // This branch opens no table-cell element: the anchor carries the full text as its
            // title and the fitted part as content, and the span that follows holds the overflow,
            // all inside whatever element the caller has open.
            m_xmlWriterBody.WriteStartElement(ElementNames.AnchorElement);
            if (hasHyperlink)
            {
                m_xmlWriterBody.WriteAttributeString(RecordTableEnumerator.b("", 12), cell.Hyperlinks[0].Address);
            }
            m_xmlWriterBody.WriteAttributeString(ElementNames.TitleElement, fullText);
            WriteRichText(cell, m_xmlWriterBody, sheet, text, fittedText.Length);
            m_xmlWriterBody.WriteEndElement();
            m_xmlWriterBody.WriteStartElement(ElementNames.SpanElement);
            m_xmlWriterBody.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 12));
            WriteText(overflowText);
            m_xmlWriterBody.WriteEndElement();
            return;
        }

        // When the text is wider than its cells in the last column, the cell grows to the text
        // width plus 5 pixels, e.g. 120-pixel text in a 100-pixel cell gives 125.
        if (textPixels > cellWidth)
        {
            cellWidth = textPixels + 5;
        }
        m_xmlWriterBody.WriteStartElement(ElementNames.TableCellElement);
        m_xmlWriterBody.WriteAttributeString(ElementNames.StyleElement, RecordTableEnumerator.b("", 12) + cellWidth);
        if (hasHyperlink)
        {
            m_xmlWriterBody.WriteStartElement(ElementNames.AnchorElement);
            m_xmlWriterBody.WriteAttributeString(RecordTableEnumerator.b("", 12), cell.Hyperlinks[0].Address);
        }
        // Written raw through WriteText, inside the anchor when the cell has a link.
        WriteText(text);
        if (hasHyperlink)
        {
            m_xmlWriterBody.WriteEndElement();
        }
        m_xmlWriterBody.WriteEndElement();
    }

    /// <summary>
    /// Returns how many following empty columns the cell's text spills into. Wrapped cells and
    /// empty text give 0 and no attribute. Starting from the cell's own width, it adds each next
    /// column's width while the text is at least as wide as the total, and stops at the first
    /// non-empty neighbour. Example: widths [50, 40, 60], column 1, text width 100: B empty gives
    /// 90 and span 1, C empty gives 150 and span 2, then the list ends; colspan is written as 3.
    /// </summary>
    private int GetColumnSpan(IXLSRange cell, XmlTextWriter writer, List<int> columnWidths, int column, string cellPrefix, XlsWorksheet sheet, HTMLOptions options)
    {
        if (cell.IsWrapText)
        {
            return 0;
        }

        IFont cellFont = cell.Style.Font;
        System.Drawing.Font font = cellFont.GenerateNativeFont();
        int span = 0;
        string text;
        if (options.TextMode != GetText.DisplayText)
        {
            text = cell.Value;
        }
        else
        {
            text = cell.NumberText;
        }

        if (text != "")
        {
            SizeF textSize;
            if (options.TextMode != GetText.DisplayText)
            {
                textSize = m_measureString.MeasureText(cell.Value, font);
            }
            else
            {
                textSize = m_measureString.MeasureText(cell.NumberText, font);
            }
            int textWidth = Convert.ToInt32(double.Parse(textSize.Width.ToString()));
            // column is 1-based and the width list is 0-based, so index points at the cell's own
            // width and nextColumn stays one ahead of next in 1-based terms.
            int index = column - 1;
            int nextColumn = column + 1;
            int availableWidth = columnWidths[index];
            span = 0;
            for (int next = index + 1; next < columnWidths.Count; next++)
            {
                if (textWidth < availableWidth)
                {
                    break;
                }
                // The neighbour's address is cellPrefix followed by the letters of nextColumn.
                string cellName = cellPrefix + GetColumnAlfaLabel(nextColumn);
                nextColumn++;
                IXLSRange nextCell = sheet.AllocatedRange[cellName];
                string nextText;
                if (options.TextMode != GetText.DisplayText)
                {
                    nextText = nextCell.Value;
                }
                else
                {
                    nextText = nextCell.NumberText;
                }
                if (nextText != "")
                {
                    break;
                }
                availableWidth += columnWidths[next];
                span++;
            }
        }

        // The colspan attribute goes on the caller's open element, so this must run before any
        // content is written into that element. Passed as WriteCellText's columnSpan, the returned
        // span makes it sum span + 1 widths.
        if (span > 0)
        {
            writer.WriteAttributeString(AttributeNames.ColSpanAttribute, (span + 1).ToString());
        }
        return span;
    }

    /// <summary>
    /// Writes the first length characters of the text, splitting rich-text runs so superscript and
    /// subscript fonts get their own elements. Each run key is a start position in the rich string
    /// and its value is the font index for the text from there on; text before the first key uses
    /// no special font. Without runs, or when the rich string sits later in text or is a prefix
    /// shorter than length, the plain prefix is written. Example: "H2O" with runs {1: subscript
    /// font, 2: normal font} and length 3 writes "H", then "2" inside a subscript element, then
    /// "O".
    /// </summary>
    private void WriteRichText(IXLSRange cell, XmlTextWriter writer, XlsWorksheet sheet, string text, int length)
    {
        RichTextString richText = (RichTextString)cell.RichText;
        if (!cell.HasRichText || richText == null || richText.TextObject.PeekRuns() == null || richText.TextObject.PeekRuns().Count <= 0)
        {
            WriteText(text.Substring(0, length));
            return;
        }

        SortedList<int, int> fontRuns = richText.TextObject.PeekRuns();
        string richString = richText.Text;
        int position = text.IndexOf(richString);
        if (position > 0 || (position == 0 && richString.Length < length))
        {
            WriteText(text.Substring(0, length));
            return;
        }

        int fontIndex = -1;
        int runLength = 0;
        int start = 0;
        foreach (KeyValuePair<int, int> run in fontRuns)
        {
            // A run starting beyond length means the rest up to length belongs to the current
            // segment; it is written without its font element and the method ends.
            if (run.Key > length)
            {
                WriteText(richString.Substring(start, length - start));
                return;
            }
            runLength = run.Key - start;
            if (fontIndex == -1)
            {
                WriteText(richString.Substring(start, runLength));
            }
            else
            {
                // Fonts are looked up in the workbook's InnerFonts by the index stored in the
                // previous run; other fonts write their segment with no wrapper.
                IFont runFont = (sheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
                if (runFont.VerticalAlignment == FontVertialAlignmentType.Superscript)
                {
                    writer.WriteStartElement(ElementNames.SuperscriptElement);
                }
                else if (runFont.VerticalAlignment == FontVertialAlignmentType.Subscript)
                {
                    writer.WriteStartElement(ElementNames.SubscriptElement);
                }
                WriteText(richString.Substring(start, runLength));
                if (runFont.VerticalAlignment == FontVertialAlignmentType.Superscript)
                {
                    writer.WriteEndElement();
                }
                else if (runFont.VerticalAlignment == FontVertialAlignmentType.Subscript)
                {
                    writer.WriteEndElement();
                }
            }
            fontIndex = run.Value;
            start += runLength;
        }

        // When text was cut short and characters remain before length, they are written plainly,
        // without the last run's font.
        if (text.Length > length && length - start > 0)
        {
            WriteText(richString.Substring(start, length - start));
            return;
        }

        // The final segment runs from the last run start to the end of text and uses the font of
        // the last run.
        runLength = text.Length - start;
        if (fontIndex == -1)
        {
            WriteText(richString.Substring(start, runLength));
            return;
        }

        IFont lastFont = (sheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
        if (lastFont.VerticalAlignment == FontVertialAlignmentType.Superscript)
        {
            writer.WriteStartElement(ElementNames.SuperscriptElement);
        }
        else if (lastFont.VerticalAlignment == FontVertialAlignmentType.Subscript)
        {
            writer.WriteStartElement(ElementNames.SubscriptElement);
        }
        WriteText(richString.Substring(start, runLength));
        if (lastFont.VerticalAlignment == FontVertialAlignmentType.Superscript)
        {
            writer.WriteEndElement();
        }
        else if (lastFont.VerticalAlignment == FontVertialAlignmentType.Subscript)
        {
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Applies two replacements and then writes raw, so the XmlWriter escapes nothing: any markup
    /// character left after those Replace calls reaches the output as-is.
    /// </summary>
    private void WriteText(string text)
    {
        text = text.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        text = text.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        m_xmlWriterBody.WriteRaw(text);
    }

    /// <summary>
    /// Writes one image element per picture, with an id taken from a prefix plus the index, first
    /// character removed. With ImageEmbedded the picture is saved in its own format and
    /// Base64-encoded into an attribute. Otherwise it is saved as a file in strDir named after the
    /// sheet name plus the index, e.g. sheet "Data" with index 0 formats "Data0". Worksheet mode
    /// prefixes the link with the directory name; workbook pages already sit in that directory.
    /// </summary>
    private void WriteImages(XlsWorksheetBase sheet, XmlTextWriter writer, string strDir, HTMLOptions options)
    {
        IPictures pictures = ((ITabSheet)sheet).Pictures;
        for (int index = 0; index < pictures.Count; index++)
        {
            IPictureShape pShape = pictures[index];
            Image image = pShape.Picture;
            ImageFormat format = image.RawFormat;
            string value = RecordTableEnumerator.b("", 15) + index;
            writer.WriteStartElement(ElementNames.ImageElement);
            writer.WriteAttributeString(AttributeNames.IdAttribute, value.Substring(1));
            if (options.ImageEmbedded)
            {
                string strImgBase64 = ConvertToBase64(image, format);
                // This attribute goes through m_xmlWriter rather than the writer argument, so both
                // must be the same writer.
                m_xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 15), string.Format(RecordTableEnumerator.b("", 15), GetImageExtension(image), strImgBase64));
            }
            else
            {
                string imgDir = new DirectoryInfo(strDir).Name;
                string strFormat = GetImageExtension(format);
                string fileName = sheet.Name;
                string strImgName = string.Format(RecordTableEnumerator.b("", 15) + strFormat, fileName + index);
                string fullImageName = Path.Combine(strDir, strImgName);
                string tempimgFilePath = string.Format(RecordTableEnumerator.b("", 15) + strFormat, fileName + index);
                if (m_enumConversionMode == ConversionMode.Worksheet)
                {
                    tempimgFilePath = Path.Combine(imgDir, string.Format(RecordTableEnumerator.b("", 15) + strFormat, fileName + index));
                }
                writer.WriteAttributeString(AttributeNames.HrefAttribute, tempimgFilePath);
                // Saves to the full path in strDir while the attribute above holds the relative
                // path, so the page and the file stay in step.
                image.Save(fullImageName);
            }
            string altText = string.IsNullOrEmpty(pShape.AlternativeText)
                ? RecordTableEnumerator.b("", 15)
                : pShape.AlternativeText;
            writer.WriteAttributeString(AttributeNames.AltAttribute, altText);
            writer.WriteEndElement();
        }
        // Clears ImagePath on the caller's options object as a side effect of every call.
        options.ImagePath = null;
    }

    /// <summary>
    /// Saves the whole image into memory in the given format and returns the bytes as one Base64
    /// string; the stream is disposed on return.
    /// </summary>
    private string ConvertToBase64(Image image, ImageFormat format)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            image.Save(ms, format);
            byte[] imgBytes = ms.ToArray();
            string strImgBase64 = Convert.ToBase64String(imgBytes);
            return strImgBase64;
        }
    }

    /// <summary>
    /// Double-checked locking builds the shared extension map once, even when several instances run
    /// at the same time. Lookups use image.RawFormat, and ImageFormat equality compares its Guid,
    /// so formats missing from the map get the fallback string.
    /// </summary>
    private string GetImageExtension(Image image)
    {
        if (imageExtensions == null)
        {
            lock (syncObj)
            {
                if (imageExtensions == null)
                {
                    imageExtensions = new Dictionary<ImageFormat, string>();

                    imageExtensions[ImageFormat.Bmp] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Emf] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Exif] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Gif] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Icon] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Jpeg] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.MemoryBmp] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Png] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Tiff] = RecordTableEnumerator.b("", 14);
                    imageExtensions[ImageFormat.Wmf] = RecordTableEnumerator.b("", 14);
                }
            }
        }
        if (!imageExtensions.ContainsKey(image.RawFormat))
        {
            return RecordTableEnumerator.b("", 14);
        }
        return imageExtensions[image.RawFormat];
    }

    /// <summary>
    /// Throws ArgumentNullException for a null format. It checks the format against Bmp, Jpeg, Png,
    /// Emf and Gif in turn, and any other format gets the fallback extension.
    /// </summary>
    private string GetImageExtension(ImageFormat format)
    {
        string extens;
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        if (format.Equals(ImageFormat.Bmp))
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        else if (format.Equals(ImageFormat.Jpeg))
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        else if (format.Equals(ImageFormat.Png))
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        else if (format.Equals(ImageFormat.Emf))
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        else if (format.Equals(ImageFormat.Gif))
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        else
        {
            extens = RecordTableEnumerator.b("", 15);
        }
        return extens;
    }

    /// <summary>
    /// Turns a 1-based column number into bijective base-26 letters, so it expects col of at least
    /// 1. Examples: 1 gives A, 26 gives Z, 27 gives AA. For 28, col becomes 27: remainder 1 gives
    /// 'B' and col becomes 0; remainder 0 gives 'A' and col becomes -1, ending with "AB".
    /// </summary>
    private string GetColumnAlfaLabel(int col)
    {
        col--;
        string sFActCol = String.Empty;
        do
        {
            int iRem = col % 26;
            col = (col / 26) - 1;
            sFActCol = (char)(65 + iRem) + sFActCol;
        }
        while (col >= 0);
        return sFActCol;
    }

    /// <summary>
    /// Writes one page per worksheet into strHtmlFilesDirectory, named by formatting the sheet
    /// name. Each page gets its own writer, a fresh style dictionary, a fresh merged-range list, a
    /// header, a style element and a body from WriteWorksheetBody.
    /// </summary>
    private void CreateWorksheetPages(XlsWorkbook book, string strHtmlFilesDirectory, HTMLOptions options)
    {
        string strFileName;
        int iWorksheetCount = book.Worksheets.Count;

        for (int i = 0; i < iWorksheetCount; i++)
        {
            strFileName = string.Format(RecordTableEnumerator.b("", 15), book.Worksheets[i].Name);
            strFileName = Path.Combine(strHtmlFilesDirectory, strFileName);
            // Deleting first lets FileMode.CreateNew succeed on re-export; CreateNew still throws
            // if the file reappears in between.
            if (File.Exists(strFileName))
            {
                File.Delete(strFileName);
            }

            using (FileStream stream = new FileStream(strFileName, FileMode.CreateNew))
            {
                XlsWorksheet sheet = (XlsWorksheet)book.Worksheets[i];
                m_xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
                m_xmlWriter.Formatting = Formatting.Indented;
                m_dicStyles = new Dictionary<string, LinkedList<string>>();
                m_lstMergedRanges = new List<MergeCellsRecord.CellRange2>();
                CreateHtmlHeader();

                WriteStyleElement(sheet, options, m_xmlWriter);

                m_xmlWriterBody.WriteStartElement(ElementNames.BodyElement);
                WriteWorksheetBody(sheet, strHtmlFilesDirectory, options, m_xmlWriter);
                m_xmlWriterBody.WriteEndElement();
                CloseElement();
                // The XmlTextWriter itself is not closed here, so its output depends on the Flush
                // in CloseElement having run before the stream closes.
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Widths below 0.0001 give 0 pixels. Otherwise the value from WidthToFileWidth is padded by
    /// the truncated 128 / MaxDigitWidth in 1/256 units, scaled by MaxDigitWidth and rounded up.
    /// Example: a converted width of 8.43 with MaxDigitWidth 7 gives (2158.08 + 18) / 256 * 7 =
    /// 59.50, which becomes 60.
    /// </summary>
    private int ConvertWidthToPixels(XlsWorksheet worksheet, double width)
    {
        int pixels = 0;
        if (width < 0.0001)
            return pixels;

        double widthPixels = worksheet.ParentWorkbook.WidthToFileWidth(width);
        double dMaxDigitalWidth = worksheet.ParentWorkbook.MaxDigitWidth;
        pixels = (int)Math.Ceiling((256 * widthPixels + NumericHelper.Truncate(128d / dMaxDigitalWidth)) / 256 * dMaxDigitalWidth);
        return pixels;
    }

    /// <summary>
    /// Chosen by the public entry point and read by WriteImages to decide how image links are
    /// formed.
    /// </summary>
    enum ConversionMode
    {
        Workbook,
        Worksheet
    }

    #region IDisposable Members

    /// <summary>
    /// Closes only the writer currently held in m_xmlWriter; writers that earlier stages replaced
    /// are not closed here.
    /// </summary>
    public void Dispose()
    {
        m_dicStyles.Clear();
        m_xmlWriter.Close();
    }

    #endregion

    /// <summary>
    /// Measures strings with a Graphics over a 1x1 bitmap, so text widths can be taken without any
    /// window or screen surface.
    /// </summary>
    private class TextMeasurer
    {
        private Graphics m_graphics;

        internal Graphics GetGraphics()
        {
            return m_graphics;
        }

        public TextMeasurer()
        {
            InitializeGraphics();
        }

        /// <summary>
        /// Calling this again swaps in a Graphics over a new bitmap.
        /// </summary>
        public void InitializeGraphics()
        {
            Bitmap bitmap = new Bitmap(1, 1);
            m_graphics = Graphics.FromImage(bitmap);
        }

        /// <summary>
        /// The float.MaxValue layout box sets no width limit, and GenericTypographic leaves out the
        /// default extra padding, so the result is the text's own width.
        /// </summary>
        public SizeF MeasureText(string text, System.Drawing.Font font)
        {
            return GetGraphics().MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), StringFormat.GenericTypographic);
        }
    }

    /// <summary>
    /// Tag names used by the writers, read once into static fields when the class is first used.
    /// </summary>
    private class ElementNames
    {
        public static string HtmlElement = RecordTableEnumerator.b("", 11);
        public static string HeadElement = RecordTableEnumerator.b("", 11);
        public static string TitleElement = RecordTableEnumerator.b("", 11);
        public static string StyleElement = RecordTableEnumerator.b("", 11);
        public static string BodyElement = RecordTableEnumerator.b("", 11);
        public static string AnchorElement = RecordTableEnumerator.b("", 11);
        public static string DivElement = RecordTableEnumerator.b("", 11);
        public static string BreakElement = RecordTableEnumerator.b("", 11);
        public static string TableElement = RecordTableEnumerator.b("", 11);
        public static string TableRowElement = RecordTableEnumerator.b("", 11);
        public static string TableBodyElement = RecordTableEnumerator.b("", 11);
        public static string ColumnGroupElement = RecordTableEnumerator.b("", 11);
        public static string ImageElement = RecordTableEnumerator.b("", 11);
        public static string ParagraphElement = RecordTableEnumerator.b("", 11);
        public static string SpanElement = RecordTableEnumerator.b("", 11);
        public static string FontElement = RecordTableEnumerator.b("", 11);
        public static string BoldElement = RecordTableEnumerator.b("", 11);
        public static string ItalicElement = RecordTableEnumerator.b("", 11);
        public static string MetaElement = RecordTableEnumerator.b("", 11);
        public static string FrameElement = RecordTableEnumerator.b("", 11);
        public static string NoFramesElement = RecordTableEnumerator.b("", 11);
        public static string SubscriptElement = RecordTableEnumerator.b("", 11);
        public static string SuperscriptElement = RecordTableEnumerator.b("", 11);
        public static string TableCellElement = RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// Mixed HTML attribute names, CSS property names and CSS values that the writers join with
    /// Punctuation strings into style text and attributes.
    /// </summary>
    private class AttributeNames
    {
        public static string FontFamilyProperty = RecordTableEnumerator.b("", 16);
        public static string FontSizeProperty = RecordTableEnumerator.b("", 16);
        public static string NoneValue = RecordTableEnumerator.b("", 16);
        public static string DottedValue = RecordTableEnumerator.b("", 16);
        public static string ColorProperty = RecordTableEnumerator.b("", 16);
        public static string TextAlignProperty = RecordTableEnumerator.b("", 16);
        public static string VerticalAlignProperty = RecordTableEnumerator.b("", 16);
        public static string WhiteSpaceProperty = RecordTableEnumerator.b("", 16);
        public static string IdAttribute = RecordTableEnumerator.b("", 16);
        public static string RowSpanAttribute = RecordTableEnumerator.b("", 16);
        public static string BackgroundColorProperty = RecordTableEnumerator.b("", 16);
        public static string BorderProperty = RecordTableEnumerator.b("", 16);
        public static string BorderSpacingProperty = RecordTableEnumerator.b("", 16);
        public static string FontWeightProperty = RecordTableEnumerator.b("", 16);
        public static string WidthProperty = RecordTableEnumerator.b("", 16);
        public static string HeightProperty = RecordTableEnumerator.b("", 16);
        public static string LeftProperty = RecordTableEnumerator.b("", 16);
        public static string OverflowProperty = RecordTableEnumerator.b("", 16);
        public static string ZIndexProperty = RecordTableEnumerator.b("", 16);
        public static string ImageSourceAttribute = RecordTableEnumerator.b("", 16);
        public static string ImageTopProperty = RecordTableEnumerator.b("", 16);
        public static string PositionProperty = RecordTableEnumerator.b("", 16);
        public static string AbsoluteValue = RecordTableEnumerator.b("", 16);
        public static string HrefAttribute = RecordTableEnumerator.b("", 16);
        public static string AltAttribute = RecordTableEnumerator.b("", 16);
        public static string BorderTopStyle = RecordTableEnumerator.b("", 16);
        public static string BorderTopWidth = RecordTableEnumerator.b("", 16);
        public static string BorderLeftStyle = RecordTableEnumerator.b("", 16);
        public static string BorderRightStyle = RecordTableEnumerator.b("", 16);
        public static string BorderTopColor = RecordTableEnumerator.b("", 16);
        public static string BorderBottomColor = RecordTableEnumerator.b("", 16);
        public static string BorderLeftColor = RecordTableEnumerator.b("", 16);
        public static string BorderRightColor = RecordTableEnumerator.b("", 16);
        public static string HexColorPrefix = RecordTableEnumerator.b("", 16);
        public static string SolidValue = RecordTableEnumerator.b("", 16);
        public static string DashedValue = RecordTableEnumerator.b("", 16);
        public static string ColSpanAttribute = RecordTableEnumerator.b("", 16);
        public static string TextDecorationProperty = RecordTableEnumerator.b("", 16);
        public static string BorderTopThickness = RecordTableEnumerator.b("", 16);
        public static string BorderBottomThickness = RecordTableEnumerator.b("", 16);
        public static string BorderLeftThickness = RecordTableEnumerator.b("", 16);
        public static string BorderRightThickness = RecordTableEnumerator.b("", 16);
        public static string DoubleValue = RecordTableEnumerator.b("", 16);
        public static string DashDotValue = RecordTableEnumerator.b("", 16);
        public static string FontStyleProperty = RecordTableEnumerator.b("", 16);
        public static string BorderRightRule = RecordTableEnumerator.b("", 16);
        public static string MarginProperty = RecordTableEnumerator.b("", 16);
        public static string PaddingProperty = RecordTableEnumerator.b("", 16);
        public static string TopProperty = RecordTableEnumerator.b("", 16);
        public static string ItalicValue = RecordTableEnumerator.b("", 16);
        public static string UnderlineValue = RecordTableEnumerator.b("", 16);
        public static string NormalValue = RecordTableEnumerator.b("", 16);
        public static string BoldValue = RecordTableEnumerator.b("", 16);
        public static string CenterValue = RecordTableEnumerator.b("", 16);
        public static string TypeAttribute = RecordTableEnumerator.b("", 16);
        public static string ClassAttribute = RecordTableEnumerator.b("", 16);
        public static string ImageHeightProperty = RecordTableEnumerator.b("", 16);
        public static string ImageWidthProperty = RecordTableEnumerator.b("", 16);
        public static string CellPaddingAttribute = RecordTableEnumerator.b("", 16);
        public static string ColumnsAttribute = RecordTableEnumerator.b("", 16);
        public static string RowsAttribute = RecordTableEnumerator.b("", 16);
        public static string ContentAttribute = RecordTableEnumerator.b("", 16);
        public static string ScrollingAttribute = RecordTableEnumerator.b("", 16);
        public static string ZeroValue = RecordTableEnumerator.b("", 16);
        public static string LeftMarginAttribute = RecordTableEnumerator.b("", 16);
        public static string TopMarginAttribute = RecordTableEnumerator.b("", 16);
        public static string MarginWidthAttribute = RecordTableEnumerator.b("", 16);
        public static string TargetAttribute = RecordTableEnumerator.b("", 16);
        public static string LinkAttribute = RecordTableEnumerator.b("", 16);
        public static string LinkSelector = RecordTableEnumerator.b("", 16);
        public static string TableBorderProperty = RecordTableEnumerator.b("", 16);
        public static string TableWidthProperty = RecordTableEnumerator.b("", 16);
        public static string TableSpacingProperty = RecordTableEnumerator.b("", 16);
        public static string TableAlignProperty = RecordTableEnumerator.b("", 16);
        public static string FrameBorderAttribute = RecordTableEnumerator.b("", 16);
        public static string NoWrapValue = RecordTableEnumerator.b("", 16);
    }

    /// <summary>
    /// Separator strings used to assemble CSS text in CreateWorkbookFrame, AppendBorderStyles and
    /// AppendPictureStyles.
    /// </summary>
    private class Punctuation
    {
        public static string OpenBrace = RecordTableEnumerator.b("", 15);
        public static string CloseBrace = RecordTableEnumerator.b("", 15);
        public static string Comma = RecordTableEnumerator.b("", 15);
        public static string Space = RecordTableEnumerator.b("", 15);
        public static string Colon = RecordTableEnumerator.b("", 15);
        public static string Semicolon = RecordTableEnumerator.b("", 15);
        public static string OpenParenthesis = RecordTableEnumerator.b("", 15);
        public static string CloseParenthesis = RecordTableEnumerator.b("", 15);
    }
}
