/*
 * Holds a block of text elements in its own list, plus two optional side lists filled by
 * AppendToLeft and AppendToRight, each switched on by its own flag. The constructors and TryAdd
 * add elements and then call RefreshBounds, which caches a rectangle stretched over any flagged
 * side elements. The font style is cached as Undefined and recomputed only when Style is read.
 * SplitLines uses CollectRuns to turn the three lists into one sorted list of LayoutRun and
 * measured entries, then merges neighbouring runs into line entries. Text, Children, Location and
 * Draw each combine the main list with whichever side lists are flagged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

/// <summary>
/// A block of text runs together with the elements attached on its left and right sides.
/// </summary>
internal class FormattedTextBlock : ElementList
{
    /// <summary>
    /// Fraction of the main text's characters that one style must exceed before RefreshStyle
    /// reports it; 0.7 means more than 70 percent.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Comparer from LayoutRun.ᜀ() that CollectRuns uses to order runs and measured elements before
    /// SplitLines walks them.
    /// </summary>
    private static readonly IComparer RunComparer;

    /// <summary>
    /// Set only by AppendToLeft, and never cleared, so leftElements is non-null whenever this is
    /// true; every read of leftElements is guarded by this flag.
    /// </summary>
    private bool hasSubscript;
    /// <summary>
    /// Set only by AppendToRight, and never cleared; it guards every read of rightElements in the
    /// same way.
    /// </summary>
    private bool hasSuperscript;
    private ElementList leftElements;
    private ElementList rightElements;
    /// <summary>
    /// Cached result of RefreshBounds, returned by Bounds and shifted directly by the Location
    /// setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined marks the cache as stale; the Style getter then calls RefreshStyle.
    /// </summary>
    private PageElement.FontStyle style;

    static FormattedTextBlock()
    {
        StyleThreshold = 0.7f;
        RunComparer = LayoutRun.ᜀ();
    }

    #region constructors
    internal FormattedTextBlock(ElementList list)
    {
        // RefreshBounds runs after each element is added, so the cached rectangle is current at
        // every step of the loop.
        int i = 0;
        while (i < list.ᜍ())
        {
            ((IElementContainer)this).ᜀ(list.ᜀ(i));
            RefreshBounds();
            i++;
        }

        style = PageElement.FontStyle.Undefined;
    }

    internal FormattedTextBlock(sprἯ fragments)
    {
        foreach (Fragment fragment in fragments)
        {
            ((IElementContainer)this).ᜀ(fragment.ᜇ());
            // The fragment's ᜆ() is called only after its ᜇ() element has been added to this
            // block.
            fragment.ᜆ();
            RefreshBounds();
        }

        style = PageElement.FontStyle.Undefined;
    }

    internal FormattedTextBlock(ArrayList list)
        : base(list)
    {
        RefreshBounds();
        style = PageElement.FontStyle.Undefined;
    }

    internal FormattedTextBlock(ITextElement element)
        : base((IElement)element)
    {
        RefreshBounds();
        style = PageElement.FontStyle.Undefined;
    }
    #endregion

    #region internal methods
    internal override void Draw(Canvas canvas)
    {
        base.Draw(canvas);
        // The block's own rectangle is passed to ElementRenderer.ᜀ after the base contents are
        // drawn; each side list gets the same call with its own value.
        ElementRenderer.ᜀ(canvas, Bounds, ElementRenderer.rhb);

        if (hasSuperscript)
        {
            ((IElement)rightElements).Draw(canvas);
            ElementRenderer.ᜀ(canvas, rightElements.Bounds, ElementRenderer.ᜁ);
        }

        if (hasSubscript)
        {
            ((IElement)leftElements).Draw(canvas);
            ElementRenderer.ᜀ(canvas, leftElements.Bounds, ElementRenderer.ᜂ);
        }
    }

    /// <summary>
    /// Returns false, and leaves bounds and style untouched, only when the element is none of the
    /// handled kinds. The FormattedTextBlock test must come before the ElementList test: otherwise
    /// a nested block would be caught by the ElementList branch and its side elements would be
    /// lost. With a plain text element or a measured element, the result of base.TryAdd is ignored,
    /// and true is returned anyway.
    /// </summary>
    internal override bool TryAdd(IElement element)
    {
        bool added = true;

        if (element is ITextElement || element is IMeasuredElement)
        {
            // Text and measured elements go straight into the main list through the base class.
            base.TryAdd(element);
        }
        else
        {
            FormattedTextBlock block = element as FormattedTextBlock;
            if (block != null)
            {
                // A nested block's main elements join this main list, while its side lists are
                // re-appended to the matching side, so right stays right and left stays left.
                for (int i = 0; i < block.ᜍ(); i++)
                {
                    ((IElementContainer)this).ᜀ(((ElementList)block).ᜀ(i));
                }

                if (block.hasSuperscript)
                {
                    for (int i = 0; i < block.rightElements.ᜍ(); i++)
                    {
                        AppendToRight(block.rightElements.ᜀ(i));
                    }
                }

                if (block.hasSubscript)
                {
                    for (int i = 0; i < block.leftElements.ᜍ(); i++)
                    {
                        AppendToLeft(block.leftElements.ᜀ(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    // For a plain list or a paragraph layout, only the ᜇ() element of each
                    // fragment is added; nothing is added to the side lists.
                    foreach (Fragment fragment in list)
                    {
                        ((IElementContainer)this).ᜀ(fragment.ᜇ());
                    }
                }
                else
                {
                    ParagraphLayout layout = element as ParagraphLayout;
                    if (layout != null)
                    {
                        foreach (Fragment fragment in layout)
                        {
                            ((IElementContainer)this).ᜀ(fragment.ᜇ());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        if (added == false)
        {
            return added;
        }

        RefreshBounds();
        // Adding changes the mix of text, so the cached style is marked stale; the next Style read
        // recomputes it.
        style = PageElement.FontStyle.Undefined;
        return added;
    }

    /// <summary>
    /// Accepts a text element or a FormattedTextBlock and throws for anything else. The flag is set
    /// and the list is created before the type check, so both stay set even when the call throws. A
    /// block passed in is flattened: its main, right and left elements all land in leftElements.
    /// </summary>
    internal void AppendToLeft(IElement element)
    {
        hasSubscript = true;

        if (leftElements == null)
        {
            leftElements = new ElementList();
        }

        if (element is ITextElement)
        {
            ((IElementContainer)leftElements).ᜀ(element);
        }
        else if (element is FormattedTextBlock)
        {
            FormattedTextBlock block = (FormattedTextBlock)element;

            for (int i = 0; i < block.ᜍ(); i++)
            {
                ((IElementContainer)leftElements).ᜀ(((ElementList)block).ᜀ(i));
            }

            if (block.hasSuperscript)
            {
                for (int i = 0; i < block.rightElements.ᜍ(); i++)
                {
                    ((IElementContainer)leftElements).ᜀ(block.rightElements.ᜀ(i));
                }
            }

            if (block.hasSubscript)
            {
                for (int i = 0; i < block.leftElements.ᜍ(); i++)
                {
                    ((IElementContainer)leftElements).ᜀ(block.leftElements.ᜀ(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        RefreshBounds();
    }

    /// <summary>
    /// Mirror of AppendToLeft for rightElements, with the same flattening of a passed block, the
    /// same early flag and the same throw for other element kinds. Style is not reset here;
    /// RefreshStyle only counts the main list anyway.
    /// </summary>
    internal void AppendToRight(IElement element)
    {
        hasSuperscript = true;

        if (rightElements == null)
        {
            rightElements = new ElementList();
        }

        if (element is ITextElement)
        {
            ((IElementContainer)rightElements).ᜀ(element);
        }
        else if (element is FormattedTextBlock)
        {
            FormattedTextBlock block = (FormattedTextBlock)element;

            for (int i = 0; i < block.ᜍ(); i++)
            {
                ((IElementContainer)rightElements).ᜀ(((ElementList)block).ᜀ(i));
            }

            if (block.hasSuperscript)
            {
                for (int i = 0; i < block.rightElements.ᜍ(); i++)
                {
                    ((IElementContainer)rightElements).ᜀ(block.rightElements.ᜀ(i));
                }
            }

            if (block.hasSubscript)
            {
                for (int i = 0; i < block.leftElements.ᜍ(); i++)
                {
                    ((IElementContainer)rightElements).ᜀ(block.leftElements.ᜀ(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        RefreshBounds();
    }

    /// <summary>
    /// Returns an empty list when ᜠ() is true. Otherwise runs are walked in sorted order, and the
    /// text of runs that merge is gathered in pending. When the next run does not merge with
    /// current (run.ᜀ(current) is false), current takes the pending text, has its ᜅ() value raised
    /// by the number of gap characters inserted, and is emitted as a finished line. A measured
    /// element always closes the open line and is emitted on its own.
    /// </summary>
    internal ArrayList SplitLines(bool lineBased, RecognitionMode mode, float indent, float spacing)
    {
        ArrayList lines = new ArrayList();

        if (ᜠ())
        {
            return lines;
        }

        ArrayList runs = CollectRuns(lineBased);
        StringBuilder pending = new StringBuilder(ᜍ());
        LayoutRun current = null;
        LayoutRun previous = null;
        int offset = 0;
        float position = 0f;

        for (int index = 0; index < runs.Count; index++)
        {
            LayoutRun run = runs[index] as LayoutRun;

            if (run != null)
            {
                if (index == 0)
                {
                    // Only the first run gets the indent prefix; position is passed by ref so
                    // later gap calculations continue from where this one ended.
                    string prefix = run.ᜀ(indent, spacing, ref position);
                    if (prefix.Length > 0)
                    {
                        run.ᜀ(string.Concat(prefix, run.ᜊ()));
                    }
                }

                if (current != null)
                {
                    pending.Append(current.ᜊ());
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
                    offset += gap.Length;

                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }

                    if (run.ᜀ((object)current) == false)
                    {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + offset);
                        pending.Length = 0;
                        offset = 0;

                        // Runs that are not Regular take run.ᜁ() before they are emitted.
                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }

                        lines.Add(current);
                    }
                }
            }
            else
            {
                IMeasuredElement measured = runs[index] as IMeasuredElement;

                if (measured != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.ᜊ());

                        if (mode == RecognitionMode.Fixed)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // In Fixed mode, the horizontal distance to the measured element is
                            // divided by current.ᜆ() to get a space count. It is rounded up only
                            // when the fraction exceeds 0.6. For example, 3.7 gives 4 spaces and
                            // 3.4 gives 3, while 0.5 gives none because it is not above 0.6.
                            double gapCount = (measured.Bounds.Right - current.ᜋ().Right) / current.ᜆ();

                            if (gapCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(gapCount);
                                int spaceCount = gapCount - whole > 0.6f ? whole + 1 : whole;

                                for (int i = 0; i < spaceCount; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            pending.Append(spaces.ToString());
                        }

                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + offset);

                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }

                        lines.Add(current);
                    }

                    // Both trackers are cleared, so the run after a measured element starts a
                    // fresh line and is not joined to text before it.
                    previous = null;
                    current = null;
                    lines.Add(measured);
                    pending.Length = 0;
                    offset = 0;
                }
            }

            if (current != null)
            {
                previous = current;
            }

            // For a measured entry, run is null here, so current becomes null, which matches the
            // reset above.
            current = run;
        }

        if (current == null)
        {
            return lines;
        }

        // The last open run is emitted even with nothing pending. If earlier merged text is
        // waiting, it is prefixed to current's own text together with a tail gap. The offset grows
        // by one more when that tail equals the string from PdfNamedAction.b.
        if (pending.Length != 0 && previous != null)
        {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);

            if (tail == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                offset++;
            }

            current.ᜀ(current.ᜅ() + offset);
            current.ᜀ(string.Concat(pending.ToString(), tail, current.ᜊ()));
        }

        lines.Add(current);
        return lines;
    }
    #endregion

    #region private methods
    /// <summary>
    /// After the base refresh, the rectangle from GeometryFactory.ᜌ() is grown over the side
    /// elements. Left elements can extend the top, left and right, but never the bottom. Right
    /// elements can extend the bottom, left and right, but never the top. For example, with Y=20
    /// and Height=10, a left element whose top is 15 gives Y=15 and Height=15.
    /// </summary>
    private void RefreshBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        bounds = GeometryFactory.ᜌ();

        if (hasSubscript)
        {
            for (int i = 0; i < leftElements.ᜍ(); i++)
            {
                RectangleF element = leftElements.ᜀ(i).Bounds;

                if (bounds.Top > element.Top)
                {
                    // Height grows by the amount the top moves up, so the original bottom edge
                    // stays where it was.
                    bounds.Height += bounds.Top - element.Top;
                    bounds.Y = element.Y;
                }

                if (bounds.Left > element.Left)
                {
                    bounds.Width += bounds.Left - element.Left;
                    bounds.X = element.X;
                }

                if (bounds.Right < element.Right)
                {
                    bounds.Width += element.Right - bounds.Right;
                }
            }
        }

        if (hasSuperscript)
        {
            for (int i = 0; i < rightElements.ᜍ(); i++)
            {
                RectangleF element = rightElements.ᜀ(i).Bounds;

                if (bounds.Bottom < element.Bottom)
                {
                    bounds.Height += element.Bottom - bounds.Bottom;
                }

                if (bounds.Left > element.Left)
                {
                    bounds.Width += bounds.Left - element.Left;
                    bounds.X = element.X;
                }

                if (bounds.Right < element.Right)
                {
                    bounds.Width += element.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style over the main list only and divides by the total length. Each
    /// style above StyleThreshold is OR-ed into style; if none qualifies, style becomes Mixed. For
    /// example, 8 bold and 2 regular characters give bold 0.8, so the result is Bold, while 6 bold
    /// and 4 italic give 0.6 and 0.4, so the result is Mixed.
    /// </summary>
    private void RefreshStyle()
    {
        float[] count = new float[3];
        int totalLength = 0;

        for (int i = 0; i < ᜍ(); ++i)
        {
            if ((base.ᜀ(i).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                count[0] += base.ᜀ(i).Text.Length;
            }

            if ((base.ᜀ(i).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                count[1] += base.ᜀ(i).Text.Length;
            }

            if ((base.ᜀ(i).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                count[2] += base.ᜀ(i).Text.Length;
            }

            totalLength += base.ᜀ(i).Text.Length;
        }

        for (int i = 0; i < 3; ++i)
        {
            // With no characters at all, this is 0/0 in float arithmetic, which gives NaN; every
            // comparison against the threshold then fails, so the result is Mixed.
            count[i] /= totalLength;
        }

        bool atLeastOneElementHasSetStyle = false;

        for (int i = 0; i < 3; i++)
        {
            if (count[i] > StyleThreshold == false)
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    style |= PageElement.FontStyle.Regular;
                    atLeastOneElementHasSetStyle = true;
                    break;

                case 1:
                    style |= PageElement.FontStyle.Bold;
                    atLeastOneElementHasSetStyle = true;
                    break;

                case 2:
                    style |= PageElement.FontStyle.Italic;
                    atLeastOneElementHasSetStyle = true;
                    break;
            }
        }

        if (atLeastOneElementHasSetStyle == false)
        {
            style = PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Left-side text is tagged Superscript and right-side text is tagged Subscript; main-list text
    /// is tagged Regular, and measured elements are added as they are. Side-list fragments that are
    /// not text are dropped. ArrayList.Sort is not stable, so the order among entries the comparer
    /// treats as equal is not kept.
    /// </summary>
    private ArrayList CollectRuns(bool lineBased)
    {
        ArrayList runs = new ArrayList();

        if (hasSubscript)
        {
            foreach (Fragment fragment in leftElements)
            {
                ITextElement text = fragment.ᜇ() as ITextElement;
                if (text != null)
                {
                    runs.Add(new LayoutRun(text, lineBased, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSuperscript)
        {
            foreach (Fragment fragment in rightElements)
            {
                ITextElement text = fragment.ᜇ() as ITextElement;
                if (text != null)
                {
                    runs.Add(new LayoutRun(text, lineBased, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (Fragment fragment in this)
        {
            ITextElement text = fragment.ᜇ() as ITextElement;
            if (text != null)
            {
                runs.Add(new LayoutRun(text, lineBased, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                IMeasuredElement measured = fragment.ᜇ() as IMeasuredElement;
                if (measured != null)
                {
                    runs.Add(measured);
                }
            }
        }

        runs.Sort(RunComparer);
        return runs;
    }
    #endregion

    #region internal properties
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Contains only the right-side fragments followed by the left-side ones; the main list is not
    /// included.
    /// </summary>
    internal sprἯ Children
    {
        get
        {
            sprἯ children = new sprἯ();

            if (hasSuperscript)
            {
                foreach (Fragment fragment in rightElements)
                {
                    children.ᜄ(fragment);
                }
            }

            if (hasSubscript)
            {
                foreach (Fragment fragment in leftElements)
                {
                    children.ᜄ(fragment);
                }
            }

            return children;
        }
    }

    internal override string Text
    {
        get
        {
            // With any side text, the main elements and both side lists are combined into one
            // list. That list passes through ElementHelper.ᜁ and is then joined in the order it
            // holds, followed by a trailing string. Without side text, the base text is returned
            // unchanged.
            if (hasSuperscript || hasSubscript)
            {
                ArrayList blocks = new ArrayList();

                for (int i = 0; i < ᜍ(); ++i)
                {
                    blocks.Add(base.ᜀ(i));
                }

                if (hasSuperscript)
                {
                    for (int i = 0; i < rightElements.ᜍ(); ++i)
                    {
                        blocks.Add(rightElements.ᜀ(i));
                    }
                }

                if (hasSubscript)
                {
                    for (int i = 0; i < leftElements.ᜍ(); ++i)
                    {
                        blocks.Add(leftElements.ᜀ(i));
                    }
                }

                ElementHelper.ᜁ(blocks);

                StringBuilder resultBuilder = new StringBuilder();
                for (int i = 0; i < blocks.Count; i++)
                {
                    resultBuilder.Append(((IElement)blocks[i]).Text);
                }

                resultBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 12));
                return resultBuilder.ToString();
            }

            return base.Text;
        }
    }

    internal new RectangleF LocalBounds
    {
        get
        {
            return base.LocalBounds;
        }
    }

    internal override PageElement.FontStyle Style
    {
        get
        {
            // The style is recomputed lazily here and stays cached until a constructor or TryAdd
            // marks it Undefined again.
            if (style == PageElement.FontStyle.Undefined)
            {
                RefreshStyle();
            }

            return style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // An empty main list falls back to the first right element, then the first left
            // element; with none of these, the getter throws.
            if (ᜍ() != 0)
            {
                return base.Location;
            }

            if (hasSuperscript)
            {
                return rightElements.ᜀ(0).Location;
            }

            if (hasSubscript)
            {
                return leftElements.ᜀ(0).Location;
            }

            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        set
        {
            // The shift is measured from the base location, then applied to the main list, each
            // flagged side and the cached bounds. The bounds are moved directly rather than
            // rebuilt with RefreshBounds.
            PointF delta = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            ᜁ(delta);

            if (hasSuperscript)
            {
                rightElements.ᜁ(delta);
            }

            if (hasSubscript)
            {
                leftElements.ᜁ(delta);
            }

            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    internal bool HasSuperscript
    {
        get
        {
            return hasSuperscript;
        }
    }

    internal bool HasSubscript
    {
        get
        {
            return hasSubscript;
        }
    }
    #endregion
}
