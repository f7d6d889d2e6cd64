/*
 * Writes an exported document as HTML through one HtmlWriter, using the subclass that Create picks
 * from the document type. Callers drive it in a fixed order: BeginDocument, then for each page
 * BeginPage followed by section, list, row, cell, text and image calls, then FinishDocument and
 * ReleaseResources. Most Begin calls leave an element open, and a later End, Close or Finish call
 * closes it. In fixed layouts, sections become absolutely positioned divs and vector pages are
 * turned into SVG resources by the static builders, which share static state across calls. In
 * flowing layouts, paragraphs and lists are tracked through a list-or-paragraph mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Graphics;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal abstract partial class HtmlExporterBase : ExportComponent, IDisposable
{
    #region Fields

    /// <summary>
    /// Output folder writer. ReleaseResources closes it, disposes it and sets it to null, after
    /// which directory-based methods such as GetPageIndex can no longer be used.
    /// </summary>
    private HtmlExportWriter m_htmlOutputer;
    /// <summary>
    /// Stores images and SVG data as resource files beside the destination path and returns the
    /// path to reference from the HTML.
    /// </summary>
    private ResourceStore2 m_building;
    /// <summary>
    /// Single HTML writer that every Begin, Set, Write and End call in this class chains on, so
    /// opening and closing must stay balanced across methods.
    /// </summary>
    private HtmlWriter m_html;
    /// <summary>
    /// Script source written into the head by BeginDocument; it is an empty string when the
    /// two-argument constructor is used.
    /// </summary>
    private string m_htmlRootScript;
    /// <summary>
    /// Set by the first WritePageBlock call so that its style rule is added only once per exporter.
    /// </summary>
    private bool m_blnIsPageBegin;

    /// <summary>
    /// Current flowing-layout mode. BeginList switches it to List and BeginSection switches it back
    /// to Paragraph; it decides whether an open list must be closed first.
    /// </summary>
    private HtmlDocumentExportType m_htmlDocumentExportType;

    /// <summary>
    /// Lists registered by AddList and searched by name in FindList. It stays null until the first
    /// AddList call.
    /// </summary>
    private ArrayList m_listOfList;

    /// <summary>
    /// Vertical position that BeginPage adds into the delta for multi-page fixed layouts.
    /// BeginDocument resets it, and BeginPage sets it to the left margin argument.
    /// </summary>
    private float m_fY;
    /// <summary>
    /// Running vertical offset of the current page in fixed layouts; WriteSvg adds it to Y so later
    /// pages are placed below earlier ones.
    /// </summary>
    private float m_fDeltaY;
    /// <summary>
    /// Largest bottom reached by Render on the current page in single-page fixed layouts. BeginPage
    /// adds it to the delta and then resets it to zero.
    /// </summary>
    private float m_fPageHeight;

    private SourceDocument m_Doc;

    /// <summary>
    /// Maps installed font family names with any '@' removed to the actual family name; GetFontName
    /// uses it for its final lookup.
    /// </summary>
    private static readonly Hashtable m_Hashtable;
    /// <summary>
    /// Counter shared by all instances and all SVG builds; each clip path takes the next value.
    /// </summary>
    private static int iFontIndex;
    /// <summary>
    /// Definition text gathered by BuildShape for clip paths and gradients and appended to each SVG
    /// document when it is not empty. Nothing in the shown methods clears it, so it keeps growing
    /// across calls.
    /// </summary>
    private static string frontContent;
    /// <summary>
    /// en-US culture, so numbers formatted with it always use '.' as the decimal separator whatever
    /// the thread culture is.
    /// </summary>
    private static CultureInfo m_CultureInfo;
    #endregion

    #region Constructor/Destructor
    /// <summary>
    /// Runs once per process before first use and fills the font table from the fonts installed on
    /// the machine.
    /// </summary>
    static HtmlExporterBase()
    {
        m_Hashtable = new Hashtable();
        iFontIndex = 0;
        frontContent = "";
        m_CultureInfo = new CultureInfo("en-US");

        System.Drawing.Text.InstalledFontCollection installedFonts = new System.Drawing.Text.InstalledFontCollection();
        FontFamily[] families = installedFonts.Families;
        for (int i = 0; i < families.Length; i++)
        {
            FontFamily font = families[i];
            // A family named "@X" is stored under key "X"; if two names reduce to the same key,
            // the later one wins.
            m_Hashtable[font.Name.Replace("@", "")] = font.Name;
        }
    }

    /// <summary>
    /// Builds the output writer, then the HTML writer on top of it, and roots the resource store at
    /// the directory of the destination path.
    /// </summary>
    protected HtmlExporterBase(SourceDocument doc, string fileDestPath, string fileSourcePath)
    {
        m_htmlOutputer = new OutputFolder(fileDestPath);

        m_html = new HtmlWriter(m_htmlOutputer);

        this.m_htmlRootScript = fileSourcePath;

        this.m_Doc = doc;

        this.m_building = new ResourceStore2(PathUtil.GetDirectoryName(fileDestPath));
    }

    protected HtmlExporterBase(SourceDocument doc, string fileDestPath)
        : this(doc, fileDestPath, String.Empty)
    { }

    #endregion

    #region HtmlDocumentExportType
    private HtmlDocumentExportType HtmlDocumentExportType
    {
        get
        {
            return this.m_htmlDocumentExportType;
        }
    }

    /// <summary>
    /// Sets HTML Document Export Type to List
    /// </summary>
    private void BeginHtmlList()
    {
        this.m_htmlDocumentExportType = HtmlDocumentExportType.List;
    }

    /// <summary>
    /// Sets HTML Document Export Type to Paragraph
    /// </summary>
    private void BeginHtmlParagraph()
    {
        this.m_htmlDocumentExportType = HtmlDocumentExportType.Paragraph;
    }
    #endregion

    protected HtmlWriter HtmlWriter
    {
        get
        {
            return m_html;
        }
    }

    #region Factory

    /// <summary>
    /// Delegates with an empty source path, so no script source is passed to BeginDocument.
    /// </summary>
    public static HtmlExporterBase Create(SourceDocument doc, String fileDestPath)
    {
        return Create(doc, fileDestPath, String.Empty);
    }

    /// <summary>
    /// Xhtml and Html5 get their own subclasses; any other document type throws
    /// NotSupportedException before anything is written.
    /// </summary>
    public static HtmlExporterBase Create(SourceDocument doc, String fileDestPath, string fileSourcePath)
    {
        switch (doc.DocumentType)
        {
            case HtmlDocumentType.Xhtml:
                {
                    return new XhtmlExporter(doc, fileDestPath, fileSourcePath);
                }
            case HtmlDocumentType.Html5:
                {
                    return new Html5Exporter(doc, fileDestPath, fileSourcePath);
                }
            default:
                {
                    throw new NotSupportedException(String.Format("Sorry the Document Type {0} is not supported!", doc.DocumentType));
                }
        }
    }

    #endregion

    #region FindList
    /// <summary>
    /// Linear search by list name. It throws KeyNotFoundException when no list matches, and throws
    /// if AddList was never called, because the list collection is still null.
    /// </summary>
    private ListEntry FindList(string key)
    {
        foreach (ListEntry imageInfo in m_listOfList)
        {
            if (imageInfo.GetName() == key)
            {
                return imageInfo;
            }
        }

        throw new KeyNotFoundException(key);
    }
    #endregion

    #region WriteBlockPosition
    /// <summary>
    /// Opens an absolutely positioned div whose width is m_strLeft and whose top margin is intY,
    /// both with "pt" appended. The div is left open for CloseElement.
    /// </summary>
    public void WriteBlockPosition
        (string m_strLeft, string intY)
    {
        m_html.BeginDiv().BeginStyle()
            .SetStyle(HtmlListStyle.Position, "absolute")
            .SetStyle(HtmlListStyle.Width, m_strLeft + "pt")
            .SetStyle(HtmlListStyle.MarginTop, intY + "pt")
            .EndStyle();
    }
    #endregion

    #region CloseElement
    /// <summary>
    /// Closes the innermost open element, such as the div from WriteBlockPosition.
    /// </summary>
    public void CloseElement()
    {
        m_html.EndElement();
    }
    #endregion

    #region WritePageNumber

    /// <summary>
    /// Called to write the pagenumber.
    /// </summary>
    /// <param name="intCount">Page Number</param>
    public void WritePageNumber(ElementBase renderer, float sumHeight, int intCount)
    {
        // The page width is read from the renderer's style as text and parsed, so a missing or
        // non-numeric width throws. Half of the unconverted width becomes the X of the text
        // section.
        float pageWidth = System.Single.Parse(renderer.GetStyle().GetValue(FormatAttributeEnum.Width).ToString());
        ElementStyle location = new ElementStyle();
        location.SetValue(FormatAttributeEnum.X, pageWidth / 2.0f);
        location.SetValue(FormatAttributeEnum.Y, 0.0f);

        PdfUnitConvertor pc = new PdfUnitConvertor();
        // Only the block width uses the pixel-converted value; the section's X keeps the half
        // width in the original units.
        pageWidth = pc.ConvertToPixels(pageWidth, PdfGraphicsUnit.Point);

        this.WriteBlockPosition(pageWidth.ToString("f2"), sumHeight.ToString("f2"));
        this.BeginSection(location);

        this.WriteHighlightedRun("f2" + intCount, "f2", 12f, true, false, System.Drawing.Color.Black, 0);
        // EndParagraph closes the element opened by BeginSection and CloseElement closes the div
        // from WriteBlockPosition, so the two calls must keep this order.
        this.EndParagraph();
        this.CloseElement();
    }

    #endregion

    #region WriteScriptBlock
    /// <summary>
    /// Called to draw the horizontal link.
    /// </summary>
    public void WriteScriptBlock()
    {
        StringBuilder builder = new StringBuilder();
        // Lists files in the output directory that match the pattern. The script is written only
        // when more than one file is found.
        string[] fileArray = System.IO.Directory.GetFiles(m_htmlOutputer.GetOutputDirectory(), "*\\-\\f2\\*.*");
        String old = string.Empty;
        string fileName = m_htmlOutputer.GetOutputDirectory().Substring(m_htmlOutputer.GetOutputDirectory().LastIndexOf('\\') + 1);
        string path = PathUtil.GetDirectoryName(m_htmlOutputer.GetOutputDirectory());
        path = path.Substring(path.LastIndexOf('\\') + 1);
        if (fileArray != null && fileArray.Length > 1)
        {
            // Starts at index 1, so the first file found is skipped and the remaining entries are
            // numbered from 2 (i + 1).
            for (int i = 1; i < fileArray.Length; i++)
            {
                // The reference is built from the parent directory's last segment, the output
                // directory's own name and the file name.
                old = path + "\\f2" + fileName + "\\f2" + fileArray[i].Substring(fileArray[i].LastIndexOf('\\') + 1);
                builder.Append(("f2" + (i + 1) + "f2"));
                builder.Append("f2page" + (i + 1) + "f2" + (i + 1) + "f2" + (i + 1) + "f2" + old + "f2");
                builder.Append("f2page" + (i + 1) + "f2");
            }
            m_html.BeginTag(HtmlElementTag.Script).SetAttribute(HtmlElement.Type, "f2").SetAttribute(HtmlElement.Language, "f2");
            m_html.WriteText(builder.ToString());
            m_html.EndElement();
        }
    }
    #endregion

    #region GetPageIndex
    /// <summary>
    /// Takes the last segment of the output directory and parses the text before its first '-' as
    /// an integer; for example, "3-chapter" gives 3. A segment without a leading number throws
    /// FormatException.
    /// </summary>
    public int GetPageIndex()
    {

        string fileName = m_htmlOutputer.GetOutputDirectory().Substring(m_htmlOutputer.GetOutputDirectory().LastIndexOf('\\') + 1);

        return int.Parse(fileName.Split(new char[] { '-' })[0]);

    }
    #endregion

    #region BeginDocument
    /// <summary>
    /// Begin the HTML Page.
    /// </summary>
    public void BeginDocument()
    {
        // Order matters: the abstract header and HTML start come first, then the title, the
        // subclass styles and the script element, and the body is opened last.
        WriteHeaderSection();
        WriteHtmlStart();
        m_html.WriteTitle(GetTitle())
           .EndTitle();
        WriteStyles();
        m_html.BeginScript(m_htmlRootScript).EndElement().BeginBody();
        // Resets vertical tracking so that page offsets start from zero for each document.
        m_fY = 0.0f;
        m_fDeltaY = 0f;
    }
    #endregion

    #region WriteDefaultStyles
    /// <summary>
    /// Adds two style rules, for "#text" and "#cdata", each with the same three colour settings.
    /// </summary>
    private void WriteDefaultStyles()
    {
        ListStyleCollector color = new ListStyleCollector();
        color.SetColor("#000");
        color.SetBackgroundColor("#000");
        color.SetBorderColor("#000");

        ListStyleCollector color2 = new ListStyleCollector();
        color2.SetColor("#000");
        color2.SetBackgroundColor("#000");
        color2.SetBorderColor("#000");

        m_html.AddStyleRule("#text", color).AddStyleRule("#cdata", color2);
    }
    #endregion

    #region FinishDocument
    /// <summary>
    /// Adds the default style rules, closes two levels of open elements and resets ExportContext
    /// with 0. This must be the last writing call, after every section has been closed.
    /// </summary>
    public void FinishDocument()
    {
        WriteDefaultStyles();
        m_html.EndElement().EndElement();
        ExportContext.Reset(0);
    }
    #endregion

    #region SetMargins
    public void SetMargins(float fTopMargin, float fLeftMargin)
    {
    }
    #endregion

    #region BeginPage

    /// <summary>
    /// Has an effect only in fixed layout. A single-page document shifts by the previous page's
    /// rendered height; otherwise it shifts by m_fY. For example, with a delta of 0 and a page
    /// height of 500, the next page starts at a delta of 500.
    /// </summary>
    public void BeginPage(float fTopMargin, float fLeftMargin, ElementStyle location)
    {
        if (m_Doc.IsFixedLayout())
        {
            if (m_Doc.IsSinglePage())
            {
                m_fDeltaY += m_fPageHeight;
            }
            else
            {
                m_fDeltaY += m_fY;
            }
            m_fY = fLeftMargin;
            m_fPageHeight = 0f;
        }
    }

    public void EndPage()
    {
    }

    public void SetPageBounds(float left, float top, float width, float height)
    {
    }
    #endregion

    #region BeginSection
    /// <summary>
    /// Same decision order as BeginSection; in fixed layout it also adds a clip style built from
    /// clipRect's Y, width, height and X. An empty clipRect leaves the clip value empty.
    /// </summary>
    public void BeginClippedSection(ElementStyle location, RectangleF clipRect)
    {
        // A location with no values always starts a plain paragraph and skips the layout and list
        // checks.
        if (location.GetCount() == 0)
        {
            this.BeginHtmlParagraph();
            m_html.BeginParagraph();
            return;
        }

        string clip = string.Empty;
        if (clipRect != RectangleF.Empty)
        {
            clip = "" + clipRect.Y + "" + clipRect.Width + "" + clipRect.Height + "" + clipRect.X + "";
        }

        // In fixed layout the section is an absolutely positioned div at the location's X and Y.
        // Both values are cast to float, so they must be present as floats.
        if (m_Doc.IsFixedLayout())
        {
            m_html.BeginDiv().BeginStyle()
                .SetStyle(HtmlListStyle.Position, "absolute")
                .SetStyle(HtmlListStyle.Top, PathUtil.ToPoints((float)location.GetValue(FormatAttributeEnum.Y)))
                .SetStyle(HtmlListStyle.Left, PathUtil.ToPoints((float)location.GetValue(FormatAttributeEnum.X)))
                .SetStyle(HtmlListStyle.Clip, clip)
                .EndStyle();
            return;
        }

        // A location that names a list style opens a list (or reuses an open one) and starts an
        // item in it.
        if (location.HasValue(FormatAttributeEnum.ListStyleName))
        {
            this.BeginList(location);
            m_html.BeginListItem();
            return;
        }

        // Leaving a list closes its element before the paragraph starts, so list items and
        // paragraphs are never nested.
        if (this.HtmlDocumentExportType == HtmlDocumentExportType.List)
        {
            EndList();
        }
        if (this.HtmlDocumentExportType != HtmlDocumentExportType.Paragraph)
        {
            this.BeginHtmlParagraph();
        }
        m_html.BeginParagraph();
    }

    /// <summary>
    /// Called to draw the text.
    /// </summary>
    /// <param name="location">Position</param>
    public void BeginSection(ElementStyle location)
    {
        if (location.GetCount() == 0)
        {
            this.BeginHtmlParagraph();
            m_html.BeginParagraph();
            return;
        }

        if (m_Doc.IsFixedLayout())
        {
            m_html.BeginDiv().BeginStyle()
                .SetStyle(HtmlListStyle.Position, "absolute")
                .SetStyle(HtmlListStyle.Top, PathUtil.ToPoints((float)location.GetValue(FormatAttributeEnum.Y)))
                .SetStyle(HtmlListStyle.Left, PathUtil.ToPoints((float)location.GetValue(FormatAttributeEnum.X)))
                .EndStyle();
            return;
        }

        if (location.HasValue(FormatAttributeEnum.ListStyleName))
        {
            this.BeginList(location);
            m_html.BeginListItem();
            return;
        }

        if (this.HtmlDocumentExportType == HtmlDocumentExportType.List)
        {
            EndList();
        }
        if (this.HtmlDocumentExportType != HtmlDocumentExportType.Paragraph)
        {
            this.BeginHtmlParagraph();
        }
        m_html.BeginParagraph();
    }

    /// <summary>
    /// Returns at once while a list is already open, so consecutive items share one list element.
    /// Otherwise it looks the list up by style name, which throws if that name was never
    /// registered.
    /// </summary>
    private void BeginList(ElementStyle location)
    {
        if (HtmlDocumentExportType == HtmlDocumentExportType.List)
        {
            return;
        }

        this.BeginHtmlList();

        var style = (string)location.GetValue(FormatAttributeEnum.ListStyleName);
        var info = this.FindList(style);
        // Any list type other than the enum's default value produces an ordered list.
        if (info.GetListType() != default(ListType))
        {
            m_html.BeginOrderedList();
        }
        else
        {
            m_html.BeginUnorderedList();
        }
    }

    /// <summary>
    /// Ends list in html document.
    /// </summary>
    private void EndList()
    {
        m_html.EndElement();
    }

    #endregion

    public void EndParagraph()
    {
        m_html.EndElement();
    }

    #region ImageDraw

    public void SetClipRectangle(RectangleF rect)
    {
    }

    public void OnFlush()
    {
    }

    /// <summary>
    /// Creates the collection on first use. Duplicate names are allowed, and FindList returns the
    /// first one.
    /// </summary>
    public void AddList(ListType type, string Name)
    {
        if (m_listOfList == null)
        {
            m_listOfList = new ArrayList();
        }

        this.m_listOfList.Add(new ListEntry(type, Name));
    }

    /// <summary>
    /// Adds the level to the most recently added list, so AddList must be called first; otherwise
    /// the collection is null or empty and the call throws.
    /// </summary>
    public void AddListLevel(int count, ElementStyle location)
    {
        ListEntry info = (ListEntry)m_listOfList[m_listOfList.Count - 1];
        info.AddLevel(new ListLevelInfo(count));
    }

    #endregion

    #region OnStart
    public void OnStart()
    {
    }
    #endregion

    #region DrawImageInfo
    /// <summary>
    /// Writes a line break for every call; only the first call also adds the "#block" style rule.
    /// </summary>
    public void WritePageBlock(ElementStyle location)
    {
        m_html.WriteBreak();
        if (!m_blnIsPageBegin)
        {
            ListStyleCollector color = new ListStyleCollector();
            m_html.AddStyleRule("#block", color);
            m_blnIsPageBegin = true;
        }
    }
    #endregion

    #region EndSection
    public void EndSection()
    {
        m_html.EndElement();
    }
    #endregion

    #region BeginRow
    /// <summary>
    /// Opens a row with its height set from fOffsetY and middle vertical alignment, left open until
    /// a later close call.
    /// </summary>
    public void BeginRow(float fOffsetY, ElementStyle location)
    {
        m_html.BeginRow().BeginStyle()
            .SetStyle(HtmlListStyle.Height, PathUtil.ToPoints(fOffsetY))
            .SetStyle(HtmlListStyle.VerticalAlign, "middle")
            .EndStyle();
    }
    #endregion

    #region EndBlock
    public void EndBlock()
    {
        m_html.EndContainer();
    }
    #endregion

    #region BeginCell
    /// <summary>
    /// Opens a cell whose width comes from fOffsetX; the cell is left open for the caller to close.
    /// </summary>
    public void BeginCell(float fOffsetX, ElementStyle location, bool IsIndentString)
    {
        m_html.BeginCell().BeginStyle()
            .SetStyle(HtmlListStyle.Width, PathUtil.ToPoints(fOffsetX))
            .EndStyle();
    }
    #endregion

    #region EndLine
    public void EndLine()
    {
        m_html.EndContainer();
    }
    #endregion

    #region WriteText
    /// <summary>
    /// Writes a bare span with no wrapper element.
    /// </summary>
    public void WriteTextRun(string String, string FontName, float FontSize, bool IsBold, bool IsItalic, System.Drawing.Color color, int state)
    {
        this.WriteSpan(String, FontName, FontSize, IsBold, IsItalic, color);
    }

    /// <summary>
    /// Same as WriteTextRun but wraps the span in a block element that is closed straight away.
    /// </summary>
    public void WriteStyledBlock(string String, string FontName, float FontSize, bool IsBold, bool IsItalic, System.Drawing.Color color, int state)
    {
        m_html.BeginBlock();
        this.WriteSpan(String, FontName, FontSize, IsBold, IsItalic, color);
        m_html.EndElement();
    }

    /// <summary>
    /// Wraps the span in an inline element that is closed straight away.
    /// </summary>
    public void WriteHighlightedRun(string String, string FontName, float FontSize, bool IsBold, bool IsItalic, System.Drawing.Color color, int state)
    {
        m_html.BeginInline();
        this.WriteSpan(String, FontName, FontSize, IsBold, IsItalic, color);
        m_html.EndElement();
    }
    /// <summary>
    /// Bold or italic is taken from the cached font and, when still false, from its inner font.
    /// GetFontName may then set either flag from the font name. None of these steps ever turns a
    /// flag off.
    /// </summary>
    public void WriteText(string strText, CachedFont renderStrInfo, System.Drawing.Color color, int state)
    {
        bool IsBold = renderStrInfo.IsBold(), IsItalic = renderStrInfo.IsItalic();
        if (renderStrInfo.GetFont() != null)
        {
            if (!IsBold)
            {
                IsBold = renderStrInfo.GetFont().IsBold();
            }
            if (!IsItalic)
            {
                IsItalic = renderStrInfo.GetFont().IsItalic();
            }
        }
        string FontName = this.GetFontName(renderStrInfo, ref IsBold, ref IsItalic);
        this.WriteSpan(strText, FontName, renderStrInfo.GetFontSize(), IsBold, IsItalic, color);
    }
    /// <summary>
    /// Uses the raw font name without the GetFontName clean-up, unlike WriteText.
    /// </summary>
    public void WriteSpanBlock(string strText, CachedFont renderStrInfo, System.Drawing.Color color, int state)
    {
        m_html.BeginBlock();
        this.WriteSpan(strText, renderStrInfo.GetFontName(), renderStrInfo.GetFontSize(), renderStrInfo.IsBold(), renderStrInfo.IsItalic(), color);
        m_html.EndElement();

    }
    public void WriteLinkText(string strText, CachedFont renderStrInfo, System.Drawing.Color color, int state)
    {
        m_html.BeginInline();
        this.WriteSpan(strText, renderStrInfo.GetFontName(), renderStrInfo.GetFontSize(), renderStrInfo.IsBold(), renderStrInfo.IsItalic(), color);
        m_html.EndElement();
    }
    /// <summary>
    /// Writes the span's size, family and colour first. Bold and italic styles are added only when
    /// their flag is true, and the span is closed after the text.
    /// </summary>
    private void WriteSpan(string strText, string FontName, float FontSize, bool IsBold, bool IsItalic, System.Drawing.Color color)
    {
        m_html.BeginSpan().BeginStyle()
            .SetStyle(HtmlListStyle.FontSize, PathUtil.ToPoints(FontSize))
            .SetStyle(HtmlListStyle.FontFamily, FontName)
            .SetStyle(HtmlListStyle.Color, PathUtil.ToHtmlColor(color));
        if (IsBold)
        {
            m_html.SetStyle(HtmlListStyle.FontWeight, "bold");
        }
        if (IsItalic)
        {
            m_html
                .SetStyle(HtmlListStyle.FontStyle, "italic");
        }
        m_html.EndStyle()
            .WriteText(strText).EndElement();
    }
    #endregion

    #region WriteImage
    /// <summary>
    /// Embedded images always get a PNG data URI whatever the bytes hold; otherwise the bytes are
    /// saved as an image resource and its returned path is referenced.
    /// </summary>
    public void WriteImage(PointF point, System.Drawing.SizeF size, byte[] imageData, bool IsClip, bool IsNotInText, bool IsMask, ElementStyle location)
    {
        string imgPath;
        if (m_Doc.GetOptions().IsEmbedImage)
        {
            imgPath = "data:image/png;base64," + Convert.ToBase64String(imageData);
        }
        else
        {
            m_building.SaveResource(imageData, ResourceStore2.ResourceFormat.Image, out imgPath);
        }
        m_html.WriteImage(imgPath, size, "", point);
    }
    #endregion

    #region WriteSvg

    /// <summary>
    /// Establish Svg
    /// </summary>
    /// <param name="point">Point</param>
    /// <param name="size">Size</param>
    /// <param name="data">Byte</param>
    public void WriteSvg(PointF point, SizeF size, byte[] data, int parentState)
    {
        // The point is a copy, so shifting Y by the page delta changes only what is written.
        point.Y += this.m_fDeltaY;
        string imgPath;
        m_building.SaveResource(data, ResourceStore2.ResourceFormat.Svg, out imgPath);
        m_html.WriteObject(imgPath, size, "", point, parentState);
    }

    /// <summary>
    /// Only single-page fixed layouts track height, keeping the largest bottom seen on the current
    /// page; for example, calls with 300 and then 200 leave 300.
    /// </summary>
    private void UpdatePageHeight(float height)
    {
        if (m_Doc.IsFixedLayout() && m_Doc.IsSinglePage())
        {
            m_fPageHeight = Math.Max(m_fPageHeight, height);
        }
    }

    #endregion

    #region SvgBuilding

    private static string Indent(int count)
    {
        string result = "";
        for (int i = 0; i < count; i++)
        {
            result += "";
        }
        return result;
    }

    private static string BuildCurvePath(int index, ElementContainer container, CurveSegment curve, int depth)
    {
        StringBuilder builder = new StringBuilder("" + Indent(depth) + "");
        builder.Append(BuildCurveData(index, container, curve) + "");
        builder.Append("");
        builder.Append("");
        return builder.ToString();
    }

    /// <summary>
    /// Writes one cubic curve from its start point through both control points to its end point;
    /// the last argument is true for any segment after the first (index != 0).
    /// </summary>
    private static string BuildCurveData(int index, ElementContainer container, CurveSegment curve)
    {
        SvgBuilder builder = new SvgBuilder();
        builder.AppendCurve(curve.GetCurve().GetStartPoint(), curve.GetCurve().GetFirstControl(), curve.GetCurve().GetSecondControl(), curve.GetCurve().GetEndPoint(), index != 0);
        return builder.Build();
    }

    /// <summary>
    /// Only the first point of the first segment starts a new subpath; every other point, including
    /// those of later segments, continues the line.
    /// </summary>
    private static string BuildLineData(int index, ElementContainer container, LineSegment line)
    {
        SvgBuilder builder = new SvgBuilder();
        for (int i = 0; i < line.GetPoints().Count; i++)
        {
            PointF point = (PointF)line.GetPoints()[i];
            if (index == 0 && i == 0)
            {
                builder.MoveTo(point);
            }
            else
            {
                builder.LineTo(point);
            }
        }
        return builder.Build();
    }

    /// <summary>
    /// Concatenates the red, green and blue hex digits; alpha is left out.
    /// </summary>
    private static string ToHexColor(ArgbColor color)
    {
        string result = "";
        result += NumberFormatter.ToHex(color.GetRed());
        result += NumberFormatter.ToHex(color.GetGreen());
        result += NumberFormatter.ToHex(color.GetBlue());
        return result;
    }

    /// <summary>
    /// Builds a shape's markup in this order: transform, clip reference, path data, then paint if
    /// withPaint is set. It also adds clip and gradient definitions to the shared static text.
    /// </summary>
    private static string BuildShape(ElementContainer container, ActionSource shape, bool withPaint, int depth)
    {
        float strokeOpacity = 0f;
        float fillOpacity = 0f;
        StringBuilder builder = new StringBuilder("");
        builder.Append("" + Indent(depth) + "");
        if (TransformMatrix.NotEquals(shape.Transform(), null))
        {
            TransformMatrix matrix = shape.Transform();
            builder.Append(string.Concat(new string[]
            {
                "", matrix.GetM11().ToString(m_CultureInfo),
                "", matrix.GetM12().ToString(m_CultureInfo),
                "", matrix.GetM21().ToString(m_CultureInfo),
                "", matrix.GetM22().ToString(m_CultureInfo),
                "", matrix.GetDx().ToString(m_CultureInfo),
                "", matrix.GetDy().ToString(m_CultureInfo),
                ""
            }));
        }
        // Each clip path takes the next shared index, and its geometry is built recursively
        // without paint, two levels deeper, into the shared definition text.
        if (shape.GetClipPath() != null)
        {
            iFontIndex++;
            builder.Append("" + iFontIndex + "");
            frontContent = frontContent + Indent(depth + 1) + "" + iFontIndex + "";
            frontContent += BuildShape(container, shape.GetClipPath(), false, depth + 2);
            frontContent = frontContent + Indent(depth + 1) + "";
        }
        builder.Append("");
        for (int i = 0; i < shape.GetCount(); i++)
        {
            // Path builders contribute all of their curve and line segments; other items are
            // treated as direct segments indexed by their position in the shape.
            if (shape.GetItem(i) is PathBuilder)
            {
                PathBuilder path = (PathBuilder)shape.GetItem(i);
                PathBuilder previous = null;
                if (i > 0)
                {
                    previous = (PathBuilder)shape.GetItem(i - 1);
                }
                if (previous != null)
                {
                    previous.IsClosed();
                }
                for (int j = 0; j < path.GetCount(); j++)
                {
                    if (path.GetItem(j) is CurveSegment)
                    {
                        builder.Append(BuildCurveData(j, container, (CurveSegment)path.GetItem(j)));
                    }
                    if (path.GetItem(j) is LineSegment)
                    {
                        builder.Append(BuildLineData(j, container, (LineSegment)path.GetItem(j)));
                    }
                }
                if (path.IsClosed())
                {
                    builder.Append("");
                }
            }
            else
            {
                if (shape.GetItem(i) is CurveSegment)
                {
                    builder.Append(BuildCurveData(i, container, (CurveSegment)shape.GetItem(i)));
                }
                if (shape.GetItem(i) is LineSegment)
                {
                    builder.Append(BuildLineData(i, container, (LineSegment)shape.GetItem(i)));
                }
            }
        }
        builder.Append("");
        // Without paint, such as for clip geometry, the markup ends after the path data.
        if (!withPaint)
        {
            builder.Append("");
            return builder.ToString();
        }

        strokeOpacity = 1f;
        fillOpacity = 1f;
        var stroke = shape.GetStroke();
        // Stroke paint is written only when a brush with a colour exists. The brush is cast to
        // ColorFill, so any other brush type throws InvalidCastException.
        if (stroke != null && stroke.GetBrush() != null
            && ArgbColor.NotEquals(((ColorFill)stroke.GetBrush()).GetColor(), null))
        {
            ArgbColor strokeColor = ((ColorFill)stroke.GetBrush()).GetColor();
            builder.Append(string.Concat(new string[] { "", NumberFormatter.ToHex(strokeColor.GetRed()), NumberFormatter.ToHex(strokeColor.GetGreen()), NumberFormatter.ToHex(strokeColor.GetBlue()), "" }));
            builder.Append("" + stroke.GetWidth() + "");
            // Any alpha other than 1 is scaled onto 0..1 by dividing by 255; for example, 128
            // gives about 0.502 and 255 gives 1.
            if (strokeColor.GetAlpha() != 1)
            {
                strokeOpacity = strokeColor.GetAlpha() / 255f;
            }
            // Only square and round caps add output; other caps add nothing.
            switch (stroke.GetLineCap())
            {
                case LineCap.Square:
                    builder.Append("");
                    break;
                case LineCap.Round:
                    builder.Append("");
                    break;
            }
            var dashPattern = stroke.GetDashPattern();
            // Dash values are joined in order, with a separator before every value except the
            // first.
            if (dashPattern.Length > 0)
            {
                builder.Append("");
                for (int k = 0; k < dashPattern.Length; k++)
                {
                    if (k > 0)
                    {
                        builder.Append("");
                    }
                    builder.Append(Convert.ToString(dashPattern[k]));
                }
                builder.Append("");
            }
        }
        else
        {
            builder.Append("");
        }

        if (shape.GetFill() == null)
        {
            builder.Append("");
        }
        else if (shape.GetFill() is ColorFill)
        {
            ArgbColor fillColor = ((ColorFill)shape.GetFill()).GetColor();
            builder.Append(string.Concat(new string[] { "", NumberFormatter.ToHex(fillColor.GetRed()), NumberFormatter.ToHex(fillColor.GetGreen()), NumberFormatter.ToHex(fillColor.GetBlue()), "" }));
            if (fillColor.GetAlpha() != 1)
            {
                fillOpacity = fillColor.GetAlpha() / 255f;
            }
            switch (shape.GetFillMode())
            {
                case FillMode.Alternate:
                    builder.Append("");
                    break;
                case FillMode.Winding:
                    builder.Append("");
                    break;
            }
        }
        else if (shape.GetFill() is DestinationAction)
        {
            DestinationAction gradient = shape.GetFill() as DestinationAction;
            // The gradient id is one more than the current length of the shared definition text,
            // so it changes as definitions are added.
            string gradientId = (frontContent.Length + 1).ToString();
            string definition = Indent(1) + "";
            if (TransformMatrix.NotEquals(gradient.GetTransform(), null))
            {
                TransformMatrix matrix = gradient.GetTransform();
                definition = string.Concat(new string[]
                {
                    definition,
                    "", matrix.GetM11().ToString(m_CultureInfo),
                    "", matrix.GetM12().ToString(m_CultureInfo),
                    "", matrix.GetM21().ToString(m_CultureInfo),
                    "", matrix.GetM22().ToString(m_CultureInfo),
                    "", matrix.GetDx().ToString(m_CultureInfo),
                    "", matrix.GetDy().ToString(m_CultureInfo),
                    ""
                });
            }
            RectangleF bounds = gradient.GetBounds();
            definition = string.Concat(new string[]
            {
                definition, "", gradientId, "",
                bounds.Left.ToString(m_CultureInfo), "",
                bounds.Bottom.ToString(m_CultureInfo), "",
                bounds.Left.ToString(m_CultureInfo),
                bounds.Bottom.ToString(m_CultureInfo), "",
                bounds.Left.ToString(m_CultureInfo),
                bounds.Height.ToString(m_CultureInfo), ""
            });
            definition = string.Concat(new string[] { definition, "", Indent(2), "", ToHexColor(gradient.GetStartColor()), "" });
            definition = string.Concat(new string[] { definition, "", Indent(2), "", ToHexColor(gradient.GetEndColor()), "" });
            definition = definition + "" + Indent(1) + "";
            frontContent = frontContent + definition + "";
            builder.Append("" + gradientId + "");
        }

        // When stroke and fill opacity are equal and not 1, one combined value is written;
        // otherwise each opacity that differs from 1 is written on its own.
        if (strokeOpacity == fillOpacity && fillOpacity != 1f)
        {
            builder.Append("" + fillOpacity + "");
        }
        else
        {
            if (strokeOpacity != 1f)
            {
                builder.Append("" + strokeOpacity.ToString(m_CultureInfo) + "");
            }
            if (fillOpacity != 1f)
            {
                builder.Append("" + fillOpacity.ToString(m_CultureInfo) + "");
            }
        }
        builder.Append("");
        return builder.ToString();
    }

    private static float AdjustY(ElementContainer container, float y)
    {
        return y;
    }

    /// <summary>
    /// Formats each point's X and Y with the en-US culture, so every coordinate uses a '.' decimal
    /// separator.
    /// </summary>
    private static string BuildPointList(ElementContainer container, LineSegment line)
    {
        StringBuilder builder = new StringBuilder("");
        for (int i = 0; i < line.GetPoints().Count; i++)
        {
            PointF point = (PointF)line.GetPoints()[i];
            builder.Append(point.X.ToString(m_CultureInfo) + "" + AdjustY(container, point.Y).ToString(m_CultureInfo) + "");
        }
        return builder.ToString();
    }

    private static string BuildPolyline(ElementContainer container, LineSegment line, int depth)
    {
        string result = "" + Indent(depth) + "" + BuildPointList(container, line);
        result += "";
        result += "";
        result += "";
        return result;
    }

    /// <summary>
    /// Writes a text element at the annotation's position, with its transform if one is set. The
    /// span then gets the style, font family, optional italic and bold settings, font size and the
    /// text.
    /// </summary>
    private static string BuildText(ElementContainer container, AnnotationItem annotation, int depth)
    {
        SvgBuilder builder = new SvgBuilder();
        builder.NewLine().Indent(depth).BeginText();
        if (TransformMatrix.NotEquals(annotation.Transform(), null))
        {
            builder.SetTransform(annotation.Transform());
        }
        builder.SetAttribute("", annotation.GetPosition().X).SetAttribute("", AdjustY(container, annotation.GetPosition().Y));
        SvgPathBuilder span = builder.BeginTextSpan();
        span.SetStyle(annotation.GetStyle());
        span.SetFontFamily(annotation.GetFont().GetFontName());
        if (annotation.GetFont().IsItalic())
        {
            span.SetStyle("");
        }
        if (annotation.GetFont().IsBold())
        {
            span.SetFontWeight("");
        }
        span.Finish().SetAttribute("", annotation.GetFont().GetFontSize()).CloseStartTag().NewLine().WriteText(annotation.GetText()).NewLine().Indent(depth).EndElement();
        return builder.Build();
    }

    /// <summary>
    /// The new bitmap's size is the rectangle size converted with Convert.ToInt32, which rounds
    /// half to even. For example, a width of 10.5 gives 10. The source is drawn shifted by -X and
    /// -Y so the rectangle's corner lands at the origin.
    /// </summary>
    internal static Bitmap CropBitmap(Bitmap source, RectangleF rect)
    {
        Bitmap result = new Bitmap(Convert.ToInt32(rect.Width), Convert.ToInt32(rect.Height));
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImage(source, -rect.X, -rect.Y);
        return result;
    }

    /// <summary>
    /// Decodes the image bytes first, so data that is not a valid image throws. Without a clip
    /// region the original bytes are base64-encoded; otherwise the pixel bounds are intersected
    /// with the region, cropped and re-encoded as PNG.
    /// </summary>
    private static string BuildImage(ElementContainer container, EmbeddedImage image, int depth)
    {
        Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream(image.GetData()));
        StringBuilder builder = new StringBuilder("" + Indent(depth) + "");
        float width = image.GetSize().Width;
        float height = image.GetSize().Height;
        builder.Append(string.Concat(new string[] { "", image.GetLocation().X.ToString(m_CultureInfo), "", image.GetLocation().Y.ToString(m_CultureInfo), "" }));
        builder.Append("");
        string data = "";
        if (image.GetClipRegion() == null || image.GetClipRegion().IsEmpty())
        {
            data = Convert.ToBase64String(image.GetData());
        }
        else
        {
            ImageRegion region = image.GetClipRegion();
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF bounds = bitmap.GetBounds(ref unit);
            image.GetMatrix();
            bounds = region.Intersect(bounds);
            Bitmap cropped = CropBitmap(bitmap, bounds);
            MemoryStream stream = new MemoryStream();
            cropped.Save(stream, ImageFormat.Png);
            data = Convert.ToBase64String(stream.ToArray());
        }
        builder.Append("");
        builder.Append("");
        builder.Append(data + "");
        builder.Append(string.Concat(new string[] { "", width.ToString(m_CultureInfo), "", height.ToString(m_CultureInfo), "" }));
        builder.Append("");
        return builder.ToString();
    }

    /// <summary>
    /// Each child is tested against every supported type, and nested groups recurse one level
    /// deeper; children of any other type add nothing.
    /// </summary>
    private static string BuildGroup(ElementContainer container, GraphicItemNode node, int depth)
    {
        SvgBuilder builder = new SvgBuilder();
        builder.NewLine().Indent(depth).BeginGroup();
        builder.CloseStartTag();
        for (int i = 0; i < node.GetCount(); i++)
        {
            if (node.GetItem(i) is CurveSegment)
            {
                builder.AppendRaw(BuildCurvePath(i, container, (CurveSegment)node.GetItem(i), depth + 1));
            }
            if (node.GetItem(i) is ActionSource)
            {
                builder.AppendRaw(BuildShape(container, (ActionSource)node.GetItem(i), true, depth + 1));
            }
            if (node.GetItem(i) is LineSegment)
            {
                builder.AppendRaw(BuildPolyline(container, (LineSegment)node.GetItem(i), depth + 1));
            }
            if (node.GetItem(i) is AnnotationItem)
            {
                builder.AppendRaw(BuildText(container, (AnnotationItem)node.GetItem(i), depth + 1));
            }
            if (node.GetItem(i) is GraphicItemNode)
            {
                builder.AppendRaw(BuildGroup(container, (GraphicItemNode)node.GetItem(i), depth + 1));
            }
            if (node.GetItem(i) is EmbeddedImage)
            {
                builder.AppendRaw(BuildImage(container, (EmbeddedImage)node.GetItem(i), depth + 1));
            }
        }
        builder.NewLine().Indent(depth).EndElement();
        return builder.Build();
    }

    /// <summary>
    /// Accepts only an ElementContainer array; any other array gives an empty result. Each
    /// container becomes one SVG string holding its top-level groups and, if present, the shared
    /// definition text.
    /// </summary>
    public static string[] BuildSvgDocuments(object[] items)
    {
        ElementContainer[] containers = new ElementContainer[0];
        if (items is ElementContainer[])
        {
            containers = items as ElementContainer[];
        }
        CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;
        // Switches the thread to the invariant culture while building, so floats joined directly
        // into strings use '.' as the separator; the saved culture is restored after the loop.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("");
        string[] result = new string[containers.Length];
        for (int i = 0; i < containers.Length; i++)
        {
            ElementContainer container = containers[i];
            float width = container.GetWidth();
            float height = container.GetHeight();
            string svg = "";
            svg += "";
            svg += "";
            // Width and height attributes are written only when they are positive.
            if (width > 0f)
            {
                svg = svg + "" + width + "";
            }
            if (height > 0f)
            {
                svg = svg + "" + height + "";
            }
            svg += "";
            int depth = 0;
            for (int j = 0; j < container.GetCount(); j++)
            {
                if (container.GetItem(j) is GraphicItemNode)
                {
                    GraphicItemNode node = (GraphicItemNode)container.GetItem(j);
                    svg += BuildGroup(container, node, depth);
                }
            }
            if (frontContent != "")
            {
                svg += "";
                svg += frontContent;
                svg += "";
            }
            svg += "";
            result[i] = svg;
        }
        Thread.CurrentThread.CurrentCulture = savedCulture;
        return result;
    }

    #endregion

    #region Render
    /// <summary>
    /// Has an effect only in fixed layout and when the paper has items. It scales the paper to
    /// pixel size, builds its SVG, saves it as a resource and writes an object that references it.
    /// </summary>
    public void Render(GraphicItemNode paper, System.Collections.Hashtable renderingContainer)
    {
        if (!m_Doc.IsFixedLayout())
        {
            return;
        }
        if (!HasContent(paper))
        {
            return;
        }

        RectangleF rect = new BoundsCalculator().Calculate(paper);
        // The pixel width and height come from the right and bottom of the bounds, so the SVG
        // covers the area from the origin to the content's far corner.
        float w = (float)AngleUtil.ToPixels(rect.Right);
        float h = (float)AngleUtil.ToPixels(rect.Bottom);

        ElementContainer point = new ElementContainer(w, h);

        TransformMatrix affineMatrix = new TransformMatrix();
        // In single-page mode the content is moved up by the height already drawn on this page.
        if (m_Doc.IsSinglePage())
        {
            affineMatrix.Translate(0f, -m_fPageHeight);
        }

        // Scales points to pixels on each axis. Bounds with a zero right or bottom divide by zero
        // here.
        affineMatrix.Scale(w / rect.Right, h / rect.Bottom);
        paper.ApplyTransform(affineMatrix);

        point.Add(paper);
        string oldSvgString = BuildSvgDocuments(new ElementContainer[] { point })[0];

        // Matches a run of line-break characters followed by whitespace between two tags.
        Regex reg = new Regex(">[\r|\n|\r\n]+\\s+<");

        oldSvgString = reg.Replace(oldSvgString, "");

        XmlDocument doc = new XmlDocument();
        // With no resolver set, loading the SVG never fetches external DTDs or entities.
        doc.XmlResolver = null;
        doc.LoadXml(oldSvgString);

        XmlNamespaceManager nm = new XmlNamespaceManager(doc.NameTable);
        nm.AddNamespace("svg", "http://www.w3.org/2000/svg");

        // Keeps only the root svg element in the SVG namespace; this throws if that element is
        // missing.
        XmlNode node = doc.SelectSingleNode(@"/svg:svg", nm);
        oldSvgString = node.OuterXml;
        byte[] data = Encoding.UTF8.GetBytes(oldSvgString);

        string imgPath;
        m_building.SaveResource(data, ResourceStore2.ResourceFormat.Svg, out imgPath);
        m_html.WriteObject(imgPath, System.Drawing.SizeF.Empty, "", new System.Drawing.PointF(0f, 0f));
        // Records the unscaled bottom so that later renders and the next BeginPage use this page's
        // height.
        this.UpdatePageHeight(rect.Bottom);
    }

    #endregion

    #region HasContent

    /// <summary>
    /// Returns true whenever the paper has at least one item.
    /// </summary>
    private bool HasContent(GraphicItemNode paper)
    {
        if (paper.GetCount() > 0)
        {
            ChartElement item = paper.GetItem(0);
            if (item is GraphicItemNode)
            {
                HasContent((GraphicItemNode)item);
            }
            return true;
        }
        return false;
    }
    #endregion

    #region GetFontName
    /// <summary>
    /// Cleans a font name in steps. A trailing "-word" causes the first seven characters to be
    /// dropped, "-PSMT" becomes "-Medium", comma and "-PS" suffixes are cut and scanned for bold
    /// and italic hints, and the result is mapped through the installed font table. For example,
    /// "ABCDEF+Arial-Bold" becomes "Arial-Bold".
    /// </summary>
    private string GetFontName(CachedFont font, ref bool IsBold, ref bool IsItalic)
    {
        string rv;
        rv = font.GetFontName();
        Regex reg = new Regex("-\\w+$");
        if (reg.IsMatch(rv))
        {
            // Throws ArgumentOutOfRangeException for names shorter than seven characters that
            // match the pattern, such as "A-B".
            rv = rv.Substring(7, rv.Length - 7);
        }
        if (rv.Contains("-PSMT"))
        {
            rv = rv.Replace("-PSMT", "-Medium");
        }
        if (rv.Contains("-Bold"))
        {
            string[] parts = rv.Split(new char[] { ',' });
            rv = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Contains("Tahoma"))
                {
                    IsBold = true;
                }
                if (parts[i].Contains("-Italic") || parts[i].Contains("Italic"))
                {
                    IsItalic = true;
                }
            }
        }
        if (rv.Contains("-PS"))
        {
            string[] parts = rv.Split(new char[] { '-' });
            rv = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Contains("Tahoma"))
                {
                    IsBold = true;
                }
                if (parts[i].Contains("-Italic") || parts[i].Contains("Italic"))
                {
                    IsItalic = true;
                }
            }
        }
        // Names found in the installed font table are replaced by the real family name; unknown
        // names are returned as cleaned.
        if (m_Hashtable.ContainsKey(rv))
        {
            rv = m_Hashtable[rv] as string;
        }
        return rv;
    }
    #endregion

    #region ReleaseResources
    /// <summary>
    /// Releases the output writer.
    /// </summary>
    public void ReleaseResources()
    {
        if (m_htmlOutputer != null)
        {
            m_htmlOutputer.CloseWriter();
            ((IDisposable)m_htmlOutputer).Dispose();
            m_htmlOutputer = null;
        }
    }

    /// <summary>
    /// Releases the writer only when called through Dispose, not during finalization.
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
        if (bDisposing)
        {
            ReleaseResources();
        }
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Implemented explicitly, so callers must go through IDisposable, for example a using block,
    /// to reach it.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
