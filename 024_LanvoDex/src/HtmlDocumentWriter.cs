/*
 * Converts a document, delivered as visitor callbacks, into HTML markup, and turns vector graphics
 * into SVG. Create picks the concrete subclass from the export context. The subclass supplies the
 * head, footer and title hooks that WriteDocumentPrologue calls in a fixed order, and
 * CloseDocumentSections closes what the prologue opened. Every element is written through one
 * HtmlTagBuilder over an HtmlWriter. Images and SVG go through an ImageFileWriter, or are inlined
 * as base64 when the context asks for embedded images. Block and list callbacks share an
 * exportType flag that lets consecutive list items share one list. The static SVG builders collect
 * clip paths and gradients in a static string that RenderSvg appends to each canvas.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Graphics;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

/// <summary>
/// Abstract base for the HTML writers. Each instance owns its htmlWriter until ReleaseResources or
/// Dispose releases it.
/// </summary>
internal abstract class HtmlDocumentWriter : IDocumentVisitor, IDisposable
{
    /// <summary>
    /// Underlying output, created in the constructor from A_1. ReleaseResources sets it to null,
    /// which makes later release calls do nothing.
    /// </summary>
    private HtmlWriter htmlWriter;

    /// <summary>
    /// Saves image and SVG byte resources and hands back, through an out parameter, the reference
    /// that goes into the markup. Its location comes from CssFormatter.adxo applied to the output
    /// path.
    /// </summary>
    private ImageFileWriter imageWriter;

    /// <summary>
    /// Every tag and style property in this class goes through this builder, which wraps
    /// htmlWriter.
    /// </summary>
    private HtmlTagBuilder tagBuilder;

    /// <summary>
    /// Passed to pnh in WriteDocumentPrologue. The two-argument constructor sets it to
    /// string.Empty.
    /// </summary>
    private string containerId;

    /// <summary>
    /// Set by WriteTextStyle so its style element is written at most once per instance.
    /// </summary>
    private bool styleWritten;

    /// <summary>
    /// Tracks whether block callbacks are inside a list or in paragraph flow. BeginListItem and the
    /// Begin*Block methods read it to decide whether to open or close a list.
    /// </summary>
    private HtmlDocumentExportType exportType;

    /// <summary>
    /// Created on the first AddListStyle call. FindListStyle and AddListItem read it, so at least
    /// one style must be added before either is used.
    /// </summary>
    private ArrayList listStyles;

    /// <summary>
    /// Height passed to the latest BeginLine. The next BeginLine adds it to verticalOffset when
    /// context.pmx() is false.
    /// </summary>
    private float previousHeight;

    /// <summary>
    /// Running vertical position, advanced by BeginLine and reduced by AdjustOffset. WriteSvgImage
    /// adds it to each image's Y.
    /// </summary>
    private float verticalOffset;

    /// <summary>
    /// Tallest graphic recorded since the last BeginLine. It is updated only through
    /// UpdateMaxHeight, and WriteGraphics uses it in its transform when context.pmx() is true.
    /// </summary>
    private float maxGraphicHeight;

    private HtmlExportContext context;

    /// <summary>
    /// Read by AdjustOffset. When it is non-empty and lies above the given offset, its Y and Height
    /// are used in place of that offset.
    /// </summary>
    private RectangleF pendingBounds;

    /// <summary>
    /// Built once by the static constructor. It maps each installed family name, passed through a
    /// Replace call, to the name as installed, and ResolveFontFamily uses it to turn a cleaned name
    /// back into an installed one.
    /// </summary>
    private static readonly Hashtable fontNameMap;

    /// <summary>
    /// Static counter that gives each clip path a new number. The number is shared by every
    /// instance and every RenderSvg call in the process.
    /// </summary>
    private static int clipPathCounter;

    /// <summary>
    /// Static text holding the clip-path and gradient definitions appended by BuildPathElement.
    /// RenderSvg writes it after a canvas's content when it is not empty, and gradient ids are
    /// derived from its current length.
    /// </summary>
    private static string sharedDefinitions;

    /// <summary>
    /// Culture used for every float written into SVG attributes, so the numbers do not depend on
    /// the thread's culture.
    /// </summary>
    private static CultureInfo formatCulture;

    /// <summary>
    /// OpenDocument, WriteHead, WriteFooter and DocumentTitle are subclass hooks, used by
    /// WriteDocumentPrologue in that order.
    /// </summary>
    protected abstract void OpenDocument();

    protected abstract void WriteHead();

    protected abstract void WriteFooter();

    protected abstract string DocumentTitle { get; }

    private HtmlDocumentExportType ExportType
    {
        get
        {
            return this.exportType;
        }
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
    /// Runs once, before the type is first used. It enumerates the installed font families into
    /// fontNameMap. Two families that give the same key leave the later family's name in the map.
    /// </summary>
    static HtmlDocumentWriter()
    {
        HtmlDocumentWriter.fontNameMap = new Hashtable();
        HtmlDocumentWriter.clipPathCounter = 0;
        HtmlDocumentWriter.sharedDefinitions = "";
        HtmlDocumentWriter.formatCulture = new CultureInfo("");
        InstalledFontCollection installedFontCollection = new InstalledFontCollection();
        FontFamily[] families = installedFontCollection.Families;
        for (int i = 0; i < families.Length; i++)
        {
            FontFamily fontFamily = families[i];
            HtmlDocumentWriter.fontNameMap[fontFamily.Name.Replace("", "")] = fontFamily.Name;
        }
    }

    /// <summary>
    /// A_0 is the export context, A_1 the output path and A_2 the container id. htmlWriter must
    /// exist before the tag builder that wraps it is created.
    /// </summary>
    protected HtmlDocumentWriter(HtmlExportContext A_0, string A_1, string A_2)
    {
        this.htmlWriter = new ResourcePath2(A_1);
        this.tagBuilder = new HtmlTagBuilder(this.htmlWriter);
        this.containerId = A_2;
        this.context = A_0;
        this.imageWriter = new ImageFileWriter(CssFormatter.adxo(A_1));
    }
    protected HtmlDocumentWriter(HtmlExportContext A_0, string A_1) : this(A_0, A_1, string.Empty)
    {
    }

    /// <summary>
    /// Returns the tag builder, not the raw writer, so subclass output joins the same element
    /// stack.
    /// </summary>
    protected HtmlTagBuilder GetHtmlWriter()
    {
        return this.tagBuilder;
    }

    public static HtmlDocumentWriter Create(HtmlExportContext A_0, string A_1)
    {
        return HtmlDocumentWriter.Create(A_0, A_1, string.Empty);
    }
    /// <summary>
    /// Chooses the writer from A_0.pmu(). Xhtml gives a SectionElement and Html5 gives an
    /// Html5DocumentWriter. Any other value throws NotSupportedException.
    /// </summary>
    public static HtmlDocumentWriter Create(HtmlExportContext A_0, string A_1, string A_2)
    {
        HtmlDocumentType htmlDocType = A_0.pmu();
        if (htmlDocType != HtmlDocumentType.Xhtml)
        {
            if (htmlDocType == HtmlDocumentType.Html5)
            {
                return new Html5DocumentWriter(A_0, A_1, A_2);
            }
            throw new NotSupportedException(string.Format("", A_0.pmu()));
        }
        else
        {
            return new SectionElement(A_0, A_1, A_2);
        }
    }

    /// <summary>
    /// Linear search that returns the first entry whose Marker() equals A_0. Duplicate markers
    /// therefore resolve to the earliest one added. When nothing matches, it throws
    /// KeyNotFoundException carrying the name.
    /// </summary>
    private ListStyleEntry FindListStyle(string A_0)
    {
        foreach (ListStyleEntry entry in this.listStyles)
        {
            if (entry.Marker() == A_0)
            {
                return entry;
            }
        }
        throw new KeyNotFoundException(A_0);
    }
    /// <summary>
    /// Opens a container element whose style sets Position, then Width and MarginTop, each with a
    /// suffix appended. The pna calls between pnd and pne add these style properties. The caller
    /// must close the element with CloseElement.
    /// </summary>
    public void WriteContainerStart(string A_0, string A_1)
    {
        this.tagBuilder.pnh().pnd().pna(HtmlListStyle.Position, "").pna(HtmlListStyle.Width, A_0 + "").pna(HtmlListStyle.MarginTop, A_1 + "").pne();
    }
    public void CloseElement()
    {
        this.tagBuilder.pnb();
    }

    /// <summary>
    /// Writes a label for group number A_2 in a container sized to the group. The width is read
    /// from the style sheet in points. Half of it becomes the block's X, and the full width is
    /// converted to pixels for the container. For example, a width of 200 puts X at 100, and the
    /// container width is ConvertToPixels(200, Point) formatted with one decimal. A_1 becomes the
    /// container's top margin.
    /// </summary>
    public void WriteGroupLabel(ElementGroup A_0, float A_1, int A_2)
    {
        // The width value is turned into a string and parsed again with float.Parse, which uses
        // the current culture.
        float x = float.Parse(A_0.GetStyleSheet().aoej(FormatAttributeEnum.Width).ToString());
        ColumnLayout layout = new ColumnLayout();
        layout.aoeh(FormatAttributeEnum.X, x / 2f);
        layout.aoeh(FormatAttributeEnum.Y, 0f);
        PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
        x = pdfUnitConvertor.ConvertToPixels(x, PdfGraphicsUnit.Point);
        this.WriteContainerStart(x.ToString("f1"), A_1.ToString("f1"));
        this.BeginBlock(layout);
        this.WriteStyledText("p" + A_2, "Courier New", 12f, true, false, Color.Black, 0);
        // EndSection and CloseElement close the block and the container opened above, in reverse
        // order.
        this.EndSection();
        this.CloseElement();
    }

    /// <summary>
    /// Writes one script block with an entry for each file in the output directory. The entries
    /// start at the second file and are numbered from 2, because each index is printed plus one.
    /// With fewer than two files it returns before writing any tag.
    /// </summary>
    public void WriteScripts()
    {
        StringBuilder stringBuilder = new StringBuilder();
        string[] list = Directory.GetFiles(this.htmlWriter.OutputDirectory(), "");
        string text = string.Empty;
        // text2 is the output directory's own name, and text3 is the last segment of the path
        // CssFormatter.adxo derives from it. Both are joined with each file name to form that
        // file's reference.
        string text2 = this.htmlWriter.OutputDirectory().Substring(this.htmlWriter.OutputDirectory().LastIndexOf('\\') + 1);
        string text3 = CssFormatter.adxo(this.htmlWriter.OutputDirectory());
        text3 = text3.Substring(text3.LastIndexOf('\\') + 1);
        if (list == null || list.Length <= 1)
        {
            return;
        }
        for (int num3 = 1; num3 < list.Length; num3++)
        {
            string text4 = list[num3];
            text = text3 + "" + text2 + "" + text4.Substring(text4.LastIndexOf('\\') + 1);
            stringBuilder.Append("" + (num3 + 1) + "");
            stringBuilder.Append(string.Concat(new object[]
            {
                "",
                num3 + 1,
                "",
                num3 + 1,
                "",
                num3 + 1,
                "",
                text,
                ""
            }));
            stringBuilder.Append("" + (num3 + 1) + "");
        }
        // The Script element gets Type and Language attributes. The assembled entries become its
        // content, and pnb closes it.
        this.tagBuilder.pna(HtmlElementTag.Script).pna(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Type, "").pna(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Language, "");
        this.tagBuilder.pna(stringBuilder.ToString());
        this.tagBuilder.pnb();
    }

    /// <summary>
    /// Parses the part of the output directory's last segment that comes before the first '-'. For
    /// example, a directory named 3-x gives 3. int.Parse throws FormatException when that part is
    /// not an integer.
    /// </summary>
    public int GetResourceIndex()
    {
        string path = this.htmlWriter.OutputDirectory().Substring(this.htmlWriter.OutputDirectory().LastIndexOf('\\') + 1);
        return int.Parse(path.Split(new char[]
        {
            '-'
        })[0]);
    }

    /// <summary>
    /// Writes the document opening through the subclass hooks and then opens the content container
    /// with containerId. The offsets are reset so a new document starts at the top. It must come
    /// before any block callbacks.
    /// </summary>
    public void WriteDocumentPrologue()
    {
        this.OpenDocument();
        this.WriteHead();
        this.tagBuilder.png(this.DocumentTitle).png();
        this.WriteFooter();
        this.tagBuilder.pnh(this.containerId).pnb().pni();
        this.previousHeight = 0f;
        this.verticalOffset = 0f;
    }

    /// <summary>
    /// Writes two HtmlElement objects, each configured through kft, kfl and kez, just before the
    /// document closes.
    /// </summary>
    private void WriteTrailingElements()
    {
        HtmlElement element = new HtmlElement();
        element.kft("");
        element.kfl("");
        element.kez("");
        HtmlElement element2 = new HtmlElement();
        element2.kft("");
        element2.kfl("");
        element2.kez("");
        this.tagBuilder.pna("", element).pna("", element2);
    }

    /// <summary>
    /// Ends the document that WriteDocumentPrologue started. The two pnb calls close two open
    /// elements after the trailing elements are written, and then ExportSession.abut(0) is called.
    /// </summary>
    public void CloseDocumentSections()
    {
        this.WriteTrailingElements();
        this.tagBuilder.pnb().pnb();
        ExportSession.abut(0);
    }

    /// <summary>
    /// BeginPage, EndLine, SetMargins, SetClipBounds, OnDocumentEnd and OnPageFinish accept their
    /// callbacks and write nothing.
    /// </summary>
    public void BeginPage(float A_0, float A_1)
    {
    }
    /// <summary>
    /// Active only when context.pmw() is true. It moves verticalOffset down by the previous line's
    /// extent: the tallest graphic since the last line when context.pmx() is true, otherwise the
    /// previous line height. For example, lines of height 12 and then 14 with pmx false leave the
    /// offset at 0 and then 12. It then stores A_1 and resets the graphic maximum.
    /// </summary>
    public void BeginLine(float A_0, float A_1, ColumnLayout A_2)
    {
        if (!this.context.pmw())
        {
            return;
        }
        if (this.context.pmx())
        {
            this.verticalOffset += this.maxGraphicHeight;
        }
        else
        {
            this.verticalOffset += this.previousHeight;
        }
        this.previousHeight = A_1;
        this.maxGraphicHeight = 0f;
    }
    public void EndLine()
    {
    }

    public void SetMargins(float A_0, float A_1, float A_2, float A_3)
    {
    }

    /// <summary>
    /// Same decision tree as BeginBlock, but the positioned branch also writes a Clip property
    /// built from A_1.
    /// </summary>
    public void BeginClippedBlock(ColumnLayout A_0, RectangleF A_1)
    {
        // When A_0.aoeh() is 0, this switches to paragraph mode and opens a paragraph at once,
        // without the list-closing step below.
        if (A_0.aoeh() == 0)
        {
            this.SetParagraphMode();
            this.tagBuilder.pnj();
            return;
        }
        string text = string.Empty;
        // The clip text is built only for a non-empty rectangle, from Y, Width, Height and X in
        // that order. For RectangleF.Empty the Clip property gets an empty string.
        if (A_1 != RectangleF.Empty)
        {
            text = string.Concat(new object[]
            {
                "",
                A_1.Y,
                "",
                A_1.Width,
                "",
                A_1.Height,
                "",
                A_1.X,
                ""
            });
        }
        // When context.pmw() is true, the block is positioned absolutely at the layout's Y and X
        // through CssFormatter.adxn, and exportType is left unchanged.
        if (this.context.pmw())
        {
            this.tagBuilder.pnh().pnd().pna(HtmlListStyle.Position, "").pna(HtmlListStyle.Top, CssFormatter.adxn((float)A_0.aoej(FormatAttributeEnum.Y))).pna(HtmlListStyle.Left, CssFormatter.adxn((float)A_0.aoej(FormatAttributeEnum.X))).pna(HtmlListStyle.Clip, text).pne();
            return;
        }
        if (A_0.aoei(FormatAttributeEnum.ListStyleName))
        {
            this.BeginListItem(A_0);
            this.tagBuilder.pnm();
            return;
        }
        // A non-list block that follows list items closes the open list first, then switches to
        // paragraph mode before opening the paragraph.
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            this.CloseList();
        }
        if (this.ExportType != HtmlDocumentExportType.Paragraph)
        {
            this.SetParagraphMode();
        }
        this.tagBuilder.pnj();
    }
    /// <summary>
    /// Opens one block for layout A_0. This is a positioned container when context.pmw() is true, a
    /// list item when the layout names a list style, and otherwise a paragraph, closing any open
    /// list first.
    /// </summary>
    public void BeginBlock(ColumnLayout A_0)
    {
        if (A_0.aoeh() == 0)
        {
            this.SetParagraphMode();
            this.tagBuilder.pnj();
            return;
        }
        if (this.context.pmw())
        {
            this.tagBuilder.pnh().pnd().pna(HtmlListStyle.Position, "").pna(HtmlListStyle.Top, CssFormatter.adxn((float)A_0.aoej(FormatAttributeEnum.Y))).pna(HtmlListStyle.Left, CssFormatter.adxn((float)A_0.aoej(FormatAttributeEnum.X))).pne();
            return;
        }
        if (A_0.aoei(FormatAttributeEnum.ListStyleName))
        {
            this.BeginListItem(A_0);
            this.tagBuilder.pnm();
            return;
        }
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            this.CloseList();
        }
        if (this.ExportType != HtmlDocumentExportType.Paragraph)
        {
            this.SetParagraphMode();
        }
        this.tagBuilder.pnj();
    }
    /// <summary>
    /// Opens a list only when none is open, so consecutive items share one list element. The style
    /// named by the layout decides the list kind: pnk for Numbered, pnl for every other type. An
    /// unregistered name throws from FindListStyle.
    /// </summary>
    private void BeginListItem(ColumnLayout A_0)
    {
        if (this.ExportType == HtmlDocumentExportType.List)
        {
            return;
        }
        this.SetListMode();
        string text = (string)A_0.aoej(FormatAttributeEnum.ListStyleName);
        ListStyleEntry entry = this.FindListStyle(text);
        if (entry.ListType() != ListType.Numbered)
        {
            this.tagBuilder.pnl();
            return;
        }
        this.tagBuilder.pnk();
    }

    private void CloseList()
    {
        this.tagBuilder.pnb();
    }
    public void EndSection()
    {
        this.tagBuilder.pnb();
    }
    public void SetClipBounds(RectangleF A_0)
    {
    }
    public void OnDocumentEnd()
    {
    }

    /// <summary>
    /// Adds a style entry. Duplicate names are kept, and FindListStyle returns the first one.
    /// </summary>
    public void AddListStyle(ListType A_0, string A_1)
    {
        if (this.listStyles == null)
        {
            this.listStyles = new ArrayList();
        }
        this.listStyles.Add(new ListStyleEntry(A_0, A_1));
    }

    /// <summary>
    /// Adds numbering A_0 to the most recently added style, so it must follow at least one
    /// AddListStyle call. A_1 is not used.
    /// </summary>
    public void AddListItem(int A_0, ColumnLayout A_1)
    {
        ListStyleEntry entry = (ListStyleEntry)this.listStyles[this.listStyles.Count - 1];
        entry.AddItem(new ListNumbering(A_0));
    }
    public void OnPageFinish()
    {
    }
    /// <summary>
    /// Calls pnq each time, but writes the style element only on the first call per instance.
    /// </summary>
    public void WriteTextStyle(ColumnLayout A_0)
    {
        this.tagBuilder.pnq();
        if (!this.styleWritten)
        {
            HtmlElement style = new HtmlElement();
            this.tagBuilder.pna("", style);
            this.styleWritten = true;
        }
    }
    public void FlushElement()
    {
        this.tagBuilder.pnb();
    }

    /// <summary>
    /// Opens a row whose style sets Height from A_0 and a VerticalAlign value. The layout argument
    /// is not used.
    /// </summary>
    public void BeginRow(float A_0, ColumnLayout A_1)
    {
        this.tagBuilder.pnr().pnd().pna(HtmlListStyle.Height, CssFormatter.adxn(A_0)).pna(HtmlListStyle.VerticalAlign, "").pne();
    }
    public void CloseLine()
    {
        this.tagBuilder.pnc();
    }

    /// <summary>
    /// Opens a cell with Width from A_0. A_1 and A_2 are not used.
    /// </summary>
    public void BeginCell(float A_0, ColumnLayout A_1, bool A_2)
    {
        this.tagBuilder.pns().pnd().pna(HtmlListStyle.Width, CssFormatter.adxn(A_0)).pne();
    }
    public void EndElementBlock()
    {
        this.tagBuilder.pnc();
    }

    /// <summary>
    /// The trailing int argument is ignored. WriteStyledParagraph and WriteStyledSpan wrap the same
    /// output in a pnt or pnu element that pnb closes.
    /// </summary>
    public void WriteStyledText(string A_0, string A_1, float A_2, bool A_3, bool A_4, Color A_5, int A_6)
    {
        this.WriteText(A_0, A_1, A_2, A_3, A_4, A_5);
    }

    public void WriteStyledParagraph(string A_0, string A_1, float A_2, bool A_3, bool A_4, Color A_5, int A_6)
    {
        this.tagBuilder.pnt();
        this.WriteText(A_0, A_1, A_2, A_3, A_4, A_5);
        this.tagBuilder.pnb();
    }

    public void WriteStyledSpan(string A_0, string A_1, float A_2, bool A_3, bool A_4, Color A_5, int A_6)
    {
        this.tagBuilder.pnu();
        this.WriteText(A_0, A_1, A_2, A_3, A_4, A_5);
        this.tagBuilder.pnb();
    }

    /// <summary>
    /// Works out bold and italic in three steps. It starts with the ScaledFont's own flags. If a
    /// flag is false and Font() is present, it falls back to wxo or wxp. Finally ResolveFontFamily
    /// may set a flag from markers in the family name. A flag can only change from false to true,
    /// never back.
    /// </summary>
    public void WriteRunText(string A_0, ScaledFont A_1, Color A_2, int A_3)
    {
        bool bold = A_1.IsBold();
        bool italic = A_1.IsItalic();
        if (A_1.Font() != null)
        {
            if (!bold)
            {
                bold = A_1.Font().wxo();
            }
            if (!italic)
            {
                italic = A_1.Font().wxp();
            }
        }
        string text = this.ResolveFontFamily(A_1, ref bold, ref italic);
        this.WriteText(A_0, text, A_1.Size(), bold, italic, A_2);
    }

    /// <summary>
    /// Unlike WriteRunText, this writes FamilyName() as it stands and uses only the ScaledFont's
    /// own bold and italic flags. WriteRunSpan does the same inside a pnu element.
    /// </summary>
    public void WriteRunParagraph(string A_0, ScaledFont A_1, Color A_2, int A_3)
    {
        this.tagBuilder.pnt();
        this.WriteText(A_0, A_1.FamilyName(), A_1.Size(), A_1.IsBold(), A_1.IsItalic(), A_2);
        this.tagBuilder.pnb();
    }
    public void WriteRunSpan(string A_0, ScaledFont A_1, Color A_2, int A_3)
    {
        this.tagBuilder.pnu();
        this.WriteText(A_0, A_1.FamilyName(), A_1.Size(), A_1.IsBold(), A_1.IsItalic(), A_2);
        this.tagBuilder.pnb();
    }

    /// <summary>
    /// Opens a text element whose style sets FontSize through CssFormatter.adxn, FontFamily as
    /// given, and Color through CssFormatter.adxm. FontWeight and FontStyle are added only for true
    /// flags. A_0 is then written as content and the element is closed.
    /// </summary>
    private void WriteText(string A_0, string A_1, float A_2, bool A_3, bool A_4, Color A_5)
    {
        this.tagBuilder.pnp().pnd().pna(HtmlListStyle.FontSize, CssFormatter.adxn(A_2)).pna(HtmlListStyle.FontFamily, A_1).pna(HtmlListStyle.Color, CssFormatter.adxm(A_5));
        if (A_3)
        {
            this.tagBuilder.pna(HtmlListStyle.FontWeight, "");
        }
        if (A_4)
        {
            this.tagBuilder.pna(HtmlListStyle.FontStyle, "");
        }
        this.tagBuilder.pne().pna(A_0).pnb();
    }
    /// <summary>
    /// With IsEmbedImage set, the bytes are inlined as base64 after a prefix. Otherwise they are
    /// saved as a file and the returned reference is used. The position A_0 is written as given,
    /// without verticalOffset. The three flags and the layout are not used.
    /// </summary>
    public void WriteImage(PointF A_0, SizeF A_1, byte[] A_2, bool A_3, bool A_4, bool A_5, ColumnLayout A_6)
    {
        string text;
        if (this.context.pmv().IsEmbedImage)
        {
            text = "" + Convert.ToBase64String(A_2);
        }
        else
        {
            this.imageWriter.SaveImage(A_2, ImageFileWriter.ResourceFormat.Image, out text);
        }
        this.tagBuilder.png(text, A_1, "", A_0);
    }

    /// <summary>
    /// Adds the running verticalOffset to Y. PointF is a struct, so the caller's point is
    /// unchanged. The bytes are always saved as an SVG file, whatever IsEmbedImage says.
    /// </summary>
    public void WriteSvgImage(PointF A_0, SizeF A_1, byte[] A_2, int A_3)
    {
        A_0.Y += this.verticalOffset;
        string url;
        this.imageWriter.SaveImage(A_2, ImageFileWriter.ResourceFormat.Svg, out url);
        this.tagBuilder.pna(url, A_1, "", A_0, A_3);
    }

    /// <summary>
    /// Pulls verticalOffset back for the first graphic on a line. A_1 is set true only when
    /// context.pmw() and context.pmx() are true and no graphic height has been recorded since the
    /// last BeginLine. For example, with pendingBounds at Y 5 and height 20 and A_0 of 8, the
    /// offset drops by 5 and 20 is recorded. With pendingBounds empty, it drops by 8.
    /// </summary>
    private void AdjustOffset(float A_0, out bool A_1)
    {
        A_1 = false;
        if (!this.context.pmw())
        {
            return;
        }
        if (!this.context.pmx())
        {
            return;
        }
        if (this.maxGraphicHeight != 0f)
        {
            return;
        }
        A_1 = true;
        if (!this.pendingBounds.IsEmpty && this.pendingBounds.Y < A_0)
        {
            this.verticalOffset -= this.pendingBounds.Y;
            this.UpdateMaxHeight(this.pendingBounds.Height);
            return;
        }
        this.verticalOffset -= A_0;
    }

    /// <summary>
    /// Keeps the largest height seen, and only in the mode where BeginLine advances by it: pmw and
    /// pmx both true.
    /// </summary>
    private void UpdateMaxHeight(float A_0)
    {
        if (this.context.pmw() && this.context.pmx())
        {
            this.maxGraphicHeight = Math.Max(this.maxGraphicHeight, A_0);
        }
    }

    /// <summary>
    /// Repeats the unit string A_0 times. For zero or a negative count the loop does not run and
    /// the base string is returned.
    /// </summary>
    private static string Indent(int A_0)
    {
        string text = "";
        for (int i = 0; i < A_0; i++)
        {
            text += "";
        }
        return text;
    }

    /// <summary>
    /// Wraps the curve data from BuildBezierPath in the element text, indented to depth A_3.
    /// </summary>
    private static string BuildBezierElement(int A_0, Canvas4 A_1, BezierCommand A_2, int A_3)
    {
        StringBuilder stringBuilder = new StringBuilder("" + HtmlDocumentWriter.Indent(A_3) + "");
        stringBuilder.Append(HtmlDocumentWriter.BuildBezierPath(A_0, A_1, A_2) + "");
        stringBuilder.Append("");
        stringBuilder.Append("");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one curve from the four points of aqef(). The last argument is false only when A_0,
    /// the segment's index, is 0. The canvas argument is not used.
    /// </summary>
    private static string BuildBezierPath(int A_0, Canvas4 A_1, BezierCommand A_2)
    {
        ContentWriter4 writer = new ContentWriter4();
        writer.WriteCurveTo(A_2.aqef().aszv(), A_2.aqef().aszw(), A_2.aqef().aszx(), A_2.aqef().aszz(), A_0 != 0);
        return writer.GetText();
    }

    /// <summary>
    /// Only the first point of the segment at index 0 is a move-to. Every other point, including
    /// the first point of later segments, is a line-to, so consecutive segments join into one
    /// outline. For example, segment 2 with points p and q gives two line-tos.
    /// </summary>
    private static string BuildPolylinePath(int A_0, Canvas4 A_1, PathElement A_2)
    {
        ContentWriter4 writer = new ContentWriter4();
        for (int i = 0; i < A_2.adle().Count; i++)
        {
            PointF value = (PointF)A_2.adle()[i];
            if (A_0 != 0 || i != 0)
            {
                writer.WriteLineTo(value);
            }
            else
            {
                writer.WriteMoveTo(value);
            }
        }
        return writer.GetText();
    }

    /// <summary>
    /// Joins the three components abhi, abhj and abhk, each formatted by NumberFormatter3.atgf, in
    /// that order.
    /// </summary>
    private static string FormatColor(ColorValue A_0)
    {
        string text = "";
        text += NumberFormatter3.atgf(A_0.abhi());
        text += NumberFormatter3.atgf(A_0.abhj());
        text += NumberFormatter3.atgf(A_0.abhk());
        return text;
    }

    /// <summary>
    /// Builds the SVG text for one path. It adds an optional transform, an optional clip path,
    /// outline data from its figures and segments, and, when A_2 is true, stroke, fill and opacity
    /// attributes. Clip-path and gradient definitions go into the static sharedDefinitions rather
    /// than the returned text.
    /// </summary>
    private static string BuildPathElement(Canvas4 A_0, ChartPath A_1, bool A_2, int A_3)
    {
        StringBuilder stringBuilder = new StringBuilder("");
        stringBuilder.Append("" + HtmlDocumentWriter.Indent(A_3) + "");
        // When TransformMatrix.alhv(Primary(), null) is true, the six matrix values alho through
        // alht are written in that order with formatCulture.
        if (TransformMatrix.alhv(A_1.Primary(), (TransformMatrix)null))
        {
            stringBuilder.Append(string.Concat(new string[]
            {
                "",
                A_1.Primary().alho().ToString(HtmlDocumentWriter.formatCulture),
                "",
                A_1.Primary().alhp().ToString(HtmlDocumentWriter.formatCulture),
                "",
                A_1.Primary().alhq().ToString(HtmlDocumentWriter.formatCulture),
                "",
                A_1.Primary().alhr().ToString(HtmlDocumentWriter.formatCulture),
                "",
                A_1.Primary().alhs().ToString(HtmlDocumentWriter.formatCulture),
                "",
                A_1.Primary().alht().ToString(HtmlDocumentWriter.formatCulture),
                ""
            }));
        }
        // A clip path takes the next counter value as its id, which the element references. The
        // clip path's own outline is built recursively with A_2 false, so it carries no stroke or
        // fill, and is added to sharedDefinitions one and two levels deeper.
        if (A_1.__n4e07408562bedb8b60ce05c1() != null)
        {
            HtmlDocumentWriter.clipPathCounter++;
            stringBuilder.Append("" + HtmlDocumentWriter.clipPathCounter + "");
            HtmlDocumentWriter.sharedDefinitions = string.Concat(new object[]
            {
                HtmlDocumentWriter.sharedDefinitions,
                HtmlDocumentWriter.Indent(A_3 + 1),
                "",
                HtmlDocumentWriter.clipPathCounter,
                ""
            });
            HtmlDocumentWriter.sharedDefinitions += HtmlDocumentWriter.BuildPathElement(A_0, A_1.__n4e07408562bedb8b60ce05c1(), false, A_3 + 2);
            HtmlDocumentWriter.sharedDefinitions = HtmlDocumentWriter.sharedDefinitions + HtmlDocumentWriter.Indent(A_3 + 1) + "";
        }
        stringBuilder.Append("");
        // Inside a PathFigure2 the segment index restarts at 0, so each figure starts with a
        // move-to. Segments held directly by the path use the path-level index instead.
        for (int index = 0; index < A_1.izn(); index++)
        {
            if (A_1.izm(index) is PathFigure2)
            {
                PathFigure2 figure = (PathFigure2)A_1.izm(index);
                PathFigure2 previous = null;
                if (index > 0)
                {
                    previous = (PathFigure2)A_1.izm(index - 1);
                }
                if (previous != null)
                {
                    previous.olg();
                }
                for (int i = 0; i < figure.izn(); i++)
                {
                    if (figure.izm(i) is BezierCommand)
                    {
                        stringBuilder.Append(HtmlDocumentWriter.BuildBezierPath(i, A_0, (BezierCommand)figure.izm(i)));
                    }
                    if (figure.izm(i) is PathElement)
                    {
                        stringBuilder.Append(HtmlDocumentWriter.BuildPolylinePath(i, A_0, (PathElement)figure.izm(i)));
                    }
                }
                // When the figure's olg() returns true, a closing marker is added after the
                // figure's segments.
                if (figure.olg())
                {
                    stringBuilder.Append("");
                }
            }
            else
            {
                if (A_1.izm(index) is BezierCommand)
                {
                    stringBuilder.Append(HtmlDocumentWriter.BuildBezierPath(index, A_0, (BezierCommand)A_1.izm(index)));
                }
                if (A_1.izm(index) is PathElement)
                {
                    stringBuilder.Append(HtmlDocumentWriter.BuildPolylinePath(index, A_0, (PathElement)A_1.izm(index)));
                }
            }
        }
        stringBuilder.Append("");
        // The recursive clip-path call passes false and stops here, after the outline.
        if (!A_2)
        {
            stringBuilder.Append("");
            return stringBuilder.ToString();
        }
        // Both opacities start at 1, and each is written only when it ends up different from 1.
        float strokeOpacity = 1f;
        float fillOpacity = 1f;
        // A stroke is written only when the pen izw, its brush yzn, and a colour accepted by
        // ColorValue.abhk(…, null) are all present. The colour components are followed by the
        // width yzh. The opacity is abhh divided by 255, so 128 gives about 0.502.
        if (A_1.izw() != null && A_1.izw().yzn() != null && ColorValue.abhk(((BrushHandle)A_1.izw().yzn()).abbd(), (ColorValue)null))
        {
            stringBuilder.Append("" + NumberFormatter3.atgf(((BrushHandle)A_1.izw().yzn()).abbd().abhi()) + NumberFormatter3.atgf(((BrushHandle)A_1.izw().yzn()).abbd().abhj()) + NumberFormatter3.atgf(((BrushHandle)A_1.izw().yzn()).abbd().abhk()) + "");
            stringBuilder.Append("" + A_1.izw().yzh() + "");
            if (((BrushHandle)A_1.izw().yzn()).abbd().abhh() != 1)
            {
                strokeOpacity = ((BrushHandle)A_1.izw().yzn()).abbd().abhh() / 255f;
            }
            // Only Square and Round caps add an attribute. Other caps leave the default.
            LineCap lineCap = A_1.izw().yzj();
            switch (lineCap)
            {
            case LineCap.Square:
                stringBuilder.Append("");
                break;
            case LineCap.Round:
                stringBuilder.Append("");
                break;
            }
            // The dash array values go through Convert.ToString, which follows the thread culture
            // that RenderSvg replaces while rendering, with a separator before each value after
            // the first.
            if (A_1.izw().yzs().Length > 0)
            {
                stringBuilder.Append("");
                for (int i = 0; i < A_1.izw().yzs().Length; i++)
                {
                    if (i > 0)
                    {
                        stringBuilder.Append("");
                    }
                    stringBuilder.Append(Convert.ToString(A_1.izw().yzs()[i]));
                }
                stringBuilder.Append("");
            }
        }
        else
        {
            stringBuilder.Append("");
        }
        // Fill depends on izy(). Null writes its own literal, and a BrushHandle gives a colour, an
        // opacity and a fill rule for Alternate or Winding. An AxialShading becomes a gradient
        // definition, and any other object adds no fill attribute.
        if (A_1.izy() == null)
        {
            stringBuilder.Append("");
        }
        else if (A_1.izy() is BrushHandle)
        {
            stringBuilder.Append("" + NumberFormatter3.atgf(((BrushHandle)A_1.izy()).abbd().abhi()) + NumberFormatter3.atgf(((BrushHandle)A_1.izy()).abbd().abhj()) + NumberFormatter3.atgf(((BrushHandle)A_1.izy()).abbd().abhk()) + "");
            if (((BrushHandle)A_1.izy()).abbd().abhh() != 1)
            {
                fillOpacity = ((BrushHandle)A_1.izy()).abbd().abhh() / 255f;
            }
            FillMode windingModeOutline = A_1.izz();
            switch (windingModeOutline)
            {
            case FillMode.Alternate:
                stringBuilder.Append("");
                break;
            case FillMode.Winding:
                stringBuilder.Append("");
                break;
            }
        }
        else if (A_1.izy() is AxialShading)
        {
            AxialShading shading = A_1.izy() as AxialShading;
            // The gradient id is the current length of sharedDefinitions plus one. The definitions
            // grow with every gradient, so each later gradient gets a larger id. For example, an
            // empty store gives id 1, and after 240 characters have been added the next id is 241.
            string gradientId = (HtmlDocumentWriter.sharedDefinitions.Length + 1).ToString();
            string gradient = HtmlDocumentWriter.Indent(1) + "";
            if (TransformMatrix.alhv(shading.rwc(), (TransformMatrix)null))
            {
                gradient = string.Concat(new string[]
                {
                    gradient,
                    "",
                    shading.rwc().alho().ToString(HtmlDocumentWriter.formatCulture),
                    "",
                    shading.rwc().alhp().ToString(HtmlDocumentWriter.formatCulture),
                    "",
                    shading.rwc().alhq().ToString(HtmlDocumentWriter.formatCulture),
                    "",
                    shading.rwc().alhr().ToString(HtmlDocumentWriter.formatCulture),
                    "",
                    shading.rwc().alhs().ToString(HtmlDocumentWriter.formatCulture),
                    "",
                    shading.rwc().alht().ToString(HtmlDocumentWriter.formatCulture),
                    ""
                });
            }
            // The gradient's coordinates come from the adsk() bounds, using Left, Bottom and
            // Height, formatted with formatCulture.
            gradient = string.Concat(new string[]
            {
                gradient,
                "",
                gradientId,
                "",
                shading.adsk().Left.ToString(HtmlDocumentWriter.formatCulture),
                "",
                shading.adsk().Bottom.ToString(HtmlDocumentWriter.formatCulture),
                "",
                shading.adsk().Left.ToString(HtmlDocumentWriter.formatCulture),
                shading.adsk().Bottom.ToString(HtmlDocumentWriter.formatCulture),
                "",
                shading.adsk().Left.ToString(HtmlDocumentWriter.formatCulture),
                shading.adsk().Height.ToString(HtmlDocumentWriter.formatCulture),
                ""
            });
            // The two stops use the adsl and adsn colours, in that order.
            gradient = string.Concat(new string[]
            {
                gradient,
                "",
                HtmlDocumentWriter.Indent(2),
                "",
                HtmlDocumentWriter.FormatColor(shading.adsl()),
                ""
            });
            gradient = string.Concat(new string[]
            {
                gradient,
                "",
                HtmlDocumentWriter.Indent(2),
                "",
                HtmlDocumentWriter.FormatColor(shading.adsn()),
                ""
            });
            gradient = gradient + "" + HtmlDocumentWriter.Indent(1) + "";
            HtmlDocumentWriter.sharedDefinitions = HtmlDocumentWriter.sharedDefinitions + gradient + "";
            stringBuilder.Append("" + gradientId + "");
        }
        // When stroke and fill opacity are equal and not 1, one combined attribute is written.
        // Otherwise each opacity that differs from 1 gets its own attribute.
        if (strokeOpacity == fillOpacity && fillOpacity != 1f)
        {
            stringBuilder.Append("" + fillOpacity + "");
        }
        else
        {
            if (strokeOpacity != 1f)
            {
                stringBuilder.Append("" + strokeOpacity.ToString(HtmlDocumentWriter.formatCulture) + "");
            }
            if (fillOpacity != 1f)
            {
                stringBuilder.Append("" + fillOpacity.ToString(HtmlDocumentWriter.formatCulture) + "");
            }
        }
        stringBuilder.Append("");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns A_1 unchanged. Every Y written by BuildPointList and BuildTextElement passes through
    /// it.
    /// </summary>
    private static float TransformY(Canvas4 A_0, float A_1)
    {
        return A_1;
    }

    /// <summary>
    /// Lists each point's X and Y, formatted with formatCulture, in the segment's order.
    /// </summary>
    private static string BuildPointList(Canvas4 A_0, PathElement A_1)
    {
        StringBuilder stringBuilder = new StringBuilder("");
        for (int i = 0; i < A_1.adle().Count; i++)
        {
            PointF pointF = (PointF)A_1.adle()[i];
            stringBuilder.Append(pointF.X.ToString(HtmlDocumentWriter.formatCulture) + "" + HtmlDocumentWriter.TransformY(A_0, pointF.Y).ToString(HtmlDocumentWriter.formatCulture) + "");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds the polyline element at indent A_2 from the segment's point list.
    /// </summary>
    private static string BuildPolyline(Canvas4 A_0, PathElement A_1, int A_2)
    {
        string text = "" + HtmlDocumentWriter.Indent(A_2) + "" + HtmlDocumentWriter.BuildPointList(A_0, A_1);
        text += "";
        text += "";
        text += "";
        return text;
    }

    /// <summary>
    /// Builds a text element at indent A_2 through a ContentWriter4 chain. The chain adds the
    /// optional transform, the position from jaz() with Y passed through TransformY, then the
    /// colour from jax() and the family, italic, bold and size from jaw(). The string is passed
    /// through WriteSanitized before the scope ends.
    /// </summary>
    private static string BuildTextElement(Canvas4 A_0, TextElement A_1, int A_2)
    {
        ContentWriter4 writer = new ContentWriter4();
        writer.WriteSeparator().WriteSequence(A_2).WriteRestore();
        if (TransformMatrix.alhv(A_1.Primary(), (TransformMatrix)null))
        {
            writer.WriteMatrix(A_1.Primary());
        }
        writer.WriteNamedNumber("", A_1.jaz().X).WriteNamedNumber("", HtmlDocumentWriter.TransformY(A_0, A_1.jaz().Y));
        ContentWriterChain chain = writer.BeginChain();
        chain.SetColor(A_1.jax());
        chain.SetName(A_1.jaw().FamilyName());
        if (A_1.jaw().IsItalic())
        {
            chain.WriteOperator("");
        }
        if (A_1.jaw().IsBold())
        {
            chain.WriteRaw("");
        }
        chain.EndText().WriteNamedNumber("", A_1.jaw().Size()).WriteStroke().WriteSeparator().WriteSanitized(A_1.__n482d9673cfee5de391f97fde()).WriteSeparator().WriteSequence(A_2).EndScope();
        return writer.GetText();
    }

    /// <summary>
    /// Copies a region into a new bitmap by drawing the source shifted by minus X and minus Y, so
    /// the region's corner lands at the origin. For example, a rectangle at (10, 20) sized 100 by
    /// 50 gives a 100 by 50 bitmap with the source drawn at (-10, -20). Convert.ToInt32 rounds the
    /// size to the nearest integer.
    /// </summary>
    internal static Bitmap Crop(Bitmap A_0, RectangleF A_1)
    {
        Bitmap bitmap = new Bitmap(Convert.ToInt32(A_1.Width), Convert.ToInt32(A_1.Height));
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.DrawImage(A_0, -A_1.X, -A_1.Y);
        return bitmap;
    }

    /// <summary>
    /// Builds an image element at the position from ahew() and the size from ahfa(), with the data
    /// inlined as base64. Without a colour space, or when its adsv() returns true, the original
    /// bytes are used. Otherwise the bitmap is cropped to the bounds that adsv(bounds) returns and
    /// re-encoded as PNG.
    /// </summary>
    private static string BuildImageElement(Canvas4 A_0, ImageElement2 A_1, int A_2)
    {
        Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream(A_1.ahfd()));
        StringBuilder stringBuilder = new StringBuilder("" + HtmlDocumentWriter.Indent(A_2) + "");
        SizeF sizeF = A_1.ahfa();
        float width = sizeF.Width;
        sizeF = A_1.ahfa();
        float height = sizeF.Height;
        stringBuilder.Append(string.Concat(new string[]
        {
            "",
            A_1.ahew().X.ToString(HtmlDocumentWriter.formatCulture),
            "",
            A_1.ahew().Y.ToString(HtmlDocumentWriter.formatCulture),
            ""
        }));
        stringBuilder.Append("");
        string value = "";
        if (A_1.ahff() == null || A_1.ahff().adsv())
        {
            value = Convert.ToBase64String(A_1.ahfd());
        }
        else
        {
            ColorSpace2 colorSpace = A_1.ahff();
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF bounds = bitmap.GetBounds(ref unit);
            A_1.ahfc();
            bounds = colorSpace.adsv(bounds);
            Bitmap image = HtmlDocumentWriter.Crop(bitmap, bounds);
            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, ImageFormat.Png);
            value = Convert.ToBase64String(memoryStream.ToArray());
        }
        stringBuilder.Append("");
        stringBuilder.Append("");
        stringBuilder.Append(value + "");
        stringBuilder.Append(string.Concat(new string[]
        {
            "",
            width.ToString(HtmlDocumentWriter.formatCulture),
            "",
            height.ToString(HtmlDocumentWriter.formatCulture),
            ""
        }));
        stringBuilder.Append("");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds a group at indent A_2, with every child written one level deeper and nested
    /// LayoutNode children handled by recursion. The type checks are independent ifs, not else-ifs,
    /// so an object matching several types is written once for each match. Children of other types
    /// are left out.
    /// </summary>
    private static string BuildGroupElement(Canvas4 A_0, LayoutNode A_1, int A_2)
    {
        ContentWriter4 writer = new ContentWriter4();
        writer.WriteSeparator().WriteSequence(A_2).WriteSave();
        writer.WriteStroke();
        for (int i = 0; i < A_1.izn(); i++)
        {
            if (A_1.izm(i) is BezierCommand)
            {
                writer.Write(HtmlDocumentWriter.BuildBezierElement(i, A_0, (BezierCommand)A_1.izm(i), A_2 + 1));
            }
            if (A_1.izm(i) is ChartPath)
            {
                writer.Write(HtmlDocumentWriter.BuildPathElement(A_0, (ChartPath)A_1.izm(i), true, A_2 + 1));
            }
            if (A_1.izm(i) is PathElement)
            {
                writer.Write(HtmlDocumentWriter.BuildPolyline(A_0, (PathElement)A_1.izm(i), A_2 + 1));
            }
            if (A_1.izm(i) is TextElement)
            {
                writer.Write(HtmlDocumentWriter.BuildTextElement(A_0, (TextElement)A_1.izm(i), A_2 + 1));
            }
            if (A_1.izm(i) is LayoutNode)
            {
                writer.Write(HtmlDocumentWriter.BuildGroupElement(A_0, (LayoutNode)A_1.izm(i), A_2 + 1));
            }
            if (A_1.izm(i) is ImageElement2)
            {
                writer.Write(HtmlDocumentWriter.BuildImageElement(A_0, (ImageElement2)A_1.izm(i), A_2 + 1));
            }
        }
        writer.WriteSeparator().WriteSequence(A_2).EndScope();
        return writer.GetText();
    }

    /// <summary>
    /// Only an argument whose runtime type is Canvas4[] is rendered. Any other array gives an empty
    /// result. The thread culture is replaced for the loop and restored after it, so
    /// culture-sensitive formatting while rendering, such as the width and height concatenation,
    /// follows the replacement.
    /// </summary>
    public static string[] RenderSvg(object[] A_0)
    {
        Canvas4[] array = new Canvas4[0];
        if (A_0 is Canvas4[])
        {
            array = A_0 as Canvas4[];
        }
        CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("");
        string[] result = new string[array.Length];
        for (int index = 0; index < array.Length; index++)
        {
            Canvas4 canvas = array[index];
            float width = canvas.aasd();
            float height = canvas.aase();
            string text3 = "";
            text3 += "";
            text3 += "";
            // Width and height attributes are written only for positive canvas sizes.
            if (width > 0f)
            {
                text3 = string.Concat(new object[]
                {
                    text3,
                    "",
                    width,
                    ""
                });
            }
            if (height > 0f)
            {
                text3 = string.Concat(new object[]
                {
                    text3,
                    "",
                    height,
                    ""
                });
            }
            text3 += "";
            int depth = 0;
            // Only LayoutNode children of the canvas are rendered, each starting at depth 0.
            for (int i = 0; i < canvas.izn(); i++)
            {
                if (canvas.izm(i) is LayoutNode)
                {
                    text3 += HtmlDocumentWriter.BuildGroupElement(canvas, (LayoutNode)canvas.izm(i), depth);
                }
            }
            // The accumulated definitions follow the canvas content and are written only when the
            // store is not empty.
            if (HtmlDocumentWriter.sharedDefinitions != "")
            {
                text3 += "";
                text3 += HtmlDocumentWriter.sharedDefinitions;
                text3 += "";
            }
            text3 += "";
            result[index] = text3;
        }
        Thread.CurrentThread.CurrentCulture = currentCulture;
        return result;
    }

    /// <summary>
    /// Renders a graphics tree to SVG, saves it as a file and references it at the origin. It runs
    /// only when context.pmw() is true and the node has children. The canvas size is the bounds'
    /// Right and Bottom converted by UnitConverter.alwp. The scale factors map the original bounds
    /// onto that size: if alwp turns 100 into 133, the X factor is 1.33. In pmx mode, alhv is first
    /// given minus maxGraphicHeight.
    /// </summary>
    public void WriteGraphics(LayoutNode A_0, Hashtable A_1)
    {
        if (!this.context.pmw())
        {
            return;
        }
        if (!this.ContainsNested(A_0))
        {
            return;
        }
        RectangleF rectangleF = new BoundsCalculator2().__nf5ca38f748a1d6eaf726b8a4(A_0);
        float num2 = (float)UnitConverter.alwp(rectangleF.Right);
        float num3 = (float)UnitConverter.alwp(rectangleF.Bottom);
        Canvas4 canvas = new Canvas4(num2, num3);
        TransformMatrix matrix = new TransformMatrix();
        if (this.context.pmx())
        {
            matrix.alhv(0f, -this.maxGraphicHeight);
        }
        matrix.alhx(num2 / rectangleF.Right, num3 / rectangleF.Bottom);
        A_0.Marker(matrix);
        canvas.__n454f63ac30c8322997ef025e(A_0);
        string text = HtmlDocumentWriter.RenderSvg(new Canvas4[]
        {
            canvas
        })[0];
        // After a regex replacement, the markup is parsed as XML with no resolver, so no external
        // entity or DTD is fetched. One node, selected through the namespace manager, is kept as
        // the saved text.
        Regex regex = new Regex("");
        text = regex.Replace(text, "");
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(text);
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        xmlNamespaceManager.AddNamespace("", "");
        text = xmlDocument.SelectSingleNode("", xmlNamespaceManager).OuterXml;
        // The kept markup is encoded as UTF-8 and saved as an SVG resource. Its reference is
        // written with an empty size at (0, 0), and the graphic's bottom is recorded as the line's
        // graphic height.
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        string text2;
        this.imageWriter.SaveImage(bytes, ImageFileWriter.ResourceFormat.Svg, out text2);
        this.tagBuilder.pna(text2, SizeF.Empty, "", new PointF(0f, 0f));
        this.UpdateMaxHeight(rectangleF.Bottom);
    }

    /// <summary>
    /// The result is true for any node with at least one child and false for a node with none. The
    /// recursive call does not change the returned value.
    /// </summary>
    private bool ContainsNested(LayoutNode A_0)
    {
        for (int i = 0; i < A_0.izn(); i++)
        {
            ChartElement child = A_0.izm(i);
            if (child is LayoutNode)
            {
                this.ContainsNested(child as LayoutNode);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cleans a PDF-style family name into a plain family. When the regex matches, the first seven
    /// characters are removed. After that, text is cut at the first comma and then at the first
    /// hyphen. Markers in the parts after the cut can set bold or italic, but never clear them. For
    /// example, "Family,X" becomes "Family". The result is replaced by the installed name when
    /// fontNameMap has it as a key.
    /// </summary>
    private string ResolveFontFamily(ScaledFont A_0, ref bool A_1, ref bool A_2)
    {
        string text = A_0.FamilyName();
        Regex regex = new Regex("");
        if (regex.IsMatch(text))
        {
            text = text.Substring(7, text.Length - 7);
        }
        if (text.Contains(""))
        {
            text = text.Replace("", "");
        }
        if (text.Contains(""))
        {
            string[] array = text.Split(new char[]
            {
                ','
            });
            text = array[0];
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i].Contains(""))
                {
                    A_1 = true;
                }
                if (array[i].Contains("") || array[i].Contains(""))
                {
                    A_2 = true;
                }
            }
        }
        if (text.Contains(""))
        {
            string[] array2 = text.Split(new char[]
            {
                '-'
            });
            text = array2[0];
            for (int i = 1; i < array2.Length; i++)
            {
                if (array2[i].Contains(""))
                {
                    A_1 = true;
                }
                if (array2[i].Contains("") || array2[i].Contains(""))
                {
                    A_2 = true;
                }
            }
        }
        if (HtmlDocumentWriter.fontNameMap.ContainsKey(text))
        {
            text = HtmlDocumentWriter.fontNameMap[text] as string;
        }
        return text;
    }

    /// <summary>
    /// Calls Finish before disposing the writer and then clears the field, so a repeated call does
    /// nothing.
    /// </summary>
    public void ReleaseResources()
    {
        if (this.htmlWriter != null)
        {
            this.htmlWriter.Finish();
            ((IDisposable)this.htmlWriter).Dispose();
            this.htmlWriter = null;
        }
    }

    /// <summary>
    /// Releases resources only when A_0 is true. A call with false does nothing.
    /// </summary>
    protected virtual void Dispose(bool A_0)
    {
        if (A_0)
        {
            this.ReleaseResources();
        }
    }

    /// <summary>
    /// Explicit interface implementation, so callers must cast to IDisposable or use a using block.
    /// It disposes managed resources and suppresses finalization.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
