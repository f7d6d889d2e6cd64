/*
 * Groups page layout elements into one text run: a body list plus optional subscript and
 * superscript lists, with a cached rectangle that covers all three and a dominant font style
 * computed only when first asked for. Elements come in through the constructors, AppendFlattened,
 * AddSubscript and AddSuperscript, and each of these recomputes the cached bounds. The
 * constructors and AppendFlattened also reset the style to Undefined, so the Style getter
 * recomputes it on its next read. BreakIntoLines turns the body and script elements into sorted
 * ScriptRun objects and graphics, then joins neighbouring runs into strings padded with generated
 * spaces. Text, Location and Draw each work across the body and both script lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class FormattedTextRun : ElementList
{
    /// <summary>
    /// A style counts as dominant only when its characters make up more than this share of the
    /// body's text; see ComputeStyle.
    /// </summary>
    private static readonly float DominantShare = 0.7f;
    /// <summary>
    /// Sets the order of the mixed ScriptRun and GraphicElement list that CollectRuns builds and
    /// BreakIntoLines walks.
    /// </summary>
    private static readonly IComparer RunComparer = ScriptRun.CreateComparer();

    /// <summary>
    /// The two flags guard the script lists, which stay null until the first AddSuperscript or
    /// AddSubscript call; every read of a list checks its flag first.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    private ElementList subscripts;
    private ElementList superscripts;
    /// <summary>
    /// Cached union of the body bounds and all script bounds, returned by Bounds; RecalculateBounds
    /// rebuilds it and the Location setter shifts it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// FontStyle.Undefined marks the cached style as out of date, so the Style getter calls
    /// ComputeStyle.
    /// </summary>
    private FontStyle style;

    internal FormattedTextRun(ElementList elements)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            ((IElementSink)this).Append(elements.GetItem(i));
            // Bounds are rebuilt after each appended element, not once after the loop, so an
            // n-element list triggers n recalculations.
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal FormattedTextRun(PageItemCollection items)
    {
        foreach (IPageItem item in items)
        {
            ((IElementSink)this).Append(item.Element);
            // Each item is released once its element has been taken into this run.
            item.Release();
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal FormattedTextRun(ArrayList elements)
        : base(elements)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal FormattedTextRun(TextContent content)
        : base((LayoutElement)content)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal override void Draw(Canvas canvas)
    {
        base.Draw(canvas);
        // The frame uses the combined Bounds, so it encloses the scripts as well as the body.
        RenderHelper.DrawFrame(canvas, Bounds, RenderHelper.BodyPen);
        if (hasSubscript)
        {
            subscripts.Draw(canvas);
            RenderHelper.DrawFrame(canvas, subscripts.Bounds, RenderHelper.SubscriptPen);
        }
        if (hasSuperscript)
        {
            superscripts.Draw(canvas);
            RenderHelper.DrawFrame(canvas, superscripts.Bounds, RenderHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the element is none of the handled kinds. Plain text
    /// and graphics go to the base list, a nested run is merged, and other lists or item sources
    /// are unpacked into the body.
    /// </summary>
    internal override bool AppendFlattened(LayoutElement element)
    {
        bool appended = true;
        if (element is TextContent || element is GraphicElement)
        {
            base.AppendFlattened(element);
        }
        else
        {
            FormattedTextRun run = element as FormattedTextRun;
            if (run != null)
            {
                // A nested run's body joins this body, while its scripts go through AddSubscript
                // and AddSuperscript, so they stay scripts here and not body text.
                for (int i = 0; i < run.Count; i++)
                {
                    ((IElementSink)this).Append(run.GetItem(i));
                }
                if (run.hasSubscript)
                {
                    for (int i = 0; i < run.subscripts.Count; i++)
                    {
                        AddSubscript(run.subscripts.GetItem(i));
                    }
                }
                if (run.hasSuperscript)
                {
                    for (int i = 0; i < run.superscripts.Count; i++)
                    {
                        AddSuperscript(run.superscripts.GetItem(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (IPageItem item in list)
                    {
                        ((IElementSink)this).Append(item.Element);
                    }
                }
                else
                {
                    IItemSource source = element as IItemSource;
                    if (source != null)
                    {
                        foreach (IPageItem item in source)
                        {
                            ((IElementSink)this).Append(item.Element);
                        }
                    }
                    else
                    {
                        appended = false;
                    }
                }
            }
        }
        // Only a successful append refreshes the bounds and clears the cached style.
        if (appended)
        {
            RecalculateBounds();
            style = FontStyle.Undefined;
        }
        return appended;
    }

    /// <summary>
    /// Flattens a nested run completely into the superscript list: its body, its subscripts and its
    /// superscripts all become superscripts here. Any element other than TextContent or
    /// FormattedTextRun throws InvalidOperationException.
    /// </summary>
    internal void AddSuperscript(LayoutElement element)
    {
        hasSuperscript = true;
        if (superscripts == null)
        {
            superscripts = new ElementList();
        }
        if (element is TextContent)
        {
            ((IElementSink)superscripts).Append(element);
        }
        else
        {
            FormattedTextRun run = element as FormattedTextRun;
            if (run == null)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("pa`", 10));
            }
            for (int i = 0; i < run.Count; i++)
            {
                ((IElementSink)superscripts).Append(run.GetItem(i));
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscripts.Count; i++)
                {
                    ((IElementSink)superscripts).Append(run.subscripts.GetItem(i));
                }
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscripts.Count; i++)
                {
                    ((IElementSink)superscripts).Append(run.superscripts.GetItem(i));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript for the subscript list: a nested run's body and both of its script
    /// lists all become subscripts here. Other element kinds throw InvalidOperationException.
    /// </summary>
    internal void AddSubscript(LayoutElement element)
    {
        hasSubscript = true;
        if (subscripts == null)
        {
            subscripts = new ElementList();
        }
        if (element is TextContent)
        {
            ((IElementSink)subscripts).Append(element);
        }
        else
        {
            FormattedTextRun run = element as FormattedTextRun;
            if (run == null)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
            }
            for (int i = 0; i < run.Count; i++)
            {
                ((IElementSink)subscripts).Append(run.GetItem(i));
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscripts.Count; i++)
                {
                    ((IElementSink)subscripts).Append(run.subscripts.GetItem(i));
                }
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscripts.Count; i++)
                {
                    ((IElementSink)subscripts).Append(run.superscripts.GetItem(i));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the rectangle returned by BoundsFactory.Create, then grows it to take in every
    /// script element.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        bounds = BoundsFactory.Create();
        // Superscripts can extend the rectangle upward, leftward and rightward, but never
        // downward.
        if (hasSuperscript)
        {
            for (int i = 0; i < superscripts.Count; i++)
            {
                RectangleF item = superscripts.GetItem(i).Bounds;
                if (bounds.Top > item.Top)
                {
                    // Moving the top edge up means adding the difference to Height before Y
                    // changes, so the bottom edge stays put. Example: top 100, height 20, item top
                    // 90 gives height 30 and Y 90, and the bottom stays at 120.
                    bounds.Height += bounds.Top - item.Top;
                    bounds.Y = item.Y;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
        // Subscripts can extend the rectangle downward, leftward and rightward, but never upward.
        if (hasSubscript)
        {
            for (int i = 0; i < subscripts.Count; i++)
            {
                RectangleF item = subscripts.GetItem(i).Bounds;
                if (bounds.Bottom < item.Bottom)
                {
                    bounds.Height += item.Bottom - bounds.Bottom;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weighs each body element by its text length. Example: 10 characters in all, 8 of them bold,
    /// gives a bold share of 0.8, which is above 0.7, so Bold is set. Several flags can pass the
    /// test together, and if none does the style becomes Mixed. Only body elements are counted, not
    /// scripts.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            LayoutElement item = base.GetItem(i);
            // One element can add to more than one share, so the three shares need not sum to 1.
            if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += item.Text.Length;
            }
            total += item.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > DominantShare)
            {
                switch (i)
                {
                    case 0:
                        style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Returns ScriptRun and GraphicElement objects in comparer order. Runs that Follow each other
    /// are merged: their texts build up in the builder, with generated gap spaces between them,
    /// until a break happens. The builder text is then written into the last run of the group. The
    /// carry value is passed by ref into every BuildGap call, so each gap can depend on the earlier
    /// ones.
    /// </summary>
    internal ArrayList BreakIntoLines(bool recognize, RecognitionMode mode, float averageFactor, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty)
        {
            return result;
        }
        ArrayList runs = CollectRuns(recognize);
        StringBuilder builder = new StringBuilder(Count);
        ScriptRun current = null;
        ScriptRun previous = null;
        // Counts the gap characters added to the current group; a flushed run's CharOffset is
        // moved forward by this count.
        int added = 0;
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;
            if (run == null)
            {
                // A graphic ends the current group, is emitted as a separate entry, and resets the
                // builder, the counter and both run references.
                GraphicElement graphic = runs[index] as GraphicElement;
                if (graphic != null)
                {
                    if (current != null)
                    {
                        builder.Append(current.Text);
                        // Space padding up to the graphic's right edge is added only in the
                        // default recognition mode.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The distance is measured in space widths and then rounded. Example:
                            // distance 14 with space width 5 gives ratio 2.8; the whole part is 2,
                            // and the fraction 0.8 is above 0.6, so 3 spaces are added. A ratio of
                            // 0.5 adds none.
                            double ratio = (graphic.Bounds.Right - current.TextBounds.Right) / current.SpaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            builder.Append(spaces.ToString());
                        }
                        current.Text = builder.ToString();
                        current.CharOffset = current.CharOffset + added;
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Rise = run.Rise;
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(graphic);
                    builder.Length = 0;
                    added = 0;
                }
            }
            else
            {
                if (index == 0)
                {
                    // Only the first run in sorted order gets a leading gap, built from
                    // averageFactor and put in front of its text.
                    string leading = run.BuildGap(averageFactor, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        run.Text = leading + run.Text;
                    }
                }
                if (current != null)
                {
                    builder.Append(current.Text);
                    // The gap is measured from the right edge of the previous run, that is, its
                    // Left plus its width.
                    string gap = run.BuildGap(current.Left + current.Size.Width, spaceWidth, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        builder.Append(gap);
                    }
                    // When the new run does not follow the previous one, the builder text becomes
                    // the previous run's text and that run is emitted. Otherwise the builder keeps
                    // growing, and the texts are carried forward to the run that ends the group.
                    if (!run.Follows(current))
                    {
                        current.Text = builder.ToString();
                        current.CharOffset = current.CharOffset + added;
                        builder.Length = 0;
                        added = 0;
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Rise = run.Rise;
                        }
                        result.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // A graphic entry leaves run null, which is assigned here as well, so the next run
            // starts with no predecessor.
            current = run;
        }
        // A null current here means the sorted list was empty or ended with a graphic, which has
        // already been emitted.
        if (current == null)
        {
            return result;
        }
        // When text from earlier runs is still in the builder, a tail gap is built and the last
        // run's text becomes builder text, then tail, then its own text.
        if (builder.Length != 0 && previous != null)
        {
            string tail = previous.BuildGap(current.Left + current.Size.Width, spaceWidth, ref carry);
            // When the tail equals this fixed decoded string, one extra character is counted in
            // the offset.
            if (tail == PdfNamedAction.DecodeString("", 10))
            {
                added++;
            }
            current.CharOffset = current.CharOffset + added;
            current.Text = string.Concat(builder.ToString(), tail, current.Text);
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Superscript and subscript lists supply only TextContent; the body also supplies graphics.
    /// All other element kinds are skipped. Insertion order is undone by the sort with RunComparer.
    /// </summary>
    private ArrayList CollectRuns(bool recognize)
    {
        ArrayList runs = new ArrayList();
        if (hasSuperscript)
        {
            foreach (IPageItem item in superscripts)
            {
                TextContent text = item.Element as TextContent;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, recognize, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscript)
        {
            foreach (IPageItem item in subscripts)
            {
                TextContent text = item.Element as TextContent;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, recognize, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IPageItem item in this)
        {
            TextContent text = item.Element as TextContent;
            if (text != null)
            {
                runs.Add(new ScriptRun(text, recognize, SuperscriptStateEnum.Regular));
            }
            else
            {
                GraphicElement graphic = item.Element as GraphicElement;
                if (graphic != null)
                {
                    runs.Add(graphic);
                }
            }
        }
        runs.Sort(RunComparer);
        return runs;
    }

    /// <summary>
    /// Returns a new collection holding subscripts first and then superscripts; the body is left
    /// out.
    /// </summary>
    internal PageItemCollection AllScripts
    {
        get
        {
            PageItemCollection items = new PageItemCollection();
            if (hasSubscript)
            {
                foreach (IPageItem item in subscripts)
                {
                    items.Add(item);
                }
            }
            if (hasSuperscript)
            {
                foreach (IPageItem item in superscripts)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// With no scripts this is just the base text. Otherwise body and script elements are sorted by
    /// position and joined, then a fixed decoded suffix is appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasSubscript | hasSuperscript))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                elements.Add(base.GetItem(i));
            }
            if (hasSubscript)
            {
                for (int i = 0; i < subscripts.Count; i++)
                {
                    elements.Add(subscripts.GetItem(i));
                }
            }
            if (hasSuperscript)
            {
                for (int i = 0; i < superscripts.Count; i++)
                {
                    elements.Add(superscripts.GetItem(i));
                }
            }
            ListUtil.SortByPosition(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                builder.Append(((LayoutElement)elements[i]).Text);
            }
            builder.Append(PdfNamedAction.DecodeString("", 4));
            return builder.ToString();
        }
    }

    internal new RectangleF ContentBounds
    {
        get { return base.ContentBounds; }
    }

    internal override FontStyle Style
    {
        get
        {
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    /// <summary>
    /// With an empty body, the getter falls back to the first subscript and then to the first
    /// superscript, and throws InvalidOperationException when all three lists are empty.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (Count != 0)
            {
                return base.Location;
            }
            if (hasSubscript)
            {
                return subscripts.GetItem(0).Location;
            }
            if (hasSuperscript)
            {
                return superscripts.GetItem(0).Location;
            }
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 19));
        }
        set
        {
            // The move is worked out from the base location and then applied to the body, to each
            // script list and to the cached bounds, so RecalculateBounds is not needed afterwards.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSubscript)
            {
                subscripts.Offset(offset);
            }
            if (hasSuperscript)
            {
                superscripts.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSubscript
    {
        get { return hasSubscript; }
    }

    internal bool HasSuperscript
    {
        get { return hasSuperscript; }
    }
}
