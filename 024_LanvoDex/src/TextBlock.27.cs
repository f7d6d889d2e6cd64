/*
 * TextBlock holds baseline layout elements plus optional superscript and subscript groups, each
 * kept in its own CompositeElement. CollectUpper and CollectLower create those groups on first
 * use. The constructors and TryExpand fill the main content, and UpdateBounds then rebuilds a
 * rectangle that grows upward for superscripts and downward for subscripts. BreakLines turns the
 * block into Fragments and inline elements sorted by FragmentComparer, merging same-line fragments
 * and inserting spacing. Style is computed lazily from character shares and cached until a content
 * change resets it to Undefined.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

/// <summary>
/// 文本块, 包含上标和下标元素
/// </summary>
internal class TextBlock : CompositeElement
{
    /// <summary>
    /// ComputeStyle gives the block a style only when that style's character share exceeds this
    /// fraction, so 0.7 means more than 70 percent.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Comparer used by CollectFragments to order every entry; the static constructor creates it
    /// once for all instances.
    /// </summary>
    private static readonly IComparer FragmentComparer;

    /// <summary>
    /// Set by CollectUpper. upperElements is only read when this is true, because the container
    /// stays null until the first CollectUpper call.
    /// </summary>
    private bool hasUpper;
    /// <summary>
    /// Set by CollectLower, which is the only code that creates lowerElements, so every use of that
    /// group is guarded by this flag.
    /// </summary>
    private bool hasLower;
    private CompositeElement upperElements;
    private CompositeElement lowerElements;
    /// <summary>
    /// Rectangle returned by Bounds. UpdateBounds rebuilds it from EmptyBounds and the group
    /// rectangles, and the Offset setter shifts it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed. Every content change resets it, so the Style getter
    /// recomputes on the next read.
    /// </summary>
    private FontStyle style;

    static TextBlock()
    {
        StyleThreshold = 0.7f;
        FragmentComparer = Fragment.CreateComparer();
    }

    #region 构造函数

    /// <summary>
    /// Copies each element of source and refreshes the bounds after every addition. No superscript
    /// or subscript group is created.
    /// </summary>
    internal TextBlock(CompositeElement source)
    {
        for (int i = 0; i < source.ElementCount(); i++)
        {
            Add(source.GetElement(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each item's element into the block, then calls Reset on the item once its element has
    /// been added.
    /// </summary>
    internal TextBlock(LayoutItemCollection items)
    {
        foreach (LayoutItem item in items)
        {
            Add(item.Element);
            item.Reset();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the element list, and the bounds are computed once afterwards.
    /// </summary>
    internal TextBlock(ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal TextBlock(TextRun run)
        : base(run)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    #endregion

    /// <summary>
    /// Draws the main content and its outline first, then the subscripts, then the superscripts,
    /// each outlined in its own color, so the superscript outlines are drawn last.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        TextRenderer.DrawBounds(context, Bounds, TextRenderer.BlockColor);
        if (hasLower)
        {
            lowerElements.Render(context);
            TextRenderer.DrawBounds(context, lowerElements.Bounds, TextRenderer.LowerColor);
        }
        if (hasUpper)
        {
            upperElements.Render(context);
            TextRenderer.DrawBounds(context, upperElements.Bounds, TextRenderer.UpperColor);
        }
    }

    /// <summary>
    /// Merges another element into the main content. Runs and inline elements go through the base
    /// logic, and the method reports true for them. A TextBlock adds its main elements and routes
    /// its subscripts and superscripts to the matching groups here. A plain composite or item group
    /// adds its items' elements. Anything else returns false and leaves bounds and style alone.
    /// </summary>
    internal override bool TryExpand(LayoutElement element)
    {
        bool expanded = true;
        if (element is TextRun || element is InlineElement)
        {
            base.TryExpand(element);
        }
        else
        {
            // Tested before CompositeElement because TextBlock derives from it; the composite
            // branch would copy only the main items and lose the nested scripts.
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.ElementCount(); i++)
                {
                    Add(block.GetElement(i));
                }
                if (block.hasLower)
                {
                    for (int i = 0; i < block.lowerElements.ElementCount(); i++)
                    {
                        CollectLower(block.lowerElements.GetElement(i));
                    }
                }
                if (block.hasUpper)
                {
                    for (int i = 0; i < block.upperElements.ElementCount(); i++)
                    {
                        CollectUpper(block.upperElements.GetElement(i));
                    }
                }
            }
            else
            {
                CompositeElement composite = element as CompositeElement;
                if (composite != null)
                {
                    foreach (LayoutItem item in composite)
                    {
                        Add(item.Element);
                    }
                }
                else
                {
                    LayoutItemGroup group = element as LayoutItemGroup;
                    if (group == null)
                    {
                        expanded = false;
                    }
                    else
                    {
                        foreach (LayoutItem item in group)
                        {
                            Add(item.Element);
                        }
                    }
                }
            }
        }
        // Bounds and cached style change only when something was merged.
        if (expanded)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return expanded;
    }

    /// <summary>
    /// Adds a run, or every element of a TextBlock, to the superscript group. A nested block's own
    /// subscripts and superscripts are flattened into this single group too. Any other element type
    /// throws InvalidOperationException, after hasUpper and the container have already been set.
    /// </summary>
    internal void CollectUpper(LayoutElement element)
    {
        hasUpper = true;
        if (upperElements == null)
        {
            upperElements = new CompositeElement();
        }
        if (element is TextRun)
        {
            upperElements.Add(element);
        }
        else
        {
            if (!(element is TextBlock))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 7));
            }
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.ElementCount(); i++)
            {
                upperElements.Add(block.GetElement(i));
            }
            if (block.hasLower)
            {
                for (int i = 0; i < block.lowerElements.ElementCount(); i++)
                {
                    upperElements.Add(block.lowerElements.GetElement(i));
                }
            }
            if (block.hasUpper)
            {
                for (int i = 0; i < block.upperElements.ElementCount(); i++)
                {
                    upperElements.Add(block.upperElements.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of CollectUpper for the subscript group. A nested block's superscripts also land in
    /// this subscript group.
    /// </summary>
    internal void CollectLower(LayoutElement element)
    {
        hasLower = true;
        if (lowerElements == null)
        {
            lowerElements = new CompositeElement();
        }
        if (element is TextRun)
        {
            lowerElements.Add(element);
        }
        else
        {
            if (!(element is TextBlock))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 4));
            }
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.ElementCount(); i++)
            {
                lowerElements.Add(block.GetElement(i));
            }
            if (block.hasLower)
            {
                for (int i = 0; i < block.lowerElements.ElementCount(); i++)
                {
                    lowerElements.Add(block.lowerElements.GetElement(i));
                }
            }
            if (block.hasUpper)
            {
                for (int i = 0; i < block.upperElements.ElementCount(); i++)
                {
                    lowerElements.Add(block.upperElements.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from GeometryHelper.EmptyBounds and widens it. Superscript rectangles can raise the
    /// top and stretch the left and right edges. Subscript rectangles can lower the bottom and
    /// stretch the left and right edges. Superscripts never extend the bottom, and subscripts never
    /// extend the top.
    /// </summary>
    private void UpdateBounds()
    {
        base.RefreshBounds();
        bounds = GeometryHelper.EmptyBounds();
        if (hasUpper)
        {
            for (int i = 0; i < upperElements.ElementCount(); i++)
            {
                RectangleF rect = upperElements.GetElement(i).Bounds;
                if (bounds.Top > rect.Top)
                {
                    // Raising the top keeps the bottom fixed: top 10 and height 5 against a rect
                    // top of 6 gives height 9 and Y 6.
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
                }
                if (bounds.Left > rect.Left)
                {
                    // Moving the left edge keeps the right edge fixed: left 20 and width 30
                    // against a rect left of 15 gives X 15 and width 35.
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
        if (hasLower)
        {
            for (int i = 0; i < lowerElements.ElementCount(); i++)
            {
                RectangleF rect = lowerElements.GetElement(i).Bounds;
                if (bounds.Bottom < rect.Bottom)
                {
                    bounds.Height += rect.Bottom - bounds.Bottom;
                }
                if (bounds.Left > rect.Left)
                {
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters of main-content elements only, per flag. An element with several flags
    /// counts toward each of them. Each count is divided by the total, and every style above
    /// StyleThreshold is ORed in. Example: 8 bold characters out of 10 gives 0.8, which sets Bold.
    /// If no share passes, for example 0.6 each, the style becomes Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < ElementCount(); i++)
        {
            LayoutElement element = GetElement(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.Text.Length;
            }
            total += element.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > StyleThreshold)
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
    /// Returns an ordered list of fragments and inline elements, or an empty list for an empty
    /// block. Consecutive fragments pile their text and spacing into one builder. When a new
    /// fragment starts another line, the last fragment of the finished line takes all the piled-up
    /// text and is emitted. An inline element first flushes the pending fragment, then is emitted
    /// itself.
    /// </summary>
    internal ArrayList BreakLines(bool isSuper, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
        {
            return lines;
        }
        ArrayList fragments = CollectFragments(isSuper);
        StringBuilder text = new StringBuilder(ElementCount());
        Fragment current = null;
        Fragment previous = null;
        int added = 0;
        // State threaded by reference through every GetSpacing call in this method, so each call
        // sees the result of the previous ones.
        float carry = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            Fragment fragment = fragments[index] as Fragment;
            if (fragment == null)
            {
                InlineElement inline = fragments[index] as InlineElement;
                if (inline != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder padding = new StringBuilder();
                            // In Default mode, the gap from the pending fragment's right edge to
                            // the inline element's right edge, measured in character widths,
                            // becomes spaces. A ratio at or below 0.6 adds none. Otherwise the
                            // floor is used, plus one when the fraction exceeds 0.6. So 2.7 gives
                            // 3 spaces, 2.5 gives 2, and 0.8 gives 1.
                            float gap = inline.Bounds.Right - current.Bounds.Right;
                            float charWidth = current.CharWidth;
                            double ratio = gap / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.Text = text.ToString();
                        // added counts the spacing characters appended since the last flush. The
                        // Default-mode padding spaces above are not included in it.
                        current.PaddingLength = current.PaddingLength + added;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                    // Clearing both references makes the next fragment after an inline element
                    // start a fresh run of text.
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    text.Length = 0;
                    added = 0;
                }
            }
            else
            {
                // Only the first sorted entry gets leading spacing measured from startX, and it is
                // prepended straight onto its text. No leading spacing is added if that entry is
                // an inline element.
                if (index == 0)
                {
                    string leading = fragment.GetSpacing(startX, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        fragment.Text = leading + fragment.Text;
                    }
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // Spacing is measured from the pending fragment's right end, X plus width. It
                    // is appended even when the new fragment turns out to be on another line.
                    string spacing = fragment.GetSpacing(current.X + current.Size.Width, spaceWidth, ref carry);
                    added += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        text.Append(spacing);
                    }
                    // Fragments on the same line are not emitted one by one. Their text stays in
                    // the builder and passes on to whichever fragment ends the line.
                    if (!fragment.IsSameLine(current))
                    {
                        current.Text = text.ToString();
                        current.PaddingLength = current.PaddingLength + added;
                        text.Length = 0;
                        added = 0;
                        // A superscript or subscript fragment that ends a line takes the following
                        // fragment's baseline.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // After an inline element, fragment is null, so current becomes null as well.
            current = fragment;
        }
        // Final flush. When same-line text is still pending, spacing is taken from
        // previous.GetSpacing at current's right end. One particular spacing value counts as one
        // extra padding character. Current's text then becomes the pending text, that spacing and
        // its own text joined together.
        if (current != null)
        {
            if (text.Length != 0 && previous != null)
            {
                string trailing = previous.GetSpacing(current.X + current.Size.Width, spaceWidth, ref carry);
                if (trailing == PdfNamedAction.DecryptString("", 12))
                {
                    added++;
                }
                current.PaddingLength = current.PaddingLength + added;
                current.Text = text.ToString() + trailing + current.Text;
            }
            lines.Add(current);
        }
        return lines;
    }

    /// <summary>
    /// Wraps superscript, subscript and main runs as Fragments tagged with their state and passes
    /// inline elements through unchanged. Other element kinds are dropped. The final sort decides
    /// the order, not the order in which entries were added.
    /// </summary>
    private ArrayList CollectFragments(bool isSuper)
    {
        ArrayList fragments = new ArrayList();
        if (hasUpper)
        {
            foreach (LayoutItem item in upperElements)
            {
                TextRun run = item.Element as TextRun;
                if (run != null)
                {
                    fragments.Add(new Fragment(run, isSuper, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasLower)
        {
            foreach (LayoutItem item in lowerElements)
            {
                TextRun run = item.Element as TextRun;
                if (run != null)
                {
                    fragments.Add(new Fragment(run, isSuper, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (LayoutItem item in this)
        {
            TextRun run = item.Element as TextRun;
            if (run != null)
            {
                fragments.Add(new Fragment(run, isSuper, SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineElement inline = item.Element as InlineElement;
                if (inline != null)
                {
                    fragments.Add(inline);
                }
            }
        }
        fragments.Sort(FragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Lists subscript items and then superscript items, adding the existing items as they are. The
    /// main content is not included.
    /// </summary>
    internal LayoutItemCollection FlatElements
    {
        get
        {
            LayoutItemCollection items = new LayoutItemCollection();
            if (hasLower)
            {
                foreach (LayoutItem item in lowerElements)
                {
                    items.Add(item);
                }
            }
            if (hasUpper)
            {
                foreach (LayoutItem item in upperElements)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Without any scripts, the base text is returned unchanged. Otherwise main, subscript and
    /// superscript elements are pooled, ordered by ElementOrder.Sort, and their texts concatenated,
    /// with one further string appended at the end.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasLower || hasUpper))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < ElementCount(); i++)
            {
                elements.Add(GetElement(i));
            }
            if (hasLower)
            {
                for (int i = 0; i < lowerElements.ElementCount(); i++)
                {
                    elements.Add(lowerElements.GetElement(i));
                }
            }
            if (hasUpper)
            {
                for (int i = 0; i < upperElements.ElementCount(); i++)
                {
                    elements.Add(upperElements.GetElement(i));
                }
            }
            ElementOrder.Sort(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                builder.Append(((LayoutElement)elements[i]).Text);
            }
            builder.Append(PdfNamedAction.DecryptString("", 1));
            return builder.ToString();
        }
    }

    /// <summary>
    /// Computes the style only on first read after a change and returns the cached value after
    /// that.
    /// </summary>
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
    /// Returns the main content's offset when it has elements, else the first subscript's, else the
    /// first superscript's. A block with none of these throws.
    /// </summary>
    internal override PointF Offset
    {
        get
        {
            if (ElementCount() != 0)
            {
                return base.Offset;
            }
            if (hasLower)
            {
                return lowerElements.GetElement(0).Offset;
            }
            if (hasUpper)
            {
                return upperElements.GetElement(0).Offset;
            }
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 14));
        }
        set
        {
            // The delta is taken against the base offset, and the same shift moves the main
            // content, both groups and the cached bounds. Relative positions are kept without
            // calling UpdateBounds.
            PointF delta = new PointF(value.X - base.Offset.X, value.Y - base.Offset.Y);
            Translate(delta);
            if (hasLower)
            {
                lowerElements.Translate(delta);
            }
            if (hasUpper)
            {
                upperElements.Translate(delta);
            }
            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    /// <summary>
    /// True from the first CollectLower call onward, including a call that threw after setting the
    /// flag.
    /// </summary>
    internal bool HasLowerElements
    {
        get { return hasLower; }
    }

    internal bool HasUpperElements
    {
        get { return hasUpper; }
    }
}
