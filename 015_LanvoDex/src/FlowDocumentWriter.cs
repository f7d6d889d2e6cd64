/*
 * Turns layout callbacks into a tree of page, form, bounds, link, line and section nodes, then
 * serializes that tree to Output in WriteDocument. Each page-start call resets the shared scale
 * factor, and every later coordinate and size is multiplied by it until the next page starts.
 * Links, lines and sections nest through three stacks: each begin call saves the enclosing node,
 * and the matching end call attaches the finished node to its parent and restores the saved one.
 * Text is split on carriage returns into one form per piece. Vector items are grouped by
 * overlapping bounds, rasterized to PNG and added to the page as images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FlowDocumentWriter : IGraphicsContext
{
    /// <summary>
    /// Page under construction; top-level forms, bounds, links and images are added to its Items,
    /// but it joins the page list only when Fill runs.
    /// </summary>
    private VisitableNode currentPage;
    private LinkNode currentLink;
    private LineBox currentLine;
    private GuideDescriptor currentSection;
    private BoundedElement currentBounds;
    private FormNode currentForm;
    /// <summary>
    /// Most recently created form; Draw adds top spacing to it when no line has closed since that
    /// form was made.
    /// </summary>
    private FormNode lastForm;
    /// <summary>
    /// Line most recently closed by Rotate; Draw adds top spacing to its height, and each
    /// form-starting call clears it when no line is open.
    /// </summary>
    private LineBox previousLine;
    private NodeCollection pages;
    private ExportSettings settings;
    private Stream output;

    public ExportSettings Document
    {
        get { return settings; }
        set { settings = value; }
    }

    public Stream Output
    {
        get { return output; }
        set { output = value; }
    }

    /// <summary>
    /// pages is null until this runs, so it must be called before Fill or WriteDocument.
    /// </summary>
    public void ResetPageList()
    {
        pages = new NodeCollection();
    }

    public void WriteDocument()
    {
        // The order matters: template streams are loaded, context.uib sees them before export, the
        // exporter visits every page, content is flushed, and context.uig runs before the result
        // is saved to output.
        var streams = new DocumentStreams();
        streams.LoadFromStream(StreamFactory.mrl().mrk());
        var context = new DocumentContext3();
        context.uib(streams);
        var exporter = new ContentExporter(context, streams, settings);
        pages.__n5feceb66ffc86f38d952786c((IDocumentVisitor)exporter);
        streams.FlushContent();
        context.uig(streams);
        streams.SaveToStream(output);
    }

    public void __n5feceb66ffc86f38d952786c()
    {
    }

    public void Stroke()
    {
    }

    /// <summary>
    /// Saves the enclosing link when Draw opens a link inside a section; Reset restores it.
    /// </summary>
    private Stack linkStack = new Stack();
    private Stack sectionStack = new Stack();
    /// <summary>
    /// BeginLine pushes even a null current line, so Rotate restores null at the outermost level.
    /// </summary>
    private Stack lineStack = new Stack();
    /// <summary>
    /// 1 until the first page call; ScaleToFit then sets it for that page.
    /// </summary>
    private float scale = 1f;

    /// <summary>
    /// Caps the longer page side at 1584 and scales the shorter side by the same ratio, keeping the
    /// aspect. For a 2000 x 1000 page, scale becomes 0.792 and the page becomes 1584 x 792. Pages
    /// within the cap get scale 1. The scale field is shared by every later coordinate
    /// conversion in this writer.
    /// </summary>
    private void ScaleToFit(ref float width, ref float height)
    {
        scale = 1f;
        if (height > 1584f || width > 1584f)
        {
            if (width > height)
            {
                var ratio = height / width;
                scale = 1584f / width;
                width = 1584f;
                height = 1584f * ratio;
            }
            else
            {
                var ratio = width / height;
                scale = 1584f / height;
                height = 1584f;
                width = 1584f * ratio;
            }
        }
    }

    /// <summary>
    /// Starts a page without margins; it is listed only after Fill.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(float width, float height)
    {
        ScaleToFit(ref width, ref height);
        var page = new VisitableNode();
        page.Angle2 = width;
        page.Pitch2 = height;
        currentPage = page;
    }

    public void __n5feceb66ffc86f38d952786c(float width, float height, FormatAttributes attributes)
    {
        ScaleToFit(ref width, ref height);
        var page = new VisitableNode();
        page.Angle2 = width;
        page.Pitch2 = height;
        // Margins are copied, in scaled units, only when settings.ply().pma() is non-zero; Gain2
        // is set to 0 instead of being read from the attributes.
        if (settings.ply().pma() != 0)
        {
            page.Roll2 = (float) attributes.zxz(FormatAttributeEnum.LeftMargin) * scale;
            page.Yaw2 = (float) attributes.zxz(FormatAttributeEnum.RightMargin) * scale;
            page.Zoom2 = (float) attributes.zxz(FormatAttributeEnum.TopMargin) * scale;
            page.Gain2 = 0f;
        }

        currentPage = page;
    }

    public void Fill()
    {
        // Appends whatever page is current, so calling this twice without a new page call lists
        // the same node twice.
        pages.mrn().Add(currentPage);
    }

    /// <summary>
    /// Builds a form with explicit scaled edges; it is not attached to any parent here, and
    /// AppendText later either adds it or copies it.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(float left, float right, float top, float bottom)
    {
        // With no line open, a stale previousLine would make Draw add spacing to an old line
        // instead of to this form.
        if (previousLine != null && currentLine == null)
        {
            previousLine = null;
        }

        var form = new FormNode();
        form.adjq(left * scale);
        form.adjs(right * scale);
        form.adju(top * scale);
        form.adjt(bottom * scale);
        currentForm = form;
        lastForm = currentForm;
    }

    /// <summary>
    /// Only attributes that are present are applied; absent ones keep the FormNode defaults.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(FormatAttributes attributes)
    {
        if (previousLine != null && currentLine == null)
        {
            previousLine = null;
        }

        var form = new FormNode();
        if (attributes.zxy(FormatAttributeEnum.TabPosition))
        {
            form.adjw((float) attributes.zxz(FormatAttributeEnum.TabPosition) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.LineInterval))
        {
            form.adjx((float) attributes.zxz(FormatAttributeEnum.LineInterval) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.RightMargin))
        {
            form.adjs((float) attributes.zxz(FormatAttributeEnum.RightMargin) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.LeftMargin))
        {
            form.adjq((float) attributes.zxz(FormatAttributeEnum.LeftMargin) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.TopMargin))
        {
            form.adju((float) attributes.zxz(FormatAttributeEnum.TopMargin) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.BottomMargin))
        {
            form.adjt((float) attributes.zxz(FormatAttributeEnum.BottomMargin) * scale);
        }

        if (attributes.zxy(FormatAttributeEnum.HorizontalAlignment))
        {
            // Alignment is an enum value, so it is passed unscaled.
            form.adju((HorizontalAlignmentEnum) attributes.zxz(FormatAttributeEnum.HorizontalAlignment));
        }

        currentForm = form;
        // Inside a bounds element the form is attached right away; otherwise it waits for
        // AppendText.
        if (currentBounds != null)
        {
            currentBounds.Items.Add(currentForm);
        }

        lastForm = currentForm;
    }

    public void __n4e07408562bedb8b60ce05c1()
    {
        // lastForm still holds this form, so later top spacing can reach it.
        currentForm = null;
    }

    public void SetBounds(RectangleF bounds)
    {
        // Replaces any open bounds element without attaching it; only Restore adds a bounds
        // element to the page.
        var element = new BoundedElement(new RectangleF(bounds.X * scale, bounds.Y * scale, bounds.Width * scale, bounds.Height * scale));
        currentBounds = element;
    }

    public void Restore()
    {
        // The body clears currentBounds, so at most one element is added per call.
        while (currentBounds != null)
        {
            currentPage.Items.Add(currentBounds);
            currentBounds = null;
        }
    }

    public void BeginList(ListType listType, string marker)
    {
    }

    public void __nef2d127de37b942baad06145()
    {
    }

    public void Draw(FormatAttributes attributes)
    {
        // Top spacing goes to the line closed since the last form if there is one, otherwise to
        // lastForm. For example, TopMargin 10 at scale 0.5 adds 5.
        if (attributes.zxy(FormatAttributeEnum.TopMargin))
        {
            float spacing = (float) attributes.zxz(FormatAttributeEnum.TopMargin) * scale;
            if (previousLine != null)
            {
                previousLine.giz(previousLine.giz() + spacing);
            }
            else if (lastForm != null)
            {
                lastForm.adjt(spacing);
            }
        }

        var link = new LinkNode();
        attributes.zxy(FormatAttributeEnum.HorizontalAlignment);
        // Inside a section the outer link is saved and the new link is flagged with adjd(true), so
        // Reset files it under the section.
        if (currentSection != null)
        {
            linkStack.Push(currentLink);
            link.adjd(true);
        }

        currentLink = link;
    }

    public void Reset()
    {
        // A link nested in a section goes into the section and the outer link comes back; any
        // other link goes to the page and none stays open.
        if (linkStack.Count > 0 && currentSection != null)
        {
            currentSection.Items.Add(currentLink);
            currentLink = (LinkNode) linkStack.Pop();
            return;
        }

        currentPage.Items.Add(currentLink);
        currentLink = null;
    }

    public void BeginLine(float height, FormatAttributes attributes)
    {
        var line = new LineBox();
        if (lineStack != null)
        {
            lineStack.Push(currentLine);
        }

        // Height is stored in scaled units.
        line.giz(height * scale);
        currentLine = line;
    }

    public void Rotate()
    {
        // The line is remembered for Draw's spacing even when no link is open; in that case it is
        // attached nowhere.
        previousLine = currentLine;
        if (currentLink != null)
        {
            currentLink.adjc().Add(currentLine);
        }

        if (lineStack.Count > 0)
        {
            currentLine = (LineBox) lineStack.Pop();
            return;
        }

        currentLine = null;
    }

    public void BeginSection(float width, FormatAttributes attributes, bool visible)
    {
        var section = new GuideDescriptor();
        // Unlike lines, a null outer section is not pushed, so Finish leaves currentSection null
        // once the stack is empty.
        if (currentSection != null)
        {
            sectionStack.Push(currentSection);
        }

        section.Value = width * scale;
        section.IsVisible = visible;
        currentSection = section;
    }

    public void Finish()
    {
        // The finished section is attached to the open line if there is one; otherwise it is
        // dropped from the tree.
        if (currentLine != null)
        {
            currentLine.giy().Add(currentSection);
        }

        if (sectionStack.Count > 0)
        {
            currentSection = (GuideDescriptor) sectionStack.Pop();
            return;
        }

        currentSection = null;
    }

    public void SetListLevel(int level, FormatAttributes attributes)
    {
    }

    /// <summary>
    /// TextSplitter.hms cuts the text into runs, and each run becomes a resource node appended to
    /// target's list. The font comes from metrics if given, otherwise from the explicit values,
    /// where only the size is scaled.
    /// </summary>
    private void AppendRuns(string text, FontMetrics metrics, string fontName, float fontSize, bool bold,
        bool italic, Color color, int zIndex, FormNode target)
    {
        // Inside a section, carriage returns become spaces.
        if (currentSection != null)
        {
            text = text.Replace('\r', ' ');
        }

        foreach (TextRun run in TextSplitter.hms(text))
        {
            var resource = new ResourceNode();
            resource.rop(run.hmv());
            resource.rop(run.hmw());
            if (metrics != null)
            {
                // metrics.Size is saved before rop and written back after, so it is unchanged when
                // the call returns.
                fontSize = metrics.Size;
                resource.rop(metrics);
                metrics.Size = fontSize;
            }
            else
            {
                resource.roq().xgk(fontName);
                resource.roq().xgk(fontSize * scale);
                resource.roq().xgk(bold);
                resource.roq().xgm(italic);
            }

            resource.rop(color);
            target.adju().Add(resource);
        }
    }

    private void AppendText(string text, FontMetrics metrics, string fontName, float fontSize, bool bold,
        bool italic, Color color, int zIndex)
    {
        // While a bounds element is open, or when the text begins with a carriage return, all the
        // text goes as runs into currentForm. That form is added to the page only when no bounds
        // element holds it already.
        if (currentBounds != null || text.IndexOf('\r') == 0)
        {
            AppendRuns(text, metrics, fontName, fontSize, bold, italic, color, zIndex, currentForm);
            if (currentBounds == null)
            {
                currentPage.Items.Add(currentForm);
            }

            return;
        }

        // Each carriage-return piece gets its own form; "A\rB" gives two pieces.
        string[] lines = text.Split('\r');
        for (var i = 0; i < lines.Length; i++)
        {
            // The first piece continues a paragraph: if the last item of the section, or of the
            // page, is a form whose adjn is currentForm, the runs join that form and no new form
            // is made.
            if (i == 0)
            {
                FormNode previous = null;
                if (currentSection != null)
                {
                    if (currentSection.Items.Count > 0)
                    {
                        previous = currentSection.Items[currentSection.Items.Count - 1] as FormNode;
                    }
                }
                else if (currentPage.Items.Count > 0)
                {
                    previous = currentPage.Items[currentPage.Items.Count - 1] as FormNode;
                }

                if (previous != null && previous.adjn == currentForm)
                {
                    AppendRuns(lines[i], metrics, fontName, fontSize, bold, italic, color, zIndex, previous);
                    continue;
                }
            }

            // Each new form is built from currentForm, so it starts with that form's settings.
            var form = new FormNode(currentForm);
            if (i != lines.Length - 1)
            {
                // Every piece except the last gets adjt 0; the first piece then overrides this
                // with its own spacing.
                form.adjt(0f);
            }

            if (i == 0)
            {
                if (metrics != null)
                {
                    fontSize = metrics.Height;
                }

                float spacing;
                // Extra space is added only when adjq is at least twice the font size. For
                // example, with font size 12 and adjq 30, 30 ≥ 24, so spacing becomes adjv + 12.
                // With adjq 20 it stays adjv.
                if (form.adjq() < fontSize * 2f)
                {
                    spacing = form.adjv();
                }
                else
                {
                    spacing = form.adjv() + fontSize;
                }

                form.adjt(spacing);
                form.adjx(0f);
            }

            if (i > 0 && lines.Length > 1)
            {
                // Pieces after the first get adju 0.
                form.adju(0f);
            }

            // Inside a section, forms go into the section's items; outside one, they go into the
            // page's items.
            if (currentSection != null)
            {
                if (lines[i].Length != 0)
                {
                    AppendRuns(lines[i] + '\r', metrics, fontName, fontSize, bold, italic, color, zIndex, form);
                }
                else
                {
                    AppendRuns("", metrics, fontName, fontSize, bold, italic, color, zIndex, form);
                }

                currentSection.Items.Add(form);
            }
            else
            {
                AppendRuns(lines[i], metrics, fontName, fontSize, bold, italic, color, zIndex, form);
                currentPage.Items.Add(form);
            }

            // lastForm ends up as the form of the final piece, which is where Draw's next top
            // spacing lands.
            lastForm = form;
        }
    }

    public void __n5feceb66ffc86f38d952786c(string text, string fontName, float fontSize,
        bool bold, bool italic, Color color, int zIndex)
    {
        // This method, MeasureText and InsertText all forward the same explicit font to
        // AppendText.
        AppendText(text, null, fontName, fontSize, bold, italic, color, zIndex);
    }

    public void MeasureText(string text, string fontName, float fontSize,
        bool bold, bool italic, Color color, int zIndex)
    {
        AppendText(text, null, fontName, fontSize, bold, italic, color, zIndex);
    }

    public void InsertText(string text, string fontName, float fontSize, bool bold, bool italic,
        Color color, int zIndex)
    {
        AppendText(text, null, fontName, fontSize, bold, italic, color, zIndex);
    }

    public void AddFormattedText(string text, FontMetrics metrics, Color color, int zIndex)
    {
        // With metrics given, the empty name and zero size are unused, because AppendRuns takes
        // the font from metrics.
        AppendText(text, metrics, "", 0f, false, false, color, zIndex);
    }

    public void DrawLabel(string text, FontMetrics metrics, Color color,
        int zIndex)
    {
        AppendText(text, metrics, "", 0f, false, false, color, zIndex);
    }

    public void InsertFormattedText(string text, FontMetrics metrics, Color color, int zIndex)
    {
        AppendText(text, metrics, "", 0f, false, false, color, zIndex);
    }

    public void AddImage(PointF location, SizeF size, byte[] data, bool flag1, bool flag2,
        bool flag3, FormatAttributes attributes)
    {
        var image = new DocumentSource();
        // Size and location are scaled. The image goes straight into the page's items, whatever
        // link, section or bounds element is open.
        image.lgg(new SizeF(size.Width * scale, size.Height * scale));
        image.lgg(data);
        image.lgf(flag1);
        image.lgh(flag2);
        image.lgg(flag3);
        if (attributes != null)
        {
            // A ZId attribute sets the image's layer through lge.
            if (attributes.zxy(FormatAttributeEnum.ZId))
            {
                image.lge = (int) attributes.zxz(FormatAttributeEnum.ZId);
            }
        }

        image.lgg(new PointF(location.X * scale, location.Y * scale));
        currentPage.Items.Add(image);
    }

    /// <summary>
    /// groups must be non-empty. Each group joins the first kept group it overlaps, or is kept as
    /// it is. A merged box can grow into groups kept earlier, so the method repeats until a pass
    /// merges nothing. Example: A spans x 0–10, B 20–30 and C 8–22. The first pass merges C into A,
    /// making A 0–22, and the second pass merges B.
    /// </summary>
    private void MergeOverlapping(ref ArrayList groups)
    {
        var merged = new ArrayList();
        bool changed = false;
        merged.Add(groups[0]);
        for (var i = 1; i < groups.Count; i++)
        {
            BoundsGroup group = groups[i] as BoundsGroup;
            bool absorbed = false;
            for (var j = 0; j < merged.Count; j++)
            {
                BoundsGroup other = merged[j] as BoundsGroup;
                RectangleF intersection = other.Bounds;
                intersection.Intersect(group.Bounds);
                // Rectangles that only touch give an empty intersection and stay apart.
                if (!intersection.IsEmpty)
                {
                    other.MergeWith(group);
                    changed = true;
                    absorbed = true;
                    break;
                }
            }

            if (!absorbed)
            {
                merged.Add(group);
            }
        }

        if (changed)
        {
            groups = merged;
            MergeOverlapping(ref groups);
        }
    }

    /// <summary>
    /// Each item becomes a group whose bounds are its region's bounds under its transform. The
    /// bounds are padded by a quarter of 1 plus the ceiling of eub().otf(): for otf 2.3 the width
    /// is 4 and the pad is 1. Overlapping groups are then merged, and each merged group becomes one
    /// image. zIndex rises by one per image.
    /// </summary>
    private void RenderItems(BitmapData2[] items, int zIndex)
    {
        if (items.Length == 0)
        {
            return;
        }

        var groups = new ArrayList();
        for (var i = 0; i < items.Length; i++)
        {
            var region = new RegionData();
            items[i].__nad48ff99415b2f007dc35b7e(region);
            // An item without a transform gets identity here, so the bounds call and later drawing
            // have a matrix to use.
            if (TransformMatrix.xun(items[i].__nd4735e3a265e16eee03f5971(), null))
            {
                items[i].eub(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }

            RectangleF bounds = region.adpw().GetBounds(GdiHelper.nbw(items[i].__nd4735e3a265e16eee03f5971()));
            var group = new BoundsGroup();
            group.Children.Add(i);
            var width = 1;
            if (items[i].eub() != null)
            {
                width += (int) Math.Ceiling(items[i].eub().otf());
            }

            float pad = width * 0.25f;
            bounds.Inflate(pad, pad);
            group.Bounds = bounds;
            groups.Add(group);
        }

        var mergedGroups = (ArrayList) groups.Clone();
        MergeOverlapping(ref mergedGroups);
        var options = new RenderOptions();
        foreach (BoundsGroup group in mergedGroups)
        {
            RectangleF rect = group.Bounds;
            var canRetry = true;
            // The first attempt renders at twice the size. An out-of-memory error raised before
            // the PNG is saved is retried at single size, while one raised after the save is
            // rethrown, so no image is added twice.
            try
            {
                RenderGroupImage(items, group, rect, 2, options, ref canRetry, zIndex);
            }
            catch (OutOfMemoryException)
            {
                if (!canRetry)
                {
                    throw;
                }

                RenderGroupImage(items, group, rect, 1, options, ref canRetry, zIndex);
            }

            zIndex++;
        }
    }

    /// <summary>
    /// The visitor gathers the items with their composed transforms in visit order. Every item
    /// needs an entry in indices, because unboxing a missing entry throws. A run of items ends
    /// where the next index is more than one higher: indices 3,4,5,9,10 give runs [3,4,5] at layer
    /// 3 and [9,10] at layer 9.
    /// </summary>
    public void LayoutPages(Node2 root, Hashtable indices)
    {
        var tracker = new TransformTracker();
        root.__nad48ff99415b2f007dc35b7e(tracker);
        var start = 0;
        var items = tracker.ToArray();
        for (var i = 0; i < items.Length; i++)
        {
            if (i == items.Length - 1 ||
                (int) indices[items[i + 1]] - (int) indices[items[i]] > 1)
            {
                var group = new BitmapData2[i - start + 1];
                Array.Copy(items, start, group, 0, group.Length);
                RenderItems(group, (int) indices[items[start]]);
                start = i + 1;
            }
        }
    }

    private void RenderGroupImage(BitmapData2[] items, BoundsGroup group, RectangleF bounds, int resolutionFactor,
        RenderOptions options, ref bool canRetry, int zIndex)
    {
        // The 1-unit margin on each side keeps edge pixels in the bitmap. For example, bounds 100
        // wide at factor 2 become a bitmap 204 pixels wide.
        bounds.Inflate(1f, 1f);
        using (Bitmap image =
            new Bitmap((int) (bounds.Width * resolutionFactor), (int) (bounds.Height * resolutionFactor),
                PixelFormat.Format32bppArgb))
        {
            image.SetResolution(96 * resolutionFactor, 96 * resolutionFactor);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // The 0.75 scale and the offset move the group's top-left corner to the bitmap
                // origin.
                graphics.Transform = new Matrix(0.75f, 0f, 0f, 0.75f,
                    -bounds.X * 0.75f, -bounds.Y * 0.75f);
                // Children hold item positions, so sorting them draws the items in their original
                // order.
                group.Children.Sort(new Comparer(CultureInfo.CurrentCulture));
                foreach (int index in group.Children)
                {
                    BitmapData2 item = items[index];
                    options.lsg(item, graphics);
                }

                using (var stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    // Set right after the PNG is saved, so RenderItems rethrows later failures
                    // instead of retrying.
                    canRetry = false;
                    var attributes = new FormatAttributes();
                    attributes.zxy(FormatAttributeEnum.ZId, zIndex);
                    AddImage(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, bounds.Height),
                        stream.ToArray(), true, true, true, attributes);
                }
            }
        }
    }

    /// <summary>
    /// pages is not created here; ResetPageList must be called first.
    /// </summary>
    internal FlowDocumentWriter(ExportSettings settings, Stream output)
    {
        this.output = output;
        this.settings = settings;
    }

    /// <summary>
    /// A rectangle with the positions of the items it covers; MergeWith grows the rectangle to the
    /// union of both and takes over the other group's positions.
    /// </summary>
    private class BoundsGroup
    {
        private RectangleF bounds;

        internal RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        internal ArrayList Children
        {
            get { return children; }
        }

        internal void MergeWith(BoundsGroup other)
        {
            bounds = RectangleF.FromLTRB(Math.Min(bounds.Left, other.Bounds.Left),
                Math.Min(bounds.Top, other.Bounds.Top),
                Math.Max(bounds.Right, other.Bounds.Right),
                Math.Max(bounds.Bottom, other.Bounds.Bottom));
            children.AddRange(other.children);
        }

        private ArrayList children = new ArrayList();

    }

    /// <summary>
    /// Tracks one matrix per open node during traversal and records each item after folding every
    /// enclosing matrix into the item's own transform.
    /// </summary>
    internal class TransformTracker : ContentVisitor
    {
        private Stack transforms = new Stack();

        internal BitmapData2[] ToArray()
        {
            return (BitmapData2[]) items.ToArray(typeof(BitmapData2));
        }

        public override void VisitBegin(Node2 node)
        {
            var stack = transforms;
            TransformMatrix matrix;
            // When the target fails this test, identity is pushed, so every VisitBegin still has a
            // matching pop in VisitEnd.
            if (TransformMatrix.xul(node.GetTarget(), null))
            {
                matrix = node.GetTarget();
            }
            else
            {
                matrix = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            }

            stack.Push(matrix);
        }

        public override void VisitEnd(Node2 node)
        {
            if (transforms.Count > 0)
            {
                transforms.Pop();
            }
        }

        private TransformMatrix ComputeTransform()
        {
            var result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            // Stack enumeration starts at the most recently pushed matrix, so the innermost node's
            // matrix is combined first and the outermost last.
            foreach (TransformMatrix matrix in transforms)
            {
                result.xul(matrix, MatrixOrder.Append);
            }

            return result;
        }

        public override void VisitItem(BitmapData2 item)
        {
            TransformMatrix transform = ComputeTransform();
            if (TransformMatrix.xun(item.__nd4735e3a265e16eee03f5971(), null))
            {
                item.eub(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }

            // The item's own transform is changed in place, so RenderItems later sees the composed
            // matrix.
            item.__nd4735e3a265e16eee03f5971().xul(transform, MatrixOrder.Append);
            items.Add(item);
        }

        private ArrayList items = new ArrayList();
    }
}
