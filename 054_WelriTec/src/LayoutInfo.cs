/*
 * Lays a body of document content out onto page frames and holds the layout state the renderer
 * reads while doing so: the current frame, the client line area, the page box, z-order, clip
 * bounds, origin and a tab tracker. The same values are also exposed through explicit sprẃ
 * methods. LayoutBody asks the LayoutContext for successive frames and fills each one with a
 * BlockLayout. Each resulting element is either committed straight away or held as pending until
 * the context settles whether it may stay. Footnotes follow the last document-level block, and
 * picture or text box regions moved by a page-box offset are then shifted down. Several properties
 * read state from the BaseRenderer that subscribed to Updated, and Attach raises Updated to hand
 * elements to it.
 */
using System.Collections.Generic;
using WelriTec;
using System.Drawing;


/// <summary>
/// Implements sprẃ explicitly, so interface callers get the bounds, shape, z-order and parent while
/// the public properties return the same values.
/// </summary>
internal class LayoutInfo : sprẃ
{
    public LayoutInfo()
    { }

    public event LayoutInfo.UpdatedHandler Updated;

    private System.Drawing.RectangleF frame;
    public System.Drawing.RectangleF Frame
    {
        get { return this.frame; }
    }
    System.Drawing.RectangleF sprẃ.Bounds()
    {
        return this.Frame;
    }
    public void SetBounds(System.Drawing.RectangleF bounds)
    {
        this.frame = bounds;
    }
    /// <summary>
    /// Indices, IsFixed and RendererFlag need a subscribed Updated handler whose target is a
    /// BaseRenderer; with no handler, Updated is null and these getters throw.
    /// </summary>
    internal System.Collections.Generic.List<int> Indices
    {
        get { return (this.Updated.Target as BaseRenderer).ᜩ(); }
    }
    internal bool IsFixed
    {
        get { return (this.Updated.Target as BaseRenderer).bxz; }
    }

    private spr᪼ pageBox;
    public spr᪼ PageBox
    {
        get { return this.pageBox; }
    }
    spr᪼ sprẃ.Shape()
    {
        return this.PageBox;
    }

    private System.Drawing.RectangleF lineBounds;
    internal System.Drawing.RectangleF LineBounds
    {
        get { return this.lineBounds; }
    }
    internal bool RendererFlag
    {
        get { return (this.Updated.Target as BaseRenderer).bya; }
    }

    private bool isHeaderFooter;
    internal System.Drawing.RectangleF ClipBounds
    {
        get { return this.clipBounds; }
        set { this.clipBounds = value; }
    }
    internal System.Drawing.PointF Origin
    {
        get { return this.origin; }
        set { this.origin = value; }
    }
    internal bool IsHeaderFooter
    {
        get { return this.isHeaderFooter; }
    }

    private sprᾭ.TabStop tracker;
    /// <summary>
    /// Created lazily on first read; assigning null makes the next read build a fresh TabStop.
    /// </summary>
    internal sprᾭ.TabStop Tracker
    {
        get
        {
            if (this.tracker == null)
                this.tracker = new sprᾭ.TabStop();
            return this.tracker;
        }
        set { this.tracker = value; }
    }

    private float verticalOffset;
    internal float VerticalOffset
    {
        get { return this.verticalOffset; }
        set { this.verticalOffset = value; }
    }

    private System.Drawing.RectangleF clipBounds;
    private System.Drawing.PointF origin;
    private int zOrder;
    public int ZOrder
    {
        get { return this.zOrder; }
    }
    int sprẃ.ZOrder()
    {
        return this.ZOrder;
    }
    public void SetZOrder(int order)
    {
        this.zOrder = order;
    }

