/// <summary>
/// Writes a document out as HTML through an HtmlWriter into file-backed storage; Create picks a
/// concrete subclass from the context's document type, and that subclass supplies the head, body,
/// styles and completion markup. Callers drive it in sequence: BeginPage writes the preamble and
/// opens the body, the block, list, row, text-run and span methods emit nested elements that are
/// closed by matching End calls, EndPage closes the page and resets list numbering, and Close or
/// Dispose flushes and releases the output. List handling is a two-state mode (paragraph or list),
/// so consecutive list items share one opened list element. In fixed layout, vector nodes are
/// turned into SVG text by the static Format helpers, stored as resource files and referenced as
/// objects, while vertical offsets accumulate across lines. The installed-font map, the clip-path
/// counter and the definitions text are static, so every instance and every call shares them.
/// </summary>
internal abstract class HtmlExporterBase : IHtmlExporter, System.IDisposable
{
    /// <summary>
    /// Created from the constructor path and set back to null by Close, which is how a second Close
    /// becomes a no-op.
    /// </summary>
    private IOutputStorage output;
    /// <summary>
    /// Stores images and SVG data as separate files in a folder derived from the output path, and
    /// hands back the path that the HTML should reference.
    /// </summary>
    private ResourceStore resources;
    private HtmlWriter writer;
    private string title;
    /// <summary>
    /// Set by the first WriteTextRun so the wrapping div container is opened only once per exporter
    /// instance; nothing in this class resets it.
    /// </summary>
    private bool hasTextContainer;
    /// <summary>
    /// Current list/paragraph mode. It starts at the enum's default value, and OpenList checks it
    /// so a run of list items opens a single list element instead of one per item.
    /// </summary>
    private LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType exportType;
    /// <summary>
    /// Holds list definitions registered by StartList. It is created lazily, so AddListLevel and
    /// FindListDefinition depend on StartList having run first.
    /// </summary>
    private System.Collections.ArrayList lists;
    /// <summary>
    /// The y value from the last WriteLineItem. In multi-page fixed layout it is added to offsetY
    /// when the next line starts.
    /// </summary>
    private float previousTop;
    /// <summary>
    /// Running vertical offset for fixed layout, built up by WriteLineItem and added to the y of
    /// each SVG image written by WriteSvgImage.
    /// </summary>
    private float offsetY;
    /// <summary>
    /// Tallest node height exported since the last line in single-page fixed layout. ExportNode
    /// translates nodes up by this amount, and WriteLineItem moves it into offsetY.
    /// </summary>
    private float blockHeight;
    private ExportContext context;
    /// <summary>
    /// Maps each installed family name with its spaces removed to the real name. For example, a
    /// family called "My Font" is stored under the key "MyFont", which lets ResolveFontFamily
    /// restore the spaced form.
    /// </summary>
    private static readonly System.Collections.Hashtable installedFonts;
    /// <summary>
    /// Process-wide counter for clip-path ids. It increments before use, so the first id is 1, and
    /// this code never resets it.
    /// </summary>
    private static int clipPathCount;
    /// <summary>
    /// Shared text that FormatPath builds up from clip-path and gradient definitions. FormatAll
    /// appends it to a page when it is non-empty. Nothing here clears it, so later pages carry
    /// every definition added before them.
    /// </summary>
    private static string definitions;
    /// <summary>
    /// Fixed en-US culture, so numbers formatted with it always use '.' as the decimal separator
    /// whatever the thread culture is.
    /// </summary>
    private static System.Globalization.CultureInfo formatCulture;
    protected abstract void WriteDocumentHead();
    protected abstract void WriteDocumentBody();
    protected abstract void WriteStyles();
    /// <summary>
    /// Raw markup that BeginPage writes after the document head and body sections and before the
    /// styles.
    /// </summary>
    protected abstract string CompleteElement { get; }
    /// <summary>
    /// Runs once, before the first use of the type. It fills the font map from the fonts installed
    /// on the machine, using System.Drawing.
    /// </summary>
    static HtmlExporterBase()
    {
        HtmlExporterBase.installedFonts = new System.Collections.Hashtable();
        HtmlExporterBase.clipPathCount = 0;
        HtmlExporterBase.definitions = "";
        HtmlExporterBase.formatCulture = 
 new System.Globalization.CultureInfo("en-US");
        System.Drawing.Text.InstalledFontCollection fontCollection = 
 new System.Drawing.Text.InstalledFontCollection();
        System.Drawing.FontFamily[] families = fontCollection.Families;
        for (int i = 0; i < families.Length; i++) 
	{
            System.Drawing.FontFamily fontFamily = families[i];
            // Families whose names are equal after space removal share a key, so the one
            // enumerated last wins.
            HtmlExporterBase.installedFonts[fontFamily.Name.Replace(" ", "")] = fontFamily.Name;
        }
    }
    /// <summary>
    /// Creates the file storage at path and a writer over it, and places resources in a folder that
    /// HtmlHelper derives from the same path. The title is written later by BeginPage.
    /// </summary>
    protected HtmlExporterBase(ExportContext context, string path, string title)
    {
        this.output = 
 new FileOutputStorage(path);
        this.writer = 
 new HtmlWriter(this.output);
        this.title = title;
        this.context = context;
        this.resources = 
 new ResourceStore(HtmlHelper.GetResourceFolder(path));
    }
    /// <summary>
    /// Same as the main constructor, with an empty title.
    /// </summary>
    protected HtmlExporterBase(ExportContext context, string path) : this(context, path, string.Empty)
    {
    }
    private LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType ExportType
    {
        get
        {
            return this.exportType;
        }
    }
    private void SetListMode()
    {
        this.exportType = LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.List;
    }
    private void SetParagraphMode()
    {
        this.exportType = LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.Paragraph;
    }
    /// <summary>
    /// Exposes the shared writer so subclasses write their head, body and styles into the same
    /// stream as the rest of the page.
    /// </summary>
    protected HtmlWriter Writer
    {
        get
        {
            return this.writer;
        }
    }
    /// <summary>
    /// Forwards to the three-argument factory with an empty title.
    /// </summary>
    public static HtmlExporterBase Create(ExportContext context, string path)
    {
        return HtmlExporterBase.Create(context, path, string.Empty);
    }
    /// <summary>
    /// Picks the concrete exporter from the context's document type. Any type other than Xhtml or
    /// Html5 falls through to a NotSupportedException that names the type.
    /// </summary>
    public static HtmlExporterBase Create(ExportContext context, string path, string title)
    {
        LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType type = context.GetDocumentType();
        switch (type)
	{
        case LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType.Xhtml:
            return new XhtmlExporter(context, path, title);
        case LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType.Html5:
            return new Html5Exporter(context, path, title);
	}
        throw new System.NotSupportedException(string.Format("Don't support export document as {0} type document."
            , context.GetDocumentType()));
    }
    /// <summary>
    /// Linear search by name. With duplicate names the first definition registered wins, and an
    /// unknown name throws KeyNotFoundException carrying that name.
    /// </summary>
    private ListDefinition FindListDefinition(string name)
    {
        foreach (ListDefinition current in this.lists)
	{
            if (current.GetName() == name)
	    {
                return current;
	    }
        }
        throw new System.Collections.Generic.KeyNotFoundException(name);
    }
    /// <summary>
    /// Opens an absolutely positioned div whose width and top margin get "px" appended, so callers
    /// pass bare numbers. The div is left open for the caller to close.
    /// </summary>
    public void WriteListItemStyle(string width, string marginTop)
    {
        this.writer.StartDiv().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, "absolute").AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Width, width + "px").AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.MarginTop, marginTop + "px").EndStyle();
    }
    /// <summary>
    /// Closes whatever element is innermost in the writer, so it must pair with an earlier
    /// paragraph start.
    /// </summary>
    void IHtmlExporter.EndParagraph()
    {
        this.writer.EndElement();
    }
    /// <summary>
    /// Builds a page footer block: it reads the page width in points, centres the block at half
    /// that width, writes a positioned div and block element, writes the page-number span, then
    /// closes the page and appends the image script. For example, a 612-point width gives X = 306,
    /// and only the div width is converted to pixels.
    /// </summary>
    public void WritePageContent(PageLayout page, float top, int pageNumber)
    {
        // The width attribute is turned into a string and parsed back, so the parse follows the
        // current thread culture.
        float num = float.Parse(page.GetFormat().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width).ToString());
        FormatAttributes format = new FormatAttributes();
        // X is set from the width in points, before the conversion below, so the block's X stays
        // in points.
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X, num / 2f);
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y, 0f);
        LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = 
 new LanvoDex.Graphics.PdfUnitConvertor();
        // Only the div width is converted to pixels. The X stored in the format attributes above
        // is not affected.
        num = pdfUnitConvertor.ConvertToPixels(num, LanvoDex.Graphics.PdfGraphicsUnit.Point);
        this.WriteListItemStyle(num.ToString("12"), top.ToString("12"));
        this.WriteBlockElement(format);
        this.WriteStyledText("12" + pageNumber, "12", 12f, true, false, System.Drawing.Color.Black, 0);
        // The script is written after EndPage, so it follows the page's closing markup.
        this.EndPage();
        this.WriteImageScripts();
    }
    /// <summary>
    /// Scans the output directory for .jpg files and, when there are at least two, writes one
    /// script element. Each file from the second onward becomes an entry built from the resource
    /// folder name, the output folder name and the file name.
    /// </summary>
    public void WriteImageScripts()
    {
        string separator = "-";
        System.Text.StringBuilder script = new System.Text.StringBuilder();
        string[] files = System.IO.Directory.GetFiles(this.output.GetDirectory(), "*.jpg");
        string text = string.Empty;
        // The last segment of the output directory path. When there is no backslash, LastIndexOf
        // gives -1, so the +1 keeps the whole string.
        string str = this.output.GetDirectory().Substring(this.output.GetDirectory().LastIndexOf('\\') + 1);
        string text2 = HtmlHelper.GetResourceFolder(this.output.GetDirectory());
        text2 = text2.Substring(text2.LastIndexOf('\\') + 1);
        // With zero or one .jpg file no script element is written at all.
        if (files != null && files.Length > 1)
	{
            // The loop starts at 1, so with three files it builds entries for indexes 1 and 2,
            // numbered 2 and 3 below.
            for (int i = 1; i < files.Length; i++)
	    {
                text = string.Concat(new string[]
		{
			text2,
			"-",
			str,
			"-",
			files[i].Substring(files[i].LastIndexOf('\\') + 1)
		});
                // Each entry is tagged with the number i+1, written three times in the middle
                // section and once on each side.
                script.Append(separator + (i + 1) + separator);
                script.Append(string.Concat(new object[]
		{
			separator, 
			i + 1, 
			"-", 
			i + 1, 
			"-", 
			i + 1, 
			separator, 
			text, 
			separator
		}));
                script.Append(separator + (i + 1) + separator);
            }
            // The script element carries both type and language attributes, and the writer's next
            // EndElement closes it after the text.
            this.writer.StartElement(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Script).AddAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Type, "text/javascript").AddAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Language, "Javascript");
            this.writer.WriteText(script.ToString());
            this.writer.EndElement();
        }
    }
    void IHtmlExporter.WriteImageScripts()
    {
        this.WriteImageScripts();
    }
    /// <summary>
    /// Takes the output directory's last path segment and parses the part before its first '-' as
    /// the page number. For example, "7-out" gives 7. A non-numeric prefix makes int.Parse throw
    /// FormatException.
    /// </summary>
    public int GetPageNumber()
    {
        string[] array = this.output.GetDirectory().Substring(this.output.GetDirectory().LastIndexOf('\\') + 1).Split(new char[]
	{
		'-'
	});
        return int.Parse(array[0]);
    }
    int IHtmlExporter.GetPageNumber()
    {
        return this.GetPageNumber();
    }
    /// <summary>
    /// Writes the page preamble in a fixed order: subclass head, subclass body, completion markup,
    /// subclass styles, then the title, whose element is closed before the body opens.
    /// </summary>
    public void BeginPage()
    {
        this.WriteDocumentHead();
        this.WriteDocumentBody();
        this.writer.WriteRaw(this.CompleteElement).WriteLine();
        this.WriteStyles();
        this.writer.WriteTitle(this.title).EndElement().StartBody();
        // Each page starts its vertical tracking at zero. blockHeight is left alone here and is
        // cleared by WriteLineItem.
        this.previousTop = 0f;
        this.offsetY = 0f;
    }
    void IHtmlExporter.BeginPage()
    {
        this.BeginPage();
    }
    /// <summary>
    /// Opens a meta element and then a title element inside it, both with a style/text/css format
    /// and empty content. Both stay open until EndPage closes them.
    /// </summary>
    private void WriteMetaTags()
    {
        ElementFormat format = 
 new ElementFormat();
        format.SetName("style");
        format.SetType("text/css");
        format.SetContent("");
        ElementFormat format2 = 
 new ElementFormat();
        format2.SetName("style");
        format2.SetType("text/css");
        format2.SetContent("");
        this.writer.StartElement("meta", format).StartElement("title", format2);
    }
    /// <summary>
    /// Writes the meta tags and closes the two elements they opened, then resets the shared list
    /// numbering to 0 so numbering restarts on the next page.
    /// </summary>
    public void EndPage()
    {
        this.WriteMetaTags();
        this.writer.EndElement().EndElement();
        ListNumbering.Reset(0);
    }
    void IHtmlExporter.EndPage()
    {
        this.EndPage();
    }
    /// <summary>
    /// Has no effect; the vertical offset is tracked through WriteLineItem and offsetY instead.
    /// </summary>
    public void SetOffset(float x, float y)
    {
    }
    /// <summary>
    /// Fixed layout only: at each new line it folds the previous line's height into offsetY, then
    /// records y and clears blockHeight. For example, in single-page mode with offsetY 100 and
    /// blockHeight 40, offsetY becomes 140. In multi-page mode with previousTop 200, it grows by
    /// 200.
    /// </summary>
    public void WriteLineItem(float x, float y, FormatAttributes format)
    {
        if (this.context.IsFixedLayout())
	{
            // Single-page mode stacks lines by measured block height, while multi-page mode stacks
            // them by the recorded top of the previous line.
            if (this.context.IsSinglePage())
	    {
                this.offsetY += this.blockHeight;
            }
            else
	    {
                this.offsetY += this.previousTop;
            }
            this.previousTop = y;
            this.blockHeight = 0f;
        }
    }
    void IHtmlExporter.EndLine()
    {
    }
    public void SetBounds(float x, float y, float width, float height)
    {
    }
    /// <summary>
    /// Same flow as WriteBlockElement, except that in fixed layout the positioned div also gets a
    /// clip style built from the clip rectangle.
    /// </summary>
    public void WriteElement(FormatAttributes format, System.Drawing.RectangleF clip)
    {
        // Level 0 always starts a plain paragraph, whatever the layout mode or any list style.
        if (format.GetLevel() == 0)
	{
            this.SetParagraphMode();
            this.writer.StartParagraph();
            return;
        }
        string styleValue = string.Empty;
        if (clip != System.Drawing.RectangleF.Empty)
	{
            // The clip value is ordered Y, Width, Height, X. For example, X=5, Y=10, W=100, H=50
            // gives "10,100,50,5". An empty rectangle leaves the value empty.
            styleValue = clip.Y + "," + clip.Width + "," + clip.Height + "," + clip.X;
        }
        // In fixed layout, elements are absolutely positioned at X/Y converted to pixels. The
        // method returns before any list handling, so the list mode is left untouched.
        if (this.context.IsFixedLayout())
	{
            this.writer.StartDiv().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, "absolute").AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, HtmlHelper.ToPixels((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y))).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, HtmlHelper.ToPixels((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X))).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Clip, styleValue).EndStyle();
            return;
        }
        // A list style name turns the element into a list item. OpenList opens the list element
        // only if one is not already open.
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStyleName))
	{
            this.OpenList(format);
            this.writer.StartListItem();
            return;
        }
        // Leaving list mode closes the open list element before the paragraph starts, so the
        // paragraph is not nested inside the list.
        if (this.ExportType == LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.List)
	{
            this.CloseList();
        }
        if (this.ExportType != LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.Paragraph)
	{
            this.SetParagraphMode();
        }
        this.writer.StartParagraph();
    }
    /// <summary>
    /// Opens the element for one block. Level 0 gives a paragraph, fixed layout gives a positioned
    /// div, a list style gives a list item, and anything else gives a paragraph after closing any
    /// open list.
    /// </summary>
    public void WriteBlockElement(FormatAttributes format)
    {
        if (format.GetLevel() == 0)
	{
            this.SetParagraphMode();
            this.writer.StartParagraph();
            return;
        }
        if (this.context.IsFixedLayout())
	{
            // Top and left come from the Y and X attributes converted by HtmlHelper.ToPixels. The
            // casts require those attributes to hold floats.
            this.writer.StartDiv().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, "absolute").AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, HtmlHelper.ToPixels((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y))).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, HtmlHelper.ToPixels((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X))).EndStyle();
            return;
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStyleName))
	{
            this.OpenList(format);
            this.writer.StartListItem();
            return;
        }
        if (this.ExportType == LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.List)
	{
            this.CloseList();
        }
        if (this.ExportType != LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.Paragraph)
	{
            this.SetParagraphMode();
        }
        this.writer.StartParagraph();
    }
    void IHtmlExporter.WriteBlockElement(FormatAttributes format)
    {
        this.WriteBlockElement(format);
    }
    /// <summary>
    /// Opens a list element only on the transition into list mode, so the second and later items of
    /// a run reuse the same list. List type 0 gives an unordered list and any other value gives an
    /// ordered one.
    /// </summary>
    private void OpenList(FormatAttributes format)
    {
        if (this.ExportType == LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentExportType.List)
	{
            return;
        }
        this.SetListMode();
        // The style name must match a definition registered by StartList, otherwise
        // FindListDefinition throws.
        string text = (string)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStyleName);
        ListDefinition list = this.FindListDefinition(text);
        if (list.GetListType() != 0)
	{
            this.writer.StartOrderedList();
        }
        else
	{
            this.writer.StartUnorderedList();
        }
    }
    /// <summary>
    /// Closes the innermost element. Callers switch to paragraph mode afterwards themselves.
    /// </summary>
    private void CloseList()
    {
        this.writer.EndElement();
    }
    /// <summary>
    /// Closes the innermost element without changing exportType.
    /// </summary>
    void IHtmlExporter.EndList()
    {
        this.writer.EndElement();
    }
    public void SetClipBounds(System.Drawing.RectangleF bounds)
    {
    }
    public void BeginSection()
    {
    }
    void IHtmlExporter.BeginSection()
    {
        this.BeginSection();
    }
    /// <summary>
    /// Registers a list definition, creating the collection on first use. Registering the same name
    /// twice keeps both entries, and lookups return the first.
    /// </summary>
    public void StartList(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType listType, string styleName)
    {
        if (this.lists == null)
	{
            this.lists = new System.Collections.ArrayList();
        }
        this.lists.Add(new ListDefinition(listType, styleName));
    }
    /// <summary>
    /// Adds a level to the most recently started list. If StartList has not run, lists is null or
    /// empty and this line throws.
    /// </summary>
    public void AddListLevel(int level, FormatAttributes format)
    {
        ListDefinition list = (ListDefinition)this.lists[this.lists.Count - 1];
        list.AddLevel(new ListLevel(level));
    }
    void IHtmlExporter.EndListDefinition()
    {
    }
    /// <summary>
    /// Opens a text run and, the first time only for this instance, a div container around it.
    /// EndTextRun closes only the innermost element.
    /// </summary>
    public void WriteTextRun(FormatAttributes format)
    {
        this.writer.StartTextRun();
        if (!this.hasTextContainer)
	{
            ElementFormat elementFormat = 
 new ElementFormat();
            this.writer.StartElement("div", elementFormat);
            this.hasTextContainer = true;
        }
    }
    void IHtmlExporter.WriteTextRun(FormatAttributes format)
    {
        this.WriteTextRun(format);
    }
    /// <summary>
    /// Closes the innermost open element, which pairs with the text-run start when nothing else was
    /// opened in between.
    /// </summary>
    public void EndTextRun()
    {
        this.writer.EndElement();
    }
    void IHtmlExporter.EndTextRun()
    {
        this.EndTextRun();
    }
    /// <summary>
    /// Opens a row with a pixel height and bottom vertical alignment. IHtmlExporter.EndRow closes
    /// it through EndBlock.
    /// </summary>
    public void WriteLineHeight(float height, FormatAttributes format)
    {
        this.writer.StartRow().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Height, HtmlHelper.ToPixels(height)).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.VerticalAlign, "bottom").EndStyle();
    }
    void IHtmlExporter.EndRow()
    {
        this.writer.EndBlock();
    }
    /// <summary>
    /// Opens a cell whose width is the given value converted to pixels. It is closed through
    /// EndBlock.
    /// </summary>
    public void WriteWidth(float width, FormatAttributes format, bool isLast)
    {
        this.writer.StartCell().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Width, HtmlHelper.ToPixels(width)).EndStyle();
    }
    public void EndBlock()
    {
        this.writer.EndBlock();
    }
    void IHtmlExporter.EndBlock()
    {
        this.EndBlock();
    }
    /// <summary>
    /// Writes one self-contained styled span; the span is opened and closed inside WriteSpan.
    /// </summary>
    public void WriteStyledText(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteSpan(text, fontFamily, fontSize, bold, italic, color);
    }
    void IHtmlExporter.WriteStyledText(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteStyledText(text, fontFamily, fontSize, bold, italic, color, index);
    }
    /// <summary>
    /// Wraps the span in a link element, which is closed right after the span.
    /// </summary>
    public void WriteStyledTextWithClose(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.writer.StartLink();
        this.WriteSpan(text, fontFamily, fontSize, bold, italic, color);
        this.writer.EndElement();
    }
    /// <summary>
    /// Wraps the span in a line-break element, which is closed right after the span.
    /// </summary>
    public void WriteStyledTextWithBreak(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.writer.StartLineBreak();
        this.WriteSpan(text, fontFamily, fontSize, bold, italic, color);
        this.writer.EndElement();
    }
    void IHtmlExporter.WriteStyledTextWithBreak(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteStyledTextWithBreak(text, fontFamily, fontSize, bold, italic, color, index);
    }
    /// <summary>
    /// Works out bold and italic from the font first, then from the font's style object for any
    /// flag still false, then lets ResolveFontFamily turn flags on from markers in the font name. A
    /// flag is only ever raised from false to true, never lowered.
    /// </summary>
    public void WriteAnchor(string text, FontInfo font, System.Drawing.Color color, int index)
    {
        bool bold = font.IsBold();
        bool italic = font.IsItalic();
        if (font.GetStyle() != null)
	{
            if (!bold)
	    {
                bold = font.GetStyle().IsBold();
            }
            if (!italic)
	    {
                italic = font.GetStyle().IsItalic();
            }
        }
        string fontFamily = this.ResolveFontFamily(font, ref bold, ref italic);
        this.WriteSpan(text, fontFamily, font.GetSize(), bold, italic, color);
    }
    void IHtmlExporter.WriteAnchor(string text, FontInfo font, System.Drawing.Color color, int index)
    {
        this.WriteAnchor(text, font, color, index);
    }
    /// <summary>
    /// Unlike WriteAnchor, this uses the raw font name and the font's own flags, without the style
    /// fallback or name resolution.
    /// </summary>
    public void WriteAnchorWithClose(string text, FontInfo font, System.Drawing.Color color, int index)
    {
        this.writer.StartLink();
        this.WriteSpan(text, font.GetName(), font.GetSize(), font.IsBold(), font.IsItalic(), color);
        this.writer.EndElement();
    }
    public void WriteAnchorWithBreak(string text, FontInfo font, System.Drawing.Color color, int index)
    {
        this.writer.StartLineBreak();
        this.WriteSpan(text, font.GetName(), font.GetSize(), font.IsBold(), font.IsItalic(), color);
        this.writer.EndElement();
    }
    void IHtmlExporter.WriteAnchorWithBreak(string text, FontInfo font, System.Drawing.Color color, int index)
    {
        this.WriteAnchorWithBreak(text, font, color, index);
    }
    /// <summary>
    /// Opens a span styled with pixel font size, family and HTML color. Weight and style are added
    /// only when set, then the text is written and the span is closed, so each call leaves no open
    /// element.
    /// </summary>
    private void WriteSpan(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color)
    {
        this.writer.StartSpan().BeginStyle().AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.FontSize, HtmlHelper.ToPixels(fontSize)).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.FontFamily, fontFamily).AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Color, HtmlHelper.ToHtmlColor(color));
        if (bold)
	{
            this.writer.AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.FontWeight, "bold");
        }
        if (italic)
	{
            this.writer.AddStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.FontStyle, "italic");
        }
        this.writer.EndStyle().WriteText(text).EndElement();
    }
    /// <summary>
    /// With IsEmbedImage set, the bytes go inline as a base64 data URI labelled image/png whatever
    /// the actual format. Otherwise they are saved as an image resource and the returned path is
    /// used.
    /// </summary>
    public void WriteEmbeddedImage(System.Drawing.PointF location, System.Drawing.SizeF size, byte[] data, bool isInline, bool isAnchored, bool isBackground, FormatAttributes format)
    {
        string str;
        if (this.context.GetOptions().IsEmbedImage)
	{
            str = "data:image/png;base64," + System.Convert.ToBase64String(data);
        }
        else
	{
            this.resources.AddResource(data, ResourceStore.ResourceFormat.Image, out str);
        }
        this.writer.WriteImage(str, size, "", location);
    }
    public void WriteSvgImage(System.Drawing.PointF location, System.Drawing.SizeF size, byte[] data, int zIndex)
    {
        // location is a struct copy, so shifting it by offsetY does not affect the caller. For
        // example, y 20 with offsetY 140 is placed at 160.
        location.Y += this.offsetY;
        string str;
        this.resources.AddResource(data, ResourceStore.ResourceFormat.Svg, out str);
        this.writer.WriteObject(str, size, "", location, zIndex);
    }
    /// <summary>
    /// Records the tallest height seen since the last line, only in single-page fixed layout. For
    /// example, blockHeight 30 and height 45 gives 45.
    /// </summary>
    private void UpdateHeight(float height)
    {
        if (this.context.IsFixedLayout())
	{
            if (this.context.IsSinglePage())
	    {
                this.blockHeight = System.Math.Max(this.blockHeight, height);
            }
        }
    }
    /// <summary>
    /// Four spaces per level. Level 3 gives twelve spaces, and zero or negative levels give an
    /// empty string.
    /// </summary>
    private static string GetIndent(int level)
    {
        string text = "";
        for (int i = 0; i < level; i++)
	{
            text += "    ";
        }
        return text;
    }
    /// <summary>
    /// Surrounds the formatted arc segment with indentation for the given nesting level.
    /// </summary>
    private static string FormatArc(int index, SvgDocument document, ArcSegment arc, int level)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("    " + HtmlExporterBase.GetIndent(level) + "    ");
        stringBuilder.Append(HtmlExporterBase.FormatArcSegment(index, document, arc)
 + "    ");
        stringBuilder.Append("    ");
        stringBuilder.Append("    ");
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Passes index != 0 to AppendArc, so only the first segment in its container gets false.
    /// </summary>
    private static string FormatArcSegment(int index, SvgDocument document, ArcSegment arc)
    {
        SvgBuilder builder = new SvgBuilder();
        builder.AppendArc(arc.GetArc().GetX(), arc.GetArc().GetY(), arc.GetArc().GetWidth(), arc.GetArc().GetHeight(), index != 0);
        return builder.Build();
    }
    /// <summary>
    /// Emits a MoveTo only for the first point of the segment at index 0, and a LineTo for every
    /// other point, including the first point of later segments. For example, index 0 with 3 points
    /// gives MoveTo, LineTo, LineTo, while index 2 gives three LineTo calls. An empty point list
    /// leaves the builder empty.
    /// </summary>
    private static string FormatLineSegment(int index, SvgDocument document, LineSegment line)
    {
        SvgBuilder builder = 
 new SvgBuilder();
        int num = 0;
        System.Drawing.PointF value = default(System.Drawing.PointF);
        while (num < line.GetPoints().Count)
	{
            value = (System.Drawing.PointF)line.GetPoints()[num];
            if (index == 0 && num == 0)
	    {
                builder.MoveTo(value);
            }
            else
	    {
                builder.LineTo(value);
            }
            num++;
        }
        return builder.Build();
    }
    /// <summary>
    /// Writes a fixed prefix followed by the red, green and blue hex values. Alpha is not included.
    /// </summary>
    private static string FormatColor(Argb color)
    {
        string text = "1,";
        text += HexFormatter.ToHex(color.GetRed());
        text += HexFormatter.ToHex(color.GetGreen());
        return text + HexFormatter.ToHex(color.GetBlue());
    }
    /// <summary>
    /// Formats one path. It writes the transform, registers any clip path in the shared
    /// definitions, writes every segment, and writes stroke, fill and opacity only when isFilled is
    /// set.
    /// </summary>
    private static string FormatPath(SvgDocument document, PathCommand path, bool isFilled, int level)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder("");
        builder.Append("    " + HtmlExporterBase.GetIndent(level) + "    ");
        if (path.GetTransform() != null)
	{
            // The six matrix components are written with the en-US culture so decimals use '.'
            // inside the markup.
            builder.Append(string.Concat(new string[]
		{
			"    ", 
			path.GetTransform().M11().ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			path.GetTransform().M12().ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			path.GetTransform().M21().ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			path.GetTransform().M22().ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			path.GetTransform().OffsetX().ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			path.GetTransform().OffsetY().ToString(HtmlExporterBase.formatCulture), 
			"    "
		}));
        }
        if (path.GetClipPath() != null)
	{
            // The counter is incremented before use and shared by every call, so ids stay distinct
            // within the process.
            HtmlExporterBase.clipPathCount++;
            builder.Append("    " + HtmlExporterBase.clipPathCount + "    ");
            HtmlExporterBase.definitions = string.Concat(new object[]
		{
			HtmlExporterBase.definitions, 
			HtmlExporterBase.GetIndent(level + 1), 
			"    ", 
			HtmlExporterBase.clipPathCount, 
			"    "
		});
            // The clip path is formatted recursively, two levels deeper and unfilled, so only its
            // outline goes into the definitions. A clip path that has its own clip path repeats
            // this and takes the next id.
            HtmlExporterBase.definitions += HtmlExporterBase.FormatPath(document, path.GetClipPath(), false, level + 2);
            HtmlExporterBase.definitions = HtmlExporterBase.definitions + HtmlExporterBase.GetIndent(level + 1) + "    ";
        }
        builder.Append("    ");
        // Items are either figures holding segments or bare segments. Bare segments use the path
        // index i as their segment index, so only the first item can start with a MoveTo.
        for (int i = 0; i < path.Count(); i++)
	{
            if (path.GetItem(i) is FigureCommand)
	    {
                FigureCommand figure = (FigureCommand)path.GetItem(i);
                FigureCommand previous = null;
                if (i > 0)
		{
                    previous = (FigureCommand)path.GetItem(i - 1);
                }
                if (previous != null)
		{
                    previous.IsClosed();
                }
                // j restarts at 0 for each figure, so the first line segment of every figure
                // begins with a MoveTo.
                for (int j = 0; j < figure.Count(); j++)
		{
                    if (figure.GetItem(j) is ArcSegment)
		    {
                        builder.Append(HtmlExporterBase.FormatArcSegment(j, document, (ArcSegment)figure.GetItem(j)));
                    }
                    if (figure.GetItem(j) is LineSegment)
		    {
                        builder.Append(HtmlExporterBase.FormatLineSegment(j, document, (LineSegment)figure.GetItem(j)));
                    }
                }
                // A closing marker is added only for figures flagged as closed.
                if (figure.IsClosed())
		{
                    builder.Append("    ");
                }
            }
            else
	    {
                if (path.GetItem(i) is ArcSegment)
		{
                    builder.Append(HtmlExporterBase.FormatArcSegment(i, document, (ArcSegment)path.GetItem(i)));
                }
                if (path.GetItem(i) is LineSegment)
		{
                    builder.Append(HtmlExporterBase.FormatLineSegment(i, document, (LineSegment)path.GetItem(i)));
                }
            }
        }
        builder.Append("    ");
        // Only filled calls write paint. FormatGroup always passes true, while clip definitions
        // pass false.
        if (isFilled)
	{
            float strokeOpacity = 1f;
            float fillOpacity = 1f;
            // Stroke attributes are written only when the pen has a brush with a color set.
            // Otherwise the else branch writes the no-stroke text.
            if (path.GetPen() != null && path.GetPen().GetBrush() != null && ((SvgSolidBrush)path.GetPen().GetBrush()).GetColor() != null)
	    {
                Argb strokeColor = ((SvgSolidBrush)path.GetPen().GetBrush()).GetColor();
                builder.Append("    " + HexFormatter.ToHex(strokeColor.GetRed()) + HexFormatter.ToHex(strokeColor.GetGreen()) + HexFormatter.ToHex(strokeColor.GetBlue()) + "    ");
                builder.Append("    " + path.GetPen().GetWidth() + "    ");
                // A non-1 alpha is scaled to 0..1. For example, alpha 128 gives about 0.502, and
                // alpha 255 gives 1, which writes no opacity. Alpha exactly 1 also leaves the
                // opacity at 1.
                if (strokeColor.GetAlpha() != 1)
		{
                    strokeOpacity = strokeColor.GetAlpha() / 255f;
                }
                // Only square and round caps add output. Other caps write nothing.
                switch (path.GetPen().GetLineCap())
		{
                case System.Drawing.Drawing2D.LineCap.Square:
                    builder.Append("    ");
                    break;
                case System.Drawing.Drawing2D.LineCap.Round:
                    builder.Append("    ");
                    break;
                }
                // Dash values are joined with a separator between them and none before the first.
                if (path.GetPen().GetDashPattern().Length > 0)
		{
                    builder.Append("    ");
                    for (int k = 0; k < path.GetPen().GetDashPattern().Length; k++)
		    {
                        if (k > 0)
			{
                            builder.Append("    ");
                        }
                        builder.Append(System.Convert.ToString(path.GetPen().GetDashPattern()[k]));
                    }
                    builder.Append("    ");
                }
            }
            else
	    {
                builder.Append("    ");
            }
            // Three fill cases: no brush, solid brush, or gradient brush. Any other brush type
            // writes no fill.
            if (path.GetBrush() == null)
	    {
                builder.Append("    ");
            }
            else if (path.GetBrush() is SvgSolidBrush)
	    {
                Argb fillColor = ((SvgSolidBrush)path.GetBrush()).GetColor();
                builder.Append("    " + HexFormatter.ToHex(fillColor.GetRed()) + HexFormatter.ToHex(fillColor.GetGreen()) + HexFormatter.ToHex(fillColor.GetBlue()) + "    ");
                if (fillColor.GetAlpha() != 1)
		{
                    fillOpacity = fillColor.GetAlpha() / 255f;
                }
                // A fill rule is written for each of the two FillMode values.
                switch (path.GetFillMode())
		{
                case System.Drawing.Drawing2D.FillMode.Alternate:
                    builder.Append("    ");
                    break;
                case System.Drawing.Drawing2D.FillMode.Winding:
                    builder.Append("    ");
                    break;
                }
            }
            else if (path.GetBrush() is SvgGradientBrush)
	    {
                SvgGradientBrush gradient = path.GetBrush() as SvgGradientBrush;
                // The gradient id is the current length of the shared definitions plus one. For
                // example, length 250 gives "251". The text appended below always lengthens
                // definitions, so a later gradient gets a larger id.
                int num7 = HtmlExporterBase.definitions.Length + 1;
                string gradientId = num7.ToString();
                string text = 
 HtmlExporterBase.GetIndent(1) + "    ";
                if (gradient.GetTransform() != null)
		{
                    text = string.Concat(new string[]
			{
				text, 
				"    ", 
				gradient.GetTransform().M11().ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetTransform().M12().ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetTransform().M21().ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetTransform().M22().ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetTransform().OffsetX().ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetTransform().OffsetY().ToString(HtmlExporterBase.formatCulture), 
				"    "
			});
                }
                // The gradient's start and end coordinates are taken from its bounds, formatted
                // with the en-US culture.
                text = string.Concat(new string[]
			{
				text, 
				"    ", 
				gradientId, 
				"    ", 
				gradient.GetBounds().Left.ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetBounds().Bottom.ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetBounds().Left.ToString(HtmlExporterBase.formatCulture), 
				gradient.GetBounds().Bottom.ToString(HtmlExporterBase.formatCulture), 
				"    ", 
				gradient.GetBounds().Left.ToString(HtmlExporterBase.formatCulture), 
				gradient.GetBounds().Height.ToString(HtmlExporterBase.formatCulture), 
				"    "
			});
                string text2 = text;
                // Two stops follow, the start color and then the end color, each formatted by
                // FormatColor at indent level 2.
                text = text2 + "    " + HtmlExporterBase.GetIndent(2) + "    " + HtmlExporterBase.FormatColor(gradient.GetStartColor()) + "    ";
                text2 = text;
                text = text2 + "    " + HtmlExporterBase.GetIndent(2) + "    " + HtmlExporterBase.FormatColor(gradient.GetEndColor()) + "    ";
                text = text + "    " + HtmlExporterBase.GetIndent(1) + "    ";
                // The full gradient definition goes into the shared definitions, and the path only
                // references it by id.
                HtmlExporterBase.definitions = HtmlExporterBase.definitions + text + "    ";
                builder.Append("    " + gradientId + "    ");
            }
            // Equal stroke and fill opacity below 1 are written once as a combined value.
            // Otherwise each opacity is written only if it differs from 1. For example, stroke 0.5
            // and fill 0.5 give one value, while stroke 1 and fill 0.5 give only the fill value.
            if (strokeOpacity == fillOpacity && fillOpacity != 1f)
	    {
                // The combined value goes through string.Concat with default float formatting, so
                // it follows the thread culture, which FormatAll sets to en-US.
                builder.Append(string.Concat(new object[]
			{
				"    ", 
				fillOpacity, 
				"    "
			}));
            }
            else
	    {
                if (strokeOpacity != 1f)
		{
                    builder.Append("    " + strokeOpacity.ToString(HtmlExporterBase.formatCulture) + "    ");
                }
                if (fillOpacity != 1f)
		{
                    builder.Append("    " + fillOpacity.ToString(HtmlExporterBase.formatCulture) + "    ");
                }
            }
        }
        builder.Append("    ");
        return builder.ToString();
    }
    /// <summary>
    /// Returns y unchanged. It is the single place where FormatPoints and FormatText map y
    /// coordinates.
    /// </summary>
    private static float TransformY(SvgDocument document, float y)
    {
        return y;
    }
    /// <summary>
    /// Writes each point as X then Y, both in en-US format, each followed by a separator.
    /// </summary>
    private static string FormatPoints(SvgDocument document, LineSegment line)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("");
        int num = 0;
        while (num < line.GetPoints().Count)
	{
            System.Drawing.PointF pointF = (System.Drawing.PointF)line.GetPoints()[num];
            stringBuilder.Append(string.Concat(new string[]
		{
			pointF.X.ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			HtmlExporterBase.TransformY(document, pointF.Y).ToString(HtmlExporterBase.formatCulture), 
			"    "
		}));
            num++;
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Surrounds the point list with indentation and the polyline markup.
    /// </summary>
    private static string FormatPolyline(SvgDocument document, LineSegment line, int level)
    {
        return 
 "    " + HtmlExporterBase.GetIndent(level) + "    " + HtmlExporterBase.FormatPoints(document, line) + "    " +
 "    " + "    " + "    ";
    }
    /// <summary>
    /// Builds a text element: an optional transform, x/y location, color style, family, italic and
    /// bold markers when set, a size attribute, then the text content and the closing tag at the
    /// same indent.
    /// </summary>
    private static string FormatText(SvgDocument document, TextCommand text, int level)
    {
        SvgTextBuilder textBuilder;
        SvgBuilder builder = 
 new SvgBuilder();
        builder.NewLine().Indent(level).OpenText();
        if (text.GetTransform() != null)
	{
            builder.SetTransform(text.GetTransform());
        }
        builder.Attribute("    ", text.GetLocation().X).Attribute("    ", HtmlExporterBase.TransformY(document, text.GetLocation().Y));
        textBuilder = builder.TextElement();
        textBuilder.AppendStyle(text.GetColor());
        textBuilder.SetFontFamily(text.GetFont().GetName());
        if (text.GetFont().IsItalic())
	{
            textBuilder.AppendStyle("    ");
        }
        if (text.GetFont().IsBold())
	{
            textBuilder.SetFontWeight("    ");
        }
        textBuilder.Element().Attribute("    ", text.GetFont().GetSize()).CloseStartTag().NewLine().Text(text.GetText()).NewLine().Indent(level).CloseElement();
        return builder.Build();
    }
    /// <summary>
    /// Makes a bitmap the size of area, rounded by Convert.ToInt32 to the nearest integer with ties
    /// to even, then draws the source shifted so the area's top-left lands at the origin. For
    /// example, X=10, Y=20, W=50.4, H=30.6 gives a 50×31 bitmap with the source drawn at (-10,-20).
    /// </summary>
    internal static System.Drawing.Bitmap CropBitmap(System.Drawing.Bitmap source, System.Drawing.RectangleF area)
    {
        System.Drawing.Bitmap bitmap = 
 new System.Drawing.Bitmap(System.Convert.ToInt32(area.Width), System.Convert.ToInt32(area.Height));
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        graphics.DrawImage(source, 0f - area.X, 0f - area.Y);
        return bitmap;
    }
    /// <summary>
    /// Emits an image element at the command's location and size, with the data inline as base64
    /// labelled image/png. A non-identity transform re-encodes a cropped PNG, and anything else
    /// embeds the original bytes.
    /// </summary>
    private static string FormatImage(SvgDocument document, ImageCommand image, int level)
    {
        System.Drawing.Bitmap area = 
 (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new System.IO.MemoryStream(image.GetData()));
        System.Text.StringBuilder builder = new System.Text.StringBuilder("    " + HtmlExporterBase.GetIndent(level) + "    ");
        float width = image.GetSize().Width;
        float height = image.GetSize().Height;
        builder.Append(string.Concat(new string[]
		{
			"    ", 
			image.GetLocation().X.ToString(HtmlExporterBase.formatCulture), 
			"    ", 
			image.GetLocation().Y.ToString(HtmlExporterBase.formatCulture), 
			"    "
		}));
        builder.Append("    ");
        string text = "";
        if (image.GetTransform() != null && !image.GetTransform().IsIdentity())
	{
            ImageTransform transform = image.GetTransform();
            // The decoded bitmap's pixel bounds are read first, then the command's bounds are
            // updated, then the transform is applied to the pixel bounds that were read, which
            // defines the crop area.
            System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
            System.Drawing.RectangleF rectangleF = area.GetBounds(ref unit);
            image.UpdateBounds();
            rectangleF = transform.TransformBounds(rectangleF);
            System.Drawing.Bitmap cropped = HtmlExporterBase.CropBitmap(area, rectangleF);
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            cropped.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            text = System.Convert.ToBase64String(stream.ToArray());
        }
        else
	{
            text = System.Convert.ToBase64String(image.GetData());
        }
        builder.Append("    ");
        builder.Append("data:image/png;base64,");
        builder.Append(text + "    ");
        // Width and height come from the command's size, not from the cropped bitmap, even after
        // cropping.
        builder.Append("    " + width.ToString(HtmlExporterBase.formatCulture) + "    " + height.ToString(HtmlExporterBase.formatCulture) + "    ");
        builder.Append("    ");
        return builder.ToString();
    }
    /// <summary>
    /// Opens a group, formats each child one level deeper, and closes it. The type checks are
    /// independent ifs, so an item is formatted once for every type it matches, and nested groups
    /// recurse.
    /// </summary>
    private static string FormatGroup(SvgDocument document, RenderCommand group, int level)
    {
        SvgBuilder builder = 
 new SvgBuilder();
        builder.NewLine().Indent(level).OpenGroup();
        builder.CloseStartTag();
        for (int i = 0; i < group.Count(); i++)
	{
            if (group.GetItem(i) is ArcSegment)
	    {
                builder.Append(HtmlExporterBase.FormatArc(i, document, (ArcSegment)group.GetItem(i), level + 1));
            }
            if (group.GetItem(i) is PathCommand)
	    {
                builder.Append(HtmlExporterBase.FormatPath(document, group.GetItem(i) as PathCommand, true, level + 1));
            }
            if (group.GetItem(i) is LineSegment)
	    {
                builder.Append(HtmlExporterBase.FormatPolyline(document, group.GetItem(i) as LineSegment, level + 1));
            }
            if (group.GetItem(i) is TextCommand)
	    {
                builder.Append(HtmlExporterBase.FormatText(document, (TextCommand)group.GetItem(i), level + 1));
            }
            if (group.GetItem(i) is RenderCommand)
	    {
                builder.Append(HtmlExporterBase.FormatGroup(document, (RenderCommand)group.GetItem(i), level + 1));
            }
            if (group.GetItem(i) is ImageCommand)
	    {
                builder.Append(HtmlExporterBase.FormatImage(document, group.GetItem(i) as ImageCommand, level + 1));
            }
        }
        builder.NewLine().Indent(level).CloseElement();
        return builder.Build();
    }
    /// <summary>
    /// Turns each SVG document into a markup string. Input that is not an SvgDocument array gives
    /// an empty result. The thread culture is switched to en-US during the loop so default
    /// number-to-string conversions use '.', and it is set back afterwards.
    /// </summary>
    public static string[] FormatAll(object[] pages)
    {
        SvgDocument[] array = new SvgDocument[0];
        if (pages is SvgDocument[])
	{
            array = (SvgDocument[])pages;
        }
        System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = 
 new System.Globalization.CultureInfo("en-US");
        string[] array2 = new string[array.Length];
        for (int i = 0; i < array.Length; i++)
	{
            SvgDocument document = array[i];
            float value = document.GetWidth();
            float value2 = document.GetHeight();
            string text = "";
            text += "    ";
            text += "    ";
            // Width and height attributes are written only when positive, so a zero or negative
            // size omits them.
            if (value > 0f)
	    {
                text = text + "    " + value + "    ";
            }
            if (value2 > 0f)
	    {
                text = text + "    " + value2 + "    ";
            }
            text += "    ";
            int num = 0;
            int num2 = 0;
            // Only top-level RenderCommand items are formatted, each at level 0. Other top-level
            // items are skipped.
            while (num2 < document.Count())
	    {
                if (document.GetItem(num2) is RenderCommand)
		{
                    RenderCommand group = (RenderCommand)document.GetItem(num2);
                    text += HtmlExporterBase.FormatGroup(document, group, num);
                }
                num2++;
            }
            // Because definitions is static and never cleared here, each page gets every
            // definition accumulated so far, including those from earlier pages and earlier calls.
            if (HtmlExporterBase.definitions != "")
	    {
                text += "    ";
                text += HtmlExporterBase.definitions;
                text += "    ";
            }
            text += "    ";
            array2[i] = text;
        }
        System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
        return array2;
    }
    /// <summary>
    /// Fixed layout only, and only for nodes with children. It measures the node, sizes an SVG
    /// document to its rounded right and bottom, transforms the node, formats it to SVG, keeps only
    /// the svg root, stores it as a resource, and writes an object referencing it at the origin.
    /// </summary>
    public void ExportNode(RenderCommand node, System.Collections.Hashtable imageMap)
    {
        if (!this.context.IsFixedLayout())
	{
            return;
        }
        if (!this.HasContent(node))
	{
            return;
        }
        System.Drawing.RectangleF bounds = 
 new BoundsCalculator().GetBounds(node);
        float num = (float)MathHelper.Round(bounds.Right);
        float num2 = (float)MathHelper.Round(bounds.Bottom);
        SvgDocument document = 
 new SvgDocument(num, num2);
        TransformMatrix matrix = 
 new TransformMatrix();
        if (this.context.IsSinglePage())
	{
            // In single-page mode the node is moved up by the height already used on the current
            // line.
            matrix.Translate(0f, -this.blockHeight);
        }
        // Scales the node so its extent matches the rounded document size. For example, if
        // rounding turns a right edge of 99.6 into 100, the x scale is 100/99.6.
        matrix.Scale(num / bounds.Right, num2 / bounds.Bottom);
        node.ApplyTransform(matrix);
        document.Add(node);
        string pattern = HtmlExporterBase.FormatAll(new SvgDocument[]
	{
		document
	})[0];
        // Removes one fixed namespace declaration text from the markup before it is parsed as XML.
        pattern = new System.Text.RegularExpressions.Regex("xlmns:mwf=\"http://schemas.microsoft.com/win/2005/08/interop/office-w1f\"").Replace(pattern, "");
        System.Xml.XmlDocument xmlDocument = 
 new System.Xml.XmlDocument();
        // With no resolver, loading the XML fetches no external DTDs or entities.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(pattern);
        System.Xml.XmlNamespaceManager namespaceManager = 
 new System.Xml.XmlNamespaceManager(xmlDocument.NameTable);
        namespaceManager.AddNamespace("d", "http://www.w3.org/2000/svg");
        // Keeps only the root svg element in the SVG namespace and serializes it back to text,
        // which is stored as UTF-8 bytes.
        pattern = xmlDocument.SelectSingleNode("d:svg", namespaceManager).OuterXml;
        byte[] array2 = System.Text.Encoding.UTF8.GetBytes(pattern);
        string resourcePath;
        this.resources.AddResource(array2, ResourceStore.ResourceFormat.Svg, out resourcePath);
        this.writer.WriteObject(resourcePath, System.Drawing.SizeF.Empty, "", new System.Drawing.PointF(0f, 0f));
        // The height recorded is the bottom of the bounds measured before the transform.
        this.UpdateHeight(bounds.Bottom);
    }
    /// <summary>
    /// A node counts as content when it has at least one child item.
    /// </summary>
    private bool HasContent(RenderCommand node)
    {
        return node.Count() > 0;
    }
    /// <summary>
    /// Cleans a font name into a CSS family and raises bold or italic from markers inside it. If
    /// the name matches a generic family keyword anywhere, its first seven characters are dropped.
    /// Text after the first comma or hyphen is scanned for weight and style markers and then
    /// dropped. Finally, a space-less installed name is mapped back to its real name.
    /// </summary>
    private string ResolveFontFamily(FontInfo font, ref bool bold, ref bool italic)
    {
        string text = font.GetName();
        System.Text.RegularExpressions.Regex regex = 
 new System.Text.RegularExpressions.Regex("serif|fantasy|cursive|sans-serif|monospace");
        if (regex.IsMatch(text))
	{
            text = text.Substring(7, text.Length - 7);
        }
        if (text.Contains("    "))
	{
            text = text.Replace("    ", "    ");
        }
        if (text.Contains(","))
	{
            // For example, "MyFont,font-weight:bold" leaves "MyFont" and sets bold to true.
            string[] parts = text.Split(new char[]
		{
			',' 
		});
            text = parts[0];
            for (int i = 1; i < parts.Length; i++)
	    {
                if (parts[i].Contains("font-weight:"))
		{
                    bold = true;
                }
                if (parts[i].Contains("font-style:") || parts[i].Contains("    "))
		{
                    italic = true;
                }
            }
        }
        // After the comma split, the remaining name is split again on '-', and only its first part
        // is kept as the family.
        if (text.Contains("-"))
	{
            string[] parts2 = text.Split(new char[]
		{
			'-'
		});
            text = parts2[0];
            for (int j = 1; j < parts2.Length; j++)
	    {
                if (parts2[j].Contains("font-weight:"))
		{
                    bold = true;
                }
                if (parts2[j].Contains("font-style:") || parts2[j].Contains("    "))
		{
                    italic = true;
                }
            }
        }
        // For example, "MyFont" becomes "My Font" if a family with that name is installed. Names
        // with no match are returned as they are.
        if (HtmlExporterBase.installedFonts.ContainsKey(text))
	{
            text = (HtmlExporterBase.installedFonts[text] as string);
        }
        return text;
    }
    /// <summary>
    /// Flushes and disposes the output once, then sets it to null so later calls do nothing.
    /// </summary>
    public void Close()
    {
        if (this.output != null)
	{
            this.output.Flush();
            ((System.IDisposable)this.output).Dispose();
            this.output = null;
        }
    }
    /// <summary>
    /// Only the disposing path releases anything, by calling Close. With false it does nothing.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (disposing)
	{
            this.Close();
        }
    }
    /// <summary>
    /// Runs the disposing path and tells the garbage collector that no finalization is needed for
    /// this object.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        this.Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
}
