/// <summary>
/// Holds one text line as a container of main elements plus two optional side lists, one for
/// superscript and one for subscript elements, each switched on by its own flag. Elements arrive
/// through the constructors, TryAddElement, AddSuperscriptElement or AddSubscriptElement. Each of
/// these paths calls RecalculateBounds so the cached bounds stay current. The font style is cached
/// and reset to Undefined when the main content changes, then recomputed lazily from character
/// counts on the next Style read. BuildRuns turns the line into ordered ScriptRun objects and
/// shapes, merging joinable neighbours and inserting spacing text between them.
/// </summary>
internal class FlowLine : LineElements
{
    /// <summary>
    /// Share of the line's characters, set to 0.7 in the static constructor, that one font style
    /// must strictly exceed to count as dominant in DetermineStyle.
    /// </summary>
    private static readonly float DominantRatio;
    /// <summary>
    /// Orders the mixed list of ScriptRun and ShapeElement objects in CollectRuns; it is created
    /// once by ScriptRun.CreateComparer.
    /// </summary>
    private static readonly System.Collections.IComparer RunComparer;

    /// <summary>
    /// Set by AddSubscriptElement. Every read of subscriptElements is guarded by this flag, because
    /// the list stays null until that method first runs.
    /// </summary>
    private bool hasSubscriptRuns;
    private bool hasSuperscriptRuns;
    private LineElements subscriptElements;
    private LineElements superscriptElements;
    /// <summary>
    /// Value returned by the Bounds property. RecalculateBounds rebuilds it and the Location setter
    /// shifts it; it is not read back from the base class.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    /// <summary>
    /// Cached result of DetermineStyle; Undefined means it must be recomputed on the next Style
    /// read.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    /// <summary>
    /// Copies the elements of another line one at a time, recalculating bounds after each addition,
    /// then marks the style as not yet computed.
    /// </summary>
    internal FlowLine(LineElements elements)
    {
        int i = 0;
        while (true)
        {
            if (i >= elements.GetCount())
            {
                break;
            }
            ((ElementContainer)this).AddElement(elements.GetElement(i));
            this.RecalculateBounds();
            i++;
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the element out of each item and releases the item after that element has been added;
    /// bounds are recalculated once per item.
    /// </summary>
    internal FlowLine(ElementCollection items)
    {
        foreach (ElementItem item in items)
        {
            ((ElementContainer)this).AddElement(item.GetElement());
            item.Release();
            this.RecalculateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor receives the list, so only the bounds and the style marker need setting
    /// here.
    /// </summary>
    internal FlowLine(System.Collections.ArrayList elements) : base(elements)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal FlowLine(Block block) : base((BaseElement)block)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the main elements and outlines the line's bounds, then renders and outlines the
    /// superscript and subscript lists, each with its own outline style and only when its flag is
    /// set.
    /// </summary>
    internal override void Render(RenderTarget target)
    {
        base.Render(target);
        ElementPainter.DrawBounds(target, this.Bounds, ElementPainter.LineStyle);
        if (this.hasSuperscriptRuns)
        {
            ((BaseElement)this.superscriptElements).Render(target);
            ElementPainter.DrawBounds(target, this.superscriptElements.Bounds, ElementPainter.SuperscriptStyle);
        }
        if (this.hasSubscriptRuns)
        {
            ((BaseElement)this.subscriptElements).Render(target);
            ElementPainter.DrawBounds(target, this.subscriptElements.Bounds, ElementPainter.SubscriptStyle);
        }
    }

    internal override bool TryAddElement(BaseElement element)
    {
        bool result = true;
        // Blocks and shapes go straight to the base container. Its return value is ignored, so
        // this path always reports success.
        if (element is Block || element is ShapeElement)
        {
            base.TryAddElement(element);
        }
        else
        {
            // Checked before LineElements because FlowLine derives from LineElements; the generic
            // branch would copy only the main items and drop the side lists.
            FlowLine line = element as FlowLine;
            if (line != null)
            {
                for (int i = 0; i < line.GetCount(); i++)
                {
                    ((ElementContainer)this).AddElement(line.GetElement(i));
                }
                // Side elements are handed one by one to AddSuperscriptElement or
                // AddSubscriptElement. Those accept only Block or FlowLine elements and throw on
                // anything else.
                if (line.hasSuperscriptRuns)
                {
                    for (int i = 0; i < line.superscriptElements.GetCount(); i++)
                    {
                        this.AddSuperscriptElement(line.superscriptElements.GetElement(i));
                    }
                }
                if (line.hasSubscriptRuns)
                {
                    for (int i = 0; i < line.subscriptElements.GetCount(); i++)
                    {
                        this.AddSubscriptElement(line.subscriptElements.GetElement(i));
                    }
                }
            }
            else
            {
                LineElements elements = element as LineElements;
                if (elements != null)
                {
                    foreach (ElementItem item in elements)
                    {
                        ((ElementContainer)this).AddElement(item.GetElement());
                    }
                }
                else
                {
                    // A ParagraphLayout is copied the same way, item by item, into the main list.
                    ParagraphLayout layout = element as ParagraphLayout;
                    if (layout != null)
                    {
                        foreach (ElementItem item in layout)
                        {
                            ((ElementContainer)this).AddElement(item.GetElement());
                        }
                    }
                    else
                    {
                        // For any other type nothing is added, and the bounds and style stay as
                        // they were.
                        result = false;
                    }
                }
            }
        }
        // Only a successful add refreshes the bounds and clears the cached style, so the next
        // Style read recomputes it.
        if (result)
        {
            this.RecalculateBounds();
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return result;
    }

    internal void AddSubscriptElement(BaseElement element)
    {
        // The flag and the list are set before the type check, so they remain set even if this
        // call throws.
        this.hasSubscriptRuns = true;
        if (this.subscriptElements == null)
        {
            this.subscriptElements = new LineElements();
        }
        if (element is Block)
        {
            ((ElementContainer)this.subscriptElements).AddElement(element);
        }
        else
        {
            if (!(element is FlowLine))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("€‚‚ువ", 18));
            }
            // A FlowLine is flattened. Its main, superscript and subscript elements all land in
            // this single subscript list, so their nesting is not kept.
            FlowLine line = (FlowLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                ((ElementContainer)this.subscriptElements).AddElement(line.GetElement(i));
            }
            if (line.hasSuperscriptRuns)
            {
                for (int i = 0; i < line.superscriptElements.GetCount(); i++)
                {
                    ((ElementContainer)this.subscriptElements).AddElement(line.superscriptElements.GetElement(i));
                }
            }
            if (line.hasSubscriptRuns)
            {
                for (int i = 0; i < line.subscriptElements.GetCount(); i++)
                {
                    ((ElementContainer)this.subscriptElements).AddElement(line.subscriptElements.GetElement(i));
                }
            }
        }
        // The style is not reset here, since DetermineStyle counts main elements only.
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddSubscriptElement for the superscript list: it sets the flag and list up first,
    /// stores a Block as is, flattens a FlowLine into this one list, and throws for any other type.
    /// </summary>
    internal void AddSuperscriptElement(BaseElement element)
    {
        this.hasSuperscriptRuns = true;
        if (this.superscriptElements == null)
        {
            this.superscriptElements = new LineElements();
        }
        if (element is Block)
        {
            ((ElementContainer)this.superscriptElements).AddElement(element);
        }
        else
        {
            if (!(element is FlowLine))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("€‚‚ువ", 4));
            }
            FlowLine line = (FlowLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                ((ElementContainer)this.superscriptElements).AddElement(line.GetElement(i));
            }
            if (line.hasSuperscriptRuns)
            {
                for (int i = 0; i < line.superscriptElements.GetCount(); i++)
                {
                    ((ElementContainer)this.superscriptElements).AddElement(line.superscriptElements.GetElement(i));
                }
            }
            if (line.hasSubscriptRuns)
            {
                for (int i = 0; i < line.subscriptElements.GetCount(); i++)
                {
                    ((ElementContainer)this.superscriptElements).AddElement(line.subscriptElements.GetElement(i));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Lets the base refresh its own bounds, then rebuilds this.bounds from
    /// GraphicsHelper.InitialBounds, widening it only by the side elements. Subscript elements can
    /// raise the top and extend left and right; superscript elements can lower the bottom and
    /// extend left and right.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.bounds = GraphicsHelper.InitialBounds();
        if (this.hasSubscriptRuns)
        {
            for (int i = 0; i < this.subscriptElements.GetCount(); i++)
            {
                System.Drawing.RectangleF elementBounds = this.subscriptElements.GetElement(i).Bounds;
                if (this.bounds.Top > elementBounds.Top)
                {
                    // Raising the top keeps the bottom fixed. With Y=20, Height=10 and an element
                    // top of 15, Height becomes 15 and Y becomes 15, so Bottom stays 30.
                    this.bounds.Height = this.bounds.Height + (this.bounds.Top - elementBounds.Top);
                    this.bounds.Y = elementBounds.Y;
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    // The same rule applies horizontally. X=10 and Width=50 (Right 60) with an
                    // element Left of 5 give Width 55 and X 5, so Right stays 60.
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - elementBounds.Left);
                    this.bounds.X = elementBounds.X;
                }
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width = this.bounds.Width + (elementBounds.Right - this.bounds.Right);
                }
            }
        }
        if (this.hasSuperscriptRuns)
        {
            for (int i = 0; i < this.superscriptElements.GetCount(); i++)
            {
                System.Drawing.RectangleF elementBounds = this.superscriptElements.GetElement(i).Bounds;
                if (this.bounds.Bottom < elementBounds.Bottom)
                {
                    // Only the height grows here, so the top does not move.
                    this.bounds.Height = this.bounds.Height + (elementBounds.Bottom - this.bounds.Bottom);
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - elementBounds.Left);
                    this.bounds.X = elementBounds.X;
                }
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width = this.bounds.Width + (elementBounds.Right - this.bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Sums text lengths per style flag over the main elements only, divides each sum by the total
    /// length to get a share, and ORs in every style whose share strictly exceeds DominantRatio. An
    /// element that carries several flags counts toward each of them.
    /// </summary>
    private void DetermineStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.GetCount(); i++)
        {
            BaseElement element = base.GetElement(i);
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                ratios[0] += element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                ratios[1] += element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                ratios[2] += element.Text.Length;
            }
            totalLength += element.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            // Example: a bold run of 3 characters and a bold-italic run of 7 give a total of 10.
            // The bold share of 1.0 passes, but the italic share of 0.7 does not exceed 0.7, so
            // only Bold is added.
            ratios[i] /= totalLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (ratios[i] > DominantRatio)
            {
                switch (i)
                {
                    case 0:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // If no style passes the threshold, the whole result is replaced with Mixed.
        if (!found)
        {
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Gets the sorted runs and shapes from CollectRuns and walks them, tracking current (the
    /// latest text run) and previous (the one before it). Joinable text runs collect their text and
    /// spacing in stringBuilder. When a run cannot join, or a shape arrives, the collected text is
    /// written into current, its offset is raised by the spacing characters added, and current is
    /// emitted. An empty line yields an empty list.
    /// </summary>
    internal System.Collections.ArrayList BuildRuns(bool precise, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float spaceWidth)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (this.IsEmpty())
        {
            return result;
        }
        System.Collections.ArrayList runs = this.CollectRuns(precise);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(this.GetCount());
        ScriptRun current = null;
        ScriptRun previous = null;
        int offset = 0;
        float position = 0f;
        for (int i = 0; i < runs.Count; i++)
        {
            ScriptRun run = runs[i] as ScriptRun;
            if (run != null)
            {
                if (i == 0)
                {
                    // Only the first run gets leading spacing, measured from startPosition and put
                    // in front of its own text.
                    string leading = run.GetSpacing(startPosition, spaceWidth, ref position);
                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    // The gap is measured from the right edge of the preceding run (its X plus its
                    // width). Its length is added to offset so that the emitted run's offset
                    // includes the inserted characters.
                    string gap = run.GetSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref position);
                    offset += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // A flush writes the whole collected group into current; a joinable run
                    // instead lets the group keep growing.
                    if (!run.CanJoin(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + offset);
                        stringBuilder.Length = 0;
                        offset = 0;
                        // A run whose state is not Regular takes the anchor of the run that
                        // follows it.
                        if (current.GetState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(run.GetAnchor());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                ShapeElement shape = runs[i] as ShapeElement;
                if (shape != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.LineMixedRegular)
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            // Padding before a shape is the distance from the current run's right
                            // edge to the shape's right edge, in character widths. For example,
                            // 3.7 gives floor 3 and, because 0.7 exceeds 0.6, four spaces; 2.5
                            // gives two spaces; 0.5 gives none.
                            double ratio = (shape.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + offset);
                        if (current.GetState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(run.GetAnchor());
                        }
                        result.Add(current);
                    }
                    // A shape closes the group: it is emitted after the flushed text run, and the
                    // tracking state and builder are cleared.
                    previous = null;
                    current = null;
                    result.Add(shape);
                    stringBuilder.Length = 0;
                    offset = 0;
                }
            }
            // After a shape, run is null, so current also becomes null and the next text run
            // starts a fresh group.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // Returns here when the last item was a shape, because the shape has already been emitted.
        if (current == null)
        {
            return result;
        }
        // The last run is emitted with any text still collected, plus the trailing spacing, placed
        // in front of its own text.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string trailing = previous.GetSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref position);
            if (trailing == LanvoDex.Actions.PdfNamedAction.DecodeString("", 16))
            {
                offset++;
            }
            current.SetOffset(current.GetOffset() + offset);
            current.SetText(string.Concat(stringBuilder.ToString(), trailing, current.GetText()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps every Block from the subscript list, the superscript list and the main list in a
    /// ScriptRun tagged with a state, and adds main-list shapes as they are. Non-Block side
    /// elements are skipped. The combined list is sorted with RunComparer, so BuildRuns sees the
    /// items in comparer order.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool precise)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (this.hasSubscriptRuns)
        {
            foreach (ElementItem item in this.subscriptElements)
            {
                Block block = item.GetElement() as Block;
                if (block != null)
                {
                    arrayList.Add(new ScriptRun(block, precise, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSuperscriptRuns)
        {
            foreach (ElementItem item in this.superscriptElements)
            {
                Block block = item.GetElement() as Block;
                if (block != null)
                {
                    arrayList.Add(new ScriptRun(block, precise, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementItem item in this)
        {
            Block block = item.GetElement() as Block;
            if (block != null)
            {
                arrayList.Add(new ScriptRun(block, precise, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ShapeElement shape = item.GetElement() as ShapeElement;
                if (shape != null)
                {
                    arrayList.Add(shape);
                }
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }

    /// <summary>
    /// Gathers the superscript items first, then the subscript items; the main elements are not
    /// included.
    /// </summary>
    internal ElementCollection FlatElements
    {
        get
        {
            ElementCollection elements = new ElementCollection();
            if (this.hasSuperscriptRuns)
            {
                foreach (ElementItem item in this.superscriptElements)
                {
                    elements.AddItem(item);
                }
            }
            if (this.hasSubscriptRuns)
            {
                foreach (ElementItem item in this.subscriptElements)
                {
                    elements.AddItem(item);
                }
            }
            return elements;
        }
    }

    /// <summary>
    /// Without side elements the base text is returned. Otherwise all main, superscript and
    /// subscript elements are merged, ordered by LineBuilder.SortByPosition and concatenated, and a
    /// decoded suffix is appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(this.hasSuperscriptRuns | this.hasSubscriptRuns))
            {
                return base.Text;
            }
            System.Collections.ArrayList elements = new System.Collections.ArrayList();
            for (int i = 0; i < this.GetCount(); i++)
            {
                elements.Add(base.GetElement(i));
            }
            if (this.hasSuperscriptRuns)
            {
                for (int i = 0; i < this.superscriptElements.GetCount(); i++)
                {
                    elements.Add(this.superscriptElements.GetElement(i));
                }
            }
            if (this.hasSubscriptRuns)
            {
                for (int i = 0; i < this.subscriptElements.GetCount(); i++)
                {
                    elements.Add(this.subscriptElements.GetElement(i));
                }
            }
            LineBuilder.SortByPosition(elements);
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int j = 0; j < elements.Count; j++)
            {
                stringBuilder.Append(((BaseElement)elements[j]).Text);
            }
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Hides the base member with new but returns the same value.
    /// </summary>
    internal new System.Drawing.RectangleF ContentBounds
    {
        get
        {
            return base.ContentBounds;
        }
    }

    /// <summary>
    /// Computed lazily on the first read after the content changes, then served from the cache.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.DetermineStyle();
            }
            return this.style;
        }
    }

    /// <summary>
    /// When the main list is empty, falls back to the first superscript element's location, then
    /// the first subscript element's. It throws when neither side list is flagged.
    /// </summary>
    internal override System.Drawing.PointF Location
    {
        get
        {
            if (this.GetCount() != 0)
            {
                return base.Location;
            }
            if (this.hasSuperscriptRuns)
            {
                return this.superscriptElements.GetElement(0).Location;
            }
            if (this.hasSubscriptRuns)
            {
                return this.subscriptElements.GetElement(0).Location;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
        }
        set
        {
            // Moves everything by the offset from the base location: the main elements, both side
            // lists and the cached bounds, so all parts keep their relative positions. For
            // example, moving from (10,20) to (15,18) shifts everything by (5,-2).
            System.Drawing.PointF point = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Translate(point);
            if (this.hasSuperscriptRuns)
            {
                this.superscriptElements.Translate(point);
            }
            if (this.hasSubscriptRuns)
            {
                this.subscriptElements.Translate(point);
            }
            this.bounds.X += point.X;
            this.bounds.Y += point.Y;
        }
    }

    internal bool HasSuperscriptRuns
    {
        get
        {
            return this.hasSuperscriptRuns;
        }
    }

    internal bool HasSubscriptRuns
    {
        get
        {
            return this.hasSubscriptRuns;
        }
    }

    /// <summary>
    /// Sets the dominance threshold and builds the shared run comparer once, before any FlowLine is
    /// used.
    /// </summary>
    static FlowLine()
    {
        DominantRatio = 0.7f;
        RunComparer = ScriptRun.CreateComparer();
    }
}