    /// <summary>
    /// Returns the instance itself, so through sprẃ this object is its own parent container.
    /// </summary>
    public LayoutInfo ParentContainer
    {
        get { return this; }
    }
    LayoutInfo sprẃ.ParentContainer()
    {
        return this.ParentContainer;
    }
    public static void ClearGlobals()
    {
        LayoutGlobals.ᜀ().ᜁ();
    }
    public void LayoutBody(IIndexedCollection body, LayoutContext context, spr᪼ pageBox)
    {
        // Set before pageBox.ᜃ receives it, so the page box and the IsHeaderFooter property agree
        // for this pass.
        this.isHeaderFooter = body is WelriTec.HeaderFooter;
        bool pending = false;
        bool keepTrying = true;
        IIndexedCollection current = body;
        // Parallel lists: entry i holds a body and the element it produced while the context
        // reported the frame as pending.
        List<IIndexedCollection> pendingBodies = new List<IIndexedCollection>();
        List<LayoutElement> pendingElements = new List<LayoutElement>();
        this.pageBox = pageBox;
        this.pageBox.ᜃ(this.isHeaderFooter);
        this.pageBox.ᜀ(context);
        // Reset to 0, then passed by ref so the context can advance it for each frame it hands
        // out.
        this.zOrder = 0;
        RectangleF frameBounds;
        RectangleF clientArea;
        while (context.ᜀ(out frameBounds, out clientArea, ref this.zOrder, ref pending, keepTrying))
        {
            // An empty client area means there is no usable frame left, so layout stops.
            if (clientArea.Equals(RectangleF.Empty))
                break;
            // Frame and line bounds are stored before BlockLayout is built with this object, so
            // the layout sees the current frame through Bounds().
            this.lineBounds = clientArea;
            this.SetBounds(frameBounds);
            BlockLayout layout = BlockLayout.ᜀ((IRenderSurface)current, (sprẃ)this, clientArea.Width);
            LayoutElement element = layout.ᜀ(clientArea);
            // While pending, the element is held with its body; otherwise any held entries are
            // dropped and the element is committed at once.
            if (pending)
            {
                pendingBodies.Insert(pendingBodies.Count, current);
                pendingElements.Insert(pendingElements.Count, element);
            }
            else
            {
                pendingBodies.Clear();
                pendingElements.Clear();
                context.ᜀ(element);
            }

            // True when the layout did not fit and what remains is a sprẑ starting with a Section,
            // so the loop continues into that section even if ᜠ() is false.
            bool sectionContinues = layout.ᜢ() == global::LayoutState.NotFitted
                && layout.ᜦ() is sprẑ
                && (layout.ᜦ() as sprẑ).ᜀ(0) is WelriTec.Section;
            if (!layout.ᜠ() && !sectionContinues)
            {
                // Footnotes are laid out only for document-level bodies, in the area that
                // layout.fyd().ᜆ() reports.
                if (current is WelriTec.Document || (current is sprẑ && (current as sprẑ).Parent() is WelriTec.Document))
                    this.LayoutFootnotes(pageBox, layout.fyd().ᜆ(), context);
                break;
            }
            if (layout.ᜢ() == global::LayoutState.NotFitted && layout.ᜦ() != null)
                (this.Updated.Target as BaseRenderer).ᜇ(true);

            // Runs before the remaining content is read, because it can reset that container's
            // start index and first item.
            this.MergePreviousSiblings(layout);
            sprẑ next = layout.ᜦ() as sprẑ;
            // Seeded with pending; the context may change it to report whether the held elements
            // were placed.
            bool moved = pending;
            bool fitted = context.ᜀ(next, layout.ᜢ(), element, ref moved);
            if (!fitted)
            {
                // When the context rejects the element, layout restarts from the first held body
                // if there is one, otherwise from the same body, in the next frame.
                context.ᜁ(element);
                if (pendingBodies.Count > 0)
                    current = pendingBodies[0];
                continue;
            }
            if (moved && pending)
            {
                // Count is captured first because both lists shrink each pass; removing index 0
                // commits the held elements in the order they were recorded, including this one.
                int count = pendingElements.Count;
                for (int index = 0; index < count; index++)
                {
                    context.ᜀ(pendingElements[0]);
                    pendingBodies.RemoveAt(0);
                    pendingElements.RemoveAt(0);
                }
            }
            else if (pending)
            {
                // Still pending without a move: the element goes to context.ᜁ but stays in the
                // held lists.
                context.ᜁ(element);
            }
            current = next;
        }

        if (!this.pageBox.caw())
            return;
        // Example: if ᜫ().euc() is 90 and the top margin is 72, offset is 18 points; zero or
        // negative offsets end the method.
        float offset = this.pageBox.ᜫ().euc() - this.pageBox.ᜫ().etx().Margins.Top;
        if (!(offset > 0f))
            return;
        List<WelriTec.DocumentObject> movedObjects = new List<WelriTec.DocumentObject>();
        if (this.pageBox.ᜫ().ᜡ().ᜀ(0) != null)
            this.pageBox.ᝀ().ᜀ(this.pageBox.ᜫ().ᜡ().ᜀ(0), offset, ref movedObjects);
        if (movedObjects.Count <= 0)
            return;
        // Only regions filled by a TextBox or DocPicture that appears in movedObjects are moved,
        // by offset on Y alone, e.g. Y 100 becomes 118.
        for (int index = 0; index < this.pageBox.ᜫ().ᜨ().Count; index++)
        {
            Spire.CompoundFile.Doc.ShapeRegion region = this.pageBox.ᜫ().ᜨ()[index];
            bool shift = (region.GetFill() is WelriTec.Fields.TextBox && movedObjects.Contains(region.GetFill() as WelriTec.Fields.TextBox))
                || (region.GetFill() is WelriTec.Fields.DocPicture && movedObjects.Contains(region.GetFill() as WelriTec.Fields.DocPicture));
            if (shift)
            {
                RectangleF bounds = region.GetBounds();
                region.SetBounds(new RectangleF(bounds.X, bounds.Y + offset, bounds.Width, bounds.Height));
            }
        }
    }

