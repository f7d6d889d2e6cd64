/*
 * Groups page elements into one block made of a main list plus two side lists: the leading list,
 * filled by MergeIntoBody, and the trailing list, filled by MergeIntoFooter. The class treats all
 * three as one unit for bounds, rendering, text and layout. Adding content through the
 * constructors or TryAddElement refreshes the cached bounds and clears the cached style. The side
 * lists only widen the bounds: leading items can extend it up, left and right, and trailing items
 * down, left and right. BuildLines asks CollectRuns for the sorted runs, marking leading runs
 * superscript and trailing runs subscript, then joins runs that continue each other into line
 * objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class CompositeElement : ElementList
{
    /// <summary>
    /// Fraction of total text length, over the main items only, that one font flag must exceed for
    /// ComputeStyle to report that flag.
    /// </summary>
    private static readonly float StyleShareThreshold = 0.7f;
    /// <summary>
    /// One comparer shared by all instances; CollectRuns uses it to order a list that mixes
    /// ScriptRun and ShapeElement objects.
    /// </summary>
    private static readonly IComparer RunComparer = ScriptRun.CreateComparer();

    /// <summary>
    /// Set once either merge method has run. Every reader checks the flag before touching the
    /// matching list, so the list is never read while it is still null.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private ElementList leadingElements;
    private ElementList trailingElements;
    /// <summary>
    /// Cached union of the main layout and both side lists; it is rebuilt by UpdateBounds and moved
    /// in place by the Origin setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Style cache. Undefined means "not computed yet", so every constructor and every successful
    /// add resets it to make the Style getter recompute.
    /// </summary>
    private PageElement.FontStyle style;

    internal CompositeElement(ElementList source)
    {
        // Bounds are refreshed after each single add, so every intermediate state is laid out, not
        // just the final one.
        for (int i = 0; i < source.Count(); i++)
        {
            ((IElementWriter)this).Add(source.ItemAt(i));
            UpdateBounds();
        }
        style = PageElement.FontStyle.Undefined;
    }

    internal CompositeElement(ItemList items)
    {
        foreach (ElementHolder holder in items)
        {
            ((IElementWriter)this).Add(holder.Content);
            // Each holder is released right after its content has been copied into this list.
            holder.Release();
            UpdateBounds();
        }
        style = PageElement.FontStyle.Undefined;
    }

    internal CompositeElement(ArrayList items)
        : base(items)
    {
        UpdateBounds();
        style = PageElement.FontStyle.Undefined;
    }

    internal CompositeElement(TextRun run)
        : base((Element)run)
    {
        UpdateBounds();
        style = PageElement.FontStyle.Undefined;
    }

    internal override void Render(RenderContext context)
    {
        // Main content is drawn first, then the trailing list and then the leading list, each with
        // its own frame style on top.
        base.Render(context);
        ElementPainter.DrawFrame(context, Bounds, ElementPainter.CompositeStyle);

        if (hasTrailing)
        {
            trailingElements.Render(context);
            ElementPainter.DrawFrame(context, trailingElements.Bounds, ElementPainter.TrailingStyle);
        }

        if (hasLeading)
        {
            leadingElements.Render(context);
            ElementPainter.DrawFrame(context, leadingElements.Bounds, ElementPainter.LeadingStyle);
        }
    }

    internal override bool TryAddElement(Element element)
    {
        bool added = true;

        // Runs and shapes go straight into the main list. The result of base.TryAddElement is not
        // checked, so this path always reports success.
        if (element is TextRun || element is ShapeElement)
        {
            base.TryAddElement(element);
        }
        else
        {
            // This check must come before the ElementList test below. CompositeElement derives
            // from ElementList, so without it the other composite's leading and trailing items
            // would be lost. Here its main items join this main list, its trailing items go to the
            // footer, and its leading items go to the body.
            CompositeElement composite = element as CompositeElement;
            if (composite != null)
            {
                for (int i = 0; i < composite.Count(); i++)
                {
                    ((IElementWriter)this).Add(composite.ItemAt(i));
                }

                if (composite.hasTrailing)
                {
                    for (int i = 0; i < composite.trailingElements.Count(); i++)
                    {
                        MergeIntoFooter(composite.trailingElements.ItemAt(i));
                    }
                }

                if (composite.hasLeading)
                {
                    for (int i = 0; i < composite.leadingElements.Count(); i++)
                    {
                        MergeIntoBody(composite.leadingElements.ItemAt(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementHolder holder in list)
                    {
                        ((IElementWriter)this).Add(holder.Content);
                    }
                }
                else
                {
                    ElementSet set = element as ElementSet;
                    if (set != null)
                    {
                        foreach (ElementHolder holder in set)
                        {
                            ((IElementWriter)this).Add(holder.Content);
                        }
                    }
                    else
                    {
                        // Any other element type is refused, and the bounds and style caches stay
                        // untouched.
                        added = false;
                    }
                }
            }
        }

        if (added)
        {
            UpdateBounds();
            style = PageElement.FontStyle.Undefined;
        }

        return added;
    }

    internal void MergeIntoBody(Element element)
    {
        // A nested composite is flattened: its main, trailing and leading items all end up in this
        // leading list, so no nesting survives. Types other than TextRun and CompositeElement
        // throw.
        hasLeading = true;
        if (leadingElements == null)
        {
            leadingElements = new ElementList();
        }

        if (element is TextRun)
        {
            ((IElementWriter)leadingElements).Add(element);
        }
        else if (element is CompositeElement)
        {
            CompositeElement composite = (CompositeElement)element;
            for (int i = 0; i < composite.Count(); i++)
            {
                ((IElementWriter)leadingElements).Add(composite.ItemAt(i));
            }

            if (composite.hasTrailing)
            {
                for (int i = 0; i < composite.trailingElements.Count(); i++)
                {
                    ((IElementWriter)leadingElements).Add(composite.trailingElements.ItemAt(i));
                }
            }

            if (composite.hasLeading)
            {
                for (int i = 0; i < composite.leadingElements.Count(); i++)
                {
                    ((IElementWriter)leadingElements).Add(composite.leadingElements.ItemAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        UpdateBounds();
    }

    internal void MergeIntoFooter(Element element)
    {
        // Same as MergeIntoBody, but it fills the trailing list that CollectRuns marks as
        // subscript and that UpdateBounds lets grow downward.
        hasTrailing = true;
        if (trailingElements == null)
        {
            trailingElements = new ElementList();
        }

        if (element is TextRun)
        {
            ((IElementWriter)trailingElements).Add(element);
        }
        else if (element is CompositeElement)
        {
            CompositeElement composite = (CompositeElement)element;
            for (int i = 0; i < composite.Count(); i++)
            {
                ((IElementWriter)trailingElements).Add(composite.ItemAt(i));
            }

            if (composite.hasTrailing)
            {
                for (int i = 0; i < composite.trailingElements.Count(); i++)
                {
                    ((IElementWriter)trailingElements).Add(composite.trailingElements.ItemAt(i));
                }
            }

            if (composite.hasLeading)
            {
                for (int i = 0; i < composite.leadingElements.Count(); i++)
                {
                    ((IElementWriter)trailingElements).Add(composite.leadingElements.ItemAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        UpdateBounds();
    }

    private void UpdateBounds()
    {
        // The main list's layout is refreshed first, and its bounds become the base rectangle that
        // the side lists widen.
        base.RefreshLayout();
        bounds = Geometry.LastBounds();

        if (hasLeading)
        {
            for (int i = 0; i < leadingElements.Count(); i++)
            {
                RectangleF itemBounds = leadingElements.ItemAt(i).Bounds;

                // Growing the top keeps the bottom fixed: height gains the distance moved and Y
                // jumps to the item's top. For example, bounds top 100 with height 20 and item top
                // 90 give Y 90 and height 30. Leading items never move the bottom edge.
                if (bounds.Top > itemBounds.Top)
                {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }

                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }

                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }

        if (hasTrailing)
        {
            for (int i = 0; i < trailingElements.Count(); i++)
            {
                RectangleF itemBounds = trailingElements.ItemAt(i).Bounds;

                // Trailing items only push the bottom down; they never raise the top.
                if (bounds.Bottom < itemBounds.Bottom)
                {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }

                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }

                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    private void ComputeStyle()
    {
        // Indexes 0, 1 and 2 hold the Regular, Bold and Italic text lengths. One item can count
        // toward more than one flag. Only main items are counted, not the side lists.
        float[] shares = new float[3];
        int totalLength = 0;

        for (int i = 0; i < Count(); i++)
        {
            Element item = ItemAt(i);

            if ((item.Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                shares[0] += item.Text.Length;
            }

            if ((item.Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                shares[1] += item.Text.Length;
            }

            if ((item.Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                shares[2] += item.Text.Length;
            }

            totalLength += item.Text.Length;
        }

        for (int i = 0; i < 3; i++)
        {
            // With no text, totalLength is zero and each share becomes 0/0, which is NaN for
            // floats. No NaN passes the threshold test, so the result falls to Mixed.
            shares[i] /= totalLength;
        }

        bool dominant = false;
        for (int i = 0; i < 3; i++)
        {
            // Example: 8 bold characters and 2 regular give Bold 0.8 and Regular 0.2, so only Bold
            // is added to style. With 6 bold and 4 regular, no share passes 0.7 and the style
            // becomes Mixed.
            if (!(shares[i] > StyleShareThreshold))
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    style |= PageElement.FontStyle.Regular;
                    dominant = true;
                    break;
                case 1:
                    style |= PageElement.FontStyle.Bold;
                    dominant = true;
                    break;
                case 2:
                    style |= PageElement.FontStyle.Italic;
                    dominant = true;
                    break;
            }
        }

        // Mixed replaces the whole value. Because it is not Undefined, the Style getter will not
        // recompute it until TryAddElement resets the cache.
        if (!dominant)
        {
            style = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    internal ArrayList BuildLines(bool includeScripts, RecognitionMode mode, float startPosition, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
        {
            return lines;
        }

        // Runs arrive already sorted. Chains of runs that continue each other build their text in
        // "text", and "offset" counts the spacing characters added while a chain is built.
        ArrayList runs = CollectRuns(includeScripts);
        StringBuilder text = new StringBuilder(Count());
        ScriptRun current = null;
        ScriptRun previous = null;
        int offset = 0;
        float cursor = 0f;

        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;

            if (run != null)
            {
                if (index == 0)
                {
                    // Only the first run gets padding measured from the caller's startPosition.
                    // The shared cursor is passed by reference to every GetLeadingSpace call.
                    string leadingSpace = run.GetLeadingSpace(startPosition, spaceWidth, ref cursor);
                    if (leadingSpace.Length > 0)
                    {
                        run.Content = leadingSpace + run.Content;
                    }
                }

                if (current != null)
                {
                    text.Append(current.Content);
                    // Spacing is measured from the right edge of the previous run (Left +
                    // Size.Width) to this run. It is added to the chain even when this run turns
                    // out to start a new line.
                    string gap = run.GetLeadingSpace(current.Left + current.Size.Width, spaceWidth, ref cursor);
                    offset += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }

                    // At a break, the chain's last run becomes the line object. It takes the whole
                    // chain's text, and its StartIndex is shifted by the spacing characters
                    // counted in that chain. A non-regular run also takes the next run's Format.
                    if (!run.Continues(current))
                    {
                        current.Content = text.ToString();
                        current.StartIndex = current.StartIndex + offset;
                        text.Length = 0;
                        offset = 0;
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Format = run.Format;
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                ShapeElement shape = runs[index] as ShapeElement;
                if (shape != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Content);

                        // Spaces are added only in the default recognition mode. The gap runs from
                        // the pending run's right edge to the shape's right edge, divided by that
                        // run's space width. A leftover above 0.6 rounds up. For example, a ratio
                        // of 2.5 gives 2 spaces, 2.7 gives 3, 0.8 gives 1, and 0.5 gives none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = shape.Bounds.Right - current.Bounds.Right;
                            float unit = current.SpaceWidth;
                            double ratio = gapWidth / unit;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }

                        current.Content = text.ToString();
                        current.StartIndex = current.StartIndex + offset;
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Format = run.Format;
                        }
                        lines.Add(current);
                    }

                    // A shape always ends the current chain and is output as its own entry, so
                    // text after it starts with fresh state.
                    previous = null;
                    current = null;
                    lines.Add(shape);
                    text.Length = 0;
                    offset = 0;
                }
            }

            if (current != null)
            {
                previous = current;
            }
            // In the shape branch, run is null, so current is cleared here as well.
            current = run;
        }

        if (current != null)
        {
            // The run that is still pending at the end becomes the final line, with the unflushed
            // chain text and tail spacing in front of its own content. Only a tail that is exactly
            // one space adds to the offset.
            if (text.Length != 0 && previous != null)
            {
                string tail = previous.GetLeadingSpace(current.Left + current.Size.Width, spaceWidth, ref cursor);
                if (tail == " ")
                {
                    offset++;
                }
                current.StartIndex = current.StartIndex + offset;
                current.Content = text.ToString() + tail + current.Content;
            }
            lines.Add(current);
        }

        return lines;
    }

    private ArrayList CollectRuns(bool includeScripts)
    {
        ArrayList runs = new ArrayList();

        if (hasLeading)
        {
            foreach (ElementHolder holder in leadingElements)
            {
                TextRun textRun = holder.Content as TextRun;
                if (textRun != null)
                {
                    // Only TextRun items are taken from the side lists. Leading runs are tagged
                    // Superscript and trailing runs Subscript; shapes and other types there are
                    // skipped.
                    runs.Add(new ScriptRun(textRun, includeScripts, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasTrailing)
        {
            foreach (ElementHolder holder in trailingElements)
            {
                TextRun textRun = holder.Content as TextRun;
                if (textRun != null)
                {
                    runs.Add(new ScriptRun(textRun, includeScripts, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        // Main-list shapes are passed through as they are so BuildLines can split lines at them;
        // element types other than runs and shapes are dropped.
        foreach (ElementHolder holder in this)
        {
            TextRun textRun = holder.Content as TextRun;
            if (textRun != null)
            {
                runs.Add(new ScriptRun(textRun, includeScripts, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ShapeElement shape = holder.Content as ShapeElement;
                if (shape != null)
                {
                    runs.Add(shape);
                }
            }
        }

        runs.Sort(RunComparer);
        return runs;
    }

    internal ItemList ElementItems
    {
        get
        {
            // Builds a new list on each call. It holds only the trailing holders and then the
            // leading holders, never the main items.
            ItemList items = new ItemList();

            if (hasTrailing)
            {
                foreach (ElementHolder holder in trailingElements)
                {
                    items.Add(holder);
                }
            }

            if (hasLeading)
            {
                foreach (ElementHolder holder in leadingElements)
                {
                    items.Add(holder);
                }
            }

            return items;
        }
    }

    internal override string Text
    {
        get
        {
            // With no side lists, the base text is used unchanged. Otherwise all items from the
            // three lists are put in one order by RunOrdering.Sort before their text is joined.
            if (!(hasTrailing || hasLeading))
            {
                return base.Text;
            }

            ArrayList items = new ArrayList();
            for (int i = 0; i < Count(); i++)
            {
                items.Add(ItemAt(i));
            }

            if (hasTrailing)
            {
                for (int i = 0; i < trailingElements.Count(); i++)
                {
                    items.Add(trailingElements.ItemAt(i));
                }
            }

            if (hasLeading)
            {
                for (int i = 0; i < leadingElements.Count(); i++)
                {
                    items.Add(leadingElements.ItemAt(i));
                }
            }

            RunOrdering.Sort(items);

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                builder.Append(((Element)items[i]).Text);
            }
            builder.Append("");
            return builder.ToString();
        }
    }

    internal new RectangleF ContentBounds
    {
        get
        {
            // Unlike Bounds, this returns the base value, which the widening from the side lists
            // in UpdateBounds does not touch.
            return base.ContentBounds;
        }
    }

    internal override PageElement.FontStyle Style
    {
        get
        {
            if (style == PageElement.FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override PointF Origin
    {
        get
        {
            // The main list's origin is used first, then the first trailing item's origin, then
            // the first leading item's. An entirely empty composite throws.
            if (Count() != 0)
            {
                return base.Origin;
            }

            if (hasTrailing)
            {
                return trailingElements.ItemAt(0).Origin;
            }

            if (hasLeading)
            {
                return leadingElements.ItemAt(0).Origin;
            }

            throw new InvalidOperationException("");
        }
        set
        {
            // The delta is taken from the main list's origin before anything moves. The same delta
            // is then applied to all three lists and to the cached bounds, so the bounds are
            // shifted without being recomputed.
            PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Offset(offset);

            if (hasTrailing)
            {
                trailingElements.Offset(offset);
            }

            if (hasLeading)
            {
                leadingElements.Offset(offset);
            }

            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing
    {
        get
        {
            return hasTrailing;
        }
    }

    internal bool HasLeading
    {
        get
        {
            return hasLeading;
        }
    }
}
