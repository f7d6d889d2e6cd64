/*
 * Receives layout calls through IFormatWriter and builds an in-memory tree from them: pages
 * (IGroup), page boxes (IProject), paragraph formats (IFolder) that hold text runs, and nested
 * IDocument, CellNode and IEntry containers for paragraphs, indents and cells. ConvertDocument
 * then hands the collected pages to a WordDocument and writes the result to OutputStream. Every
 * incoming coordinate and size is multiplied by a per-page scale, which AdjustPageSize picks so
 * that no page side exceeds 1584. The current* fields hold the open element of each kind, and
 * three stacks keep the outer elements while nested ones are open, so Begin and End calls must
 * pair up. Vector paths are grouped by z-order, clipped, merged where their bounds overlap and
 * rasterized into PNG images placed on the current page.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;

internal class DocumentConverter : IFormatWriter
{
    IGroup currentGroup;
    IDocument currentDocument;
    /// <summary>
    /// Innermost open indent node. EndCell adds finished entries to it, and EndIndent attaches it
    /// to the open paragraph.
    /// </summary>
    CellNode currentCell;
    /// <summary>
    /// documentStack keeps the enclosing paragraph while a paragraph opened inside a cell is being
    /// built. entryStack and cellStack do the same for nested cells and nested indents.
    /// </summary>
    private Stack documentStack = new Stack();
    private Stack entryStack = new Stack();
    private Stack cellStack = new Stack();
    /// <summary>
    /// Factor applied to every incoming coordinate and size. AdjustPageSize resets it at each page
    /// start, and it holds until the next page begins.
    /// </summary>
    private float scale = 1;
    IEntry currentEntry;
    IFolder currentFolder;
    /// <summary>
    /// Last paragraph format that received text or spacing. BeginParagraph writes a top margin into
    /// it as space after when no closed indent is pending.
    /// </summary>
    IFolder activeFolder;
    IProject currentProject;
    /// <summary>
    /// Indent node most recently closed by EndIndent. While it is set, BeginParagraph adds top
    /// margins to its offset instead of to a format.
    /// </summary>
    CellNode previousCell;
    /// <summary>
    /// Collection of pages. It stays null until ResetElements runs, so that call must come before
    /// CommitPage or ConvertDocument.
    /// </summary>
    IFile file;
    ConversionSettings settings;
    bool suppressOutput;

    /// <summary>
    /// Passed on to the WordDocument in ConvertDocument.
    /// </summary>
    internal bool SuppressOutput
    {
        get { return suppressOutput; }
        set { suppressOutput = value; }
    }

    public ConversionSettings Document
    {
        get { return settings; }
        set { settings = value; }
    }

    private Stream outputStream;
    public Stream OutputStream
    {
        get { return outputStream; }
        set { outputStream = value; }
    }

    /// <summary>
    /// Starts an empty page collection, so pages committed before this call are not part of the
    /// next conversion.
    /// </summary>
    public void ResetElements()
    {
        file = new IFile();
    }

    /// <summary>
    /// Registers a NodeCounter and a DocumentBuilder as visitors on the page collection, lets the
    /// WordDocument accept the counter and flushes the context before any output is written.
    /// </summary>
    public void ConvertDocument()
    {
        FileContext context = new FileContext();
        context.Initialize((Stream)StreamBuffer.Instance().CreateStream());
        WordDocument wordDocument = new WordDocument();
        wordDocument.SetSuppressOutput(SuppressOutput);
        wordDocument.SetContext(context);
        NodeCounter counter = new NodeCounter();
        file.AddVisitor(counter);
        DocumentBuilder builder = new DocumentBuilder(wordDocument, context, settings);
        file.AddVisitor(builder);
        wordDocument.Accept(counter);
        context.Flush();
        // When conversion is needed, the document is written into the context's writers, readers
        // are opened over those same base streams, and ContentWriter4 produces the output.
        // Otherwise the context is saved straight to the output stream.
        if (Document.NeedsConversion())
        {
            wordDocument.Write(context);
            context.SetMainReader(new BinaryReader(context.MainWriter().BaseStream));
            context.SetTableReader(new BinaryReader(context.TableWriter().BaseStream));
            context.SetDataReader(new BinaryReader(context.DataWriter().BaseStream));
            ContentWriter4.WriteDocument(wordDocument, outputStream);
        }
        else
        {
            wordDocument.Write(context);
            context.Save(outputStream);
        }
        // Pictures of collected images are disposed and cleared after output, which releases their
        // bitmaps.
        foreach (ImageObject image in wordDocument.Resources().Images.Table().Values())
        {
            if (image.Picture != null)
            {
                image.Picture.Dispose();
                image.Picture = null;
            }
        }
    }

    /// <summary>
    /// The IFormatWriter members in this class with empty bodies, and CountPending which returns 0,
    /// do nothing in this writer. Explicit interface implementations only forward to the public
    /// methods.
    /// </summary>
    void IFormatWriter.FlushSection()
    {
        this.FlushSection();
    }
    public void FlushSection()
    {
    }

    void IFormatWriter.EndGroup()
    {
        this.EndGroup();
    }
    public void EndGroup()
    {
    }

    public void SetMetadata(string name, string value)
    {
    }

    void IFormatWriter.ClearPending()
    {
        this.ClearPending();
    }
    public void ClearPending()
    {
    }

    public void ApplyBorder(Block block, float width, int style)
    {
    }

    int IFormatWriter.CountPending()
    {
        return this.CountPending();
    }
    public int CountPending()
    {
        return 0;
    }

    void IFormatWriter.ResetState()
    {
        this.ResetState();
    }
    public void ResetState()
    {
    }

    /// <summary>
    /// Shrinks an oversized page while keeping its proportions, and records the factor in scale.
    /// Example: 2000 by 1000 takes the first branch, giving ratio 0.5, scale 0.792 and a page of
    /// 1584 by 792. A 1000 by 1000 page leaves scale at 1.
    /// </summary>
    private void AdjustPageSize(ref float width, ref float height)
    {
        scale = 1;
        if ((width > height && width > 1584F))
        {
            float ratio = height / width;
            scale = 1584 / width;
            width = 1584;
            height = 1584 * ratio;
        }
        else if (height > 1584F)
        {
            float ratio = width / height;
            scale = 1584 / height;
            height = 1584;
            width = 1584 * ratio;
        }
    }

    public void BeginPage(float width, float height)
    {
        // Scale must be set before any other call on this page, since all of them multiply by it.
        AdjustPageSize(ref width, ref height);

        IGroup group = new IGroup();
        group.SetWidth(width);
        group.SetHeight(height);
        currentGroup = group;
    }

    public void BeginPageWithFormat(float width, float height, FormatAttributes format)
    {
        AdjustPageSize(ref width, ref height);

        IGroup group = new IGroup();
        group.SetWidth(width);
        group.SetHeight(height);
        // Margins are only taken for non-Fixed document types. Bottom margin is always 0, and the
        // other margins are scaled.
        if (settings.Options().DocumentType() != LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatDocumentType.Fixed)
        {
            group.SetLeftMargin((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin) * scale);
            group.SetRightMargin((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin) * scale);
            group.SetTopMargin((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * scale);
            group.SetBottomMargin(0);
        }
        currentGroup = group;
    }

    void IFormatWriter.CommitPage()
    {
        this.CommitPage();
    }
    public void CommitPage()
    {
        // Adds the open page to the page collection.
        file.Groups().Add(currentGroup);
    }

    /// <summary>
    /// Builds a format from margins: top becomes space before and bottom becomes space after, all
    /// of them scaled. It is not added to any container here. It only becomes the format that later
    /// text copies from.
    /// </summary>
    public void SetMargins(float left, float right, float top, float bottom)
    {
        // Outside any indent, a previously closed indent stops receiving top-margin spacing.
        if ((previousCell != null && currentCell == null))
        {
            previousCell = null;
        }
        IFolder folder = new IFolder();
        folder.SetLeftMargin(left * scale);
        folder.SetRightMargin(right * scale);
        folder.SetSpaceBefore(top * scale);
        folder.SetSpaceAfter(bottom * scale);
        currentFolder = folder;
        activeFolder = currentFolder;
    }

    public void ApplyFormatWithBounds(FormatAttributes format, RectangleF bounds)
    {
        ApplyFormat(format);
    }
    /// <summary>
    /// Only attributes present in format are set, and the others keep the IFolder defaults.
    /// Margins, line interval and tab position are scaled. Alignment is copied as is.
    /// </summary>
    public void ApplyFormat(FormatAttributes format)
    {
        if ((previousCell != null && currentCell == null))
        {
            previousCell = null;
        }
        IFolder folder = new IFolder();
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            folder.SetSpaceBefore((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * scale);
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin))
        {
            folder.SetRightMargin((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin) * scale);
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
        {
            folder.SetLeftMargin((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin) * scale);
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin))
        {
            folder.SetSpaceAfter((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin) * scale);
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval))
        {
            folder.SetLineSpacing((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval) * scale);
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
        {
            folder.SetAlignment((LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
        {
            folder.SetTabPosition((float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) * scale);
        }
        currentFolder = folder;
        // Inside an open page box the format is added to the box at once. Otherwise WriteContent
        // decides where folders go.
        if ((currentProject != null))
        {
            currentProject.Items().Add(currentFolder);
        }
        activeFolder = currentFolder;
    }

    void IFormatWriter.ClearParagraph()
    {
        this.ClearParagraph();
    }
    /// <summary>
    /// Drops the open format, so later text uses whatever SetMargins or ApplyFormat sets next.
    /// </summary>
    public void ClearParagraph()
    {
        currentFolder = null;
    }

    /// <summary>
    /// While this box is open, ApplyFormat adds formats to it, and WriteContent writes all text
    /// into the current format without splitting it into lines.
    /// </summary>
    public void SetPageBox(RectangleF bounds)
    {
        IProject project = new IProject(new RectangleF(bounds.X * scale, bounds.Y * scale, bounds.Width * scale, bounds.Height * scale));
        currentProject = project;
    }

    void IFormatWriter.CommitPageBox()
    {
        this.CommitPageBox();
    }
    public void CommitPageBox()
    {
        // Does nothing when no box is open. After commit, WriteContent places formats on the page
        // itself again.
        if ((currentProject != null))
        {
            currentGroup.Items().Add(currentProject);
            currentProject = null;
        }
    }

    void IFormatWriter.EndList()
    {
        this.EndList();
    }
    public void EndList()
    {
    }

    public void BeginList(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType listType, string bullet)
    {
    }

    /// <summary>
    /// A top margin turns into spacing. It is added to the offset of the last closed indent if one
    /// is pending, otherwise it becomes space after on the last active format. Example: offset 10,
    /// top margin 6, scale 0.5 gives offset 13.
    /// </summary>
    public void BeginParagraph(FormatAttributes format)
    {
        if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            float spacing = (float)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * scale;
            if (previousCell != null)
            {
                previousCell.SetOffset(previousCell.GetOffset() + spacing);
            }
            else if (activeFolder != null)
            {
                activeFolder.SetSpaceAfter(spacing);
            }
        }
        IDocument document = new IDocument();
        // Inside a cell the enclosing paragraph is saved and the new one is marked enabled, and
        // EndParagraph restores the saved one.
        if (currentEntry != null)
        {
            documentStack.Push(currentDocument);
            document.IsEnabled(true);
        }
        currentDocument = document;
    }

    void IFormatWriter.EndParagraph()
    {
        this.EndParagraph();
    }
    public void EndParagraph()
    {
        // A paragraph closed inside a cell goes into that cell's entry and the outer paragraph
        // resumes. Otherwise it goes onto the page and no paragraph stays open.
        if ((documentStack.Count > 0 && currentEntry != null))
        {
            currentEntry.Items().Add(currentDocument);
            currentDocument = (IDocument)documentStack.Pop();
        }
        else
        {
            currentGroup.Items().Add(currentDocument);
            currentDocument = null;
        }
    }

    /// <summary>
    /// Saves any open indent and starts a new one at the scaled offset. format is not read.
    /// </summary>
    public void BeginIndent(float offset, FormatAttributes format)
    {
        cellStack.Push(currentCell);
        CellNode cell = new CellNode();
        cell.SetOffset(offset * scale);
        currentCell = cell;
    }

    void IFormatWriter.EndIndent()
    {
        this.EndIndent();
    }
    public void EndIndent()
    {
        // Recorded so that the next paragraph's top margin is added to this indent's offset.
        previousCell = currentCell;
        // An indent closed while no paragraph is open is not attached anywhere.
        if ((currentDocument != null))
        {
            currentDocument.Children().Add(currentCell);
        }
        if (cellStack.Count > 0)
        {
            currentCell = (CellNode)cellStack.Pop();
        }
        else
        {
            currentCell = null;
        }
    }

    /// <summary>
    /// A nested cell pushes the outer entry, and EndCell restores it. Width is scaled. format is
    /// not read.
    /// </summary>
    public void BeginCell(float width, FormatAttributes format, bool merged)
    {
        if ((currentEntry != null))
        {
            entryStack.Push(currentEntry);
        }
        IEntry entry = new IEntry();
        entry.SetWidth(width * scale);
        entry.SetMerged(merged);
        currentEntry = entry;
    }

    void IFormatWriter.EndCell()
    {
        this.EndCell();
    }
    public void EndCell()
    {
        // The finished entry joins the innermost open indent. When no indent is open it is not
        // attached.
        if ((currentCell != null))
        {
            currentCell.Items().Add(currentEntry);
        }
        if (entryStack.Count > 0)
        {
            currentEntry = (IEntry)entryStack.Pop();
        }
        else
        {
            currentEntry = null;
        }
    }

    public void ApplyShape(int shapeType, FormatAttributes format)
    {
    }

    private void AppendSegments(string text, FontMetrics font, string fontName, float fontSize, bool bold, bool italic, Color color, int style, IFolder folder)
    {
        // Inside a cell, carriage returns become spaces, so no run written there carries a line
        // break.
        if ((currentEntry != null))
        {
            text = text.Replace('\r', ' ');
        }
        // BidiHelper splits the text into segments of one direction each. Each segment becomes its
        // own TextRun with its right-to-left flag.
        ArrayList segments = BidiHelper.SplitBidi(text);
        foreach (BidiHelper.Segment segment in segments)
        {
            TextRun run = new TextRun();
            run.SetText(segment.Text());
            run.SetRightToLeft(segment.IsRightToLeft());

            // With FontMetrics, the font object itself is resized to its size times scale and
            // shared by the run. Otherwise name, scaled size, bold and italic go on the run's own
            // format. style is not read.
            if ((font != null))
            {
                fontSize = font.Size() * scale;
                run.SetFont(font);
                font.SetSize(fontSize);
            }
            else
            {
                run.Format().SetFontName(fontName);
                run.Format().SetFontSize(fontSize * scale);
                run.Format().SetBold(bold);
                run.Format().SetItalic(italic);
            }
            run.SetColor(color);
            folder.Items().Add(run);
        }
    }

    /// <summary>
    /// Places text on the page or in the open cell, turning each carriage-return-separated line
    /// into its own paragraph format unless a page box is open.
    /// </summary>
    private void WriteContent(string text, FontMetrics font, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        // In a page box, or when text starts with a carriage return, the whole text goes into the
        // current format unsplit. Outside a page box that format is then added to the page.
        if ((currentProject != null || text.IndexOf('\r') == 0))
        {
            AppendSegments(text, font, fontName, fontSize, bold, italic, color, style, currentFolder);
            if ((currentProject == null))
            {
                currentGroup.Items().Add(currentFolder);
            }
            return;
        }
        string[] lines = text.Split('\r');
        for (int index = 0; index < lines.Length; index++)
        {
            if ((index == 0))
            {
                // The first line may continue the previous paragraph. If the last item of the open
                // entry (or of the page when no entry is open) is a folder whose Source is the
                // current format, the runs are appended there and no new folder is made.
                IFolder last = null;
                if ((currentEntry != null))
                {
                    if (currentEntry.Items().Count > 0)
                    {
                        last = currentEntry.Items()[currentEntry.Items().Count - 1] as IFolder;
                    }
                }
                else if (currentGroup.Items().Count > 0)
                {
                    last = currentGroup.Items()[currentGroup.Items().Count - 1] as IFolder;
                }
                if ((last != null && last.Source == currentFolder))
                {
                    AppendSegments(lines[index], font, fontName, fontSize, bold, italic, color, style, last);
                    continue;
                }
            }
            // Each new folder starts from the current format. All but the last line get zero space
            // after, so split lines stay together.
            IFolder folder = new IFolder(currentFolder);
            if ((index != lines.Length - 1))
            {
                folder.SetSpaceAfter(0);
            }
            // First-line spacing, for the first of two lines with font size 12 and left margin 30:
            // space after is 0 from the step above, and since 30 is not below 24 it becomes 12.
            // With left margin 20 it stays 0. With FontMetrics, the font's line spacing replaces
            // the size.
            if ((index == 0))
            {
                if ((font != null))
                {
                    fontSize = font.LineSpacing();
                }
                float spacing = folder.GetSpaceAfter();
                if (!(folder.GetLeftMargin() < fontSize * 2))
                {
                    spacing = spacing + fontSize;
                }
                folder.SetSpaceAfter(spacing);
                folder.SetLineSpacing(0);
            }
            // Lines after the first drop space before, so they sit directly below the previous
            // line.
            if ((index > 0 && lines.Length > 1))
            {
                folder.SetSpaceBefore(0);
            }
            // In a cell a non-empty line gets a trailing carriage return, which AppendSegments
            // turns into a space because an entry is open. An empty line passes an empty string.
            if ((currentEntry != null))
            {
                if (lines[index].Length != 0)
                {
                    AppendSegments(string.Concat(lines[index], '\r'), font, fontName, fontSize, bold, italic, color, style, folder);
                }
                else
                {
                    AppendSegments("", font, fontName, fontSize, bold, italic, color, style, folder);
                }
                currentEntry.Items().Add(folder);
            }
            else
            {
                AppendSegments(lines[index], font, fontName, fontSize, bold, italic, color, style, folder);
                currentGroup.Items().Add(folder);
            }
            // The last folder written becomes activeFolder, which receives the next paragraph's
            // top margin.
            activeFolder = folder;
        }
    }

    /// <summary>
    /// WriteText, WriteLine and WriteRun behave the same: plain font attributes and no FontMetrics.
    /// </summary>
    public void WriteText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        WriteContent(text, null, fontName, fontSize, bold, italic, color, style);
    }

    void IFormatWriter.WriteText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        this.WriteText(text, fontName, fontSize, bold, italic, color, style);
    }

    public void WriteLine(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        WriteContent(text, null, fontName, fontSize, bold, italic, color, style);
    }

    public void WriteRun(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        WriteContent(text, null, fontName, fontSize, bold, italic, color, style);
    }

    void IFormatWriter.WriteRun(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int style)
    {
        this.WriteRun(text, fontName, fontSize, bold, italic, color, style);
    }

    /// <summary>
    /// The styled variants pass FontMetrics with an empty name and size 0, so AppendSegments takes
    /// its sizes from the font.
    /// </summary>
    public void WriteStyledText(string text, FontMetrics font, Color color, int style)
    {
        WriteContent(text, font, "", 0, false, false, color, style);
    }

    void IFormatWriter.WriteStyledText(string text, FontMetrics font, Color color, int style)
    {
        this.WriteStyledText(text, font, color, style);
    }

    public void WriteStyledLine(string text, FontMetrics font, Color color, int style)
    {
        WriteContent(text, font, "", 0, false, false, color, style);
    }

    public void WriteStyledRun(string text, FontMetrics font, Color color, int style)
    {
        WriteContent(text, font, "", 0, false, false, color, style);
    }

    void IFormatWriter.WriteStyledRun(string text, FontMetrics font, Color color, int style)
    {
        this.WriteStyledRun(text, font, color, style);
    }

    /// <summary>
    /// Size and location are scaled, and ZOrder comes from format's ZId when present. The image
    /// goes straight onto the current page, so a page must be open.
    /// </summary>
    public void AddImage(PointF location, SizeF size, byte[] data, bool floating, bool scaled, bool lockAspect, FormatAttributes format)
    {
        IReportable picture = new IReportable();
        picture.SetSize(new SizeF(size.Width * scale, size.Height * scale));
        picture.SetImageData(data);
        picture.SetFloating(floating);
        picture.SetScaled(scaled);
        picture.SetLockAspect(lockAspect);
        if ((format != null))
        {
            if (format.HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId))
            {
                picture.ZOrder = (int)format.GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId);
            }
        }
        picture.SetLocation(new PointF(location.X * scale, location.Y * scale));
        currentGroup.Items().Add(picture);
    }


    /// <summary>
    /// Bounding box together with the indices, within the current run, of the paths that fall in
    /// it.
    /// </summary>
    private class RegionGroup
    {
        RectangleF bounds;
        internal RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        ArrayList items = new ArrayList();
        internal ArrayList Items
        {
            get { return items; }
        }

        /// <summary>
        /// Grows bounds to the union of both boxes and takes over the other group's indices. The
        /// other group is not changed.
        /// </summary>
        internal void Merge(RegionGroup other)
        {
            bounds = RectangleF.FromLTRB(Math.Min(bounds.Left, other.Bounds.Left),
                Math.Min(bounds.Top, other.Bounds.Top), Math.Max(bounds.Right, other.Bounds.Right),
                Math.Max(bounds.Bottom, other.Bounds.Bottom));
            items.AddRange(other.items);
        }
    }

    /// <summary>
    /// Merges overlapping groups until no two groups overlap, and needs at least one item. Example:
    /// A at x 0–10, B at 20–30, C at 8–22. The first pass keeps A and B and merges C into A (0–22).
    /// The next pass merges B into it (0–30), and a third pass finds nothing.
    /// </summary>
    private void MergeRegions(ref ArrayList regions)
    {
        ArrayList merged = new ArrayList();
        bool changed = false;
        merged.Add(regions[0]);

        for (int index = 1; index < regions.Count; index++)
        {
            RegionGroup region = regions[index] as RegionGroup;
            bool found = false;
            for (int other = 0; other < merged.Count; other++)
            {
                RegionGroup target = merged[other] as RegionGroup;
                RectangleF overlap = target.Bounds;
                overlap.Intersect(region.Bounds);
                // Boxes that only touch at an edge intersect with zero width or height, count as
                // empty and stay separate.
                if (!overlap.IsEmpty)
                {
                    target.Merge(region);
                    found = true;
                    changed = true;
                    break;
                }
            }
            if (!found)
            {
                merged.Add(region);
            }
        }
        // A merge can grow a box until it overlaps a group already kept, so the pass repeats until
        // it changes nothing.
        if (changed)
        {
            MergeRegions(ref merged);
        }

        regions = merged;
    }

    /// <summary>
    /// Rasterizes one run of paths. Each path's transformed bounds are clipped, overlapping bounds
    /// are merged into groups, and each group is drawn as one image.
    /// </summary>
    private void RenderRegions(PdfPath2[] paths, int zIndex)
    {
        if (paths.Length == 0)
        {
            return;
        }
        ArrayList regions = new ArrayList();
        for (int index = 0; index < paths.Length; index++)
        {
            GraphicsPathBuilder builder = new GraphicsPathBuilder();
            ((ContentElement)paths[index]).Accept(builder);
            // A path without a transform gets the identity, so the bounds computation below has a
            // matrix.
            if (paths[index].Transform() == null)
            {
                paths[index].SetTransform(new TransformMatrix3(1, 0, 0, 1, 0, 0));
            }
            RectangleF clipBounds = new RectangleF();
            bool clipped = false;

            if (paths[index] != null)
            {
                // Clips of every enclosing ShapeGroup2 are intersected. A clip path's own
                // transform takes precedence over its group's, and the identity is used when
                // neither is set.
                for (ShapeGroup2 group = paths[index].GetParent() as ShapeGroup2; group != null; group = group.GetParent() as ShapeGroup2)
                {
                    PdfPath2 clipPath = group.ClipPath();
                    if (clipPath != null && clipPath.PointCount() > 0)
                    {
                        GraphicsPathBuilder clipBuilder = new GraphicsPathBuilder();
                        ((ContentElement)clipPath).Accept(clipBuilder);
                        TransformMatrix3 transform = new TransformMatrix3(1, 0, 0, 1, 0, 0);
                        if (group.Transform() != null)
                        {
                            transform = group.Transform();
                        }
                        if (clipPath.Transform() != null)
                        {
                            transform = clipPath.Transform();
                        }
                        if (clipped)
                        {
                            RectangleF bounds = clipBuilder.Path().GetBounds(MatrixConverter.ToMatrix(transform));
                            clipBounds.Intersect(bounds);
                        }
                        else
                        {
                            clipBounds = clipBuilder.Path().GetBounds(MatrixConverter.ToMatrix(transform));
                            clipped = true;
                        }
                    }
                }
            }

            RectangleF pathBounds = builder.Path().GetBounds(MatrixConverter.ToMatrix(paths[index].Transform()));
            RegionGroup region = new RegionGroup();
            region.Items.Add(index);
            bool visible = true;
            // A path lying wholly outside its clip area is dropped. Otherwise its bounds are
            // trimmed to the clip area.
            if (clipped)
            {
                if (pathBounds.IntersectsWith(clipBounds))
                {
                    pathBounds.Intersect(clipBounds);
                }
                else
                {
                    visible = false;
                }
            }
            if (visible)
            {
                region.Bounds = pathBounds;
                regions.Add(region);
            }
        }

        // Merging works on a copy, and it is only started when at least one region exists because
        // MergeRegions reads the first item.
        ArrayList merged = (ArrayList)regions.Clone();
        if ((merged.Count > 0))
        {
            MergeRegions(ref merged);
        }
        ElementRenderer renderer = new ElementRenderer();
        foreach (RegionGroup group in merged)
        {
            RectangleF groupBounds = group.Bounds;
            bool retry = true;
            // The first attempt draws at twice the resolution. An OutOfMemoryException raised
            // before the PNG is saved retries at single resolution. One raised after saving is
            // rethrown.
            try
            {
                RenderRegion(paths, group, groupBounds, 2, renderer, ref retry, zIndex);
            }
            catch (OutOfMemoryException)
            {
                if (!retry)
                {
                    throw;
                }
                RenderRegion(paths, group, groupBounds, 1, renderer, ref retry, zIndex);
            }
            // Merged groups take consecutive z indices, starting from the run's first z-order.
            zIndex++;
        }
    }

    /// <summary>
    /// Flattens the group into paths and cuts them into runs wherever the z-order jumps by more
    /// than 1. Example: z-orders 3, 4, 7 give the run [3, 4], rendered from z 3, then [7], rendered
    /// from z 7. zOrders must hold an int for every path.
    /// </summary>
    public void SplitRuns(ShapeGroup2 group, Hashtable zOrders)
    {
        TransformCollector collector = new TransformCollector();
        ((ContentElement)group).Accept(collector);
        int start = 0;
        PdfPath2[] paths = collector.ToArray();
        for (int index = 0; index < paths.Length; index++)
        {
            if (index == paths.Length - 1 || (int)zOrders[paths[index + 1]] - (int)zOrders[paths[index]] > 1)
            {
                PdfPath2[] run = new PdfPath2[index - start + 1];
                Array.Copy(paths, start, run, 0, run.Length);
                RenderRegions(run, (int)zOrders[paths[start]]);
                start = index + 1;
            }
        }
    }

    /// <summary>
    /// Bounds grow by 1 on each side. The paths are drawn into a bitmap of bounds times resolution,
    /// saved as PNG and added as a floating, scaled, aspect-locked image at the bounds origin with
    /// the given z index.
    /// </summary>
    private void RenderRegion(PdfPath2[] paths, RegionGroup region, RectangleF bounds, int resolution, ElementRenderer renderer, ref bool retry, int zIndex)
    {
        bounds.Inflate(1, 1);
        using (Bitmap bitmap = new Bitmap((int)(bounds.Width * resolution), (int)(bounds.Height * resolution), PixelFormat.Format32bppArgb))
        {
            bitmap.SetResolution(96 * resolution, 96 * resolution);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Scales by 0.75 and shifts so that the bounds origin lands at the bitmap's
                // top-left corner.
                graphics.Transform = new Matrix(0.75f, 0, 0, 0.75f, -bounds.X * 0.75f, -bounds.Y * 0.75f);
                // Sorting the indices restores the order the paths had in the run, so later paths
                // paint over earlier ones.
                region.Items.Sort(new Comparer(CultureInfo.CurrentCulture));
                foreach (int index in region.Items)
                {
                    renderer.Render((ContentElement)paths[index], graphics);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    // Cleared once the image bytes exist, so a later OutOfMemoryException is
                    // rethrown instead of retried.
                    retry = false;
                    FormatAttributes format = new FormatAttributes();
                    format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId, zIndex);
                    AddImage(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, bounds.Height), stream.ToArray(), true, true, true, format);
                }
            }
        }
    }

    /// <summary>
    /// The page collection is not created here, so ResetElements must run before pages are
    /// committed.
    /// </summary>
    internal DocumentConverter(ConversionSettings settings, Stream outputStream)
    {
        this.outputStream = outputStream;
        this.settings = settings;
    }

    /// <summary>
    /// Visitor that flattens a shape tree into its paths, folding every enclosing group's transform
    /// into each path.
    /// </summary>
    internal class TransformCollector : IShapeVisitor
    {
        internal PdfPath2[] ToArray()
        {
            return (PdfPath2[])elements.ToArray(typeof(PdfPath2));
        }

        public override void PushTransform(ShapeGroup2 group)
        {
            // Groups without a transform push the identity, so every push has a matching pop.
            transforms.Push(group.Transform() != null ? group.Transform() : new TransformMatrix3(1, 0, 0, 1, 0, 0));
        }

        public override void PopTransform(ShapeGroup2 group)
        {
            if ((transforms.Count > 0))
            {
                transforms.Pop();
            }
        }

        /// <summary>
        /// Enumerating the stack runs from the innermost group outward, so appending applies the
        /// innermost transform first and the outermost last.
        /// </summary>
        TransformMatrix3 CombinedTransform()
        {
            TransformMatrix3 combined = new TransformMatrix3(1, 0, 0, 1, 0, 0);
            foreach (TransformMatrix3 transform in transforms)
            {
                combined.Multiply(transform, MatrixOrder.Append);
            }
            return combined;
        }

        /// <summary>
        /// Changes the path's own transform in place, so its existing matrix comes first, followed
        /// by the group chain. Paths are kept in visit order.
        /// </summary>
        public override void AddElement(PdfPath2 path)
        {
            if (path.Transform() == null)
            {
                path.SetTransform(new TransformMatrix3(1, 0, 0, 1, 0, 0));
            }
            path.Transform().Multiply(CombinedTransform(), MatrixOrder.Append);
            elements.Add(path);
        }
        Stack transforms = new Stack();
        ArrayList elements = new ArrayList();
    }
}
