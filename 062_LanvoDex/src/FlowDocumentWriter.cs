/// <summary>
/// Turns a stream of drawing calls into a tree of flow-document elements (pages, sections, lists,
/// tables, paragraphs, clip regions and images), then serializes the queued pages to the output
/// stream. Open containers are tracked in "current" fields, and outer sections, lists and tables
/// wait on stacks. Each opening call pushes the outer container, and its closing call attaches the
/// finished one and pops the outer one back. A writer must exist (CreateWriter) and a page must be
/// open (MoveTo or DrawLine) before content arrives. Vector paths take a separate route:
/// ApplyProperties flattens them with their transforms, groups and merges them by overlapping
/// bounds, and rasterizes each group into a PNG image placed on the page.
/// </summary>
internal class FlowDocumentWriter : IFlowWriter
{
    /// <summary>
    /// Receives sections, paragraphs, images and flushed clips. MoveTo and DrawLine replace it with
    /// a new page, so an earlier page is kept only if QueuePage ran first.
    /// </summary>
    private FlowPage currentPage = null;
    private FlowSection currentSection = null;
    private ListSettings currentList = null;
    private FlowTable currentTable = null;
    private ClipRegion currentClip = null;
    /// <summary>
    /// Template paragraph: WriteText copies it for each line of text. BeginLayer clears it, while
    /// lastParagraph keeps pointing at the last one built.
    /// </summary>
    private Paragraph currentParagraph = null;
    /// <summary>
    /// Last paragraph created, whose bottom margin SetPen overwrites when a section opens with a
    /// top margin.
    /// </summary>
    private Paragraph lastParagraph = null;
    /// <summary>
    /// List most recently closed by PopSectionState. SetPen adds its top spacing here instead of to
    /// lastParagraph. DrawRect and SetBrush drop it when no list is open.
    /// </summary>
    private ListSettings pendingList = null;
    /// <summary>
    /// Holds outer sections while a section opened inside a table is being filled; BeginText pops
    /// them back.
    /// </summary>
    private System.Collections.Stack sectionStack = new System.Collections.Stack();
    private System.Collections.Stack tableStack = new System.Collections.Stack();
    private PdfDocumentWriter writer = null;
    /// <summary>
    /// Factor from the latest ClampPageSize call. Margins, spacings, sizes and positions are
    /// multiplied by it as they arrive.
    /// </summary>
    private float scale = 1.0f;
    private OptionsHolder options = null;
    private System.IO.Stream output = null;
    private System.Collections.Stack listStack = new System.Collections.Stack();
    internal FlowDocumentWriter(OptionsHolder A_0, System.IO.Stream A_1)
    {
        this.output = A_1;
        this.options = A_0;
    }
    public OptionsHolder BeginGroup()
    {
        return this.options;
    }
    public void Document(OptionsHolder A_0)
    {
        this.options = A_0;
    }
    public System.IO.Stream Save()
    {
        return this.output;
    }
    public void OutputStream(System.IO.Stream A_0)
    {
        this.output = A_0;
    }
    /// <summary>
    /// The writer starts null, so this must run before QueuePage or WriteDocument.
    /// </summary>
    public void CreateWriter()
    {
        this.writer = new PdfDocumentWriter();
    }
    /// <summary>
    /// Loads the file from the shared StreamBuffer stream and lets a ContentVisitor walk the queued
    /// pages into it. It then flushes, writes the loader's sections and saves to output, in that
    /// order.
    /// </summary>
    public void WriteDocument()
    {
        DocumentFile file = new DocumentFile();
        file.Load(StreamBuffer.GetInstance().GetStream());
        DocumentLoader loader = new DocumentLoader();
        loader.Initialize(file);
        ContentVisitor visitor = new ContentVisitor(loader, file, this.options);
        this.writer.Accept(visitor);
        file.Flush();
        loader.WriteSections(file);
        file.Save(this.output);
    }
    public void EndText()
    {
    }
    void IFlowWriter.BeginPage()
    {
        this.EndText();
    }
    public void EndPage()
    {
    }
    /// <summary>
    /// Fits a page into 1584 units along its longer side and keeps its shape. For example, 2000 by
    /// 1000 becomes 1584 by 792 with a scale of 0.792. The scale is kept and applied to every later
    /// coordinate. A page that already fits gets a scale of 1.
    /// </summary>
    private void ClampPageSize(ref float A_0, ref float A_1)
    {
        // Reset first, so a page that already fits does not keep the factor left by a larger
        // previous page.
        this.scale = 1.0f;
        // Equal sides take the else branch: 2000 by 2000 becomes 1584 by 1584 with scale 0.792.
        if (A_0 > A_1)
        {
            if (A_0 > 1584)
            {
                float ratio = A_1/A_0;
                this.scale = 1584/A_0;
                A_0 = 1584f;
                A_1 = 1584*ratio;
            }
        }
        else
        {
            if (A_1 > 1584)
            {
                float ratio = A_0/A_1;
                this.scale = 1584/A_1;
                A_1 = 1584f;
                A_0 = 1584*ratio;
            }
        }
    }
    public void MoveTo(float A_0, float A_1)
    {
        // The clamped values are what get stored through Left and Top.
        this.ClampPageSize(ref A_0, ref A_1);
        FlowPage page = new FlowPage();
        page.Left(A_0);
        page.Top(A_1);
        this.currentPage = page;
    }
    public void DrawLine(float A_0, float A_1, FormatAttributes A_2)
    {
        // Clamping comes first because the attribute values below are multiplied by the scale it
        // sets.
        this.ClampPageSize(ref A_0, ref A_1);
        FlowPage page = new FlowPage();
        page.Left(A_0);
        page.Top(A_1);
        // Only in a non-zero options mode does the page take width, height and right values from
        // the attributes, along with a rotation of 0.
        if(this.options.Options().Mode() != 0)
        {
            page.Width((float)A_2.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin)*this.scale);
            page.Height((float)A_2.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin)*this.scale);
            page.Right((float)A_2.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin)*this.scale);
            page.Rotation(0);
        }
        this.currentPage = page;
    }
    public void QueuePage()
    {
        // Appends the open page to the writer's page list; WriteDocument later serializes that
        // list.
        this.writer.Pages().Add(this.currentPage);
    }
    void IFlowWriter.Save()
    {
        this.QueuePage();
    }
    /// <summary>
    /// Builds a template paragraph from four explicit margins. Unlike SetBrush, it never attaches
    /// the paragraph to an open clip.
    /// </summary>
    public void DrawRect(float A_0, float A_1, float A_2, float A_3)
    {
        // When no list is open, a pending list is dropped, so a later SetPen top margin goes to
        // the paragraph instead.
        if (this.currentList == null)
        {
            if (this.pendingList != null)
            {
                this.pendingList =  null;
            }
        }
        Paragraph paragraph = new Paragraph();
        paragraph.SetLeftMargin(A_0*this.scale);
        paragraph.SetRightMargin(A_1*this.scale);
        paragraph.SetTopMargin(A_2*this.scale);
        paragraph.SetBottomMargin(A_3*this.scale);
        this.currentParagraph = paragraph;
        this.lastParagraph = this.currentParagraph;
    }
    /// <summary>
    /// Builds a template paragraph from whichever attributes are present; an absent key leaves that
    /// property at the Paragraph default. Alignment is the only value not scaled.
    /// </summary>
    public void SetBrush(FormatAttributes A_0)
    {
        if (this.pendingList != null && this.currentList == null)
        {
            this.pendingList = null;
        }
        Paragraph paragraph = new Paragraph();
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
        {
            paragraph.SetLeftMargin((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin)*this.scale);
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
        {
            paragraph.SetTabPosition((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition)*this.scale);
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
        {
            paragraph.SetAlignment((LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            paragraph.SetTopMargin((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin)*this.scale);
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin))
        {
            paragraph.SetRightMargin((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin)*this.scale);
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval))
        {
            paragraph.SetLineInterval((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval)*this.scale);
        }
        if(A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin))
        {
            // Like the other spacing values, the bottom margin is multiplied by the page scale.
            paragraph.SetBottomMargin((float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin)*this.scale);
        }
        this.currentParagraph = paragraph;
        // Inside an open clip, the template itself becomes visible content and moves to the page
        // when BeginPage flushes the clip.
        if(this.currentClip != null)
        {
            this.currentClip.Children().Add(this.currentParagraph);
        }
        this.lastParagraph = this.currentParagraph;
    }
    public void BeginLayer()
    {
        // Without a template, WriteText has nothing to copy until DrawRect or SetBrush makes a new
        // one.
        this.currentParagraph =  null;
    }
    void IFlowWriter.Restore()
    {
        this.BeginLayer();
    }
    /// <summary>
    /// Scales all four fields of the rectangle. Any clip not yet flushed by BeginPage is replaced
    /// and lost.
    /// </summary>
    public void ClipRect(System.Drawing.RectangleF A_0)
    {
        System.Drawing.RectangleF bounds;
        bounds = new System.Drawing.RectangleF();
        bounds.X = A_0.X*this.scale;
        bounds.Y = A_0.Y*this.scale;
        bounds.Width = A_0.Width*this.scale;
        bounds.Height = A_0.Height*this.scale;
        ClipRegion region;
        region = new ClipRegion(bounds);
        this.currentClip = region;
    }
    /// <summary>
    /// Attaches the open clip, with the paragraphs SetBrush placed in it, to the current page and
    /// closes it.
    /// </summary>
    public void BeginPage()
    {
        if(this.currentClip != null)
        {
            this.currentPage.Children().Add(this.currentClip);
            this.currentClip = null;
        }
    }
    void IFlowWriter.BeginText()
    {
        this.BeginPage();
    }
    public void WriteList(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType A_0, string A_1)
    {
    }
    public void EndGroup()
    {
    }
    void IFlowWriter.EndText()
    {
        this.EndGroup();
    }
    /// <summary>
    /// Opens a section. Its top margin, scaled, becomes extra spacing on the pending list or the
    /// bottom margin of the last paragraph. For example, pending spacing 10 plus a top margin of 6
    /// at scale 0.5 gives 13.
    /// </summary>
    public void SetPen(FormatAttributes A_0)
    {
        float spacing = 0;
        FlowSection section = new FlowSection();
        if (A_0.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            spacing = (float)A_0.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin)*this.scale;
            if(this.pendingList != null)
            {
                ListSettings list = this.pendingList;
                list.Spacing(list.Spacing() + spacing);
            }
            else
            {
                if(this.lastParagraph != null)
                {
                    this.lastParagraph.SetBottomMargin(spacing);
                }
            }
        }
        // Inside a table the outer section, even a null one, is saved, and the new section is
        // enabled so it can become a table row.
        if(this.currentTable != null)
        {
            this.sectionStack.Push(this.currentSection);
            section.Enabled(true);
        }
        this.currentSection = section;
    }
    /// <summary>
    /// Closes the current section. Inside a table with saved sections, it becomes a row and the
    /// outer section returns. Otherwise it is added to the page and the current section is cleared.
    /// </summary>
    public void BeginText()
    {
        if((this.currentTable != null) && (this.sectionStack.Count > 0))
        {
            this.currentTable.Rows().Add(this.currentSection);
            this.currentSection = (FlowSection)this.sectionStack.Pop();
        }
        else
        {
            this.currentPage.Children().Add(this.currentSection);
            this.currentSection = null;
        }
    }
    void IFlowWriter.BeginGroup()
    {
        this.BeginText();
    }
    /// <summary>
    /// Opens a list with scaled spacing. Any open list waits on listStack until this one closes.
    /// </summary>
    public void SetWidth(float A_0, FormatAttributes A_1)
    {
        if(this.currentList != null)
        {
            this.listStack.Push(this.currentList);
        }
        ListSettings list;
        list = new ListSettings();
        list.Spacing(A_0*this.scale);
        this.currentList = list;
    }
    public void PopSectionState()
    {
        // Remembered so that SetPen can add a following section's top spacing to this list.
        this.pendingList = this.currentList;
        if(this.currentSection != null)
        {
            // A list closed outside any section is not attached anywhere by this method.
            this.currentSection.Children().Add(this.currentList);
        }
        if(this.listStack.Count > 0)
        {
            this.currentList = (ListSettings)this.listStack.Pop();
        }
        else
        {
            this.currentList =  null;
        }
    }
    void IFlowWriter.EndGroup()
    {
        this.PopSectionState();
    }
    /// <summary>
    /// Opens a table with scaled spacing and the given enabled flag, saving any open table.
    /// </summary>
    public void SetDash(float A_0, FormatAttributes A_1, bool A_2)
    {
        if(this.currentTable != null)
        {
            this.tableStack.Push(this.currentTable);
        }
        FlowTable table;
        table = new FlowTable();
        table.Spacing(A_0*this.scale);
        table.Enabled(A_2);
        this.currentTable = table;
    }
    /// <summary>
    /// Closes the current table and restores the outer one. The closed table goes into the entries
    /// of the list that is open at that moment, and into nothing when no list is open.
    /// </summary>
    public void Restore()
    {
        FlowTable table = this.currentTable;
        if(this.tableStack.Count > 0)
        {
            this.currentTable = (FlowTable)this.tableStack.Pop();
        }
        else
        {
            this.currentTable =  null;
        }
        if(this.currentList != null)
        {
            this.currentList.Entries().Add(table);
        }
    }
    void IFlowWriter.BeginLayer()
    {
        this.Restore();
    }
    public void SetIndex(int A_0, FormatAttributes A_1)
    {
    }
    /// <summary>
    /// Appends text to the paragraph A_8 as styled runs. In table mode, carriage returns become
    /// spaces first.
    /// </summary>
    private void AppendRuns(string A_0, ScaledFont A_1, string A_2, float A_3, bool A_4, bool A_5, System.Drawing.Color A_6, int A_7, Paragraph A_8)
    {
        if(this.currentTable != null)
        {
            A_0 = A_0.Replace('\r',' ');
        }
        // Splits the text into runs of one reading direction; each run's IsRtl flag becomes the
        // style's visibility flag.
        System.Collections.ArrayList runs = BidiRunSplitter.SplitRuns(A_0);
        foreach (BidiRunSplitter.TextRun run in runs)
        {
            TextStyle style;
            style = new TextStyle();
            style.Name(run.Text());
            style.IsVisible(run.IsRtl());
            // With a ScaledFont, the run takes that font as owner, and the font's size is set to
            // its current size times scale. Without one, the name, scaled size, bold and italic go
            // on the style's border font.
            if(A_1 != null)
            {
                A_3 = A_1.Size()*this.scale;
                style.Owner(A_1);
                A_1.Size(A_3);
            }
            else
            {
                style.Border().Name(A_2);
                style.Border().Size(A_3*this.scale);
                style.Border().Bold(A_4);
                style.Border().Italic(A_5);
            }
            style.FillColor(A_6);
            A_8.Children().Add(style);
        }
    }
    /// <summary>
    /// Writes text in one of two ways. With a clip open, or when the text starts with a carriage
    /// return, the whole string is appended to the template paragraph, which goes to the page only
    /// if no clip is open. Otherwise each carriage-return-separated line gets its own copy of the
    /// template.
    /// </summary>
    private void WriteText(string A_0, ScaledFont A_1, string A_2, float A_3, bool A_4, bool A_5, System.Drawing.Color A_6, int A_7)
    {
        if(this.currentClip != null || A_0.IndexOf('\r') == 0)
        {
            this.AppendRuns(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, this.currentParagraph);
            if(this.currentClip == null)
            {
                this.currentPage.Children().Add(this.currentParagraph);
            }
            return;
        }
        // For example, "ab\rcd" gives the lines "ab" and "cd", and so two paragraphs.
        string[] lines = A_0.Split('\r');
        int index;
        for (index = 0; index < lines.Length; index++)
        {
            if (index == 0)
            {
                Paragraph previous = null;
                if(this.currentTable != null)
                {
                    if(this.currentTable.Rows().Count > 0)
                    {
                        previous = this.currentTable.Rows()[this.currentTable.Rows().Count - 1] as Paragraph;
                    }
                }
                else
                {
                    if(this.currentPage.Children().Count > 0)
                    {
                        previous = this.currentPage.Children()[this.currentPage.Children().Count - 1] as Paragraph;
                    }
                }
                // If the newest page child or table row is a Paragraph whose origin is the current
                // template, the first line continues it. Back-to-back calls with the same template
                // therefore share one paragraph.
                if(previous != null && previous.origin == this.currentParagraph)
                {
                    this.AppendRuns(lines[index], A_1, A_2, A_3, A_4, A_5, A_6, A_7, previous);
                    continue;
                }
            }
            Paragraph paragraph = new Paragraph(this.currentParagraph);
            // Every line but the last gets a zero bottom margin; for the first line, the step
            // below replaces that value.
            if(index != lines.Length - 1)
            {
                paragraph.SetBottomMargin(0);
            }
            if(index == 0)
            {
                if(A_1 != null)
                {
                    // With a font, the gap is the font's line gap; without one, the size argument
                    // stands in.
                    A_3 = A_1.LineGap();
                }
                // Example: with a gap of 5, an indent of 8 (below 10) gives SpaceAfter alone, and
                // an indent of 12 gives SpaceAfter plus 5.
                if(paragraph.FirstLineIndent() < A_3*2)
                {
                    paragraph.SetBottomMargin(paragraph.SpaceAfter());
                }
                else
                {
                    paragraph.SetBottomMargin(paragraph.SpaceAfter() + A_3);
                }
                paragraph.SetLineInterval(0);
            }
            // Lines after the first lose their top margin, so they sit directly under the previous
            // line.
            if(index > 0)
            {
                paragraph.SetTopMargin(0);
            }
            if(this.currentTable == null)
            {
                this.AppendRuns(lines[index], A_1, A_2, A_3, A_4, A_5, A_6, A_7, paragraph);
                this.currentPage.Children().Add(paragraph);
            }
            else
            {
                // The appended carriage return turns into a space in AppendRuns, because
                // currentTable is set on this path.
                if(lines[index].Length != 0)
                {
                    this.AppendRuns(lines[index] + '\r', A_1, A_2, A_3, A_4, A_5, A_6, A_7, paragraph);
                }
                else
                {
                    this.AppendRuns("", A_1, A_2, A_3, A_4, A_5, A_6, A_7, paragraph);
                }
                this.currentTable.Rows().Add(paragraph);
            }
            // Updated so that a following SetPen adjusts the newest line; the continuation path
            // above leaves it unchanged.
            this.lastParagraph = paragraph;
        }
    }
    /// <summary>
    /// The three font-name text calls all go to WriteText with no ScaledFont, so AppendRuns uses
    /// the name, size and style flags.
    /// </summary>
    public void DrawTextBlock(string A_0, string A_1, float A_2, bool A_3, bool A_4, System.Drawing.Color A_5, int A_6)
    {
        this.WriteText(A_0, null, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    void IFlowWriter.DrawTextRun(string A_0, string A_1, float A_2, bool A_3, bool A_4, System.Drawing.Color A_5, int A_6)
    {
        this.DrawTextBlock(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    public void DrawTextLine(string A_0, string A_1, float A_2, bool A_3, bool A_4, System.Drawing.Color A_5, int A_6)
    {
        this.WriteText(A_0, null, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    public void DrawTextRun(string A_0, string A_1, float A_2, bool A_3, bool A_4, System.Drawing.Color A_5, int A_6)
    {
        this.WriteText(A_0, null, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    void IFlowWriter.DrawTextBlock(string A_0, string A_1, float A_2, bool A_3, bool A_4, System.Drawing.Color A_5, int A_6)
    {
        this.DrawTextRun(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
    }
    /// <summary>
    /// An empty name and size 0 are passed because, with a ScaledFont, AppendRuns takes everything
    /// from the font.
    /// </summary>
    public void DrawHeading(string A_0, ScaledFont A_1, System.Drawing.Color A_2, int A_3)
    {
        this.WriteText(A_0, A_1, "", 0, false, false, A_2, A_3);
    }
    void IFlowWriter.DrawLabel(string A_0, ScaledFont A_1, System.Drawing.Color A_2, int A_3)
    {
        this.DrawHeading(A_0, A_1, A_2, A_3);
    }
    public void DrawCaption(string A_0, ScaledFont A_1, System.Drawing.Color A_2, int A_3)
    {
        this.WriteText(A_0, A_1, "", 0, false, false, A_2, A_3);
    }
    public void DrawLabel(string A_0, ScaledFont A_1, System.Drawing.Color A_2, int A_3)
    {
        this.WriteText(A_0, A_1, "", 0, false, false, A_2, A_3);
    }
    void IFlowWriter.DrawHeading(string A_0, ScaledFont A_1, System.Drawing.Color A_2, int A_3)
    {
        this.DrawLabel(A_0, A_1, A_2, A_3);
    }
    /// <summary>
    /// Scales size and location by the page factor. The z-index is set only when the attributes
    /// carry ZId. The image always goes onto the current page, never into a clip, section or table.
    /// </summary>
    public void DrawImage(System.Drawing.PointF A_0, System.Drawing.SizeF A_1, byte[] A_2, bool A_3, bool A_4, bool A_5, FormatAttributes A_6)
    {
        ImageElement image;
        image = new ImageElement();
        image.Size(new System.Drawing.SizeF(A_1.Width*this.scale, A_1.Height*this.scale));
        image.Data(A_2);
        image.IsFloating(A_3);
        image.LockAspect(A_4);
        image.IsAbsolute(A_5);
        if(A_6 != null && A_6.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId))
        {
            image.ZIndex = (int)A_6.GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId);
        }
        image.Location(new System.Drawing.PointF(A_0.X*this.scale, A_0.Y*this.scale));
        this.currentPage.Children().Add(image);
    }
    /// <summary>
    /// Needs a non-empty list, since it reads index 0. Each block is merged into the first earlier
    /// group it overlaps. Merging grows the bounds, so the method repeats until a pass merges
    /// nothing. Example: A(0,0,10,10), B(20,0,10,10), C(5,0,20,10) become A'(0,0,25,10) and B on
    /// the first pass, then one block (0,0,30,10).
    /// </summary>
    private void MergeOverlapping(ref System.Collections.ArrayList A_0)
    {
        System.Collections.ArrayList merged = new System.Collections.ArrayList();
        bool changed = false;
        merged.Add(A_0[0]);
        int index;
        for (index = 1; index < A_0.Count; index++)
        {
            FlowDocumentWriter.LayoutBlock block = A_0[index] as FlowDocumentWriter.LayoutBlock;
            bool absorbed = false;
            int target;
            for (target = 0; target < merged.Count; target++)
            {
                FlowDocumentWriter.LayoutBlock existing = merged[target] as FlowDocumentWriter.LayoutBlock;
                System.Drawing.RectangleF overlap = existing.Bounds();
                overlap.Intersect(block.Bounds());
                // Rectangles that only share an edge have a zero-width intersection, which counts
                // as empty, so they stay separate.
                if(overlap.IsEmpty)
                {
                    continue;
                }
                existing.Merge(block);
                changed = true;
                absorbed = true;
                break;
            }
            if(!absorbed)
            {
                merged.Add(block);
            }
        }
        if(changed)
        {
            A_0 = merged;
            this.MergeOverlapping(ref A_0);
        }
    }
    /// <summary>
    /// Computes visible bounds for each path element, merges overlapping ones into groups, and
    /// renders each group as one image. The group's z-index starts at A_1 and rises by one per
    /// group.
    /// </summary>
    private void RenderGroups(PathElement[] A_0, int A_1)
    {
        if(A_0.Length == 0)
        {
            return;
        }
        System.Collections.ArrayList blocks = new System.Collections.ArrayList();
        int index;
        for (index = 0; index < A_0.Length; index++)
        {
            PathCollector collector = new PathCollector();
            A_0[index].Accept(collector);
            if(A_0[index].Owner() == null)
            {
                // Gives the element an identity transform so that GetBounds below always receives
                // a matrix.
                A_0[index].Owner(new TransformMatrix(1, 0, 0, 1, 0, 0));
            }
            System.Drawing.RectangleF clip = new System.Drawing.RectangleF();
            bool hasClip = false;
            DocumentNode node = A_0[index].ParentNode() as DocumentNode;
            // Walks up the ancestors, intersecting the bounds of every clip handle found. Each
            // handle is measured under its own transform when it has one, else under its node's
            // parent matrix.
            for (; node != null; node = node.ParentNode() as DocumentNode)
            {
                PathElement handle = node.GetHandle();
                if(handle == null)
                {
                    continue;
                }
                PathCollector clipCollector = new PathCollector();
                handle.Accept(clipCollector);
                TransformMatrix matrix = new TransformMatrix(1, 0, 0, 1, 0, 0);
                if(node.GetParent() != null)
                {
                    matrix = node.GetParent();
                }
                if(handle.Owner() != null)
                {
                    matrix = handle.Owner();
                }
                System.Drawing.RectangleF bounds = clipCollector.Path().GetBounds(MatrixConverter.ToMatrix(matrix));
                if(hasClip)
                {
                    clip.Intersect(bounds);
                }
                else
                {
                    clip = bounds;
                    hasClip = true;
                }
            }
            System.Drawing.RectangleF area = collector.Path().GetBounds(MatrixConverter.ToMatrix(A_0[index].Owner()));
            FlowDocumentWriter.LayoutBlock block = new FlowDocumentWriter.LayoutBlock();
            block.Children().Add(index);
            bool visible = true;
            if(hasClip)
            {
                // An element wholly outside its clip area gets no block and is never drawn.
                if(area.IntersectsWith(clip))
                {
                    area.Intersect(clip);
                }
                else
                {
                    visible = false;
                }
            }
            if(visible)
            {
                block.Bounds(area);
                blocks.Add(block);
            }
        }
        System.Collections.ArrayList groups = (System.Collections.ArrayList)blocks.Clone();
        if(groups.Count > 0)
        {
            this.MergeOverlapping(ref groups);
        }
        PageRenderer6 renderer = new PageRenderer6();
        foreach (FlowDocumentWriter.LayoutBlock group in groups)
        {
            System.Drawing.RectangleF bounds = group.Bounds();
            bool retry = true;
            try
            {
                // The first attempt renders at twice the size. On OutOfMemoryException it retries
                // at 1x, but only if retry is still true, which means the PNG was not yet saved
                // and added.
                this.RenderBlock(A_0, group, bounds, 2, renderer, ref retry, A_1);
            }
            catch(System.OutOfMemoryException)
            {
                if(retry)
                {
                    this.RenderBlock(A_0, group, bounds, 1, renderer, ref retry, A_1);
                }
                else
                {
                    throw;
                }
            }
            A_1++;
        }
    }
    /// <summary>
    /// Flattens the node tree into path elements whose transforms include their ancestors. Each
    /// element must have an int entry in A_1, since a missing key returns null, which the int cast
    /// cannot unbox. Consecutive elements whose values rise by at most 1 form one group. For
    /// example, 3,4,5,9,10 gives [3,4,5] at z 3 and [9,10] at z 9.
    /// </summary>
    public void ApplyProperties(DocumentNode A_0, System.Collections.Hashtable A_1)
    {
        FlowDocumentWriter.MatrixStackVisitor visitor = new FlowDocumentWriter.MatrixStackVisitor();
        A_0.Accept(visitor);
        int start = 0;
        PathElement[] items = visitor.ToItemArray();
        int index;
        for (index = 0; index < items.Length; index++)
        {
            if(index != items.Length - 1 && (int)(A_1[items[index + 1]]) - (int)(A_1[items[index]]) <= 1)
            {
                continue;
            }
            PathElement[] group;
            group = new PathElement[index - start + 1];
            System.Array.Copy(items, start, group, 0, group.Length);
            this.RenderGroups(group, (int)(A_1[items[start]]));
            start = index + 1;
        }
    }
    private void RenderBlock(PathElement[] A_0, FlowDocumentWriter.LayoutBlock A_1, System.Drawing.RectangleF A_2, int A_3, PageRenderer6 A_4, ref bool A_5, int A_6)
    {
        // Grows the area by one unit on every side. Bounds of (10,20,100,50) become (9,19,102,52),
        // which at factor 2 makes a 204 by 104 pixel bitmap at 192 dpi.
        A_2.Inflate(1,1);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)(A_2.Width * A_3),
                                                               (int)(A_2.Height * A_3),
                                                               System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        try
        {
            bitmap.SetResolution(96 * A_3, 96 * A_3);
            System.Drawing.Graphics graphics = null;
            try
            {
                graphics = System.Drawing.Graphics.FromImage(bitmap);
                // Scales by 0.75 and shifts so the inflated area's top-left corner maps to the
                // bitmap origin.
                graphics.Transform = new System.Drawing.Drawing2D.Matrix(0.75f, 0.0f, 0.0f, 0.75f, -A_2.X * 0.75f, -A_2.Y * 0.75f);
                // Indices are sorted ascending so paths are painted in their array order, whatever
                // order merging left them in.
                A_1.Children().Sort(new System.Collections.Comparer(System.Globalization.CultureInfo.CurrentCulture));
                foreach(int index in A_1.Children())
                {
                    PathElement element = A_0[index];
                    A_4.BeginPage(element, graphics);
                }
                System.IO.MemoryStream temps = new System.IO.MemoryStream();
                try
                {
                    bitmap.Save(temps, System.Drawing.Imaging.ImageFormat.Png);
                    // Cleared once the PNG exists, so a later out-of-memory error is rethrown
                    // rather than drawing the group a second time.
                    A_5 = false;
                    FormatAttributes attributes = new FormatAttributes();
                    attributes.Add(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId, A_6);
                    // The image is placed at the inflated area, floating, aspect-locked and
                    // absolute, with the group's z-index. DrawImage applies the page scale to its
                    // position and size.
                    this.DrawImage(new System.Drawing.PointF(A_2.X, A_2.Y), new System.Drawing.SizeF(A_2.Width, A_2.Height), temps.ToArray(), true, true, true, attributes);
                }
                finally
                {
                    if(temps != null)
                    {
                        ((System.IDisposable)temps).Dispose();
                    }
                }
            }
            finally
            {
                if(graphics != null)
                {
                    ((System.IDisposable)graphics).Dispose();
                }
            }
        }
        finally
        {
            ((System.IDisposable)bitmap).Dispose();
        }
    }
    /// <summary>
    /// A screen area plus the indices, into the path array, of the elements drawn inside it.
    /// </summary>
    private class LayoutBlock
    {
        private System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
        private System.Collections.ArrayList children = new System.Collections.ArrayList();
        internal System.Drawing.RectangleF Bounds()
        {
            return this.bounds;
        }
        internal void Bounds(System.Drawing.RectangleF A_0)
        {
            this.bounds = A_0;
        }
        internal System.Collections.ArrayList Children()
        {
            return this.children;
        }
        /// <summary>
        /// Grows the bounds to the union of both rectangles and takes over the other block's
        /// indices.
        /// </summary>
        internal void Merge(FlowDocumentWriter.LayoutBlock A_0)
        {
            this.bounds = System.Drawing.RectangleF.FromLTRB(System.Math.Min(this.bounds.Left, A_0.Bounds().Left), System.Math.Min(this.bounds.Top, A_0.Bounds().Top), System.Math.Max(this.bounds.Right, A_0.Bounds().Right), System.Math.Max(this.bounds.Bottom, A_0.Bounds().Bottom));
            this.children.AddRange(A_0.children);
        }
    }
    /// <summary>
    /// Walks a node tree and keeps one matrix per open node: the node's parent matrix, or identity.
    /// Each path element reached gets those matrices multiplied into its own transform, and the
    /// elements are collected in visit order.
    /// </summary>
    internal class MatrixStackVisitor : ElementVisitor
    {
        private System.Collections.Stack matrixStack = new System.Collections.Stack();
        private System.Collections.ArrayList items = new System.Collections.ArrayList();
        internal PathElement[] ToItemArray()
        {
            return (PathElement[])this.items.ToArray(typeof(PathElement));
        }
        public override void Enter(DocumentNode A_0)
        {
            this.matrixStack.Push(A_0.GetParent() != null ? A_0.GetParent() : new TransformMatrix(1, 0, 0, 1, 0, 0));
        }
        public override void Exit(DocumentNode A_0)
        {
            // The guard keeps an unmatched Exit from throwing on an empty stack.
            if(this.matrixStack.Count > 0)
            {
                this.matrixStack.Pop();
            }
        }
        private TransformMatrix Combined()
        {
            TransformMatrix result = new TransformMatrix(1, 0, 0, 1, 0, 0);
            // A Stack enumerates from the most recently pushed entry, so matrices are combined
            // from the innermost node outward, each with Append order.
            foreach(TransformMatrix matrix in this.matrixStack)
            {
                result.Multiply(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
            return result;
        }
        public override void Enter(PathElement A_0)
        {
            TransformMatrix combined = this.Combined();
            if(A_0.Owner() == null)
            {
                A_0.Owner(new TransformMatrix(1, 0, 0, 1, 0, 0));
            }
            // The element's stored transform changes in place, so walking the same tree again
            // multiplies the ancestor matrices in a second time.
            A_0.Owner().Multiply(combined, System.Drawing.Drawing2D.MatrixOrder.Append);
            this.items.Add(A_0);
        }
    }
}
