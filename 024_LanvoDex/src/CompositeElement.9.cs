/*
 * Groups layout elements into one composite. The composite keeps a main list and two side lists:
 * primary children can widen its box upward and secondary children can widen it downward, and the
 * whole group can later be split into words. Each way of adding content (the constructors, Add,
 * AppendToPrimary and AppendToSecondary) flattens nested composites and then recomputes the cached
 * bounds. Add also resets the cached font style so that Style recomputes it on the next read.
 * ExtractWords relies on CollectFragments to tag side-list text as superscript or subscript, sort
 * everything with one comparer, and then merge neighbouring fragments into words while keeping
 * runs as separators.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

/// <summary>
/// Main children live in the base list. primaryChildren and secondaryChildren are created lazily
/// and are read only when hasPrimary or hasSecondary is set.
/// </summary>
internal class CompositeElement : ElementList
{
    /// <summary>
    /// Copies items by index through Add, so a nested composite in the source is flattened into
    /// this composite's three lists instead of being stored whole. Bounds are refreshed after each
    /// item, and the style is left for Style to compute.
    /// </summary>
    internal CompositeElement(ElementList source)
    {
        int i = 0;
        while (i < source.opd())
        {
            this.Add(source.__n5feceb66ffc86f38d952786c(i));
            this.UpdateBounds();
            i++;
        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each node's element goes through Add before hwv is called on that node. The style starts as
    /// Undefined so that the first Style call computes it.
    /// </summary>
    internal CompositeElement(ElementCollection elements)
    {
        foreach (ElementNode node in elements)
        {
            this.Add(node.hwz());
            node.hwv();
            this.UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The items are handed to the base constructor, and the bounds are then computed once over
    /// them.
    /// </summary>
    internal CompositeElement(ArrayList elements) : base(elements)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Starts with the single text element as the only main child.
    /// </summary>
    internal CompositeElement(TextElement element) : base((LayoutElement2)element)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the main list through gte and outlines the whole composite box. It then renders and
    /// outlines the secondary list and the primary list, each with its own Drawer style. The side
    /// lists are touched only when their flags are set, because they may still be null.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext2 context)
    {
        base.gte(context);
        Drawer.yyi(context, this.Bounds(), Drawer.yyc);
        if (this.hasSecondary)
        {
            this.secondaryChildren.__n5feceb66ffc86f38d952786c(context);
            Drawer.yyi(context, this.secondaryChildren.Bounds(), Drawer.yyd);
        }
        if (this.hasPrimary)
        {
            this.primaryChildren.__n5feceb66ffc86f38d952786c(context);
            Drawer.yyi(context, this.primaryChildren.Bounds(), Drawer.yye);
        }
    }

    internal override bool Add(LayoutElement2 element)
    {
        bool result = true;
        // Text and run elements are leaf content and go straight into the main list.
        if (element is TextElement || element is RunElement)
        {
            base.Add(element);
        }
        else
        {
            // This test must come before the ElementList test, because a CompositeElement is an
            // ElementList. The later branch never reads primaryChildren or secondaryChildren, so
            // those items would not be routed to the matching side lists.
            CompositeElement composite = element as CompositeElement;
            if (composite != null)
            {
                // Main items are re-added recursively, so deeper nesting is flattened as well.
                for (int i = 0; i < composite.opd(); i++)
                {
                    this.Add(((ElementList)composite).__n5feceb66ffc86f38d952786c(i));
                }
                if (composite.hasSecondary)
                {
                    for (int j = 0; j < composite.secondaryChildren.opd(); j++)
                    {
                        this.AppendToSecondary(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
                    }
                }
                if (composite.hasPrimary)
                {
                    for (int k = 0; k < composite.primaryChildren.opd(); k++)
                    {
                        this.AppendToPrimary(composite.primaryChildren.__n5feceb66ffc86f38d952786c(k));
                    }
                }
            }
            else
            {
                // Plain lists and sequences are unwrapped node by node, and each node's element
                // goes back through Add.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementNode node in list)
                    {
                        this.Add(node.hwz());
                    }
                }
                else
                {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (ElementNode node in sequence)
                        {
                            this.Add(node.hwz());
                        }
                    }
                    else
                    {
                        // Any other element type is rejected without changes, so the bounds and
                        // style cache stay as they were.
                        result = false;
                    }
                }
            }
        }
        // Setting fontStyle back to Undefined makes the next Style call recompute it from the new
        // contents.
        if (result)
        {
            this.UpdateBounds();
            this.fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Adds to the list whose children can raise the top edge of the bounds. A text element is
    /// stored as it is. A composite has its main, secondary and primary items all poured into
    /// primaryChildren, so their own side-list roles are dropped. Any other type throws
    /// InvalidOperationException.
    /// </summary>
    internal void AppendToPrimary(LayoutElement2 element)
    {
        this.hasPrimary = true;
        if (this.primaryChildren == null)
        {
            this.primaryChildren = new ElementList();
        }
        if (element is TextElement)
        {
            this.primaryChildren.Add(element);
        }
        else
        {
            if (!(element is CompositeElement))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 13));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int l = 0; l < composite.opd(); l++)
            {
                this.primaryChildren.Add(((ElementList)composite).__n5feceb66ffc86f38d952786c(l));
            }
            if (composite.hasSecondary)
            {
                for (int m = 0; m < composite.secondaryChildren.opd(); m++)
                {
                    this.primaryChildren.Add(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(m));
                }
            }
            if (composite.hasPrimary)
            {
                for (int n = 0; n < composite.primaryChildren.opd(); n++)
                {
                    this.primaryChildren.Add(composite.primaryChildren.__n5feceb66ffc86f38d952786c(n));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendToPrimary for the list whose children can lower the bottom edge. A composite
    /// is flattened entirely into secondaryChildren.
    /// </summary>
    internal void AppendToSecondary(LayoutElement2 element)
    {
        this.hasSecondary = true;
        if (this.secondaryChildren == null)
        {
            this.secondaryChildren = new ElementList();
        }
        if (element is TextElement)
        {
            this.secondaryChildren.Add(element);
        }
        else
        {
            if (!(element is CompositeElement))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 9));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int l = 0; l < composite.opd(); l++)
            {
                this.secondaryChildren.Add(((ElementList)composite).__n5feceb66ffc86f38d952786c(l));
            }
            if (composite.hasSecondary)
            {
                for (int m = 0; m < composite.secondaryChildren.opd(); m++)
                {
                    this.secondaryChildren.Add(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(m));
                }
            }
            if (composite.hasPrimary)
            {
                for (int n = 0; n < composite.primaryChildren.opd(); n++)
                {
                    this.secondaryChildren.Add(composite.primaryChildren.__n5feceb66ffc86f38d952786c(n));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the box given by gtb.admh after the base refresh, then widens it for side-list
    /// children. Primary children may move the top, left and right edges; secondary children may
    /// move the bottom, left and right edges. A primary child below the bottom, or a secondary
    /// child above the top, leaves the box unchanged.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n624b60c58c9d8bfb6ff1886c();
        this.bounds = gtb.admh();
        if (this.hasPrimary)
        {
            for (int i = 0; i < this.primaryChildren.opd(); i++)
            {
                RectangleF childBounds = this.primaryChildren.__n5feceb66ffc86f38d952786c(i).Bounds();
                // Example: a box with Y 100 and height 12 (bottom 112) meets a primary child whose
                // top is 95. The height grows by 5 to 17 and Y becomes 95, so the bottom stays at
                // 112.
                if (this.bounds.Top > childBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - childBounds.Top;
                    this.bounds.Y = childBounds.Y;
                }
                // Moving the left edge adds the difference to the width so the right edge stays
                // put. The right-edge test that follows can only grow the width.
                if (this.bounds.Left > childBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - childBounds.Left;
                    this.bounds.X = childBounds.X;
                }
                if (this.bounds.Right < childBounds.Right)
                {
                    this.bounds.Width += childBounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasSecondary)
        {
            for (int j = 0; j < this.secondaryChildren.opd(); j++)
            {
                RectangleF childBounds = this.secondaryChildren.__n5feceb66ffc86f38d952786c(j).Bounds();
                // Example: with a bottom of 112 and a secondary child whose bottom is 116, the
                // height grows by 4 and the top is unchanged.
                if (this.bounds.Bottom < childBounds.Bottom)
                {
                    this.bounds.Height += childBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > childBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - childBounds.Left;
                    this.bounds.X = childBounds.X;
                }
                if (this.bounds.Right < childBounds.Right)
                {
                    this.bounds.Width += childBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weighs each main item's Regular, Bold and Italic flags by the length of its text. Only main
    /// items count, not side-list children.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.opd(); i++)
        {
            LayoutElement2 element = base.__n5feceb66ffc86f38d952786c(i);
            if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.Text().Length;
            }
            totalLength += element.Text().Length;
        }
        // Each share becomes a fraction of all main text. With no text, 0 divided by 0 gives NaN
        // as a float, so no share passes the threshold and the style becomes Mixed.
        for (int j = 0; j < 3; j++)
        {
            shares[j] /= totalLength;
        }
        bool matched = false;
        for (int k = 0; k < 3; k++)
        {
            // Example: 5 bold characters and 2 regular ones give shares of 0.71 and 0.29. Only
            // bold exceeds 0.7, so Bold is ORed in. Two flags can pass together only if some items
            // carry more than one flag.
            if (shares[k] > scaleThreshold)
            {
                switch (k)
                {
                    case 0:
                        this.fontStyle |= FontStyle.Regular;
                        matched = true;
                        break;
                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        matched = true;
                        break;
                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        matched = true;
                        break;
                }
            }
        }
        // When no flag dominates, Mixed replaces whatever value was there.
        if (!matched)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached box, which is only as current as the last UpdateBounds or location
    /// change.
    /// </summary>
    [SpecialName]
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Walks the sorted fragments once, building text in stringBuilder. A word fragment's text is
    /// held until a following fragment reports through kdl(object) that it does not continue it. At
    /// that point the buffered text becomes the earlier fragment's text and that fragment is
    /// emitted. Runs end the pending word and are emitted unchanged. Returns an empty list when gtr
    /// is true.
    /// </summary>
    internal ArrayList ExtractWords(bool useFontMetrics, RecognitionMode mode, float startPosition, float spaceThreshold)
    {
        ArrayList words = new ArrayList();
        if (this.gtr())
        {
            return words;
        }
        ArrayList fragments = this.CollectFragments(useFontMetrics);
        StringBuilder stringBuilder = new StringBuilder(this.opd());
        WordFragment current = null;
        WordFragment previous = null;
        int addedCount = 0;
        float offset = 0f;
        for (int i = 0; i < fragments.Count; i++)
        {
            WordFragment fragment = fragments[i] as WordFragment;
            if (fragment != null)
            {
                if (i == 0)
                {
                    // Only the first fragment gets leading text, computed from startPosition and
                    // prepended to its own text.
                    string leading = fragment.kdl(startPosition, spaceThreshold, ref offset);
                    if (leading.Length > 0)
                    {
                        fragment.kdl(string.Concat(leading, fragment.kdo()));
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.kdo());
                    // The gap is measured from the end of the pending fragment (kdp plus its
                    // width). Its characters are counted in addedCount, which is later added to
                    // the fragment's kdn value.
                    string gap = fragment.kdl(current.kdp() + current.kdw().Width, spaceThreshold, ref offset);
                    addedCount += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When the new fragment continues the pending one, the buffer is kept and
                    // keeps growing across fragments.
                    if (!fragment.kdl((object)current))
                    {
                        current.kdl(stringBuilder.ToString());
                        current.kdl(current.kdn() + addedCount);
                        stringBuilder.Length = 0;
                        addedCount = 0;
                        // Superscript and subscript fragments take kdm from the fragment that
                        // follows before they are emitted.
                        if (current.kdq() != SuperscriptStateEnum.Regular)
                        {
                            current.kdl(fragment.kdm());
                        }
                        words.Add(current);
                    }
                }
            }
            else
            {
                RunElement run = fragments[i] as RunElement;
                if (run != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.kdo());
                        // Padding spaces are added only in the default recognition mode.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float gapWidth = run.Bounds().Right - current.kdu().Right;
                            float spaceWidth = current.kdx();
                            // The gap to the run is measured in space widths and rounded with a
                            // 0.6 cut-off, both for the whole count and for the remainder. For
                            // example, 5/10 = 0.5 adds none, 23/10 = 2.3 adds 2, and 27/10 = 2.7
                            // adds 3.
                            double spaceCount = gapWidth / spaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int count = (int)Math.Floor(spaceCount);
                                if (spaceCount - count > 0.6f)
                                {
                                    count++;
                                }
                                for (int j = 0; j < count; j++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.kdl(stringBuilder.ToString());
                        current.kdl(current.kdn() + addedCount);
                        if (current.kdq() != SuperscriptStateEnum.Regular)
                        {
                            current.kdl(fragment.kdm());
                        }
                        words.Add(current);
                    }
                    // After a run nothing is pending, so the next word fragment starts a fresh
                    // buffer and never joins text across the run.
                    previous = null;
                    current = null;
                    words.Add(run);
                    stringBuilder.Length = 0;
                    addedCount = 0;
                }
            }
            // previous trails current by one fragment and is used only by the final flush below.
            if (current != null)
            {
                previous = current;
            }
            // For a run the cast gave null, so this leaves nothing pending.
            current = fragment;
        }
        if (current != null)
        {
            // The last fragment is never closed inside the loop. When earlier text was buffered
            // for it, the gap is taken from previous, and the buffer, the gap and the fragment's
            // own text are joined. A gap equal to a fixed string from PdfNamedAction.b counts as
            // one added character.
            if (stringBuilder.Length != 0 && previous != null)
            {
                string gap = previous.kdl(current.kdp() + current.kdw().Width, spaceThreshold, ref offset);
                if (gap == PdfNamedAction.b("", 3))
                {
                    addedCount++;
                }
                current.kdl(current.kdn() + addedCount);
                current.kdl(string.Concat(stringBuilder.ToString(), gap, current.kdo()));
            }
            words.Add(current);
        }
        return words;
    }

    /// <summary>
    /// Wraps primary text as superscript fragments, secondary text as subscript fragments and main
    /// text as regular fragments. Main runs are kept as they are, and other element types are
    /// dropped. Everything is sorted with fragmentOrder so that ExtractWords sees one comparer's
    /// order regardless of the source list.
    /// </summary>
    private ArrayList CollectFragments(bool useFontMetrics)
    {
        ArrayList fragments = new ArrayList();
        if (this.hasPrimary)
        {
            foreach (ElementNode node in this.primaryChildren)
            {
                TextElement element = node.hwz() as TextElement;
                if (element != null)
                {
                    fragments.Add(new WordFragment(element, useFontMetrics, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSecondary)
        {
            foreach (ElementNode node in this.secondaryChildren)
            {
                TextElement element = node.hwz() as TextElement;
                if (element != null)
                {
                    fragments.Add(new WordFragment(element, useFontMetrics, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this)
        {
            TextElement element = node.hwz() as TextElement;
            if (element != null)
            {
                fragments.Add(new WordFragment(element, useFontMetrics, SuperscriptStateEnum.Regular));
            }
            else
            {
                RunElement run = node.hwz() as RunElement;
                if (run != null)
                {
                    fragments.Add(run);
                }
            }
        }
        fragments.Sort(fragmentOrder);
        return fragments;
    }

    /// <summary>
    /// Returns only side-list nodes, secondary first and then primary. Main items are not included.
    /// </summary>
    [SpecialName]
    internal ElementCollection Children()
    {
        ElementCollection children = new ElementCollection();
        if (this.hasSecondary)
        {
            foreach (ElementNode node in this.secondaryChildren)
            {
                children.Add(node);
            }
        }
        if (this.hasPrimary)
        {
            foreach (ElementNode node in this.primaryChildren)
            {
                children.Add(node);
            }
        }
        return children;
    }

    /// <summary>
    /// With no side lists this is the base text. Otherwise all three lists are gathered into one
    /// ArrayList and passed through ElementUtil.ukg. Their texts are then concatenated in the
    /// resulting order, and a fixed suffix is appended.
    /// </summary>
    [SpecialName]
    internal override string Text()
    {
        string result;
        if (!this.hasSecondary && !this.hasPrimary)
        {
            result = base.Text();
        }
        else
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.opd(); i++)
            {
                arrayList.Add(base.__n5feceb66ffc86f38d952786c(i));
            }
            if (this.hasSecondary)
            {
                for (int j = 0; j < this.secondaryChildren.opd(); j++)
                {
                    arrayList.Add(this.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (this.hasPrimary)
            {
                for (int k = 0; k < this.primaryChildren.opd(); k++)
                {
                    arrayList.Add(this.primaryChildren.__n5feceb66ffc86f38d952786c(k));
                }
            }
            ElementUtil.ukg(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((LayoutElement2)arrayList[l]).Text());
            }
            stringBuilder.Append(PdfNamedAction.b("", 7));
            result = stringBuilder.ToString();
        }
        return result;
    }

    /// <summary>
    /// fontStyle serves both as the cache and as its staleness mark: Undefined means it must be
    /// recomputed.
    /// </summary>
    [SpecialName]
    internal override FontStyle Style()
    {
        if (this.fontStyle == FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// Takes the first main item's location, falling back to the first secondary child and then the
    /// first primary child. A composite with none of these throws InvalidOperationException.
    /// </summary>
    [SpecialName]
    internal override PointF Location()
    {
        PointF result = default(PointF);
        if (this.opd() != 0)
        {
            result = base.__nd4735e3a265e16eee03f5971();
        }
        else if (this.hasSecondary)
        {
            result = this.secondaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        else
        {
            if (!this.hasPrimary)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 3));
            }
            result = this.primaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        return result;
    }

    /// <summary>
    /// Moves the composite by the difference between the new location and the base location. The
    /// same offset is applied to all three lists and to the cached box, without recomputing the
    /// box. Example: a base at (10, 20) moved to (15, 18) shifts everything by (5, -2).
    /// </summary>
    [SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {
        PointF offset = new PointF(location.X - base.__nd4735e3a265e16eee03f5971().X, location.Y - base.__nd4735e3a265e16eee03f5971().Y);
        base.opb(offset);
        if (this.hasSecondary)
        {
            this.secondaryChildren.opb(offset);
        }
        if (this.hasPrimary)
        {
            this.primaryChildren.opb(offset);
        }
        this.bounds.X = this.bounds.X + offset.X;
        this.bounds.Y = this.bounds.Y + offset.Y;
    }

    [SpecialName]
    internal bool HasSecondary()
    {
        return this.hasSecondary;
    }

    [SpecialName]
    internal bool HasPrimary()
    {
        return this.hasPrimary;
    }

    /// <summary>
    /// Bounding box computed by UpdateBounds and shifted by the location setter.
    /// </summary>
    private RectangleF bounds;

    private bool hasSecondary;

    private bool hasPrimary;

    /// <summary>
    /// Minimum share of main text a font flag needs in ComputeStyle, compared with greater-than.
    /// </summary>
    private static float scaleThreshold = 0.7f;

    /// <summary>
    /// Created on the first AppendToPrimary and null until then, so read it only when hasPrimary is
    /// set.
    /// </summary>
    private ElementList primaryChildren;

    /// <summary>
    /// Created on the first AppendToSecondary and null until then, so read it only when
    /// hasSecondary is set.
    /// </summary>
    private ElementList secondaryChildren;

    /// <summary>
    /// Cached result of ComputeStyle; the value Undefined marks it as stale.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Shared comparer that orders the mixed fragments and runs in CollectFragments.
    /// </summary>
    private static IComparer fragmentOrder = WordFragment.kdl();
}
