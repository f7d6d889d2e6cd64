/*
 * Groups page text elements into one run that keeps a main child list plus two optional side
 * lists, one for line items and one for word items, and treats the result as a single element.
 * Each constructor, Accept and the two Append methods add elements and then recompute a cached
 * bounding rectangle, which Bounds, Render and MoveBy read. Style is computed lazily from the main
 * children's text lengths and cached until the next Accept. Split sorts all three lists into one
 * sequence, merges neighbouring segments into strings with inserted spacing, and returns the
 * merged segments and word elements in position order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextRunGroup : ElementList
{
    /// <summary>
    /// Share of text length above which a style counts as dominant in ComputeStyle; set to 0.7 by
    /// the static constructor.
    /// </summary>
    private static readonly float subscriptThreshold;
    private static readonly IComparer positionComparer;

    /// <summary>
    /// Set to true by the first AppendTextItem call and never cleared; textItems stays null until
    /// then, so every read of textItems is guarded by this flag.
    /// </summary>
    private bool hasLines;
    /// <summary>
    /// Set to true by the first AppendWordItem call and never cleared; wordItems stays null until
    /// then, so every read of wordItems is guarded by this flag.
    /// </summary>
    private bool hasWords;
    private ElementList textItems;
    private ElementList wordItems;
    /// <summary>
    /// Cached rectangle rebuilt by RecalculateBounds and shifted in place by MoveBy; Bounds returns
    /// it without recomputing.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the style has not been computed yet, and Style then calls ComputeStyle.
    /// </summary>
    private PageElement.FontStyle styleFlags;

    internal TextRunGroup(ElementList source)
    {
        // Bounds are recomputed after each copied element rather than once after the loop.
        for (int i = 0; i < source.nmg(); i++)
        {
            ((IElementSink)this).ᜀ(source.ᜀ(i));
            this.RecalculateBounds();
        }
        // Reset so that Style recomputes from the new children on first use.
        this.styleFlags = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(sprὓ source)
    {
        foreach (ElementNode node in source)
        {
            ((IElementSink)this).ᜀ(node.ᜇ());
            // Called on each node right after its element has been passed to the sink.
            node.ᜆ();
            this.RecalculateBounds();
        }
        this.styleFlags = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(ArrayList items) : base(items)
    {
        this.RecalculateBounds();
        this.styleFlags = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(spr᜴ element) : base((spr⃒)element)
    {
        this.RecalculateBounds();
        this.styleFlags = PageElement.FontStyle.Undefined;
    }

    internal override void Render(PaintContext context)
    {
        base.Render(context);
        // Outlines the whole group first, then outlines each side list that exists with its own
        // PaintHelper value.
        PaintHelper.ᜀ(context, this.Bounds(), PaintHelper.tgu);
        if (this.hasWords)
        {
            ((spr⃒)this.wordItems).Render(context);
            PaintHelper.ᜀ(context, this.wordItems.Bounds(), PaintHelper.ᜁ);
        }
        if (this.hasLines)
        {
            ((spr⃒)this.textItems).Render(context);
            PaintHelper.ᜀ(context, this.textItems.Bounds(), PaintHelper.ᜂ);
        }
    }

    internal override bool Accept(spr⃒ element)
    {
        // Elements of type spr᜴ or WordElement go straight to the base list. A TextRunGroup is
        // merged list by list. Any other ElementList or ChildCollection has its node elements
        // added. Every other type is refused.
        bool accepted = true;
        if (element is spr᜴ || element is WordElement)
        {
            base.Accept(element);
        }
        else
        {
            TextRunGroup group = element as TextRunGroup;
            if (group != null)
            {
                for (int i = 0; i < group.nmg(); i++)
                {
                    ((IElementSink)this).ᜀ(((ElementList)group).ᜀ(i));
                }
                if (group.hasWords)
                {
                    // The merged group's word items stay word items here and its line items stay
                    // line items, so the split between the side lists is kept.
                    for (int j = 0; j < group.wordItems.nmg(); j++)
                    {
                        this.AppendWordItem(group.wordItems.ᜀ(j));
                    }
                }
                if (group.hasLines)
                {
                    for (int k = 0; k < group.textItems.nmg(); k++)
                    {
                        this.AppendTextItem(group.textItems.ᜀ(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementNode node in list)
                    {
                        ((IElementSink)this).ᜀ(node.ᜇ());
                    }
                }
                else
                {
                    ChildCollection children = element as ChildCollection;
                    if (children != null)
                    {
                        foreach (ElementNode node in children)
                        {
                            ((IElementSink)this).ᜀ(node.ᜇ());
                        }
                    }
                    else
                    {
                        // Refused elements leave the group unchanged: bounds and the cached style
                        // are not touched, and false is returned.
                        accepted = false;
                    }
                }
            }
        }
        if (accepted)
        {
            this.RecalculateBounds();
            this.styleFlags = PageElement.FontStyle.Undefined;
        }
        return accepted;
    }

    internal void AppendTextItem(spr⃒ element)
    {
        this.hasLines = true;
        if (this.textItems == null)
        {
            this.textItems = new ElementList();
        }
        // A single spr᜴ is added directly. A TextRunGroup is flattened, so its main children, word
        // items and line items all land in textItems.
        if (element is spr᜴)
        {
            ((IElementSink)this.textItems).ᜀ(element);
        }
        else
        {
            // Any argument that is neither spr᜴ nor TextRunGroup throws before the group is
            // changed, but hasLines and an empty textItems list have already been set.
            if (!(element is TextRunGroup))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 8));
            }
            TextRunGroup group = (TextRunGroup)element;
            for (int i = 0; i < group.nmg(); i++)
            {
                ((IElementSink)this.textItems).ᜀ(((ElementList)group).ᜀ(i));
            }
            if (group.hasWords)
            {
                for (int j = 0; j < group.wordItems.nmg(); j++)
                {
                    ((IElementSink)this.textItems).ᜀ(group.wordItems.ᜀ(j));
                }
            }
            if (group.hasLines)
            {
                for (int k = 0; k < group.textItems.nmg(); k++)
                {
                    ((IElementSink)this.textItems).ᜀ(group.textItems.ᜀ(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    internal void AppendWordItem(spr⃒ element)
    {
        this.hasWords = true;
        if (this.wordItems == null)
        {
            this.wordItems = new ElementList();
        }
        // Same flattening as AppendTextItem, but every part of a merged group ends up in
        // wordItems.
        if (element is spr᜴)
        {
            ((IElementSink)this.wordItems).ᜀ(element);
        }
        else
        {
            if (!(element is TextRunGroup))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 6));
            }
            TextRunGroup group = (TextRunGroup)element;
            for (int i = 0; i < group.nmg(); i++)
            {
                ((IElementSink)this.wordItems).ᜀ(((ElementList)group).ᜀ(i));
            }
            if (group.hasWords)
            {
                for (int j = 0; j < group.wordItems.nmg(); j++)
                {
                    ((IElementSink)this.wordItems).ᜀ(group.wordItems.ᜀ(j));
                }
            }
            if (group.hasLines)
            {
                for (int k = 0; k < group.textItems.nmg(); k++)
                {
                    ((IElementSink)this.wordItems).ᜀ(group.textItems.ᜀ(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    private void RecalculateBounds()
    {
        // Rebuilds the base bounds first, then seeds this.bounds from BoundsFactory and widens it
        // with the side lists.
        base.__n8e460346e8391531988bbcb9();
        this.bounds = BoundsFactory.ᜌ();
        // Line items can only move the top edge up and widen left or right. They never extend the
        // bottom.
        if (this.hasLines)
        {
            for (int i = 0; i < this.textItems.nmg(); i++)
            {
                RectangleF itemBounds = this.textItems.ᜀ(i).Bounds();
                if (this.bounds.Top > itemBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - itemBounds.Top;
                    this.bounds.Y = itemBounds.Y;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds.Left;
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width += itemBounds.Right - this.bounds.Right;
                }
            }
        }
        // Word items can only push the bottom edge down and widen left or right. They never raise
        // the top.
        if (this.hasWords)
        {
            for (int j = 0; j < this.wordItems.nmg(); j++)
            {
                RectangleF itemBounds = this.wordItems.ᜀ(j).Bounds();
                if (this.bounds.Bottom < itemBounds.Bottom)
                {
                    this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - itemBounds.Left;
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width += itemBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 hold the text length of Regular, Bold and Italic children. A child with
        // several flags counts toward each matching slot.
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.nmg(); i++)
        {
            if ((base.ᜀ(i).Style() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                shares[0] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                shares[1] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                shares[2] += base.ᜀ(i).Text().Length;
            }
            totalLength += base.ᜀ(i).Text().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // Turns the lengths into fractions of the total. With no text every slot is 0/0, which
            // is NaN; NaN never passes the threshold test, so the result is Mixed.
            shares[j] /= totalLength;
        }
        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            // A style is kept only if it covers more than the threshold share. For example, 80
            // bold characters out of 100 give 0.8, which adds Bold. 60 out of 100 give 0.6, which
            // adds nothing.
            if (!(shares[k] > subscriptThreshold))
            {
                continue;
            }
            switch (k)
            {
                case 0:
                    // Flags are OR-ed into the current value, so more than one style can be set.
                    this.styleFlags |= PageElement.FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    this.styleFlags |= PageElement.FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    this.styleFlags |= PageElement.FontStyle.Italic;
                    found = true;
                    break;
            }
        }
        // If no style passes the threshold, the result is replaced by Mixed rather than combined
        // with it.
        if (!found)
        {
            this.styleFlags = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    internal ArrayList Split(bool segmentFlag, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (this.ᜠ())
        {
            return result;
        }
        // One position-sorted sequence of TextSegment wrappers and WordElements, built from all
        // three lists.
        ArrayList items = this.CollectItems(segmentFlag);
        StringBuilder text = new StringBuilder(this.nmg());
        TextSegment current = null;
        TextSegment previous = null;
        int extraLength = 0;
        float offset = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextSegment segment = items[index] as TextSegment;
            if (segment != null)
            {
                // Only the first item receives a leading string computed from startX and
                // spaceWidth. It is prepended to that segment's own text.
                if (index == 0)
                {
                    string lead = segment.ᜀ(startX, spaceWidth, ref offset);
                    if (lead.Length > 0)
                    {
                        segment.ᜀ(string.Concat(lead, segment.ᜊ()));
                    }
                }
                // Each segment adds the previous segment's text, plus a gap string measured from
                // the previous segment's ᜌ() plus the width of its ᜋ(). extraLength counts how
                // many gap characters were added since the last flush.
                if (current != null)
                {
                    text.Append(current.ᜊ());
                    string gap = segment.ᜀ(current.ᜌ() + current.ᜋ().Width, spaceWidth, ref offset);
                    extraLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // When the new segment does not join the current one, the text gathered so far
                    // becomes the current segment's text and is emitted. Otherwise the text keeps
                    // building and carries over to the next segment.
                    if (!segment.ᜀ((object)current))
                    {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        text.Length = 0;
                        extraLength = 0;
                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                WordElement word = items[index] as WordElement;
                if (word != null)
                {
                    if (current != null)
                    {
                        text.Append(current.ᜊ());
                        // With the default mode, the space count is the gap to the word divided by
                        // the current segment's ᜆ(). The floor is taken and rounded up when the
                        // fraction is above 0.6. For example, 2.7 gives 3 spaces, 2.4 gives 2, and
                        // anything up to 0.6 gives none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = word.Bounds().Right - current.ᜋ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = gapWidth / charWidth;
                            if (ratio > 0.6f)
                            {
                                int count = (int)Math.Floor(ratio);
                                if (ratio - count > 0.6f)
                                {
                                    count++;
                                }
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                    // A word element ends the pending run. The run is emitted first, then the
                    // word, and all accumulators restart empty.
                    previous = null;
                    current = null;
                    result.Add(word);
                    text.Length = 0;
                    extraLength = 0;
                    continue;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // After the loop, the last segment takes any pending text ahead of its own, joined by a
        // gap computed against the previous segment. The segment is emitted whether or not that
        // merge happens.
        if (current != null)
        {
            if (text.Length != 0 && previous != null)
            {
                string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref offset);
                // When the gap equals this constant string, extraLength is increased by one.
                if (gap == PdfNamedAction.b("", 16))
                {
                    extraLength++;
                }
                current.ᜀ(current.ᜅ() + extraLength);
                current.ᜀ(string.Concat(text.ToString(), gap, current.ᜊ()));
            }
            result.Add(current);
        }
        return result;
    }

    private ArrayList CollectItems(bool segmentFlag)
    {
        ArrayList result = new ArrayList();
        if (this.hasLines)
        {
            foreach (ElementNode node in this.textItems)
            {
                // Only spr᜴ elements from the side lists are wrapped. Line items are tagged
                // Superscript and word items Subscript; other element types in those lists are
                // dropped.
                spr᜴ element = node.ᜇ() as spr᜴;
                if (element != null)
                {
                    result.Add(new TextSegment(element, segmentFlag, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasWords)
        {
            foreach (ElementNode node in this.wordItems)
            {
                spr᜴ element = node.ᜇ() as spr᜴;
                if (element != null)
                {
                    result.Add(new TextSegment(element, segmentFlag, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        // Main children are tagged Regular. WordElements are taken only from the main list and are
        // passed through unwrapped.
        foreach (ElementNode node in this)
        {
            spr᜴ element = node.ᜇ() as spr᜴;
            if (element != null)
            {
                result.Add(new TextSegment(element, segmentFlag, PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            WordElement word = node.ᜇ() as WordElement;
            if (word != null)
            {
                result.Add(word);
            }
        }
        // Sorting mixes the three sources, so the order of the returned list follows
        // positionComparer, not the list each item came from.
        result.Sort(positionComparer);
        return result;
    }

    /// <summary>
    /// Returns the word-item nodes followed by the line-item nodes; main children are not included.
    /// </summary>
    internal sprὓ FlattenItems()
    {
        sprὓ result = new sprὓ();
        if (this.hasWords)
        {
            foreach (ElementNode node in this.wordItems)
            {
                result.ᜄ(node);
            }
        }
        if (this.hasLines)
        {
            foreach (ElementNode node in this.textItems)
            {
                result.ᜄ(node);
            }
        }
        return result;
    }

    internal override string Text()
    {
        string result;
        // Without side lists the base text is returned unchanged. Otherwise all elements are
        // ordered with ElementSorter before their texts are joined.
        if (this.hasWords | this.hasLines)
        {
            ArrayList parts = new ArrayList();
            for (int i = 0; i < this.nmg(); i++)
            {
                parts.Add(base.ᜀ(i));
            }
            if (this.hasWords)
            {
                for (int j = 0; j < this.wordItems.nmg(); j++)
                {
                    parts.Add(this.wordItems.ᜀ(j));
                }
            }
            if (this.hasLines)
            {
                for (int k = 0; k < this.textItems.nmg(); k++)
                {
                    parts.Add(this.textItems.ᜀ(k));
                }
            }
            ElementSorter.ᜁ(parts);
            StringBuilder builder = new StringBuilder();
            for (int n = 0; n < parts.Count; n++)
            {
                builder.Append(((spr⃒)parts[n]).Text());
            }
            // A constant string is appended after the joined parts in this branch only.
            builder.Append(PdfNamedAction.b("", 16));
            result = builder.ToString();
        }
        else
        {
            result = base.Text();
        }
        return result;
    }

    internal RectangleF Frame()
    {
        return base.ᜃ();
    }

    internal override PageElement.FontStyle Style()
    {
        if (this.styleFlags == PageElement.FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.styleFlags;
    }

    /// <summary>
    /// Uses the base location when there are main children, otherwise the first word item, then the
    /// first line item. A completely empty group throws.
    /// </summary>
    internal override PointF ᜂ()
    {
        PointF location;
        if (this.nmg() != 0)
        {
            location = base.ᜂ();
        }
        else if (this.hasWords)
        {
            location = this.wordItems.ᜀ(0).ᜂ();
        }
        else if (this.hasLines)
        {
            location = this.textItems.ᜀ(0).ᜂ();
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
        return location;
    }

    internal override void MoveBy(PointF target)
    {
        // The offset is the distance from the base location to the target. The same offset moves
        // the main list, both side lists and the cached bounds, so no recalculation is needed.
        PointF offset = new PointF(target.X - base.ᜂ().X, target.Y - base.ᜂ().Y);
        this.ᜁ(offset);
        if (this.hasWords)
        {
            this.wordItems.ᜁ(offset);
        }
        if (this.hasLines)
        {
            this.textItems.ᜁ(offset);
        }
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    internal bool HasWords()
    {
        return this.hasWords;
    }

    internal bool HasLines()
    {
        return this.hasLines;
    }

    static TextRunGroup()
    {
        subscriptThreshold = 0.7f;
        // The comparer that CollectItems uses to order segments and words is taken from
        // TextSegment.
        positionComparer = TextSegment.ᜀ();
    }
}
