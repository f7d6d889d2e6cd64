/*
 * Writes converted page content into an HTML document through an HtmlBuilder: paragraphs, lists,
 * tables, styled text spans and images become elements, and vector shape groups become SVG text
 * saved as separate resources. Create picks the concrete subclass from the options' document type.
 * ExportPage must run first to open the document and head, the write methods then emit body
 * content, and EndDocument writes style rules and closes the open elements. Each instance tracks
 * list or paragraph mode, the registered list formats and a vertical offset built up across
 * positioned blocks, while static state holds installed font names, a pattern counter and shared
 * SVG definition text.
 */
using System.Text.RegularExpressions;
using System.Xml;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal abstract partial class HtmlPageExporter : sprᤴ, System.IDisposable
{
    /// <summary>
    /// Output writer opened on the target file by the constructor; DisposeWriter closes it and sets
    /// it to null so a second dispose does nothing.
    /// </summary>
    private HtmlWriter writer;
    /// <summary>
    /// Resource store rooted at the path FileHelper.ᜁ derives from the file name; non-embedded
    /// images and all SVG output are written through it, and the path it returns becomes the
    /// element source.
    /// </summary>
    private ResourceStore resources;
    private HtmlBuilder html;
    private string title;
    /// <summary>
    /// Set by the first WriteLineBreak so its attribute block is written once per exporter rather
    /// than once per table.
    /// </summary>
    private bool stylesWritten;
    /// <summary>
    /// Current output mode; paragraph writers use it to close an open list before a paragraph, and
    /// BeginListFormat uses it so a run of list items shares one list element.
    /// </summary>
    private HtmlDocumentExportType exportType;
    /// <summary>
    /// Created lazily by BeginList; FindListEntry and AddListItemContent read it, so BeginList must
    /// have run before either is used.
    /// </summary>
    private System.Collections.ArrayList listEntries;
    /// <summary>
    /// Vertical position passed to the most recent AdvanceVertical; the next call adds it to
    /// offsetY when the height option is off.
    /// </summary>
    private float pageTop;
    /// <summary>
    /// Running vertical shift that WriteSvg adds to each SVG location so positioned blocks stack
    /// below earlier ones.
    /// </summary>
    private float offsetY;
    /// <summary>
    /// Tallest height recorded by UpdateMaxHeight since the last AdvanceVertical; WriteSvgDocument
    /// translates by its negative and AdvanceVertical adds it to offsetY.
    /// </summary>
    private float maxHeight;
    private IExportOptions options;
    /// <summary>
    /// Read only by ShrinkOffset, which uses its Y and height when it is not empty.
    /// </summary>
    private System.Drawing.RectangleF clipRect;
    /// <summary>
    /// Static map from a cleaned installed family name to the full GDI+ family name, filled once by
    /// the static constructor and read by ResolveFontFamily.
    /// </summary>
    private static readonly System.Collections.Hashtable fontNames;
    /// <summary>
    /// Static counter giving each nested pattern path in BuildPath its own number; it is shared by
    /// every instance and never reset here.
    /// </summary>
    private static int patternCount;
    /// <summary>
    /// Static text that BuildPath appends for nested paths and gradients and JoinCultureStrings
    /// adds to each document while it is not empty; it accumulates across all builds.
    /// </summary>
    private static string definitions;
    /// <summary>
    /// Fixed culture used when formatting matrix values, coordinates and opacities, so the decimal
    /// separator does not depend on the machine's settings.
    /// </summary>
    private static System.Globalization.CultureInfo culture;

    /// <summary>
    /// First hook ExportPage calls, before anything else is written.
    /// </summary>
    protected abstract void OpenDocument();

    /// <summary>
    /// Second hook ExportPage calls, still before the html element is begun.
    /// </summary>
    protected abstract void OpenBody();

    /// <summary>
    /// Called by ExportPage after the head is begun and before the title is written.
    /// </summary>
    protected abstract void BeginPage();

    /// <summary>
    /// Passed to BeginHtml when ExportPage begins the html element.
    /// </summary>
    protected abstract string FormatName { get; }

    /// <summary>
    /// Runs once per process before first use, so the font map and culture are ready for every
    /// exporter.
    /// </summary>
    static HtmlPageExporter()
    {
        fontNames = new System.Collections.Hashtable();
        // extract font family by gdi+ ,any font will store in hashtable
        System.Drawing.Text.InstalledFontCollection collection = new System.Drawing.Text.InstalledFontCollection();
        foreach (System.Drawing.FontFamily f in collection.Families)
        {
            // The key has one substring removed so ResolveFontFamily can match cleaned names; if
            // two families clean to the same key, the one enumerated later wins.
            fontNames[f.Name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), "")] = f.Name;
        }
        patternCount = 0;
        definitions = "";
        culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Creates the writer and builder on the file first, because the builder writes through that
    /// writer; the resource store is placed beside the output file.
    /// </summary>
    protected HtmlPageExporter(IExportOptions pdf, string filename, string title)
    {
        this.writer = new sprᥒ(filename);
        this.html = new HtmlBuilder(this.writer);
        this.title = title;
        this.options = pdf;
        this.resources = new ResourceStore(FileHelper.ᜁ(filename));
    }

    /// <summary>
    /// Same as the main constructor with an empty title.
    /// </summary>
    protected HtmlPageExporter(IExportOptions pdf, string filename)
        : this(pdf, filename, string.Empty)
    {
    }

    private HtmlDocumentExportType ExportType
    {
        get { return this.exportType; }
    }

    private void SetListMode()
    {
        this.exportType = HtmlDocumentExportType.List;
    }

    private void SetParagraphMode()
    {
        this.exportType = HtmlDocumentExportType.Paragraph;
    }

    /// <summary>
    /// Lets subclasses write through the same builder that this class fills, so their output lands
    /// in the same element nesting.
    /// </summary>
    protected HtmlBuilder HtmlWriter
    {
        get { return this.html; }
    }

    /// <summary>
    /// Creates the exporter that matches the document type of the options.
    /// </summary>
    public static HtmlPageExporter Create(IExportOptions options, string filename)
    {
        return Create(options, filename, string.Empty);
    }

    /// <summary>
    /// Creates the exporter that matches the document type of the options.
    /// </summary>
    public static HtmlPageExporter Create(IExportOptions options, string filename, string title)
    {
        // Only the two document types below are supported; any other value throws
        // NotSupportedException with that value in the message.
        switch (options.ᜂ())
        {
            case HtmlDocumentType.Xhtml:
                return new Section2(options, filename, title);
            case HtmlDocumentType.Html5:
                return new cfb(options, filename, title);
            default:
                throw new System.NotSupportedException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), options.ᜂ()));
        }
    }

    /// <summary>
    /// Linear search by name; when names are duplicated the earliest registered entry wins, and an
    /// unknown name throws KeyNotFoundException.
    /// </summary>
    private ListEntry FindListEntry(string name)
    {
        foreach (ListEntry listFormat in listEntries)
        {
            if (listFormat.ᜀ() == name)
            {
                ListEntry retValue = listFormat;
                return retValue;
            }
        }
        throw new System.Collections.Generic.KeyNotFoundException(name);
    }

    /// <summary>
    /// Opens a division with position, width and top margin style; the caller passes width and
    /// margin as already formatted numbers.
    /// </summary>
    public void WriteListStyle(string width, string marginTop)
    {
        this.html.Division().BeginStyle().SetStyle(HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.b("", 17)).SetStyle(HtmlListStyle.Width, width + LanvoDex.Actions.PdfNamedAction.b("", 17)).SetStyle(HtmlListStyle.MarginTop, marginTop + LanvoDex.Actions.PdfNamedAction.b("", 17)).EndStyle();
    }

    /// <summary>
    /// Closes whatever element the builder currently has open.
    /// </summary>
    void sprᤴ.ᜂ()
    {
        this.html.EndElement();
    }

    /// <summary>
    /// Reads the block's width attribute through its string form, so float.Parse throws
    /// FormatException if that attribute is not numeric in the current culture.
    /// </summary>
    public void WriteSegment(Block block, float left, int pageIndex)
    {
        float width = float.Parse(block.ᜇ().ᜂ(FormatAttributeEnum.Width).ToString());
        FormatAttributes descriptor = new FormatAttributes();
        // The paragraph descriptor is centred on the segment in points, before conversion: a width
        // of 200 gives X = 100 and Y = 0.
        descriptor.SetAttribute(FormatAttributeEnum.X, width / 2f);
        descriptor.SetAttribute(FormatAttributeEnum.Y, 0f);
        LanvoDex.Graphics.PdfUnitConvertor unit = new LanvoDex.Graphics.PdfUnitConvertor();
        // Only the style width is converted to pixels; the descriptor keeps the point value
        // computed above.
        width = unit.ConvertToPixels(width, LanvoDex.Graphics.PdfGraphicsUnit.Point);
        this.WriteListStyle(width.ToString(LanvoDex.Actions.PdfNamedAction.b("", 5)), left.ToString(LanvoDex.Actions.PdfNamedAction.b("", 5)));
        // The descriptor holds two attributes, so WriteParagraph never takes its empty-attributes
        // branch here.
        this.WriteParagraph(descriptor);
        // Writes the page index as a 12-point black, bold, non-italic span.
        this.WriteFontSpan(LanvoDex.Actions.PdfNamedAction.b("", 5) + pageIndex, LanvoDex.Actions.PdfNamedAction.b("", 5), 12f, true, false, System.Drawing.Color.Black, 0);
        __n9ba8e90e2376b82eff7294a5();
        __n8e460346e8391531988bbcb9();
    }

    /// <summary>
    /// Builds one script block that refers to image files in the output folder; the relative path
    /// is made from the parent folder name, the output folder name and each file name.
    /// </summary>
    public void WriteImageScripts()
    {
        System.Text.StringBuilder script = new System.Text.StringBuilder();
        string[] files = System.IO.Directory.GetFiles(writer.GetOutputFolder(), LanvoDex.Actions.PdfNamedAction.b("", 8));
        string fileName = string.Empty;
        // Takes the last backslash-separated segment of the output folder, so this assumes
        // Windows-style paths.
        string imagePath = writer.GetOutputFolder().Substring(writer.GetOutputFolder().LastIndexOf('\\') + 1);
        string SvgViewPage = FileHelper.ᜁ(writer.GetOutputFolder());
        SvgViewPage = SvgViewPage.Substring(SvgViewPage.LastIndexOf('\\') + 1);
        // Writes nothing unless at least two files match, because the loop below starts at index
        // 1.
        if (files == null || files.Length <= 1)
        {
            return;
        }
        // The file at index 0 is skipped and numbering starts at i + 1, so the second file found
        // is numbered 2.
        for (int i = 1; i < files.Length; ++i)
        {
            fileName = SvgViewPage + LanvoDex.Actions.PdfNamedAction.b("", 8) + imagePath + LanvoDex.Actions.PdfNamedAction.b("", 8) + files[i].Substring(files[i].LastIndexOf('\\') + 1);
            script.Append(LanvoDex.Actions.PdfNamedAction.b("", 8) + (i + 1) + LanvoDex.Actions.PdfNamedAction.b("", 8));
            script.Append(LanvoDex.Actions.PdfNamedAction.b("", 8) + (i + 1) + LanvoDex.Actions.PdfNamedAction.b("", 8) + (i + 1) + LanvoDex.Actions.PdfNamedAction.b("", 8) + (i + 1) + LanvoDex.Actions.PdfNamedAction.b("", 8) + fileName + LanvoDex.Actions.PdfNamedAction.b("", 8));
            script.Append(LanvoDex.Actions.PdfNamedAction.b("", 8) + (i + 1) + LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        // The script element is written after all entries are built, so a folder with two or more
        // matching files yields exactly one script element.
        this.html.OpenTag(HtmlElementTag.Script).SetAttribute(HtmlElement.Type, LanvoDex.Actions.PdfNamedAction.b("", 8)).SetAttribute(HtmlElement.Language, LanvoDex.Actions.PdfNamedAction.b("", 8));
        this.html.WriteText(script.ToString());
        this.html.EndElement();
    }

    void sprᤴ.ᜄ()
    {
        this.WriteImageScripts();
    }

    /// <summary>
    /// Parses the text before the first '-' in the output folder's last segment; a folder ending in
    /// "12-abc" gives 12, and a non-numeric prefix throws FormatException.
    /// </summary>
    public int GetPageNumber()
    {
        string path = writer.GetOutputFolder().Substring(writer.GetOutputFolder().LastIndexOf('\\') + 1);
        return System.Int32.Parse(path.Split('-')[0]);
    }

    int sprᤴ.ᜃ()
    {
        return this.GetPageNumber();
    }

    /// <summary>
    /// Fixes the order of the document prologue: both open hooks, html and head, the page hook, the
    /// title, then the body.
    /// </summary>
    public void ExportPage()
    {
        this.OpenDocument();
        this.OpenBody();
        this.html.BeginHtml(this.FormatName).BeginHead();
        this.BeginPage();
        // The element ended after the title is closed before BeginBody, so body content is not
        // nested in the head.
        this.html.WriteTitle(this.title).EndElement().BeginBody();
        // Vertical tracking restarts for each exported page; maxHeight is left as it was.
        this.pageTop = 0;
        this.offsetY = 0;
    }

    void sprᤴ.ᜀ()
    {
        this.ExportPage();
    }

    /// <summary>
    /// Builds two style objects with the same three properties and writes both through the builder
    /// as named attribute blocks.
    /// </summary>
    private void WriteStyleRules()
    {
        sprᾮ apply1 = new sprᾮ();
        apply1.Position = LanvoDex.Actions.PdfNamedAction.b("", 2);
        apply1.Top = LanvoDex.Actions.PdfNamedAction.b("", 2);
        apply1.VerticalAlign = LanvoDex.Actions.PdfNamedAction.b("", 2);

        sprᾮ apply2 = new sprᾮ();
        apply2.Position = LanvoDex.Actions.PdfNamedAction.b("", 2);
        apply2.Top = LanvoDex.Actions.PdfNamedAction.b("", 2);
        apply2.VerticalAlign = LanvoDex.Actions.PdfNamedAction.b("", 2);
        this.html.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 2), apply1).WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 2), apply2);
    }

    /// <summary>
    /// Writes the style rules before closing two elements, so they land inside the still-open body.
    /// </summary>
    public void EndDocument()
    {
        this.WriteStyleRules();
        this.html.EndElement().EndElement();
        OutputFile.ᜀ(0);
    }

    void sprᤴ.ᜁ()
    {
        this.EndDocument();
    }

    public void SetPosition(float x, float y)
    {
    }

    /// <summary>
    /// Acts only in the positioned mode that ᜃ selects; x and the attributes are not read.
    /// </summary>
    public void AdvanceVertical(float x, float y, FormatAttributes attributes)
    {
        if (!this.options.ᜃ())
        {
            return;
        }
        // With ᜁ set, the shift grows by the tallest graphic since the last call; otherwise by the
        // previous y. Without ᜁ, calls with y = 300 then y = 600 leave offsetY at 0 and then 300.
        if (this.options.ᜁ())
        {
            this.offsetY += this.maxHeight;
        }
        else
        {
            this.offsetY += this.pageTop;
        }
        // Stores this y for the next call and resets the tallest height, so each block measures
        // its own graphics.
        this.pageTop = y;
        this.maxHeight = 0f;
    }

    void sprᤴ.ᜅ()
    {
    }

    public void SetBounds(float left, float top, float right, float bottom)
    {
    }

    /// <summary>
    /// Same three-way choice as WriteParagraph, except the positioned branch also adds a clip style
    /// built from the area.
    /// </summary>
    public void WriteTextBlock(FormatAttributes attributes, System.Drawing.RectangleF area)
    {
        string areaStyle;
        // No attributes means a plain paragraph; the mode becomes paragraph without ending an
        // element first.
        if (attributes.Count == 0)
        {
            this.SetParagraphMode();
            this.html.Paragraph();
            return;
        }
        areaStyle = string.Empty;
        // The clip text lists Y, width, height and X in that order; an empty area leaves the clip
        // value as an empty string.
        if (area != System.Drawing.RectangleF.Empty)
        {
            areaStyle = LanvoDex.Actions.PdfNamedAction.b("", 10) + area.Y + LanvoDex.Actions.PdfNamedAction.b("", 10) + area.Width + LanvoDex.Actions.PdfNamedAction.b("", 10) + area.Height + LanvoDex.Actions.PdfNamedAction.b("", 10) + area.X + LanvoDex.Actions.PdfNamedAction.b("", 10);
        }
        if (this.options.ᜃ())
        {
            // The attribute values are cast straight to float, so X and Y must be stored as boxed
            // floats or the cast throws InvalidCastException.
            this.html.Division().BeginStyle().SetStyle(HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.b("", 10)).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ((float)attributes.ᜂ(FormatAttributeEnum.Y))).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ((float)attributes.ᜂ(FormatAttributeEnum.X))).SetStyle(HtmlListStyle.Clip, areaStyle).EndStyle();
            return;
        }
        // A list style name sends the block into a list item, opening the list only if one is not
        // already open.
        if (attributes.HasAttribute(FormatAttributeEnum.ListStyleName))
        {
            this.BeginListFormat(attributes);
            this.html.ListItem();
            return;
        }
        // Leaving a list closes its element first, so the paragraph does not end up nested inside
        // the list.
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            this.CloseElement();
        }
        if (this.ExportType != HtmlDocumentExportType.Paragraph)
        {
            this.SetParagraphMode();
        }
        this.html.Paragraph();
    }

    /// <summary>
    /// Chooses between a positioned division, a list item and a plain paragraph, switching the mode
    /// so lists open and close around runs of items.
    /// </summary>
    public void WriteParagraph(FormatAttributes attributes)
    {
        if (attributes.Count == 0)
        {
            this.SetParagraphMode();
            this.html.Paragraph();
            return;
        }
        // In positioned mode the block becomes an absolutely placed division at its X and Y, and
        // the mode is left unchanged.
        if (this.options.ᜃ())
        {
            this.html.Division().BeginStyle().SetStyle(HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.b("", 8)).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ((float)attributes.ᜂ(FormatAttributeEnum.Y))).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ((float)attributes.ᜂ(FormatAttributeEnum.X))).EndStyle();
            return;
        }
        if (attributes.HasAttribute(FormatAttributeEnum.ListStyleName))
        {
            this.BeginListFormat(attributes);
            this.html.ListItem();
            return;
        }
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            this.CloseElement();
        }
        if (this.ExportType != HtmlDocumentExportType.Paragraph)
        {
            this.SetParagraphMode();
        }
        this.html.Paragraph();
    }

    void sprᤴ.ᜀ(FormatAttributes attributes)
    {
        this.WriteParagraph(attributes);
    }

    /// <summary>
    /// Opens at most one list element per run of items; later items return early while the mode
    /// stays List.
    /// </summary>
    private void BeginListFormat(FormatAttributes attributes)
    {
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            return;
        }
        this.SetListMode();
        string listStyleName = (string)attributes.ᜂ(FormatAttributeEnum.ListStyleName);
        // Throws KeyNotFoundException when the name was never registered through BeginList.
        ListEntry entry = this.FindListEntry(listStyleName);
        // A nonzero ᜁ value on the entry selects an ordered list, and zero selects an unordered
        // one.
        if ((int)entry.ᜁ() != 0)
        {
            this.html.OrderedList();
            return;
        }
        this.html.UnorderedList();
    }

    /// <summary>
    /// Ends the list element that BeginListFormat opened.
    /// </summary>
    private void CloseElement()
    {
        this.html.EndElement();
    }

    void sprᤴ.ᜆ()
    {
        this.html.EndElement();
    }

    public void SetClip(System.Drawing.RectangleF clip)
    {
    }

    public void CloseBlock()
    {
    }

    void sprᤴ.ᜇ()
    {
        this.CloseBlock();
    }

    /// <summary>
    /// Registers a list format by name; duplicates are kept and FindListEntry returns the first.
    /// </summary>
    public void BeginList(ListType type, string name)
    {
        if (this.listEntries == null)
        {
            this.listEntries = new System.Collections.ArrayList();
        }
        this.listEntries.Add(new ListEntry(type, name));
    }

    /// <summary>
    /// Attaches the level to the most recently registered entry, so it belongs to the list declared
    /// last; the attributes are not read.
    /// </summary>
    public void AddListItemContent(int level, FormatAttributes attributes)
    {
        ListEntry entry = (ListEntry)this.listEntries[this.listEntries.Count - 1];
        entry.ᜀ(new sprῇ(level));
    }

    void sprᤴ.ᜈ()
    {
    }

    /// <summary>
    /// Each call opens a table; only the first call also writes the attribute block built from an
    /// empty style object.
    /// </summary>
    public void WriteLineBreak(FormatAttributes attributes)
    {
        this.html.Table();
        if (this.stylesWritten)
        {
            return;
        }
        sprᾮ style = new sprᾮ();
        this.html.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 7), style);
        this.stylesWritten = true;
    }

    void sprᤴ.ᜁ(FormatAttributes attributes)
    {
        this.WriteLineBreak(attributes);
    }

    /// <summary>
    /// Ends the element opened by the matching WriteLineBreak.
    /// </summary>
    public void EndLine()
    {
        this.html.EndElement();
    }

    void sprᤴ.ᜉ()
    {
        this.EndLine();
    }

    /// <summary>
    /// Opens a table row with the given height and a vertical-align style.
    /// </summary>
    public void WriteHeight(float height, FormatAttributes attributes)
    {
        this.html.TableRow().BeginStyle().SetStyle(HtmlListStyle.Height, FileHelper.ᜂ(height)).SetStyle(HtmlListStyle.VerticalAlign, LanvoDex.Actions.PdfNamedAction.b("", 1)).EndStyle();
    }

    void sprᤴ.ᜊ()
    {
        this.html.EndTag();
    }

    /// <summary>
    /// Opens a table cell whose style sets only its width; last and the attributes do not change
    /// the output.
    /// </summary>
    public void WriteCell(float width, FormatAttributes attributes, bool last)
    {
        this.html.TableCell().BeginStyle().SetStyle(HtmlListStyle.Width, FileHelper.ᜂ(width)).EndStyle();
    }

    public void EndParagraph()
    {
        this.html.EndTag();
    }

    void sprᤴ.ᜋ()
    {
        this.EndParagraph();
    }

    /// <summary>
    /// Plain styled span; the index is not used.
    /// </summary>
    public void WriteFontSpan(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteStyledText(text, fontFamily, fontSize, bold, italic, color);
    }

    void sprᤴ.ᜀ(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteFontSpan(text, fontFamily, fontSize, bold, italic, color, index);
    }

    /// <summary>
    /// Despite the name, the styled span goes inside a subscript element, which is closed right
    /// after it.
    /// </summary>
    public void WriteEmphasizedSpan(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.html.Subscript();
        this.WriteStyledText(text, fontFamily, fontSize, bold, italic, color);
        this.html.EndElement();
    }

    /// <summary>
    /// The styled span goes inside a superscript element; the sprᤴ member ᜂ with the same
    /// parameters is routed here.
    /// </summary>
    public void WriteSpan(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.html.Superscript();
        this.WriteStyledText(text, fontFamily, fontSize, bold, italic, color);
        this.html.EndElement();
    }

    void sprᤴ.ᜂ(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color, int index)
    {
        this.WriteSpan(text, fontFamily, fontSize, bold, italic, color, index);
    }

    /// <summary>
    /// Bold and italic start from the metrics, fall back to the font's own flags when the metrics
    /// say false, and ResolveFontFamily may set them further; no step clears a flag already set.
    /// </summary>
    public void WriteTextSegment(string text, FontMetrics font, System.Drawing.Color color, int index)
    {
        bool bold = font.IsBold;
        bool italic = font.IsItalic;
        if (font.Font != null)
        {
            if (!bold)
            {
                bold = font.Font.ᜁ();
            }
            if (!italic)
            {
                italic = font.Font.ᜉ();
            }
        }
        string fontFamily = this.ResolveFontFamily(font, ref bold, ref italic);
        this.WriteStyledText(text, fontFamily, font.Size, bold, italic, color);
    }

    void sprᤴ.ᜀ(string text, FontMetrics font, System.Drawing.Color color, int index)
    {
        this.WriteTextSegment(text, font, color, index);
    }

    /// <summary>
    /// Wraps the span in a subscript element and uses the raw family name, without the clean-up
    /// ResolveFontFamily does.
    /// </summary>
    public void WriteBoldSegment(string text, FontMetrics font, System.Drawing.Color color, int index)
    {
        this.html.Subscript();
        this.WriteStyledText(text, font.FamilyName, font.Size, font.IsBold, font.IsItalic, color);
        this.html.EndElement();
    }

    /// <summary>
    /// Wraps the span in a superscript element with the raw family name; the sprᤴ member ᜂ taking
    /// FontMetrics is routed here.
    /// </summary>
    public void WriteItalicSegment(string text, FontMetrics font, System.Drawing.Color color, int index)
    {
        this.html.Superscript();
        this.WriteStyledText(text, font.FamilyName, font.Size, font.IsBold, font.IsItalic, color);
        this.html.EndElement();
    }

    void sprᤴ.ᜂ(string text, FontMetrics font, System.Drawing.Color color, int index)
    {
        this.WriteItalicSegment(text, font, color, index);
    }

    /// <summary>
    /// Each call opens, fills and closes its own span, so nothing is left open for the caller;
    /// weight and style are added only when set.
    /// </summary>
    private void WriteStyledText(string text, string fontFamily, float fontSize, bool bold, bool italic, System.Drawing.Color color)
    {
        this.html.Span().BeginStyle().SetStyle(HtmlListStyle.FontSize, FileHelper.ᜂ(fontSize)).SetStyle(HtmlListStyle.FontFamily, fontFamily).SetStyle(HtmlListStyle.Color, FileHelper.ᜀ(color));
        if (bold)
        {
            this.html.SetStyle(HtmlListStyle.FontWeight, LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        if (italic)
        {
            this.html.SetStyle(HtmlListStyle.FontStyle, LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        this.html.EndStyle().WriteText(text).EndElement();
    }

    public void WriteImage(System.Drawing.PointF location, System.Drawing.SizeF size, byte[] array, bool stretch, bool keepRatio, bool clip, FormatAttributes attributes)
    {
        string src;
        // Embedded images become a prefixed Base64 string in the page; otherwise the bytes are
        // stored as a resource and its returned path is used.
        if (options.ᜀ().IsEmbedImage)
        {
            src = LanvoDex.Actions.PdfNamedAction.b("", 9) + System.Convert.ToBase64String(array);
        }
        else
        {
            this.resources.ᜀ(array, ResourceStore.ResourceFormat.Image, out src);
        }
        // Only location and size reach the element; stretch, keepRatio, clip and attributes do
        // not.
        this.html.Image(src, size, "", location);
    }

    public void WriteSvg(System.Drawing.PointF location, System.Drawing.SizeF size, byte[] array, int zIndex)
    {
        // PointF is a struct passed by value, so the shift by offsetY changes only this copy, not
        // the caller's point.
        location.Y += this.offsetY;
        string path;
        this.resources.ᜀ(array, ResourceStore.ResourceFormat.Svg, out path);
        this.html.ImageWithZIndex(path, size, "", location, zIndex);
    }

    /// <summary>
    /// Acts only when both options are on and no height has been recorded since the last
    /// AdvanceVertical; adjusted reports whether it acted.
    /// </summary>
    private void ShrinkOffset(float height, out bool adjusted)
    {
        adjusted = false;
        if (!this.options.ᜃ() || !this.options.ᜁ() || this.maxHeight != 0f)
        {
            return;
        }
        adjusted = true;
        // A non-empty clip above the given height moves the offset up by the clip's Y and records
        // the clip height; otherwise the whole height is removed.
        if (!this.clipRect.IsEmpty && this.clipRect.Y < height)
        {
            this.offsetY -= this.clipRect.Y;
            this.UpdateMaxHeight(this.clipRect.Height);
            return;
        }
        this.offsetY -= height;
    }

    /// <summary>
    /// Keeps the largest height seen, so heights of 120 then 80 leave 120; does nothing unless both
    /// options are on.
    /// </summary>
    private void UpdateMaxHeight(float height)
    {
        if (!this.options.ᜃ() || !this.options.ᜁ())
        {
            return;
        }
        this.maxHeight = System.Math.Max(this.maxHeight, height);
    }

    /// <summary>
    /// Repeats the same unit count times; zero or a negative count returns an empty string.
    /// </summary>
    private static string Indent(int count)
    {
        int index = 0;
        string retvalue = "";
        while (index < count)
        {
            retvalue += LanvoDex.Actions.PdfNamedAction.b("", 0);
            ++index;
        }
        return retvalue;
    }

    /// <summary>
    /// Wraps the curve's path data in text indented to the given depth.
    /// </summary>
    private static string BuildBezierCommand(int index, RenderContext context, BezierCurve2 curve, int depth)
    {
        System.Text.StringBuilder commandBuilder = new System.Text.StringBuilder(LanvoDex.Actions.PdfNamedAction.b("", 9) + Indent(depth) + LanvoDex.Actions.PdfNamedAction.b("", 9));
        commandBuilder.Append(BuildBezierPath(index, context, curve) + LanvoDex.Actions.PdfNamedAction.b("", 9));
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        return commandBuilder.ToString();
    }

    /// <summary>
    /// Passes the curve's four points to the builder; the last argument is false only for index 0,
    /// the first segment of a figure.
    /// </summary>
    private static string BuildBezierPath(int index, RenderContext context, BezierCurve2 curve)
    {
        bng pathBC = new bng();
        pathBC.ᜀ(curve.ᜀ().ᜂ(), curve.ᜀ().ᜄ(), curve.ᜀ().ᜃ(), curve.ᜀ().ᜀ(), !(index == 0));
        return pathBC.ᜈ();
    }

    /// <summary>
    /// Builds the path data of a polyline; only the very first point starts a new sub-path.
    /// </summary>
    private static string BuildPointPathData(int index, RenderContext context, PointPath points)
    {
        System.Drawing.PointF point;
        bng pathBC = new bng();
        for (int i = 0; i < points.GetDefault().Count; ++i)
        {
            point = (System.Drawing.PointF)points.GetDefault()[i];
            // A point starts a new sub-path only when both the segment index and the point index
            // are zero; each item must be a PointF or the cast throws.
            if (index != 0 || i != 0)
            {
                pathBC.ᜁ(point);
            }
            else
            {
                pathBC.ᜀ(point);
            }
        }
        return pathBC.ᜈ();
    }

    /// <summary>
    /// Concatenates three channel values formatted by NumberFormatter after a fixed prefix.
    /// </summary>
    private static string ToHexColor(ColorValue2 color)
    {
        string result = LanvoDex.Actions.PdfNamedAction.b("", 1);
        result += NumberFormatter.FormatIntLongPattern(color.ᜃ());
        result += NumberFormatter.FormatIntLongPattern(color.ᜇ());
        result += NumberFormatter.FormatIntLongPattern(color.ᜄ());
        return result;
    }

    /// <summary>
    /// Builds the text for one path: optional transform, optional nested pattern, the path data
    /// from its figures and segments and, when applyStyle is set, stroke, fill and opacity.
    /// </summary>
    private static string BuildPath(RenderContext context, PdfPath2 path, bool applyStyle, int depth)
    {
        System.Text.StringBuilder commandBuilder = new System.Text.StringBuilder("");
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + Indent(depth) + LanvoDex.Actions.PdfNamedAction.b("", 9));
        if (TransformMatrix3.ᜀ(path.ᜁ(), null))
        {
            TransformMatrix3 matrix = path.ᜁ();
            // Matrix components use the fixed culture so the written numbers keep the same decimal
            // separator everywhere.
            commandBuilder.Append(string.Concat(new string[]
            {
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜐ().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.snt().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.snu().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜌ().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜊ().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜍ().ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9)
            }));
        }
        // A nested path gets the next counter value as its id, and its unstyled text is added to
        // the shared definitions two levels deeper; the first one built in a process gets 1.
        if (path.ᜇ() != null)
        {
            patternCount++;
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + patternCount + LanvoDex.Actions.PdfNamedAction.b("", 9));
            definitions = definitions + Indent(depth + 1) + LanvoDex.Actions.PdfNamedAction.b("", 9) + patternCount + LanvoDex.Actions.PdfNamedAction.b("", 9);
            definitions += BuildPath(context, path.ᜇ(), false, depth + 2);
            definitions = definitions + Indent(depth + 1) + LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        // Items are either figures, whose segments are numbered from 0 per figure, or bare
        // segments numbered by their place in the path.
        for (int i = 0; i < path.Count; ++i)
        {
            object item = ((sprἝ)path).ᜀ(i);
            if (item is PathFigure2)
            {
                PathFigure2 figure = (PathFigure2)item;
                PathFigure2 previous = null;
                if (i > 0)
                {
                    object previousItem = ((sprἝ)path).ᜀ(i - 1);
                    previous = (PathFigure2)previousItem;
                }
                if (previous != null)
                {
                    previous.ᜁ();
                }
                for (int j = 0; j < figure.Count; ++j)
                {
                    object segment = ((sprἝ)figure).ᜀ(j);
                    if (segment is BezierCurve2)
                    {
                        commandBuilder.Append(BuildBezierPath(j, context, (BezierCurve2)segment));
                    }
                    if (segment is PointPath)
                    {
                        commandBuilder.Append(BuildPointPathData(j, context, (PointPath)segment));
                    }
                }
                // A figure whose ᜁ reports true gets closing text after its segments.
                if (figure.ᜁ())
                {
                    commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                }
            }
            else
            {
                if (item is BezierCurve2)
                {
                    commandBuilder.Append(BuildBezierPath(i, context, (BezierCurve2)item));
                }
                if (item is PointPath)
                {
                    commandBuilder.Append(BuildPointPathData(i, context, (PointPath)item));
                }
            }
        }
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        // The unstyled form is used for nested pattern paths and ends here, before stroke and
        // fill.
        if (!applyStyle)
        {
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
            return commandBuilder.ToString();
        }

        // Both opacities default to 1, and a value of 1 is never written.
        float strokeOpacity = 1f;
        float fillOpacity = 1f;
        object strokeBrush = path.ᜀ() != null ? (object)path.ᜀ().ᜌ() : null;
        if (strokeBrush != null && ColorValue2.ᜀ(((ColorFill)strokeBrush).ᜀ(), null))
        {
            ColorValue2 strokeColor = ((ColorFill)strokeBrush).ᜀ();
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + NumberFormatter.FormatIntLongPattern(strokeColor.ᜃ()) + NumberFormatter.FormatIntLongPattern(strokeColor.ᜇ()) + NumberFormatter.FormatIntLongPattern(strokeColor.ᜄ()) + LanvoDex.Actions.PdfNamedAction.b("", 9));
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + path.ᜀ().ᜀ() + LanvoDex.Actions.PdfNamedAction.b("", 9));
            // A 255 alpha gives 255 / 255 = 1, which is then left out; 128 gives about 0.502.
            if (strokeColor.ᜁ() != 1)
            {
                strokeOpacity = strokeColor.ᜁ() / 255f;
            }
            // Only square and round caps add text; any other cap adds none.
            switch (path.ᜀ().ᜁ())
            {
                case System.Drawing.Drawing2D.LineCap.Square:
                    commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                    break;
                case System.Drawing.Drawing2D.LineCap.Round:
                    commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                    break;
            }
            if (path.ᜀ().ᜋ().Length > 0)
            {
                commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                // Dash values are joined with a separator written before every value after the
                // first.
                for (int h = 0; h < path.ᜀ().ᜋ().Length; ++h)
                {
                    if (h > 0)
                    {
                        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                    }
                    commandBuilder.Append(System.Convert.ToString(path.ᜀ().ᜋ()[h]));
                }
                commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
        }
        else
        {
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // The fill is none, a solid colour or a gradient; a fill of any other type adds nothing.
        object fill = path.ᜈ();
        if (fill == null)
        {
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        else if (fill is ColorFill)
        {
            ColorValue2 fillColor = ((ColorFill)fill).ᜀ();
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + NumberFormatter.FormatIntLongPattern(fillColor.ᜃ()) + NumberFormatter.FormatIntLongPattern(fillColor.ᜇ()) + NumberFormatter.FormatIntLongPattern(fillColor.ᜄ()) + LanvoDex.Actions.PdfNamedAction.b("", 9));
            if (fillColor.ᜁ() != 1)
            {
                fillOpacity = fillColor.ᜁ() / 255f;
            }
            switch (path.ᜃ())
            {
                case System.Drawing.Drawing2D.FillMode.Alternate:
                    commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                    break;
                case System.Drawing.Drawing2D.FillMode.Winding:
                    commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
                    break;
            }
        }
        else if (fill is ActionBase2)
        {
            ActionBase2 gradient = fill as ActionBase2;
            // The gradient id comes from the current length of the shared definitions text: length
            // 0 gives "1" and length 250 gives "251".
            string gradientId = (definitions.Length + 1).ToString();
            string definition = Indent(1) + LanvoDex.Actions.PdfNamedAction.b("", 9);
            if (TransformMatrix3.ᜀ(gradient.ᜋ(), null))
            {
                TransformMatrix3 matrix = gradient.ᜋ();
                definition = string.Concat(new string[]
                {
                    definition,
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜐ().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.snt().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.snu().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜌ().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜊ().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9), matrix.ᜍ().ToString(culture),
                    LanvoDex.Actions.PdfNamedAction.b("", 9)
                });
            }
            // Bounds go out in the order left, bottom, left and bottom, then left and height.
            System.Drawing.RectangleF bounds = gradient.ᜂ();
            definition = string.Concat(new string[]
            {
                definition,
                LanvoDex.Actions.PdfNamedAction.b("", 9), gradientId,
                LanvoDex.Actions.PdfNamedAction.b("", 9), bounds.Left.ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), bounds.Bottom.ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), bounds.Left.ToString(culture), bounds.Bottom.ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9), bounds.Left.ToString(culture), bounds.Height.ToString(culture),
                LanvoDex.Actions.PdfNamedAction.b("", 9)
            });
            // Two stops follow, the first coloured by ᜁ and the second by ᜃ.
            definition = definition + LanvoDex.Actions.PdfNamedAction.b("", 9) + Indent(2) + LanvoDex.Actions.PdfNamedAction.b("", 9) + ToHexColor(gradient.ᜁ()) + LanvoDex.Actions.PdfNamedAction.b("", 9);
            definition = definition + LanvoDex.Actions.PdfNamedAction.b("", 9) + Indent(2) + LanvoDex.Actions.PdfNamedAction.b("", 9) + ToHexColor(gradient.ᜃ()) + LanvoDex.Actions.PdfNamedAction.b("", 9);
            definition = definition + LanvoDex.Actions.PdfNamedAction.b("", 9) + Indent(1) + LanvoDex.Actions.PdfNamedAction.b("", 9);
            definitions = definitions + definition + LanvoDex.Actions.PdfNamedAction.b("", 9);
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + gradientId + LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // Equal stroke and fill opacities other than 1 become one combined attribute; 0.5 and 0.5
        // give one, while 1 and 0.5 give only the fill value.
        if (strokeOpacity == fillOpacity && fillOpacity != 1f)
        {
            // Written without an explicit culture, which matches the others here because
            // JoinCultureStrings sets the thread culture around the whole build.
            commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + fillOpacity + LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        else
        {
            if (strokeOpacity != 1f)
            {
                commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + strokeOpacity.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            if (fillOpacity != 1f)
            {
                commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9) + fillOpacity.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
        }
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        return commandBuilder.ToString();
    }

    /// <summary>
    /// Returns y unchanged; the context is not read.
    /// </summary>
    private static float ToPageY(RenderContext context, float y)
    {
        return y;
    }

    /// <summary>
    /// Writes each point as X then Y in the fixed culture, each followed by the same separator.
    /// </summary>
    private static string BuildPointList(RenderContext context, PointPath points)
    {
        System.Text.StringBuilder commandBuilder = new System.Text.StringBuilder("");
        for (int i = 0; i < points.GetDefault().Count; ++i)
        {
            System.Drawing.PointF point = (System.Drawing.PointF)points.GetDefault()[i];
            commandBuilder.Append(point.X.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 14) + ToPageY(context, point.Y).ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        return commandBuilder.ToString();
    }

    /// <summary>
    /// Wraps the point list in text indented to the given depth.
    /// </summary>
    private static string BuildPointPathCommand(RenderContext context, PointPath points, int depth)
    {
        string cmd = LanvoDex.Actions.PdfNamedAction.b("", 11) + Indent(depth) + LanvoDex.Actions.PdfNamedAction.b("", 11) + BuildPointList(context, points);
        cmd += LanvoDex.Actions.PdfNamedAction.b("", 11);
        cmd += LanvoDex.Actions.PdfNamedAction.b("", 11);
        cmd += LanvoDex.Actions.PdfNamedAction.b("", 11);
        return cmd;
    }

    /// <summary>
    /// Uses the fluent builder to emit a text element: optional transform, x and y, fill colour,
    /// family, italic and bold only when set, size, and the text, closed at the same depth.
    /// </summary>
    private static string BuildText(RenderContext context, TextElement2 text, int depth)
    {
        bnh apply = null;
        bng pathBC = new bng();
        pathBC.ᜊ().ᜀ(depth).ᜇ();
        if (TransformMatrix3.ᜀ(text.Transform, null))
        {
            pathBC.ᜀ(text.Transform);
        }
        pathBC.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7), text.Location.X).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7), ToPageY(context, text.Location.Y));
        apply = pathBC.ᜅ();
        apply.ᜀ(text.FillColor);
        apply.ᜄ(text.Page.FamilyName);
        if (text.Page.IsItalic)
        {
            apply.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        if (text.Page.IsBold)
        {
            apply.ᜃ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        apply.ᜀ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7), text.Page.Size).ᜃ().ᜊ().ᜂ(text.Text).ᜊ().ᜀ(depth).ᜆ();
        return pathBC.ᜈ();
    }

    /// <summary>
    /// Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5 becomes 12; the source is
    /// drawn shifted by -X and -Y so the area's corner lands at the origin.
    /// </summary>
    internal static System.Drawing.Bitmap CropBitmap(System.Drawing.Bitmap source, System.Drawing.RectangleF area)
    {
        System.Drawing.Bitmap bmpOut = new System.Drawing.Bitmap(System.Convert.ToInt32(area.Width), System.Convert.ToInt32(area.Height));
        System.Drawing.Graphics clipd = System.Drawing.Graphics.FromImage(bmpOut);
        clipd.DrawImage(source, -area.X, -area.Y);
        return bmpOut;
    }

    /// <summary>
    /// Decodes the picture bytes to read their bounds; Image.FromStream throws if the bytes are not
    /// an image format GDI+ can read.
    /// </summary>
    private static string BuildImage(RenderContext context, sprὐ picture, int depth)
    {
        System.Drawing.Bitmap image = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new System.IO.MemoryStream(picture.ᜊ()));
        System.Text.StringBuilder commandBuilder = new System.Text.StringBuilder(LanvoDex.Actions.PdfNamedAction.b("", 11) + Indent(depth) + LanvoDex.Actions.PdfNamedAction.b("", 11));
        float width = picture.ᜋ().Width;
        float height = picture.ᜋ().Height;
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11) + picture.ᜁ().X.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 11) + picture.ᜁ().Y.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 11));
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        string imgData = "";
        // Without a crop box, or when the box reports ᜁ, the original bytes are written unchanged;
        // otherwise the cropped region is re-encoded as PNG.
        if (picture.ᜄ() == null || picture.ᜄ().ᜁ())
        {
            imgData = System.Convert.ToBase64String(picture.ᜊ());
        }
        else
        {
            sprᤥ cropBox = picture.ᜄ();
            System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
            System.Drawing.RectangleF clip = image.GetBounds(ref unit);
            picture.ᜂ();
            clip = cropBox.ᜀ(clip);
            System.Drawing.Bitmap newClip = CropBitmap(image, clip);
            System.IO.MemoryStream newStream = new System.IO.MemoryStream();
            newClip.Save(newStream, System.Drawing.Imaging.ImageFormat.Png);
            imgData = System.Convert.ToBase64String(newStream.ToArray());
        }
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        commandBuilder.Append(imgData + LanvoDex.Actions.PdfNamedAction.b("", 11));
        // Width and height come from the picture's ᜋ size, not from the decoded bitmap.
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11) + width.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 11) + height.ToString(culture) + LanvoDex.Actions.PdfNamedAction.b("", 11));
        commandBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        return commandBuilder.ToString();
    }

    /// <summary>
    /// Sends each child to the builder for its type, one level deeper; a nested group recurses, and
    /// an item matching no listed type adds nothing.
    /// </summary>
    private static string BuildGroup(RenderContext context, ShapeGroup2 group, int depth)
    {
        bng cmdBC = new bng();
        cmdBC.ᜊ().ᜀ(depth).ᜂ();
        cmdBC.ᜃ();
        for (int i = 0; i < group.Count; ++i)
        {
            object item = group.ᜀ(i);
            if (item is BezierCurve2)
            {
                cmdBC.ᜁ(BuildBezierCommand(i, context, (BezierCurve2)item, depth + 1));
            }
            if (item is PdfPath2)
            {
                // Paths inside a group are always built with stroke and fill styling.
                cmdBC.ᜁ(BuildPath(context, (PdfPath2)item, true, depth + 1));
            }
            if (item is PointPath)
            {
                cmdBC.ᜁ(BuildPointPathCommand(context, (PointPath)item, depth + 1));
            }
            if (item is TextElement2)
            {
                cmdBC.ᜁ(BuildText(context, (TextElement2)item, depth + 1));
            }
            if (item is ShapeGroup2)
            {
                cmdBC.ᜁ(BuildGroup(context, (ShapeGroup2)item, depth + 1));
            }
            if (item is sprὐ)
            {
                cmdBC.ᜁ(BuildImage(context, (sprὐ)item, depth + 1));
            }
        }
        cmdBC.ᜊ().ᜀ(depth).ᜆ();
        return cmdBC.ᜈ();
    }

    /// <summary>
    /// Builds one graphics document per render context, formatting numbers with a fixed culture.
    /// </summary>
    public static string[] JoinCultureStrings(object[] contexts)
    {
        // Anything other than a RenderContext array leaves this empty, so the result is an empty
        // array.
        RenderContext[] commandParams = new RenderContext[0];
        if (contexts is RenderContext[])
        {
            commandParams = contexts as RenderContext[];
        }
        // Sets a fixed culture on the thread for the whole build so default number formatting
        // inside it matches, then restores the saved culture before returning.
        System.Globalization.CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 4));
        string[] retStrings = new string[commandParams.Length];
        for (int index = 0; index < commandParams.Length; ++index)
        {
            RenderContext context = commandParams[index];
            float width = context.ᜀ();
            float height = context.ᜇ();
            string newParam = LanvoDex.Actions.PdfNamedAction.b("", 4);
            newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
            newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
            // Width and height attributes are written only when positive.
            if (width > 0f)
            {
                newParam = newParam + LanvoDex.Actions.PdfNamedAction.b("", 4) + width + LanvoDex.Actions.PdfNamedAction.b("", 4);
            }
            if (height > 0f)
            {
                newParam = newParam + LanvoDex.Actions.PdfNamedAction.b("", 4) + height + LanvoDex.Actions.PdfNamedAction.b("", 4);
            }
            newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
            // Only top-level items that are shape groups add content; other item types are
            // skipped.
            for (int i = 0; i < context.Count; ++i)
            {
                object item = ((sprἝ)context).ᜀ(i);
                if (item is ShapeGroup2)
                {
                    newParam += BuildGroup(context, (ShapeGroup2)item, 0);
                }
            }
            // The shared definitions are static, so text added by earlier builds is included as
            // well.
            if (definitions != "")
            {
                newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
                newParam += definitions;
                newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
            }
            newParam += LanvoDex.Actions.PdfNamedAction.b("", 4);
            retStrings[index] = newParam;
        }
        System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
        return retStrings;
    }

    public void WriteSvgDocument(ShapeGroup2 group, System.Collections.Hashtable resourcesTable)
    {
        // SVG output happens only in positioned mode and only for a group with at least one item.
        if (!this.options.ᜃ())
        {
            return;
        }
        if (!this.HasShapes(group))
        {
            return;
        }
        System.Drawing.RectangleF rect = new BoundsCalculator2().ᜁ((ContentElement)group);
        // The bounds are converted and the group scaled to fit: a converted width of 300 over a
        // right edge of 400 gives a factor of 0.75.
        float width = (float)UnitConverter.ssx(rect.Right);
        float height = (float)UnitConverter.ssx(rect.Bottom);
        RenderContext size = new RenderContext(width, height);
        TransformMatrix3 transform = new TransformMatrix3();
        // With the height option on, the group is first moved up by the tallest height recorded so
        // far.
        if (this.options.ᜁ())
        {
            transform.ᜀ(0f, -this.maxHeight);
        }
        transform.ᜁ(width / rect.Right, height / rect.Bottom);
        group.ᜀ(transform);
        size.ᜁ((ContentElement)group);
        string strSvg = JoinCultureStrings(new RenderContext[] { size })[0];
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 13));
        // Removes every regex match before the text is parsed as XML.
        strSvg = regex.Replace(strSvg, "");
        XmlDocument xmlDoc = new XmlDocument();
        // With no XmlResolver, LoadXml resolves no external entities or DTDs referenced by the
        // text.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(strSvg);
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
        nsmgr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        // Only the selected node's outer XML is stored, so surrounding text is dropped.
        strSvg = xmlDoc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 13), nsmgr).OuterXml;
        byte[] array01 = System.Text.Encoding.UTF8.GetBytes(strSvg);
        string path;
        this.resources.ᜀ(array01, ResourceStore.ResourceFormat.Svg, out path);
        // The stored SVG is referenced by its resource path at the origin with an empty size.
        this.html.Image(path, System.Drawing.SizeF.Empty, "", new System.Drawing.PointF(0f, 0f));
        // Records the unconverted bottom edge, which the next WriteSvgDocument uses as its upward
        // shift until AdvanceVertical resets it.
        this.UpdateMaxHeight(rect.Bottom);
    }

    /// <summary>
    /// Returns true for any group with at least one item and false only for an empty one.
    /// </summary>
    private bool HasShapes(ShapeGroup2 group)
    {
        if (group.Count == 0)
        {
            return false;
        }
        object first = group.ᜀ(0);
        if (first is ShapeGroup2)
        {
            this.HasShapes(first as ShapeGroup2);
        }
        return true;
    }

    /// <summary>
    /// Maps the font name to an installed GDI+ family name and reads bold and italic hints from its suffixes.
    /// </summary>
    private string ResolveFontFamily(FontMetrics font, ref bool bold, ref bool italic)
    {
        string clipString = font.FamilyName;
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 5));
        // A matching name loses its first seven characters, so a ten-character name keeps only its
        // last three.
        if (regex.IsMatch(clipString))
        {
            clipString = clipString.Substring(7, clipString.Length - 7);
        }
        if (clipString.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            clipString = clipString.Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (clipString.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            // The part before the first comma becomes the family; each later part can set bold or
            // italic by substring.
            string[] fontArray = clipString.Split(',');
            clipString = fontArray[0];
            for (int j = 1; j < fontArray.Length; ++j)
            {
                if (fontArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    bold = true;
                }
                if (fontArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)) || fontArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    italic = true;
                }
            }
        }
        if (clipString.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            // The same split is then applied on '-', so flags from either separator accumulate;
            // neither step clears a flag.
            string[] styleArray = clipString.Split('-');
            clipString = styleArray[0];
            for (int j = 1; j < styleArray.Length; ++j)
            {
                if (styleArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    bold = true;
                }
                if (styleArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)) || styleArray[j].Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
                {
                    italic = true;
                }
            }
        }
        // A cleaned name found among the installed fonts is swapped for the full GDI+ family name;
        // otherwise the cleaned name is returned.
        if (fontNames.ContainsKey(clipString))
        {
            clipString = fontNames[clipString] as string;
        }
        return clipString;
    }

    /// <summary>
    /// Closes and disposes the writer once; the null check makes later calls do nothing.
    /// </summary>
    public void DisposeWriter()
    {
        if (this.writer != null)
        {
            this.writer.Close();
            ((System.IDisposable)this.writer).Dispose();
            this.writer = null;
        }
    }

    /// <summary>
    /// Only managed disposal releases the writer; with disposing false nothing is done.
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        if (disposing)
        {
            this.DisposeWriter();
        }
    }

    /// <summary>
    /// Calls Dispose3(true) and then suppresses finalization, as the standard dispose pattern does.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        this.Dispose3(true);
        System.GC.SuppressFinalize(this);
    }
}
