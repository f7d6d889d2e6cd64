/*
 * Produces an HTML export of a document. The static Create factory picks an XHTML or HTML5
 * subclass, and callers then drive it through block, list, table, text, image and page-object
 * methods that all write through one shared HtmlWriter. In absolute-position mode, blocks become
 * positioned divs. Vector page objects are turned into markup by the static GetPath family and
 * FlowLayout, then saved as SVG resources. List handling depends on AddList having registered each
 * list before a block naming its style arrives. The static fields clip_num and style are shared by
 * every instance and persist between calls.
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
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Abstract base for the HTML writers. Subclasses supply the document start, script and style
/// output, body content and title, and IDisposable lets callers close the output stream.
/// </summary>
internal abstract class HtmlDocumentWriter : DocumentWriterBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Output sink for the HTML file. WriteResourceScript and GetBulletNumber also read its output
    /// directory; ReleaseFolder sets it to null.
    /// </summary>
    private HtmlExportWriter _htmlFileStream;
    /// <summary>
    /// Resource store rooted at the directory PathUtil.CreateDirectoryOfFile returns for the target
    /// file; it receives saved images and SVGs.
    /// </summary>
    private ImageResourceStore _exportContent;
    /// <summary>
    /// Wraps _htmlFileStream, and every element goes through it, so each Begin call here needs a
    /// matching EndElement or CloseInlineElement somewhere in the call sequence.
    /// </summary>
    private HtmlWriter _htmlWriter;
    private string _httpRoot;
    /// <summary>
    /// Set after the first BeginTextBlock so that the text-block style rule is added only once per
    /// writer.
    /// </summary>
    private bool _textBlockStyleAdded;
    /// <summary>
    /// Current block mode, list or paragraph. It decides whether an open list must be closed before
    /// a paragraph starts.
    /// </summary>
    private HtmlDocumentExportType _exportType;
    /// <summary>
    /// Lists registered by AddList, created on first use. FindPageListInfo searches it by label,
    /// and NewListItem appends to its last entry.
    /// </summary>
    private ArrayList _listsInfo;
    /// <summary>
    /// Height passed to the most recent BeginPage. On the next page it is added to pageAddtonY when
    /// pages are not separated.
    /// </summary>
    private float _pageHeight;
    /// <summary>
    /// Running vertical offset that WriteSvg adds to Y. With unseparated pages 800 and 600 high,
    /// the first BeginPage adds 0, the second adds 800 and the third makes it 1400.
    /// </summary>
    private float pageAddtonY;
    /// <summary>
    /// Tallest bottom recorded by UpdateContentHeight on the current page. BeginPage resets it, and
    /// WritePageObject uses it as an upward translation when pages are separated.
    /// </summary>
    private float _contentHeight;
    private ExportOptions2 _options;

    /// <summary>
    /// Maps an installed family name with a substring removed to the full family name. It is filled
    /// once by the static constructor and consulted last by ResolveFontFamily.
    /// </summary>
    private static readonly Hashtable FontList;
    /// <summary>
    /// Running count used to number clip definitions. Being static, it keeps increasing across
    /// every GetPath call in every instance.
    /// </summary>
    private static int clip_num;
    /// <summary>
    /// Accumulated clip and gradient definitions. FlowLayout appends it to each page when
    /// non-empty, and its length also seeds gradient ids.
    /// </summary>
    private static string style;
    /// <summary>
    /// Culture for number formatting in generated path markup, so decimal separators do not depend
    /// on the thread culture.
    /// </summary>
    private static CultureInfo _globalCultureInfo;

    #endregion

    #region Abstract
    /// <summary>
    /// ExportDocument calls these hooks in order: start, then scripts and styles, then the title
    /// from GetDocumentTitle, and after the body opens, CreateHTMLTag.
    /// </summary>
    protected abstract void WriteDocumentStart();
    protected abstract void OutputJsAndCss();
    protected abstract void CreateHTMLTag();
    protected abstract string GetDocumentTitle();

    #endregion

    #region Constructor
    /// <summary>
    /// Runs once per process. It enumerates installed font families and keys each by its name with
    /// one substring removed; when two names reduce to the same key, the later family overwrites
    /// the earlier.
    /// </summary>
    static HtmlDocumentWriter()
    {
        FontList = new Hashtable();
        clip_num = 0;
        style = "";
        _globalCultureInfo = new CultureInfo(PdfNamedAction.Decode("5a5a4d", 9));

        var inFonts = new System.Drawing.Text.InstalledFontCollection();
        FontFamily[] arrayFont = inFonts.Families;
        string fontKey;

        for (int i = 0; i < arrayFont.Length; i++)
        {
            FontFamily foubj = arrayFont[i];
            fontKey = foubj.Name.Replace(PdfNamedAction.Decode("5A5A4D", 9), "");
            FontList[fontKey] = foubj.Name;
        }
    }

    /// <summary>
    /// Opens the output through InvariantNameNormalizer and wraps it in an HtmlWriter. httpRoot is
    /// only used by ExportDocument, which writes it raw just before closing the body.
    /// </summary>
    protected HtmlDocumentWriter(ExportOptions2 options, string filename, string httpRoot)
    {
        _htmlFileStream = new InvariantNameNormalizer(filename);
        _htmlWriter = new HtmlWriter(_htmlFileStream);
        _httpRoot = httpRoot;
        _options = options;
        _exportContent = new ImageResourceStore(PathUtil.CreateDirectoryOfFile(filename));
    }

    /// <summary>
    /// Uses an empty root, so ExportDocument adds no raw text before closing the body.
    /// </summary>
    protected HtmlDocumentWriter(ExportOptions2 options, string filename)
        : this(options, filename, string.Empty)
    {
    }

    #endregion

    /// <summary>
    /// Read-only view of the block mode; it changes only through SetList and SetParagraph.
    /// </summary>
    private HtmlDocumentExportType DocExportType
    {
        get
        {
            return this._exportType;
        }
    }

    private void SetList()
    {
        _exportType = HtmlDocumentExportType.List;
    }

    private void SetParagraph()
    {
        _exportType = HtmlDocumentExportType.Paragraph;
    }

    /// <summary>
    /// Lets subclasses write their hook output into the same writer, so it lands in order with this
    /// class's elements.
    /// </summary>
    protected HtmlWriter GetHtmlWriter()
    {
        return _htmlWriter;
    }

    #region Document
    /// <summary>
    /// Same as the three-argument factory with an empty HTTP root.
    /// </summary>
    public static HtmlDocumentWriter Create(ExportOptions2 options, string filename)
    {
        return Create(options, filename, string.Empty);
    }

    /// <summary>
    /// Chooses the subclass from options.GetDocumentType(): Xhtml and Html5 each map to their
    /// writer, and any other value throws NotSupportedException with the type in the message.
    /// </summary>
    public static HtmlDocumentWriter Create(ExportOptions2 options, string filename, string httpRoot)
    {
        HtmlDocumentType docType = options.GetDocumentType();

        switch (docType)
        {
            case HtmlDocumentType.Xhtml:
                return new XhtmlDocumentWriter(options, filename, httpRoot);
            case HtmlDocumentType.Html5:
                return new Html5DocumentWriter(options, filename, httpRoot);
            default:
                throw new NotSupportedException(String.Format(PdfNamedAction.Decode("250A8D929B929C81DEFF979285D9DF218A85918D92938A84D10A80938C8C439F968895928A938C3BD6", 1), options.GetDocumentType()));
        }
    }
    #endregion

    /// <summary>
    /// Linear search returning the first list whose Label equals tags. No match throws
    /// KeyNotFoundException, and AddList must have run at least once or the foreach has no
    /// collection to walk.
    /// </summary>
    private ListFormat FindPageListInfo(string tags)
    {
        ListFormat retValue = null;
        foreach (ListFormat item in _listsInfo)
        {
            if (item.Label() == tags)
            {
                retValue = item;
                break;
            }
        }
        if (null == retValue)
            throw new KeyNotFoundException(tags);
        else return retValue;
    }

    #region Write

    /// <summary>
    /// Opens a div with position, width and top-margin styles, appending a fixed unit suffix to
    /// both sizes. The div stays open for the caller to close, as TextLineBegin does with
    /// FlushWriter.
    /// </summary>
    public void WriteDiv(string A_0, string A_1)
    {
        _htmlWriter.BeginDiv().BeginStyle().AddStyle(HtmlListStyle.Position, PdfNamedAction.Decode("5B", 0)).AddStyle(HtmlListStyle.Width, A_0 + PdfNamedAction.Decode("4B", 0)).AddStyle(HtmlListStyle.MarginTop, A_1 + PdfNamedAction.Decode("4B", 0)).EndStyle();
    }

    /// <summary>
    /// Closes the innermost open element.
    /// </summary>
    public void FlushWriter()
    {
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Writes a bullet or number marker line. Width is parsed from the first line's Width attribute
    /// with float.Parse under the current culture, so the attribute's text must be a valid number.
    /// A width of 20 places the block at X 10 before the width is converted to pixels for the outer
    /// div.
    /// </summary>
    public void TextLineBegin(BaseVisitor firstTextLine, float itemHeight, int bulletNumber)
    {
        float width = float.Parse(firstTextLine.GetFormat().GetAttributeValue(FormatAttributeEnum.Width).ToString());

        FormatAttributes formatItem = new FormatAttributes();
        formatItem.SetAttributeValue(FormatAttributeEnum.X, width / 2f);
        formatItem.SetAttributeValue(FormatAttributeEnum.Y, 0f);

        PdfUnitConvertor convertor = new PdfUnitConvertor();
        width = convertor.ConvertToPixels(width, PdfGraphicsUnit.Point);

        this.WriteDiv(width.ToString(PdfNamedAction.Decode("4b", 7)), itemHeight.ToString(PdfNamedAction.Decode("4b", 7)));
        // What this opens depends on the options and the current list mode, but in each case
        // CloseWriter below closes it and FlushWriter then closes the outer div.
        WriteBlockElement(formatItem);

        // The marker text is a prefix joined with bulletNumber, drawn at size 12 in bold.
        WriteTextStyle(string.Concat(PdfNamedAction.Decode("", 7), bulletNumber), PdfNamedAction.Decode("4b", 7), 12f, true, false, Color.Black, 0);
        CloseWriter();
        FlushWriter();
    }

    /// <summary>
    /// Builds a script that references resource files in the output directory. It returns early
    /// when at most one file matches, and the loop starts at index 1, so the first listed file is
    /// never referenced; with three files, entries are numbered 2 and 3.
    /// </summary>
    public void WriteResourceScript()
    {
        StringBuilder sbScripts = new StringBuilder();
        string[] files = Directory.GetFiles(_htmlFileStream.GetOutputDirectory(), PdfNamedAction.Decode("4b", 6));
        string link = string.Empty;
        // Takes the last folder name of the output directory by splitting on backslashes.
        string tempPath = _htmlFileStream.GetOutputDirectory().Substring(_htmlFileStream.GetOutputDirectory().LastIndexOf('\\') + 1);
        string linkRoot = PathUtil.CreateDirectoryOfFile(_htmlFileStream.GetOutputDirectory());
        linkRoot = linkRoot.Substring(linkRoot.LastIndexOf('\\') + 1);

        if (files == null || files.Length <= 1)
        {
            return;
        }
        for (int i = 1; i < files.Length; i++)
        {
            // The link joins the parent folder name, the output folder name and the file name with
            // separators.
            link = linkRoot + PdfNamedAction.Decode("4b", 6) + tempPath + PdfNamedAction.Decode("4b", 6) + files[i].Substring(files[i].LastIndexOf('\\') + 1);
            sbScripts.Append(string.Concat(PdfNamedAction.Decode("4b", 6), i + 1, PdfNamedAction.Decode("4b", 6)));
            sbScripts.Append(string.Concat(new object[] { PdfNamedAction.Decode("4b", 6), i + 1, PdfNamedAction.Decode("4b", 6), i + 1, PdfNamedAction.Decode("4b", 6), i + 1, PdfNamedAction.Decode("4b8B8B8b4B8B8b4B8B8b", 6), link, PdfNamedAction.Decode("4b", 6) }));
            sbScripts.Append(string.Concat(PdfNamedAction.Decode("4b", 6), i + 1, PdfNamedAction.Decode("4b", 6)));
        }
        // The whole script text goes inside one script element carrying type and language
        // attributes.
        _htmlWriter.BeginElement(HtmlElementTag.Script).AddAttribute(HtmlElement.Type, PdfNamedAction.Decode("6b726e70742f6a6176617363726970", 6)).AddAttribute(HtmlElement.Language, PdfNamedAction.Decode("6a616d617363726970", 6));
        _htmlWriter.WriteText(sbScripts.ToString());
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Parses the part of the output folder name before its first hyphen as an integer. A folder
    /// named 12-abc gives 12, a name without a hyphen parses whole, and non-numeric text throws
    /// FormatException.
    /// </summary>
    public int GetBulletNumber()
    {
        string key = _htmlFileStream.GetOutputDirectory().Substring(_htmlFileStream.GetOutputDirectory().LastIndexOf('\\') + 1);
        return int.Parse(key.Split('-')[0]);
    }

    /// <summary>
    /// Fixed export order: document start, scripts and styles, title, open body, subclass content,
    /// raw HTTP root, then the body closes and the document ends. The page offsets are reset
    /// afterwards so a later export starts at zero.
    /// </summary>
    public void ExportDocument()
    {
        WriteDocumentStart();
        OutputJsAndCss();
        _htmlWriter.WriteTitle(GetDocumentTitle()).BeginBody();
        CreateHTMLTag();
        _htmlWriter.WriteRaw(_httpRoot).EndElement().EndDocument();
        _pageHeight = 0f;
        pageAddtonY = 0f;
    }

    /// <summary>
    /// Builds two style rules from fixed selector, property and value strings and adds both to the
    /// writer's style rules.
    /// </summary>
    private void WriteDefaultStyles()
    {
        ListStyleWriter firstStyle = new ListStyleWriter();
        firstStyle.SetSelector(PdfNamedAction.Decode("", 15));
        firstStyle.SetProperty(PdfNamedAction.Decode("", 15));
        firstStyle.SetValue(PdfNamedAction.Decode("", 15));

        ListStyleWriter secondStyle = new ListStyleWriter();
        secondStyle.SetSelector(PdfNamedAction.Decode("", 15));
        secondStyle.SetProperty(PdfNamedAction.Decode("", 15));
        secondStyle.SetValue(PdfNamedAction.Decode("", 15));

        _htmlWriter.AddStyleRule(PdfNamedAction.Decode("", 15), firstStyle).AddStyleRule(PdfNamedAction.Decode("", 15), secondStyle);
    }

    /// <summary>
    /// Adds the default style rules, closes two open elements and resets ExportHelper's shared
    /// counter to zero.
    /// </summary>
    public void FinishDocument()
    {
        WriteDefaultStyles();
        _htmlWriter.EndElement().EndElement();
        ExportHelper.ResetCounter(0);
    }

    /// <summary>
    /// Has no effect here; block positions come from the X and Y attributes given to
    /// WriteBlockElement.
    /// </summary>
    public void SetTextMatrix(float x, float y)
    {
    }

    /// <summary>
    /// Acts only in absolute-position mode. It adds the previous page's content height when pages
    /// are separated, or its full height otherwise, then records the new page height and clears the
    /// content height.
    /// </summary>
    public void BeginPage(float width, float height, FormatAttributes format)
    {
        if (!_options.IsTextAbsolutePosition())
        {
            return;
        }
        if (_options.IsEachPageSeparated())
        {
            pageAddtonY += _contentHeight;
        }
        else
        {
            pageAddtonY += _pageHeight;
        }
        _pageHeight = height;
        _contentHeight = 0f;
    }

    /// <summary>
    /// Has no effect in this writer.
    /// </summary>
    public void DescentHAlignBottom()
    {
    }

    /// <summary>
    /// Has no effect here; clipping is applied through ProcessFormatItemProperties instead.
    /// </summary>
    public void SetClipRegion(float x, float y, float width, float height)
    {
    }

    /// <summary>
    /// Opens the element for a block with optional clipping. An empty format gives a plain
    /// paragraph; absolute mode gives a positioned div; a list style name opens or continues a list
    /// and starts an item; otherwise any open list is closed and a paragraph begins.
    /// </summary>
    public void ProcessFormatItemProperties(FormatAttributes format, RectangleF clipRect)
    {
        if (format.Count() == 0)
        {
            SetParagraph();
            _htmlWriter.BeginParagraph();
            return;
        }

        string clip = string.Empty;
        if (clipRect != RectangleF.Empty)
        {
            // The clip value lists the rectangle's Y, Width, Height and X in that order, between
            // fixed text pieces.
            clip = string.Concat(new object[] { PdfNamedAction.Decode("4B", 6), clipRect.Y, PdfNamedAction.Decode("4B", 6), clipRect.Width, PdfNamedAction.Decode("4B", 6), clipRect.Height, PdfNamedAction.Decode("4B", 6), clipRect.X, PdfNamedAction.Decode("25", 6) });
        }

        if (_options.IsTextAbsolutePosition())
        {
            // X and Y must hold boxed floats, because the unboxing casts throw for any other type.
            _htmlWriter.BeginDiv().BeginStyle().AddStyle(HtmlListStyle.Position, PdfNamedAction.Decode("54LLB4B6B850", 6)).AddStyle(HtmlListStyle.Top, PathUtil.ToPixelString((float)format.GetAttributeValue(FormatAttributeEnum.Y))).AddStyle(HtmlListStyle.Left, PathUtil.ToPixelString((float)format.GetAttributeValue(FormatAttributeEnum.X))).AddStyle(HtmlListStyle.Clip, clip).EndStyle();
            return;
        }

        if (format.Contains(FormatAttributeEnum.ListStyleName))
        {
            StartList(format);
            _htmlWriter.BeginListItem();
            return;
        }

        // Closing the list first keeps the new paragraph from being nested inside the list
        // element.
        if (DocExportType == HtmlDocumentExportType.List)
        {
            CloseList();
        }
        if (DocExportType != HtmlDocumentExportType.Paragraph)
        {
            SetParagraph();
        }
        _htmlWriter.BeginParagraph();
    }

    /// <summary>
    /// Follows the same rules as ProcessFormatItemProperties but writes no clip style.
    /// </summary>
    public void WriteBlockElement(FormatAttributes format)
    {
        if (format.Count() == 0)
        {
            SetParagraph();
            _htmlWriter.BeginParagraph();
            return;
        }

        if (_options.IsTextAbsolutePosition())
        {
            _htmlWriter.BeginDiv().BeginStyle().AddStyle(HtmlListStyle.Position, PdfNamedAction.Decode("54LLB4B6B850", 8)).AddStyle(HtmlListStyle.Top, PathUtil.ToPixelString((float)format.GetAttributeValue(FormatAttributeEnum.Y))).AddStyle(HtmlListStyle.Left, PathUtil.ToPixelString((float)format.GetAttributeValue(FormatAttributeEnum.X))).EndStyle();
            return;
        }

        if (format.Contains(FormatAttributeEnum.ListStyleName))
        {
            StartList(format);
            _htmlWriter.BeginListItem();
            return;
        }

        if (DocExportType == HtmlDocumentExportType.List)
        {
            CloseList();
        }
        if (DocExportType != HtmlDocumentExportType.Paragraph)
        {
            SetParagraph();
        }
        _htmlWriter.BeginParagraph();
    }

    /// <summary>
    /// Does nothing while already in list mode, so consecutive items share one list element even if
    /// their style names differ. Otherwise the list is looked up by its string style name; Numbered
    /// opens an ordered list and every other kind an unordered one.
    /// </summary>
    private void StartList(FormatAttributes format)
    {
        if (DocExportType == HtmlDocumentExportType.List)
        {
            return;
        }
        SetList();
        String listStyleKey = (String)format.GetAttributeValue(FormatAttributeEnum.ListStyleName);
        ListFormat listFormat = FindPageListInfo(listStyleKey);
        if (listFormat.Kind() != ListType.Numbered)
        {
            _htmlWriter.BeginUnorderedList();
        }
        else
        {
            _htmlWriter.BeginOrderedList();
        }
    }

    /// <summary>
    /// Closes whatever element is innermost, so the last list item must already be closed for this
    /// to end the list itself.
    /// </summary>
    private void CloseList()
    {
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Closes the innermost element; TextLineBegin uses it to end the marker block.
    /// </summary>
    public void CloseWriter()
    {
        _htmlWriter.EndElement();
    }

    public void SetPageBounds(RectangleF bounds)
    {
    }

    public void BeginSection()
    {
    }

    /// <summary>
    /// Duplicate ids are kept; FindPageListInfo will return the first one registered.
    /// </summary>
    public void AddList(ListType type, string id)
    {
        if (_listsInfo == null)
        {
            _listsInfo = new ArrayList();
        }
        _listsInfo.Add(new ListFormat(type, id));
    }

    /// <summary>
    /// Always adds to the most recently registered list, whatever format is passed. With no list
    /// registered, the index is -1 and the lookup throws.
    /// </summary>
    public void NewListItem(int index, FormatAttributes format)
    {
        ListFormat i = (ListFormat)_listsInfo[_listsInfo.Count - 1];
        i.AddItem(new ListItem2(index));
    }

    public void ResetListState()
    {
    }

    /// <summary>
    /// Flushes pending writer output first, then adds the text-block style rule on the first call
    /// only.
    /// </summary>
    public void BeginTextBlock(FormatAttributes format)
    {
        _htmlWriter.WritePending();
        if (!_textBlockStyleAdded)
        {
            ListStyleWriter textBlockStyle = new ListStyleWriter();
            _htmlWriter.AddStyleRule(PdfNamedAction.Decode("", 16), textBlockStyle);
            _textBlockStyleAdded = true;
        }
    }

    public void CloseDocument()
    {
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Opens a row with a pixel height and vertical alignment; the row stays open for its cells.
    /// </summary>
    public void BeginTableRow(float heightPoint, FormatAttributes format)
    {
        _htmlWriter.BeginTableRow().BeginStyle().AddStyle(HtmlListStyle.Height, PathUtil.ToPixelString(heightPoint)).AddStyle(HtmlListStyle.VerticalAlign, PdfNamedAction.Decode("746F70", 11)).EndStyle();
    }

    /// <summary>
    /// Closes the current inline element rather than the innermost block element.
    /// </summary>
    public void EndSpan()
    {
        _htmlWriter.CloseInlineElement();
    }

    /// <summary>
    /// Only the width becomes a style; the row must already be open.
    /// </summary>
    public void BeginTableCell(float width, FormatAttributes format, bool borderLeftSetInFormat)
    {
        _htmlWriter.BeginTableCell().BeginStyle().AddStyle(HtmlListStyle.Width, PathUtil.ToPixelString(width)).EndStyle();
    }

    /// <summary>
    /// Like EndSpan, this closes an inline element through CloseInlineElement.
    /// </summary>
    public void EndElement()
    {
        _htmlWriter.CloseInlineElement();
    }

    #endregion

    #region Text

    /// <summary>
    /// Writes one self-contained styled span with no wrapper.
    /// </summary>
    public void WriteTextStyle(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int num)
    {
        WriteText(text, fontFamily, fontSize, bold, italic, color);
    }

    /// <summary>
    /// Wraps the span in a container element that is closed straight after.
    /// </summary>
    public void BeginTextStyle(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int num)
    {
        _htmlWriter.BeginContainer();
        WriteText(text, fontFamily, fontSize, bold, italic, color);
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Wraps the span in a link element that is closed straight after.
    /// </summary>
    public void WriteLinkedTextStyle(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int num)
    {
        _htmlWriter.BeginLink();
        WriteText(text, fontFamily, fontSize, bold, italic, color);
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Bold and italic start from the flags, the PDF font's own flags can turn them on, and
    /// ResolveFontFamily may turn them on again from name parts. Only this run variant cleans up
    /// the font name; the two below pass FontName unchanged.
    /// </summary>
    public void WriteTextRun(string text, BorderFlags font, Color color, int num)
    {
        bool bold = font.IsBold();
        bool italic = font.IsItalic();
        if (font.GetPdfFont() != null)
        {
            if (!bold)
            {
                bold = font.GetPdfFont().IsBold();
            }
            if (!italic)
            {
                italic = font.GetPdfFont().IsItalic();
            }
        }
        string fontFamily = ResolveFontFamily(font, ref bold, ref italic);
        WriteText(text, fontFamily, font.FontSize(), bold, italic, color);
    }

    public void BeginTextRun(string text, BorderFlags font, Color color, int num)
    {
        _htmlWriter.BeginContainer();
        WriteText(text, font.FontName(), font.FontSize(), font.IsBold(), font.IsItalic(), color);
        _htmlWriter.EndElement();
    }

    public void WriteLinkedTextRun(string text, BorderFlags font, Color color, int num)
    {
        _htmlWriter.BeginLink();
        WriteText(text, font.FontName(), font.FontSize(), font.IsBold(), font.IsItalic(), color);
        _htmlWriter.EndElement();
    }

    /// <summary>
    /// Every call opens and closes its own span, so no styles carry over between runs. Weight and
    /// style are added only when the flag is set.
    /// </summary>
    private void WriteText(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color)
    {
        _htmlWriter.BeginSpan().BeginStyle()
            .AddStyle(HtmlListStyle.FontSize, PathUtil.ToPixelString(fontSize))
            .AddStyle(HtmlListStyle.FontFamily, fontFamily)
            .AddStyle(HtmlListStyle.Color, PathUtil.ToHtmlColor(color));
        if (bold)
        {
            _htmlWriter.AddStyle(HtmlListStyle.FontWeight, PdfNamedAction.Decode("476F6C64", 10));
        }
        if (italic)
        {
            _htmlWriter.AddStyle(HtmlListStyle.FontStyle, PdfNamedAction.Decode("59616C6963", 10));
        }
        _htmlWriter.EndStyle().WriteText(text).EndElement();
    }

    /// <summary>
    /// Cleans up a font name in stages: a 7-character prefix is removed when the regex matches (a
    /// 12-character name keeps its last 5), a substring is replaced, then comma and hyphen suffixes
    /// are split off. Name parts can only turn bold or italic on, never off. Finally, a match in
    /// FontList swaps in the installed family name.
    /// </summary>
    private string ResolveFontFamily(BorderFlags font, ref bool bold, ref bool italic)
    {
        string fontName = font.FontName();
        Regex subsetPrefix = new Regex(PdfNamedAction.Decode("", 12));
        if (subsetPrefix.IsMatch(fontName))
        {
            fontName = fontName.Substring(7, fontName.Length - 7);
        }
        if (fontName.Contains(PdfNamedAction.Decode("", 12)))
        {
            fontName = fontName.Replace(PdfNamedAction.Decode("", 12), PdfNamedAction.Decode("", 12));
        }
        if (fontName.Contains(PdfNamedAction.Decode("", 12)))
        {
            // The first comma-separated part becomes the name, and each later part is checked for
            // style markers.
            string[] parts = fontName.Split(',');
            fontName = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Contains(PdfNamedAction.Decode("", 12)))
                {
                    bold = true;
                }
                if (parts[i].Contains(PdfNamedAction.Decode("", 12)) || parts[i].Contains(PdfNamedAction.Decode("", 12)))
                {
                    italic = true;
                }
            }
        }
        if (fontName.Contains(PdfNamedAction.Decode("", 12)))
        {
            // Same treatment for hyphen-separated parts, applied to the name left by the previous
            // step.
            string[] parts = fontName.Split('-');
            fontName = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Contains(PdfNamedAction.Decode("", 12)))
                {
                    bold = true;
                }
                if (parts[i].Contains(PdfNamedAction.Decode("", 12)) || parts[i].Contains(PdfNamedAction.Decode("", 12)))
                {
                    italic = true;
                }
            }
        }
        if (FontList.ContainsKey(fontName))
        {
            fontName = FontList[fontName] as string;
        }
        return fontName;
    }

    #endregion

    #region Image

    /// <summary>
    /// The export options decide between inlining: a fixed prefix followed by the base64 bytes.
    /// Otherwise the image is saved to the resource store and referenced by the file name it
    /// returns.
    /// </summary>
    public void WriteImage(PointF position, SizeF size, byte[] image, bool hyper, bool Isscrip, bool isEmbedImage, FormatAttributes pageFlowFormat)
    {
        string newImageFileName;
        if (_options.GetHtmlExportOptions().IsEmbedImage)
        {
            newImageFileName = PdfNamedAction.Decode("64617461", 19) + Convert.ToBase64String(image);
        }
        else
        {
            _exportContent.SaveResource(image, ImageResourceStore.ResourceFormat.Image, out newImageFileName);
        }
        _htmlWriter.WriteImage(newImageFileName, size, "", position);
    }

    /// <summary>
    /// Y is shifted by the accumulated page offset so content from later pages lands below earlier
    /// pages. PointF is a struct, so the caller's value is unchanged.
    /// </summary>
    public void WriteSvg(PointF position, SizeF size, byte[] image, int lineStyle)
    {
        position.Y += pageAddtonY;

        String svgName;
        _exportContent.SaveResource(image, ImageResourceStore.ResourceFormat.Svg, out svgName);
        _htmlWriter.WriteSvgImage(svgName, size, "", position, lineStyle);
    }

    /// <summary>
    /// Records heights only in absolute mode with separated pages and keeps the maximum; 120
    /// followed by 80 leaves 120.
    /// </summary>
    private void UpdateContentHeight(float height)
    {
        if (_options.IsTextAbsolutePosition() && _options.IsEachPageSeparated())
        {
            _contentHeight = Math.Max(_contentHeight, height);
        }
    }

    #endregion

    #region Path
    /// <summary>
    /// Repeats one fixed unit mark times for indentation; zero or a negative mark gives an empty
    /// string.
    /// </summary>
    private static string FormatItemsTextOutput(int mark)
    {
        string blanks = "";
        for (int i = 0; i < mark; i++)
        {
            blanks += PdfNamedAction.Decode("80", 16);
        }
        return blanks;
    }

    /// <summary>
    /// Wraps one curve's path data in fixed opening and closing pieces at the given indentation.
    /// </summary>
    private static string GetCurvePath(int index, PageSnapshot page, BezierSegment path, int mark)
    {
        StringBuilder sb = new StringBuilder(string.Concat(PdfNamedAction.Decode("4933", 8), FormatItemsTextOutput(mark), PdfNamedAction.Decode("5b2541222527", 8)));
        sb.Append(string.Concat(GetPathData(index, page, path), PdfNamedAction.Decode("5D2541222527", 8)));
        sb.Append(PdfNamedAction.Decode("5d5d25415b2025412027", 8));
        sb.Append(PdfNamedAction.Decode("", 8));
        return sb.ToString();
    }

    /// <summary>
    /// Writes a single cubic curve. The final flag is false only for index 0, so the first segment
    /// of a sequence is written differently from the ones after it.
    /// </summary>
    private static string GetPathData(int index, PageSnapshot page, BezierSegment path)
    {
        ContentStreamWriter3 pathData = new ContentStreamWriter3();
        pathData.WriteCurve(path.GetCurve().StartPoint(), path.GetCurve().FirstControlPoint(), path.GetCurve().SecondControlPoint(), path.GetCurve().EndPoint(), index != 0);
        return pathData.GetText();
    }

    /// <summary>
    /// Only the first point of the segment at index 0 goes through WritePoint. With three points at
    /// index 0 the calls are WritePoint, WriteMoveTo, WriteMoveTo; at index 1 all three are
    /// WriteMoveTo.
    /// </summary>
    private static string GetPathData(int index, PageSnapshot page, PathElement path)
    {
        ContentStreamWriter3 pathData = new ContentStreamWriter3();
        for (int i = 0; i < path.Points().Count; i++)
        {
            PointF point = (PointF)path.Points()[i];
            if (index == 0 && i == 0)
            {
                pathData.WritePoint(point);
            }
            else
            {
                pathData.WriteMoveTo(point);
            }
        }
        return pathData.GetText();
    }

    /// <summary>
    /// A prefix plus hex red, green and blue; alpha is not included.
    /// </summary>
    private static string GetColorString(ColorValue color)
    {
        string text = PdfNamedAction.Decode("", 15);
        text += NumberFormat2.ToHex(color.GetRed());
        text += NumberFormat2.ToHex(color.GetGreen());
        text += NumberFormat2.ToHex(color.GetBlue());
        return text;
    }

    /// <summary>
    /// Builds markup for one shape: an opening at the given indentation, an optional six-value
    /// matrix, an optional clip reference, path data for every segment, and, when withStyle is set,
    /// stroke, fill and opacity.
    /// </summary>
    private static string GetPath(PageSnapshot page, TextElement text, bool withStyle, int mark)
    {
        StringBuilder sb = new StringBuilder("");
        sb.Append(string.Concat(PdfNamedAction.Decode("", 9), FormatItemsTextOutput(mark), PdfNamedAction.Decode("", 9)));

        TransformMatrix matrix = text.GetTransform();
        // The six matrix values go in M11, M12, M21, M22, OffsetX, OffsetY order, formatted with
        // the fixed culture.
        if (TransformMatrix.NotEquals(matrix, null))
        {
            sb.Append(string.Concat(new string[]
            {
                PdfNamedAction.Decode("", 9), matrix.M11().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), matrix.M12().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), matrix.M21().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), matrix.M22().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), matrix.OffsetX().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), matrix.OffsetY().ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9)
            }));
        }

        if (text.GetClip() != null)
        {
            // Each clipped shape takes the next clip number and appends a definition to the shared
            // style text. That definition holds the clip shape's own geometry, generated
            // recursively without style two levels deeper.
            clip_num++;
            sb.Append(string.Concat(PdfNamedAction.Decode("", 9), clip_num, PdfNamedAction.Decode("", 9)));
            style = string.Concat(new object[] { style, FormatItemsTextOutput(mark + 1), PdfNamedAction.Decode("", 9), clip_num, PdfNamedAction.Decode("", 9) });
            style += GetPath(page, text.GetClip(), false, mark + 2);
            style = string.Concat(style, FormatItemsTextOutput(mark + 1), PdfNamedAction.Decode("", 9));
        }

        sb.Append(PdfNamedAction.Decode("", 9));
        for (int i = 0; i < text.Count(); i++)
        {
            object item = text.GetItem(i);
            // Segments inside a figure are indexed from zero within that figure, so each figure
            // starts fresh. A closed figure then gets an extra closing token.
            if (item is FigurePath)
            {
                FigurePath figure = (FigurePath)item;
                for (int j = 0; j < figure.Count(); j++)
                {
                    if (figure.GetItem(j) is BezierSegment)
                    {
                        sb.Append(GetPathData(j, page, (BezierSegment)figure.GetItem(j)));
                    }
                    if (figure.GetItem(j) is PathElement)
                    {
                        sb.Append(GetPathData(j, page, (PathElement)figure.GetItem(j)));
                    }
                }
                if (figure.IsClosed())
                {
                    sb.Append(PdfNamedAction.Decode("", 9));
                }
                continue;
            }
            // Segments directly under the shape use the outer index, so only the shape's first
            // item counts as a start.
            if (item is BezierSegment)
            {
                sb.Append(GetPathData(i, page, (BezierSegment)item));
            }
            if (item is PathElement)
            {
                sb.Append(GetPathData(i, page, (PathElement)item));
            }
        }
        sb.Append(PdfNamedAction.Decode("", 9));

        // Without style only the geometry is returned, which is how clip definitions are produced.
        if (!withStyle)
        {
            sb.Append(PdfNamedAction.Decode("", 9));
            return sb.ToString();
        }

        // Both opacities start at 1 and change only when a color's alpha differs; an alpha of 128
        // gives 128/255, about 0.502.
        float strokeOpacity = 1f;
        float fillOpacity = 1f;

        var stroke = text.GetStroke();
        // A stroke is written only when its brush has a color; then hex color, width, opacity,
        // line cap and dash pattern follow.
        if (stroke != null && stroke.Brush() != null && ColorValue.NotEquals(((Brush2)stroke.Brush()).GetColor(), null))
        {
            ColorValue strokeColor = ((Brush2)stroke.Brush()).GetColor();
            sb.Append(string.Concat(new string[] { PdfNamedAction.Decode("", 9), NumberFormat2.ToHex(strokeColor.GetRed()), NumberFormat2.ToHex(strokeColor.GetGreen()), NumberFormat2.ToHex(strokeColor.GetBlue()), PdfNamedAction.Decode("", 9) }));
            sb.Append(string.Concat(PdfNamedAction.Decode("", 9), stroke.Width(), PdfNamedAction.Decode("", 9)));
            if (strokeColor.GetAlpha() != 1)
            {
                strokeOpacity = strokeColor.GetAlpha() / 255f;
            }
            // Square and Round caps add output, and any other cap adds nothing.
            switch (stroke.LineCap())
            {
                case LineCap.Square:
                    sb.Append(PdfNamedAction.Decode("", 9));
                    break;
                case LineCap.Round:
                    sb.Append(PdfNamedAction.Decode("", 9));
                    break;
            }
            // Dash lengths are joined with a separator written only before the second and later
            // values.
            if (stroke.DashPattern().Length > 0)
            {
                sb.Append(PdfNamedAction.Decode("", 9));
                for (int h = 0; h < stroke.DashPattern().Length; h++)
                {
                    if (h > 0)
                    {
                        sb.Append(PdfNamedAction.Decode("", 9));
                    }
                    sb.Append(Convert.ToString(stroke.DashPattern()[h]));
                }
                sb.Append(PdfNamedAction.Decode("", 9));
            }
        }
        else
        {
            // No usable stroke: a fixed no-stroke piece is written instead.
            sb.Append(PdfNamedAction.Decode("", 9));
        }

        // Fill has three cases: null writes a fixed no-fill piece; a Brush2 writes color, opacity
        // and fill rule; a FrameElement writes a gradient definition into the shared style text
        // and references it by id.
        object fill = text.GetFill();
        if (fill == null)
        {
            sb.Append(PdfNamedAction.Decode("", 9));
        }
        else if (fill is Brush2)
        {
            ColorValue fillColor = ((Brush2)fill).GetColor();
            sb.Append(string.Concat(new string[] { PdfNamedAction.Decode("", 9), NumberFormat2.ToHex(fillColor.GetRed()), NumberFormat2.ToHex(fillColor.GetGreen()), NumberFormat2.ToHex(fillColor.GetBlue()), PdfNamedAction.Decode("", 9) }));
            if (fillColor.GetAlpha() != 1)
            {
                fillOpacity = fillColor.GetAlpha() / 255f;
            }
            // Only Alternate and Winding fill modes add a fill rule.
            switch (text.GetFillMode())
            {
                case FillMode.Alternate:
                    sb.Append(PdfNamedAction.Decode("", 9));
                    break;
                case FillMode.Winding:
                    sb.Append(PdfNamedAction.Decode("", 9));
                    break;
            }
        }
        else if (fill is FrameElement)
        {
            FrameElement frame = fill as FrameElement;
            // The gradient id comes from the current length of the shared style text, so a
            // 40-character style gives id 41, and ids depend on everything accumulated before.
            string clipId = (style.Length + 1).ToString();
            string definition = string.Concat(FormatItemsTextOutput(1), PdfNamedAction.Decode("", 9));
            TransformMatrix frameMatrix = frame.GetTransform();
            if (TransformMatrix.NotEquals(frameMatrix, null))
            {
                definition = string.Concat(new string[]
                {
                    definition,
                    PdfNamedAction.Decode("", 9), frameMatrix.M11().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9), frameMatrix.M12().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9), frameMatrix.M21().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9), frameMatrix.M22().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9), frameMatrix.OffsetX().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9), frameMatrix.OffsetY().ToString(_globalCultureInfo),
                    PdfNamedAction.Decode("", 9)
                });
            }
            // The gradient geometry is built from the frame bounds' Left, Bottom and Height.
            RectangleF bounds = frame.GetBounds();
            definition = string.Concat(new string[]
            {
                definition,
                PdfNamedAction.Decode("", 9), clipId,
                PdfNamedAction.Decode("", 9), bounds.Left.ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), bounds.Bottom.ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), bounds.Left.ToString(_globalCultureInfo), bounds.Bottom.ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9), bounds.Left.ToString(_globalCultureInfo), bounds.Height.ToString(_globalCultureInfo),
                PdfNamedAction.Decode("", 9)
            });
            // The start and end colors are written as two stops at a deeper indentation.
            definition = string.Concat(new string[] { definition, PdfNamedAction.Decode("", 9), FormatItemsTextOutput(2), PdfNamedAction.Decode("", 9), GetColorString(frame.GetStartColor()), PdfNamedAction.Decode("", 9) });
            definition = string.Concat(new string[] { definition, PdfNamedAction.Decode("", 9), FormatItemsTextOutput(2), PdfNamedAction.Decode("", 9), GetColorString(frame.GetEndColor()), PdfNamedAction.Decode("", 9) });
            definition = string.Concat(definition, PdfNamedAction.Decode("", 9), FormatItemsTextOutput(1), PdfNamedAction.Decode("", 9));
            style = string.Concat(style, definition, PdfNamedAction.Decode("", 9));
            sb.Append(string.Concat(PdfNamedAction.Decode("", 9), clipId, PdfNamedAction.Decode("", 9)));
        }

        // Matching opacities other than 1 collapse into one combined value. Otherwise each is
        // written only if it differs from 1, so stroke 1 with fill 0.5 writes only the fill
        // opacity.
        if (strokeOpacity == fillOpacity && fillOpacity != 1f)
        {
            sb.Append(string.Concat(PdfNamedAction.Decode("", 9), fillOpacity, PdfNamedAction.Decode("", 9)));
        }
        else
        {
            if (strokeOpacity != 1f)
            {
                sb.Append(string.Concat(PdfNamedAction.Decode("", 9), strokeOpacity.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 9)));
            }
            if (fillOpacity != 1f)
            {
                sb.Append(string.Concat(PdfNamedAction.Decode("", 9), fillOpacity.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 9)));
            }
        }
        sb.Append(PdfNamedAction.Decode("", 9));
        return sb.ToString();
    }

    /// <summary>
    /// Returns y unchanged; it is the single place where page Y values pass through before output.
    /// </summary>
    private static float GetPageY(PageSnapshot page, float y)
    {
        return y;
    }

    /// <summary>
    /// Writes each point as X then Y, each followed by a separator, using the fixed culture.
    /// </summary>
    private static string GetClipPathData(PageSnapshot page, PathElement paperPath)
    {
        StringBuilder sb = new StringBuilder("");
        for (int i = 0; i < paperPath.Points().Count; i++)
        {
            PointF point = (PointF)paperPath.Points()[i];
            sb.Append(string.Concat(point.X.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 16), GetPageY(page, point.Y).ToString(_globalCultureInfo), PdfNamedAction.Decode("", 16)));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Wraps the point list of a plain path in fixed opening and closing pieces at the given
    /// indentation.
    /// </summary>
    private static string GetPath(PageSnapshot page, PathElement paperPath, int mark)
    {
        String pathData;
        pathData = String.Concat(PdfNamedAction.Decode("8A80", 2), FormatItemsTextOutput(mark), PdfNamedAction.Decode("5B25415B20254120", 2), GetClipPathData(page, paperPath));
        pathData += PdfNamedAction.Decode("4B2541222028", 2);
        pathData += PdfNamedAction.Decode("", 2);
        pathData += PdfNamedAction.Decode("5d25411c2541202541", 2);
        return pathData;
    }

    /// <summary>
    /// Writes a form field as text: an optional matrix, a position built from location X and page
    /// Y, then a text block with color, font name, optional italic and bold markers, font size and
    /// the escaped field text.
    /// </summary>
    private static string GetPath(PageSnapshot page, FormFieldInfo paperPath, int mark)
    {
        TextBlockBuilder gs = null;

        ContentStreamWriter3 gp = new ContentStreamWriter3();
        gp.WriteNewLine().WriteIndent(mark).WriteLine();
        if (TransformMatrix.NotEquals(paperPath.GetTransform(), null))
        {
            gp.WriteMatrix(paperPath.GetTransform());
        }
        gp.WriteFormattedFloat(PdfNamedAction.Decode("307B", 11), paperPath.GetLocation().X).WriteFormattedFloat(PdfNamedAction.Decode("307B", 11), GetPageY(page, paperPath.GetLocation().Y));
        gs = gp.BeginText();
        gs.AppendTriple(paperPath.GetTextColor());
        gs.AppendWrapped(paperPath.GetFont().FontName());
        if (paperPath.GetFont().IsItalic())
            gs.AppendSpaced(PdfNamedAction.Decode("307B", 11));
        if (paperPath.GetFont().IsBold())
            gs.AppendBracketed(PdfNamedAction.Decode("307B", 11));
        gs.End().WriteFormattedFloat(PdfNamedAction.Decode("307B", 11), paperPath.GetFont().FontSize()).WriteSpace().WriteNewLine().WriteEscaped(paperPath.GetText()).WriteNewLine().WriteIndent(mark).PopState();
        return gp.GetText();
    }

    /// <summary>
    /// Copies a region into a new bitmap by drawing the source shifted by the region's negative
    /// origin. Convert.ToInt32 rounds to the nearest integer, so a 50.4 by 30.6 region at 10,20
    /// gives a 50 by 31 bitmap drawn from -10,-20.
    /// </summary>
    internal static Bitmap Crop(Bitmap OrginalSource, RectangleF CropArea)
    {
        Bitmap NewImage = new Bitmap(Convert.ToInt32(CropArea.Width), Convert.ToInt32(CropArea.Height));
        Graphics NewGraphics = Graphics.FromImage(NewImage);
        NewGraphics.DrawImage(OrginalSource, -CropArea.X, -CropArea.Y);
        return NewImage;
    }

    /// <summary>
    /// Writes an image element at its location. With no container, or when the container covers the
    /// full image, the original bytes are base64-encoded. Otherwise the pixel bounds are cropped
    /// through the container and re-encoded as PNG. Width and height always come from Size, not
    /// from the cropped bitmap.
    /// </summary>
    private static String GetPath(PageSnapshot page, PaperImage paperPath, int mark)
    {
        Bitmap sourceImage;
        String imageData;
        Bitmap cropedImage;
        sourceImage = (Bitmap)Image.FromStream(new MemoryStream(paperPath.Data));
        StringBuilder path = new StringBuilder(String.Concat(PdfNamedAction.Decode("5B32", 13), FormatItemsTextOutput(mark), PdfNamedAction.Decode("5B32", 13)));
        float width = paperPath.Size.Width, height = paperPath.Size.Height;
        path.Append(String.Concat(new string[] { PdfNamedAction.Decode("2A", 13), paperPath.Location.X.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 13), paperPath.Location.Y.ToString(_globalCultureInfo), PdfNamedAction.Decode("3143", 13) }));
        path.Append(PdfNamedAction.Decode("", 13));

        imageData = "";
        if (paperPath.Container == null || paperPath.Container.IsFullImage())
        {
            imageData = Convert.ToBase64String(paperPath.Data);
        }
        else
        {
            CropInfo crop = paperPath.Container;
            GraphicsUnit units = GraphicsUnit.Pixel;
            RectangleF imageRect = sourceImage.GetBounds(ref units);
            imageRect = crop.Apply(imageRect);
            cropedImage = Crop(sourceImage, imageRect);
            MemoryStream ms = new MemoryStream();
            cropedImage.Save(ms, ImageFormat.Png);
            imageData = Convert.ToBase64String(ms.ToArray());
        }

        path.Append(PdfNamedAction.Decode("", 13));
        path.Append(PdfNamedAction.Decode("", 13));
        path.Append(String.Concat(imageData, PdfNamedAction.Decode("58", 13)));
        path.Append(String.Concat(new string[] { PdfNamedAction.Decode("", 13), width.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 13), height.ToString(_globalCultureInfo), PdfNamedAction.Decode("", 13) }));
        path.Append(PdfNamedAction.Decode("", 13));
        return path.ToString();
    }

    /// <summary>
    /// Writes a group and dispatches each child by runtime type to the matching GetPath overload
    /// one level deeper, recursing through nested groups. Children of any other type are skipped.
    /// </summary>
    private static string GetPath(PageSnapshot page, PageObject paperPath, int mark)
    {
        ContentStreamWriter3 sb = new ContentStreamWriter3();
        sb.WriteNewLine().WriteIndent(mark).WriteOperator();
        sb.WriteSpace();
        for (int i = 0; i < paperPath.Count(); i++)
        {
            object item = paperPath.GetItem(i);
            if (item is BezierSegment)
            {
                sb.Write(GetCurvePath(i, page, (BezierSegment)item, mark + 1));
            }
            if (item is TextElement)
            {
                sb.Write(GetPath(page, (TextElement)item, true, mark + 1));
            }
            if (item is PathElement)
            {
                sb.Write(GetPath(page, (PathElement)item, mark + 1));
            }
            if (item is FormFieldInfo)
            {
                sb.Write(GetPath(page, (FormFieldInfo)item, mark + 1));
            }
            if (item is PageObject)
            {
                sb.Write(GetPath(page, (PageObject)item, mark + 1));
            }
            if (item is PaperImage)
            {
                sb.Write(GetPath(page, (PaperImage)item, mark + 1));
            }
        }
        sb.WriteNewLine().WriteIndent(mark).PopState();
        return sb.GetText();
    }
    #endregion

    /// <summary>
    /// Turns pages into markup strings, one per page. Pages are processed only when the argument's
    /// runtime type is a PageSnapshot array; otherwise an empty array is returned.
    /// </summary>
    public static string[] FlowLayout(object[] formatItemArray)
    {
        PageSnapshot[] pages = new PageSnapshot[0];
        if (formatItemArray is PageSnapshot[])
        {
            pages = formatItemArray as PageSnapshot[];
        }
        // The thread culture is switched for the loop so numbers joined implicitly (sizes, dash
        // lengths, combined opacity) format consistently. It is restored before returning.
        CultureInfo tempCurrent = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo(PdfNamedAction.Decode("5A5A4D", 17));
        string[] paths = new string[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            PageSnapshot page = pages[i];
            float drawWidth = page.RoundedWidth();
            float drawHeight = page.RoundedHeight();
            string path = PdfNamedAction.Decode("", 17);
            path += PdfNamedAction.Decode("", 17);
            path += PdfNamedAction.Decode("", 17);
            // Width and height are written only when positive.
            if (drawWidth > 0f)
            {
                path = string.Concat(new object[] { path, PdfNamedAction.Decode("", 17), drawWidth, PdfNamedAction.Decode("", 17) });
            }
            if (drawHeight > 0f)
            {
                path = string.Concat(new object[] { path, PdfNamedAction.Decode("", 17), drawHeight, PdfNamedAction.Decode("", 17) });
            }
            path += PdfNamedAction.Decode("", 17);
            // Only top-level PageObject items on a page are rendered.
            for (int j = 0; j < page.Count(); j++)
            {
                if (page.GetItem(j) is PageObject)
                {
                    path += GetPath(page, (PageObject)page.GetItem(j), 0);
                }
            }
            // The shared style text is not reset here, so each page includes every clip and
            // gradient definition collected so far.
            if (style != "")
            {
                path += PdfNamedAction.Decode("", 17);
                path += style;
                path += PdfNamedAction.Decode("", 17);
            }
            path += PdfNamedAction.Decode("", 17);
            paths[i] = path;
        }
        Thread.CurrentThread.CurrentCulture = tempCurrent;
        return paths;
    }

    #region Object
    /// <summary>
    /// In absolute mode, renders a page object with content as an SVG resource. Its bounds set the
    /// pixel page size, and a matrix first lifts it by the current content height when pages are
    /// separated, then scales points to pixels. If ToPixels turned 72 into 96, the scale would be
    /// 96/72 on that axis.
    /// </summary>
    public void WritePageObject(PageObject pageObject, Hashtable resources)
    {
        if (!_options.IsTextAbsolutePosition())
        {
            return;
        }
        if (!HasContent(pageObject))
        {
            return;
        }
        RectangleF bounds = new BoundsVisitor().MeasureBounds((IElement)pageObject);
        float width = (float)UnitConverter.ToPixels(bounds.Right);
        float height = (float)UnitConverter.ToPixels(bounds.Bottom);
        PageSnapshot page = new PageSnapshot(width, height);
        TransformMatrix matrix = new TransformMatrix();
        if (_options.IsEachPageSeparated())
        {
            matrix.Translate(0f, -_contentHeight);
        }
        matrix.Scale(width / bounds.Right, height / bounds.Bottom);
        pageObject.SetTarget(matrix);
        page.Add((IElement)pageObject);

        // The page is rendered alone through FlowLayout. Regex matches are removed before the text
        // is loaded as XML with no resolver, so external references are not fetched.
        string svg = FlowLayout(new PageSnapshot[] { page })[0];
        Regex regex = new Regex(PdfNamedAction.Decode("", 16));
        svg = regex.Replace(svg, "");
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(svg);
        XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
        namespaces.AddNamespace(PdfNamedAction.Decode("", 16), PdfNamedAction.Decode("", 16));
        // The single node selected with the registered namespace becomes the SVG text that is
        // saved as UTF-8.
        svg = document.SelectSingleNode(PdfNamedAction.Decode("", 16), namespaces).OuterXml;
        byte[] data = Encoding.UTF8.GetBytes(svg);
        string svgName;
        _exportContent.SaveResource(data, ImageResourceStore.ResourceFormat.Svg, out svgName);
        _htmlWriter.WriteSvgImage(svgName, SizeF.Empty, "", new PointF(0f, 0f));
        // Content height is tracked in the unconverted bounds units.
        UpdateContentHeight(bounds.Bottom);
    }

    /// <summary>
    /// True as soon as a child is not a group, or is a group that itself has content. An empty
    /// object, or one holding only empty nested groups, gives false.
    /// </summary>
    private bool HasContent(PageObject pageObject)
    {
        for (int i = 0; i < pageObject.Count(); i++)
        {
            IElement child = pageObject.GetItem(i);
            if (child is PageObject && !HasContent(child as PageObject))
            {
                continue;
            }
            return true;
        }
        return false;
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Closes and disposes the stream, then sets it to null so later calls do nothing.
    /// </summary>
    public void ReleaseFolder()
    {
        if (_htmlFileStream != null)
        {
            _htmlFileStream.Close();
            ((IDisposable)_htmlFileStream).Dispose();
            _htmlFileStream = null;
        }
    }

    /// <summary>
    /// Managed resources are released only when disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseFolder();
        }
    }

    /// <summary>
    /// Implemented explicitly, so callers need an IDisposable reference or a using statement to
    /// reach it.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