    private void LayoutFootnotes(spr᪼ pageBox, System.Drawing.RectangleF area, LayoutContext context)
    {
        bool pending = false;
        int frameIndex = 0;
        RectangleF frameBounds;
        // Footnotes start 12 points below the area's top, e.g. Y 500 and height 200 become Y 512
        // and height 188.
        area = new RectangleF(new PointF(area.Location.X, area.Location.Y + 12f), new SizeF(area.Width, area.Height - 12f));
        foreach (WelriTec.Fields.Footnote footnote in pageBox.cat())
        {
            IIndexedCollection body = footnote.TextBody;
            BlockLayout layout = BlockLayout.ᜀ((IRenderSurface)body, (sprẃ)this, area.Width);
            LayoutElement element = layout.ᜀ(area);
            // On overflow, the part laid out so far is added, a new frame is requested and the
            // rest continues there; each footnote gets one continuation.
            if (layout.ᜠ() || (layout.ᜢ() == global::LayoutState.NotFitted && layout.ᜦ() != null))
            {
                pageBox.ᜫ().ᜮ().ᜃ(element);
                context.ᜀ(out frameBounds, out area, ref frameIndex, ref pending, true);
                // The new frame gets the same 12-point offset, and its height is reduced to match.
                area.Y += 12f;
                area.Height -= 12f;
                body = layout.ᜦ() as IIndexedCollection;
                layout = BlockLayout.ᜀ((IRenderSurface)body, (sprẃ)this, area.Width);
                element = layout.ᜀ(area);
            }
            pageBox.ᜫ().ᜮ().ᜃ(element);
            // The next footnote starts where this one's layout ended.
            area = layout.fyd().ᜆ();
        }
    }
    private void CheckColumnLayout(BlockLayout layout, int index, ref bool pending, ref bool balanced, bool multiColumn)
    {
        // Acts only on the first index of a multi-column, not yet balanced layout whose remaining
        // content begins with a sprẑ owned by a Section; any other case sets pending true and
        // balanced false.
        if (layout.ᜠ() && !balanced && multiColumn && index == 0
            && layout.ᜦ() is sprẑ
            && !((layout.ᜦ() as sprẑ).ᜀ(0) is WelriTec.Section)
            && (layout.ᜦ() as sprẑ).ᜀ(0) is sprẑ
            && ((layout.ᜦ() as sprẑ).ᜀ(0) as sprẑ).Parent() is WelriTec.Section)
        {
            WelriTec.Section section = ((layout.ᜦ() as sprẑ).ᜀ(0) as sprẑ).Parent() as WelriTec.Section;
            if (section.Columns.Count <= 1)
                return;
            float width = section.Columns[0].Width;
            bool equalWidths = true;
            // Compares every column with the first, since width changes only when equal: widths
            // 200, 200 and 150 give false.
            foreach (WelriTec.Column column in section.Columns)
            {
                if (width != column.Width)
                {
                    equalWidths = false;
                    break;
                }
                width = column.Width;
            }
            // Uniform widths, or the EqualColumnWidth setting, return with both flags unchanged.
            if (equalWidths || section.PageSetup.EqualColumnWidth)
                return;
            pending = false;
            balanced = true;
            return;
        }
        pending = true;
        balanced = false;
    }
    private void MergePreviousSiblings(BlockLayout layout)
    {
        if (!layout.ᜠ())
            return;
        IRenderSurface surface = layout.ᜦ();
        sprẑ container = null;
        // Descends through nested sprẑ containers; container ends as the innermost one and surface
        // as its non-container leaf.
        while (surface != null && surface is sprẑ)
        {
            container = surface as sprẑ;
            surface = container.Count();
        }
        if (container == null || !(surface is WelriTec.DocumentObject) || !surface.GetLayoutInfo().ᜆ())
            return;

        List<IRenderSurface> skipped = new List<IRenderSurface>();
        int startIndex = container.StartIndex();
        IRenderSurface first = surface;
        IRenderSurface previous = (first as WelriTec.DocumentObject).PreviousSibling as IRenderSurface;
        // Walks back over preceding siblings for which ᜉ() holds; e.g. a start index of 5 with two
        // such siblings becomes 3.
        while (previous != null && previous.GetLayoutInfo().ᜉ())
        {
            startIndex--;
            first = previous;
            skipped.Add(first);
            previous = (previous as WelriTec.DocumentObject).PreviousSibling as IRenderSurface;
        }
        if (startIndex >= container.StartIndex())
            return;
        // The container restarts from the earliest collected sibling, so those items are laid out
        // again with it.
        container.StartIndex(startIndex);
        container.Container(first);

        LayoutElement line = null;
        LayoutElement element = layout.fyf();
        // Follows last children down to the first element that is owned by a Paragraph and whose
        // first child is also owned by one.
        while (element != null && element.Children().Count > 0)
        {
            if (element.Owner() is WelriTec.Documents.Paragraph && element.Children().Count > 0
                && element.Children().ᜀ(0).Owner() is WelriTec.Documents.Paragraph)
            {
                line = element;
                break;
            }
            element = element.Children().ᜀ(element.Children().Count - 1);
        }
        if (line == null)
            return;

        // Scans rows and items from the end and removes each item whose owner, or its TextBox for
        // sprḩ, was collected; the scan stops once all are removed.
        for (int lineIndex = line.Children().Count - 1; lineIndex >= 0 && skipped.Count > 0; lineIndex--)
        {
            LayoutElement row = line.Children().ᜀ(lineIndex);
            for (int itemIndex = row.Children().Count - 1; itemIndex >= 0 && skipped.Count > 0; itemIndex--)
            {
                LayoutElement item = row.Children().ᜀ(itemIndex);
                IRenderSurface owner = item.Owner();
                if (owner is sprḩ)
                    owner = (owner as sprḩ).TextBox as IRenderSurface;
                if (skipped.Contains(owner))
                {
                    row.Section.ᜂ(item);
                    row.Section.ᜅ(item);
                    row.Children().ᜁ(item);
                    skipped.Remove(owner);
                }
            }
        }
    }
    /// <summary>
    /// Hands the element to the Updated subscribers; does nothing when none is attached.
    /// </summary>
    void sprẃ.Attach(LayoutElement element)
    {
        if (this.Updated != null)
            this.Updated(this, element);
    }

    public delegate void UpdatedHandler(object sender, LayoutElement element);
}
