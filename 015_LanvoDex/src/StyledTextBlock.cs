/*
 * Groups text runs into one block that can also carry subscript and superscript runs, for
 * rendering and for rebuilding line text from a page layout. Items come in through the
 * constructors, AddElement, AppendSubscript and AppendSuperscript, and nested blocks are flattened
 * into the three collections. After each change, the cached bounds are rebuilt from the main
 * items, then widened by the script items. Style() computes the dominant font style lazily, and
 * AddElement clears that cache. BuildLines sorts all runs and joins runs that share a line into
 * one text with gap filling, treating inline elements as line breaks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using drawing = System.Drawing;

using doc = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using docu = LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class StyledTextBlock : ElementCollection
{
    /// <summary>
    /// Share of characters, 0.7 as set in the static constructor, above which a style counts as
    /// dominant in ComputeStyle. For example, 8 bold characters out of 10 gives 0.8, so the block
    /// is bold.
    /// </summary>
    private static readonly float ScriptScaleThreshold;

    /// <summary>
    /// Comparer from ScriptRun.CreateComparer. CollectRuns uses it to order main, subscript and
    /// superscript runs together before BuildLines walks them.
    /// </summary>
    private static readonly IComparer ElementComparer;

    /// <summary>
    /// True once AppendSubscript has run. It gates every read of subscriptItems, which stays null
    /// until then.
    /// </summary>
    private bool hasLeading;

    /// <summary>
    /// True once AppendSuperscript has run. It gates every read of superscriptItems, which stays
    /// null until then.
    /// </summary>
    private bool hasTrailing;

    /// <summary>
    /// Cached result of ComputeStyle. Undefined means it must be recomputed on the next Style()
    /// call.
    /// </summary>
    private doc.FontStyle fontStyle;

    private ElementCollection superscriptItems;

    private ElementCollection subscriptItems;

    /// <summary>
    /// Cached union of the main items with the script items, kept by UpdateBounds and shifted by
    /// the Location setter. Bounds() returns it instead of the base value.
    /// </summary>
    private System.Drawing.RectangleF bounds;

    #region Constructors
    /// <summary>
    /// Copies every item of the source through AddElement, so nested blocks and collections are
    /// flattened the same way as later additions.
    /// </summary>
    internal StyledTextBlock(ElementCollection source)
    {
        for (int i = 0; i < source.Count(); i++)
        {
                this.AddElement(source.GetItem(i));
            UpdateBounds();
        }

        fontStyle = doc.FontStyle.Undefined;
    }

    /// <summary>
    /// Unpacks each cell's element through AddElement. The bounds are rebuilt after every cell.
    /// </summary>
    internal StyledTextBlock(CellCollection cells)
    {
        foreach (ContentItem item in cells)
        {
                this.AddElement(item.Element());
            item.Bounds();
            UpdateBounds();
        }

        fontStyle = doc.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the items as given, so the cached bounds must be filled in here
    /// before Bounds() is used.
    /// </summary>
    internal StyledTextBlock(ArrayList items) : base(items)
    {
        UpdateBounds();
        fontStyle = doc.FontStyle.Undefined;
    }

    internal StyledTextBlock(ContentRun run) : base(run)
    {
        UpdateBounds();
        fontStyle = doc.FontStyle.Undefined;
    }
    #endregion
    #region Overriding Methods
    /// <summary>
    /// Draws the main items and the whole block's outline first. Script items are drawn only when
    /// their flag is set, because their collections stay null otherwise.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawBounds(context, this.Bounds(), RenderHelper.ElementPen);

        if (hasLeading)
        {
            subscriptItems.Render(context);
            RenderHelper.DrawBounds(context, subscriptItems.Bounds(), RenderHelper.SubscriptPen);
        }

        if (hasTrailing)
        {
            superscriptItems.Render(context);
            RenderHelper.DrawBounds(context, superscriptItems.Bounds(), RenderHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Accepts runs and inline elements directly, and unpacks blocks, collections and groups item
    /// by item through recursion. Any other element type is rejected: the method returns false and
    /// leaves the bounds and style cache untouched.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        bool flag = true;

        if (element is ContentRun || element is InlineElement)
        {
                base.AddElement(element);
        }
        else
        {
            // A nested block is flattened. Its main items re-enter this method, and its script
            // items go to the matching script collection here.
            StyledTextBlock block = element as StyledTextBlock;

            if (block != null)
            {
                for (int i = 0; i < block.Count(); i++)
                {
                        this.AddElement(block.GetItem(i));
                }

                if (block.hasLeading)
                {
                    for (int i = 0; i < block.subscriptItems.Count(); i++)
                    {
                            this.AppendSubscript(block.subscriptItems.GetItem(i));
                    }
                }

                if (block.hasTrailing)
                {
                    for (int i = 0; i < block.superscriptItems.Count(); i++)
                    {
                            this.AppendSuperscript(block.superscriptItems.GetItem(i));
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;

                if (collection != null)
                {
                    foreach (ContentItem item in collection)
                        this.AddElement(item.Element());
                }
                else
                {
                    ElementGroup group = element as ElementGroup;

                    if (group != null)
                    {
                        foreach (ContentItem item in group)
                            this.AddElement(item.Element());
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
        }

        // A successful addition rebuilds the bounds. It also clears the cached style so the next
        // Style() call recounts the characters.
        if (flag)
        {
            UpdateBounds();
            fontStyle = doc.FontStyle.Undefined;
        }

        return flag;
    }
    #endregion
    /// <summary>
    /// Adds a run to the superscript items, or flattens all three collections of a block into them.
    /// Any other element type throws. The bounds are rebuilt afterwards, but the cached style is
    /// kept because ComputeStyle counts only main items.
    /// </summary>
    internal void AppendSuperscript(LayoutElement element)
    {
        this.hasTrailing = true;

        if (this.superscriptItems == null)
        {
                this.superscriptItems = new ElementCollection();
        }

        // A plain run goes straight in. A block has its main, subscript and superscript items all
        // merged into this one superscript collection.
        if (element is ContentRun)
        {
            this.superscriptItems.AddElement(element);
        }
        else if (element is StyledTextBlock)
        {
            StyledTextBlock block = (StyledTextBlock)element;
            
                for (int i = 0; i < block.Count(); i++)
                {
                        this.superscriptItems.AddElement(block.GetItem(i));
                }

            if (block.hasLeading)
            {
                for (int i = 0; i < block.subscriptItems.Count(); i++)
                {
                        this.superscriptItems.AddElement(block.subscriptItems.GetItem(i));
                }
            }

            if (block.hasTrailing)
            {
                for (int i = 0; i < block.superscriptItems.Count(); i++)
                {
                        this.superscriptItems.AddElement(block.superscriptItems.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AppendSuperscript for the subscript collection, with the same flattening of a
    /// block's three collections and the same exception for other element types.
    /// </summary>
    internal void AppendSubscript(LayoutElement element)
    {
        this.hasLeading = true;

        if (this.subscriptItems == null)
        {
                this.subscriptItems = new ElementCollection();
        }

        if (element is ContentRun)
        {
            this.subscriptItems.AddElement(element);
        }
        else if (element is StyledTextBlock)
        {
            StyledTextBlock block = (StyledTextBlock)element;
            
                for (int i = 0; i < block.Count(); i++)
                {
                        this.subscriptItems.AddElement(block.GetItem(i));
                }

            if (block.hasLeading)
            {
                for (int i = 0; i < block.subscriptItems.Count(); i++)
                {
                        this.subscriptItems.AddElement(block.subscriptItems.GetItem(i));
                }
            }

            if (block.hasTrailing)
            {
                for (int i = 0; i < block.superscriptItems.Count(); i++)
                {
                        this.subscriptItems.AddElement(block.superscriptItems.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base bounds of the main items. Superscripts may move the top up and widen
    /// left or right, and subscripts may move the bottom down and widen left or right. For example,
    /// main Y=100 with Height=20 and a superscript whose Top is 95 gives Y=95 and Height=25.
    /// </summary>
    private void UpdateBounds()
    {
                this.bounds = base.Bounds();

        if (this.hasTrailing)
        {
            for (int i = 0; i < this.superscriptItems.Count(); i++)
            {
                // Moving the top up must grow Height by the same amount, so the bottom edge stays
                // where it was.
                if (this.bounds.Top > this.superscriptItems.GetItem(i).Bounds().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.superscriptItems.GetItem(i).Bounds().Top;
                    this.bounds.Y = this.superscriptItems.GetItem(i).Bounds().Y;
                }

                // Widening to the left grows Width first and then moves X, which keeps Right
                // unchanged.
                if (this.bounds.Left > this.superscriptItems.GetItem(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.superscriptItems.GetItem(i).Bounds().Left;
                    this.bounds.X = this.superscriptItems.GetItem(i).Bounds().X;
                }

                if (this.bounds.Right < this.superscriptItems.GetItem(i).Bounds().Right)
                {
                    this.bounds.Width += this.superscriptItems.GetItem(i).Bounds().Right - this.bounds.Right;
                }
            }
        }

        if (this.hasLeading)
        {
            for (int i = 0; i < this.subscriptItems.Count(); i++)
            {
                // Subscripts only push the bottom down. They never raise the top, so the code
                // checks only Bottom here.
                if (this.bounds.Bottom < this.subscriptItems.GetItem(i).Bounds().Bottom)
                {
                    this.bounds.Height += this.subscriptItems.GetItem(i).Bounds().Bottom - this.bounds.Bottom;
                }

                if (this.bounds.Left > this.subscriptItems.GetItem(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.subscriptItems.GetItem(i).Bounds().Left;
                    this.bounds.X = this.subscriptItems.GetItem(i).Bounds().X;
                }

                if (this.bounds.Right < this.subscriptItems.GetItem(i).Bounds().Right)
                {
                    this.bounds.Width += this.subscriptItems.GetItem(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each of regular, bold and italic by the character counts of the main items. Every
    /// style whose share exceeds ScriptScaleThreshold is ORed into fontStyle. For example, 6 bold
    /// and 4 italic characters give 0.6 and 0.4, so neither counts and the result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] weights = new float[3];
        
        int total = 0;

        for (int i = 0; i < this.Count(); i++)
        {
            // An item may carry several flags, so it can add to more than one weight. The total
            // counts each item's characters only once.
            if ((base.GetItem(i).Style() & doc.FontStyle.Regular) == doc.FontStyle.Regular)
            {
                weights[0] += base.GetItem(i).Text().Length;
            }

            if ((base.GetItem(i).Style() & doc.FontStyle.Bold) == doc.FontStyle.Bold)
            {
                weights[1] += base.GetItem(i).Text().Length;
            }

            if ((base.GetItem(i).Style() & doc.FontStyle.Italic) == doc.FontStyle.Italic)
            {
                weights[2] += base.GetItem(i).Text().Length;
            }

            total += base.GetItem(i).Text().Length;
        }

        // Turns the counts into fractions of all main-item characters.
        for (int i = 0; i < 3; i++)
        {
                weights[i] /= total;
        }

        bool dominant = false;
        
        for (int i = 0; i < 3; i++)
        {
            if (weights[i] > ScriptScaleThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= doc.FontStyle.Regular;
                        dominant = true;
                        break;

                    case 1:
                        fontStyle |= doc.FontStyle.Bold;
                        dominant = true;
                        break;

                    case 2:
                        fontStyle |= doc.FontStyle.Italic;
                        dominant = true;
                        break;
                }
            }
        }

        // When no single style passes the threshold, Mixed replaces whatever was set before.
        if (!dominant)
        {
                fontStyle = doc.FontStyle.Mixed;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF Bounds()
    {
        return this.bounds;
    }

    #region Rendering methods
    /// <summary>
    /// Wraps every run, from the superscripts, the subscripts and the main items, in a ScriptRun
    /// tagged with its script state. Inline elements from the main items are added unwrapped, and
    /// any other element type is dropped. The combined list is then sorted so that BuildLines sees
    /// everything in layout order.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool flag)
    {
        System.Collections.ArrayList runs = new System.Collections.ArrayList();

        if (this.hasTrailing)
        {
            #region foreach statement
            foreach (ContentItem item in this.superscriptItems)
            {
                    ContentRun run = item.Element() as ContentRun;

                if (run != null)
                {
                        runs.Add(new ScriptRun(run, flag, doc.SuperscriptStateEnum.Superscript));
                }
            }
            #endregion
        }

        if (this.hasLeading)
        {
            #region foreach statement
            foreach (ContentItem item in this.subscriptItems)
            {
                    ContentRun run = item.Element() as ContentRun;

                if (run != null)
                {
                        runs.Add(new ScriptRun(run, flag, doc.SuperscriptStateEnum.Subscript));
                }
            }
            #endregion
        }

        #region foreach statement
        foreach (ContentItem item in this)
        {
                ContentRun run = item.Element() as ContentRun;

            if (run != null)
            {
                    runs.Add(new ScriptRun(run, flag, doc.SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineElement inline = item.Element() as InlineElement;

                if (inline != null)
                {
                    runs.Add(inline);
                }
            }
        }
        #endregion
  
        // Sorting merges the three sources. Without it, all script runs would come before the main
        // runs no matter where they sit on the page.
        runs.Sort(ElementComparer);

        return runs;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Returns an empty list for an empty block. Otherwise it walks the sorted runs and builds one
    /// entry per line of runs, plus each inline element as its own entry. Tolerance and the offset
    /// passed by ref are shared across every GapText call, so their order matters.
    /// </summary>
    internal System.Collections.ArrayList BuildLines(bool flag, 
                docu.RecognitionMode mode, float left, float tolerance)
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();

        if (this.IsEmpty())
        {
            return lines;
        }

            System.Collections.ArrayList runs = this.CollectRuns(flag);
        System.Text.StringBuilder text = new StringBuilder(this.Count());

        ScriptRun current = null;
            ScriptRun previous = null;
        int gapLength = 0;
        float offset = 0;

        // Each run's text is added only when the next element arrives. So the run that ends a line
        // receives the joined text of every run on that line, plus the gap fillers, and that run
        // goes into the result.
        for (int j = 0; j < runs.Count; j++)
        {
                ScriptRun run = runs[j] as ScriptRun;

            if (run != null)
            {
                // Only the first run gets leading gap text, measured from the caller's left edge.
                // It is put in front of its own text.
                if (j == 0)
                {
                    string leading = run.GapText(left, tolerance, ref offset);

                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.Text());
                    }
                }

                if (current != null)
                {
                    text.Append(current.Text());
                    // Gap text fills the space between the end of the current run and the start of
                    // this run. The count of gap characters is added to the line's character count
                    // when the line is flushed.
                    string gap = run.GapText(current.X() + current.Size().Width, tolerance, ref offset);
                    gapLength += gap.Length;

                    if (gap.Length > 0)
                    {
                            text.Append(gap);
                    }

                    // When the next run starts a new line, the current run becomes the line entry.
                    // The buffer and gap count are then reset for the next line.
                    if (!run.IsSameLine(current))
                    {
                        current.SetText(text.ToString());
                        current.SetCharCount(current.CharCount() + gapLength);
                        text.Length = 0;
                        gapLength = 0;

                        // Script runs get the origin of the run that follows them.
                        if (current.ScriptState() != doc.SuperscriptStateEnum.Regular)
                        {
                            current.Attach(run.Origin());
                        }

                        lines.Add(current);
                    }
                }
            }
            else
            {
                // An inline element ends the line in progress. The pending run is flushed first,
                // and the inline element is then added as its own entry.
                InlineElement inline = runs[j] as InlineElement;

                if (inline != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text());

                        if (mode == docu.RecognitionMode.Default)
                        {
                            StringBuilder padding = new StringBuilder();
                            // In Default mode, the space to the inline element is filled with
                            // whole spaces, counted as distance divided by space width. A
                            // fractional part above 0.6 rounds up. For example, 25/10 = 2.5 gives
                            // 2 spaces, 2.7 gives 3, and 0.5 gives none.
                            float distance = inline.Bounds().Right - current.Bounds().Right;
                            double ratio = distance / current.SpaceWidth();

                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;

                                for (int k = 0; k < count; k++)
                                {
                                    padding.Append(' ');
                                }
                            }

                            text.Append(padding.ToString());
                        }

                        current.SetText(text.ToString());
                        current.SetCharCount(current.CharCount() + gapLength);

                        if (current.ScriptState() != doc.SuperscriptStateEnum.Regular)
                        {
                            current.Attach(run.Origin());
                        }

                        lines.Add(current);
                    }

                    // Clearing both references stops the next run from joining text across the
                    // inline element.
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    text.Length = 0;
                    gapLength = 0;
                }
            }

            // The run that just stopped being current is kept as previous, for the gap handling
            // after the loop.
            if (current != null)
            {
                previous = current;
            }

            current = run;
        }

        // Nothing is pending when the list ended with an inline element, since that branch already
        // added everything.
        if (current == null)
        {
            return lines;
        }

        // Text is still buffered only when the last runs shared a line. The last run then takes
        // that text, a gap from previous, and its own text. An empty gap still counts as one
        // character.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.GapText(current.X() + current.Size().Width, tolerance, ref offset);

            if (gap == "")
            {
                gapLength++;
            }

            current.SetCharCount(current.CharCount() + gapLength);
            current.SetText(text.ToString() + gap + current.Text());
        }

        lines.Add(current);

        return lines;
    }

    /// <summary>
    /// Returns the subscript items followed by the superscript items. The main items are left out.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CellCollection CopyItems()
    {
        CellCollection items = new CellCollection();

        if (this.hasLeading)
        {
            foreach (ContentItem item in this.subscriptItems)
            {
                    items.Add(item);
            }
        }

        if (this.hasTrailing)
        {
            foreach (ContentItem item in this.superscriptItems)
            {
                    items.Add(item);
            }
        }

        return items;
    }

    /// <summary>
    /// Without script items, this is the base text. With them, all three collections are merged and
    /// put in reading order by LineLayoutHelper.Arrange, and the texts of the ordered items are
    /// joined.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        if (!(this.hasLeading | this.hasTrailing))
        {
                return base.Text();
        }

        System.Collections.ArrayList items = new System.Collections.ArrayList();

        for (int i = 0; i < this.Count(); i++)
        {
                items.Add(base.GetItem(i));
        }

        if (this.hasLeading)
        {
            for (int i = 0; i < this.subscriptItems.Count(); i++)
            {
                    items.Add(this.subscriptItems.GetItem(i));
            }
        }

        if (this.hasTrailing)
        {
            for (int i = 0; i < this.superscriptItems.Count(); i++)
            {
                    items.Add(this.superscriptItems.GetItem(i));
            }
        }

        LineLayoutHelper.Arrange(items);

        System.Text.StringBuilder text = new System.Text.StringBuilder();

        for (int i = 0; i < items.Count; i++)
        {
                text.Append(((LayoutElement)items[i]).Text());
        }

        text.Append("");

        return text.ToString();
    }

    /// <summary>
    /// Computes the style lazily. The cache holds until AddElement resets it to Undefined.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override doc.FontStyle Style()
    {
        if (this.fontStyle == doc.FontStyle.Undefined)
        {
                ComputeStyle();
        }

        return fontStyle;
    }

    /// <summary>
    /// Uses the first main item's location. If there are no main items, it falls back to the first
    /// subscript item, then to the first superscript item, and throws when all are empty.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override drawing.PointF Location()
    {
        if (this.Count() != 0)
        {
                return base.Location();
        }

        if (this.hasLeading)
        {
                return this.subscriptItems.GetItem(0).Location();
        }

        if (this.hasTrailing)
        {
                return this.superscriptItems.GetItem(0).Location();
        }

        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Works out the move from the base location and applies it to the main items and to any script
    /// collections that exist. The cached bounds are shifted by the same amount, so no UpdateBounds
    /// call is needed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void Location(System.Drawing.PointF location)
    {
        float dx = location.X - base.Location().X;
        float dy = location.Y - base.Location().Y;

            drawing.PointF delta = new drawing.PointF(dx, dy);

        this.Offset(delta);

        if (this.hasLeading)
        {
                subscriptItems.Offset(delta);
        }

        if (this.hasTrailing)
        {
                superscriptItems.Offset(delta);
        }

        this.bounds.X += delta.X;
        this.bounds.Y += delta.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasLeading()
    {
        return hasLeading;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTrailing()
    {
        return this.hasTrailing;
    }
    #endregion

    static StyledTextBlock()
    {
                ScriptScaleThreshold = 0.7f;
                ElementComparer = ScriptRun.CreateComparer();
    }
}
