/*
 * Groups layout elements into one composite: a main element list plus two optional side lists, a
 * leading list that can widen the box upward and a trailing list that can widen it downward.
 * Elements come in through the constructors or AddElement, which flattens nested composites while
 * keeping each child's side-list role, and these addition paths recompute the box through
 * UpdateBounds. SplitIntoLines turns main, leading and trailing runs into regular, superscript and
 * subscript fragments, sorts them with the shared comparer and merges continuations, inserting gap
 * fill text between them. Style is computed lazily from character shares and reset when AddElement
 * accepts new content.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class CompositeElement : ElementList
{
    /// <summary>
    /// Share of text length, from 0 to 1, that a single style must exceed in ComputeStyle to count
    /// as dominant; set to 0.7 in the static constructor.
    /// </summary>
    private static float dominantStyleRatio;
    /// <summary>
    /// Shared ordering for CollectFragments; it sorts the mixed list of TextFragment and
    /// ObjectElement items into reading order before SplitIntoLines walks it.
    /// </summary>
    private static IComparer fragmentComparer;

    /// <summary>
    /// The has-flags are set by CollectElements and AppendElement, which also create the lists on
    /// first use. Every reader checks the flag before touching its list, so a list is only read
    /// after its flag is set.
    /// </summary>
    private bool hasLeading;
    private ElementList leadingElements;
    private bool hasTrailing;
    private ElementList trailingElements;
    /// <summary>
    /// Combined box of main, leading and trailing elements. It is rebuilt by UpdateBounds and only
    /// shifted by SetOrigin, and Bounds() returns it instead of the base box.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeStyle. Style() recomputes it only while it holds the enum's default
    /// value.
    /// </summary>
    private FontStyle style;

    /// <summary>
    /// Copies each element through the writer interface and recomputes the bounds after every
    /// write, so the box always matches the elements written so far.
    /// </summary>
    internal CompositeElement(ElementList elements)
    {
        for (int index = 0; index < elements.ElementCount(); index++)
        {
            ((IElementWriter)this).Write(elements.ElementAt(index));
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    internal CompositeElement(ElementSequence sequence)
    {
        // Same pattern as the list constructor, but each provider is detached once its element has
        // been written.
        foreach (IElementProvider provider in sequence)
        {
            ((IElementWriter)this).Write(provider.GetElement());
            provider.Detach();
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the list, so only the box and the style need setting here.
    /// </summary>
    internal CompositeElement(System.Collections.ArrayList elements)
        : base(elements)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal CompositeElement(TextRun run)
        : base((LayoutElement)run)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and outlines the combined box, then renders each side list that is
    /// present and outlines it in its own color. Trailing is drawn before leading.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawBounds(context, this.Bounds(), RenderHelper.ElementColor);
        if (this.hasTrailing)
        {
            ((LayoutElement)this.trailingElements).Render(context);
            RenderHelper.DrawBounds(context, this.trailingElements.Bounds(), RenderHelper.TrailingColor);
        }
        if (this.hasLeading)
        {
            ((LayoutElement)this.leadingElements).Render(context);
            RenderHelper.DrawBounds(context, this.leadingElements.Bounds(), RenderHelper.LeadingColor);
        }
    }

    /// <summary>
    /// Returns false and leaves bounds and style untouched when the element is none of the handled
    /// kinds. Because CompositeElement derives from ElementList, the composite test must come
    /// before the ElementList test; otherwise a nested composite would be written as a plain list
    /// and its leading and trailing members would not reach this composite's side lists.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        bool added = true;
        // Single runs and object elements go straight into the main list.
        if (element is TextRun || element is ObjectElement)
        {
            base.AddElement(element);
        }
        else
        {
            // Flattens a nested composite while keeping roles: its main elements join this main
            // list, its trailing members go through AppendElement and its leading members through
            // CollectElements.
            CompositeElement composite = element as CompositeElement;
            if (composite != null)
            {
                for (int index = 0; index < composite.ElementCount(); index++)
                {
                    ((IElementWriter)this).Write(composite.ElementAt(index));
                }
                if (composite.hasTrailing)
                {
                    for (int index = 0; index < composite.trailingElements.ElementCount(); index++)
                    {
                        this.AppendElement(composite.trailingElements.ElementAt(index));
                    }
                }
                if (composite.hasLeading)
                {
                    for (int index = 0; index < composite.leadingElements.ElementCount(); index++)
                    {
                        this.CollectElements(composite.leadingElements.ElementAt(index));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (IElementProvider provider in list)
                    {
                        ((IElementWriter)this).Write(provider.GetElement());
                    }
                }
                else
                {
                    IElementSource source = element as IElementSource;
                    if (source != null)
                    {
                        foreach (IElementProvider provider in source)
                        {
                            ((IElementWriter)this).Write(provider.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Any accepted change clears the cached style, so the next Style() call recomputes it from
        // the new content.
        if (added)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the leading list, creating it on first use. A TextRun is written directly. A
    /// composite is flattened, and all of its main, trailing and leading members land in the
    /// leading list. Any other element type throws InvalidOperationException.
    /// </summary>
    internal void CollectElements(LayoutElement element)
    {
        this.hasLeading = true;
        if (this.leadingElements == null)
        {
            this.leadingElements = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementWriter)this.leadingElements).Write(element);
        }
        else
        {
            if (!(element is CompositeElement))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("o5ezsLP5jtMpM2RaFtVJkQ==", 19));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int index = 0; index < composite.ElementCount(); index++)
            {
                ((IElementWriter)this.leadingElements).Write(composite.ElementAt(index));
            }
            if (composite.hasTrailing)
            {
                for (int index = 0; index < composite.trailingElements.ElementCount(); index++)
                {
                    ((IElementWriter)this.leadingElements).Write(composite.trailingElements.ElementAt(index));
                }
            }
            if (composite.hasLeading)
            {
                for (int index = 0; index < composite.leadingElements.ElementCount(); index++)
                {
                    ((IElementWriter)this.leadingElements).Write(composite.leadingElements.ElementAt(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of CollectElements for the trailing list: a TextRun is written directly, a composite
    /// has its main, trailing and leading members flattened into the trailing list, and other types
    /// throw.
    /// </summary>
    internal void AppendElement(LayoutElement element)
    {
        this.hasTrailing = true;
        if (this.trailingElements == null)
        {
            this.trailingElements = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementWriter)this.trailingElements).Write(element);
        }
        else
        {
            if (!(element is CompositeElement))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("o5ezsLP5jtMpM2RaFtVJkQ==", 15));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int index = 0; index < composite.ElementCount(); index++)
            {
                ((IElementWriter)this.trailingElements).Write(composite.ElementAt(index));
            }
            if (composite.hasTrailing)
            {
                for (int index = 0; index < composite.trailingElements.ElementCount(); index++)
                {
                    ((IElementWriter)this.trailingElements).Write(composite.trailingElements.ElementAt(index));
                }
            }
            if (composite.hasLeading)
            {
                for (int index = 0; index < composite.leadingElements.ElementCount(); index++)
                {
                    ((IElementWriter)this.trailingElements).Write(composite.leadingElements.ElementAt(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from GeometryHelper.InitialBounds() and widens it. Leading members can move the top
    /// up and stretch left and right but never move the bottom. Trailing members can push the
    /// bottom down and stretch left and right but never move the top. Example: with bounds Y=100,
    /// height 20 and a leading member whose top is 90, height becomes 30 and Y becomes 90.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        this.bounds = GeometryHelper.InitialBounds();
        if (this.hasLeading)
        {
            for (int index = 0; index < this.leadingElements.ElementCount(); index++)
            {
                // Moving Y alone would shift the bottom edge, so the height grows by the same
                // amount first to keep the bottom in place.
                if (this.bounds.Top > this.leadingElements.ElementAt(index).Bounds().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.leadingElements.ElementAt(index).Bounds().Top;
                    this.bounds.Y = this.leadingElements.ElementAt(index).Bounds().Y;
                }
                // The same keep-the-far-edge rule on the horizontal axis: the width grows by the
                // shift before X moves.
                if (this.bounds.Left > this.leadingElements.ElementAt(index).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.leadingElements.ElementAt(index).Bounds().Left;
                    this.bounds.X = this.leadingElements.ElementAt(index).Bounds().X;
                }
                if (this.bounds.Right < this.leadingElements.ElementAt(index).Bounds().Right)
                {
                    this.bounds.Width += this.leadingElements.ElementAt(index).Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailing)
        {
            for (int index = 0; index < this.trailingElements.ElementCount(); index++)
            {
                // For the bottom only the height needs to grow, because Y, the top edge, stays
                // fixed.
                if (this.bounds.Bottom < this.trailingElements.ElementAt(index).Bounds().Bottom)
                {
                    this.bounds.Height += this.trailingElements.ElementAt(index).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.trailingElements.ElementAt(index).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.trailingElements.ElementAt(index).Bounds().Left;
                    this.bounds.X = this.trailingElements.ElementAt(index).Bounds().X;
                }
                if (this.bounds.Right < this.trailingElements.ElementAt(index).Bounds().Right)
                {
                    this.bounds.Width += this.trailingElements.ElementAt(index).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of main elements per style flag and divides by the total length, then
    /// ORs in every flag whose share exceeds dominantStyleRatio. Example: 8 regular characters out
    /// of 10 give 0.8 &gt; 0.7, so Regular is set. With 5 regular and 3 bold characters out of 8,
    /// the shares are 0.625 and 0.375, no flag passes, and the style becomes Mixed. Leading and
    /// trailing members are not counted.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.ElementCount(); index++)
        {
            // A run carrying several flags adds its length to each matching share, so the shares
            // can sum to more than 1.
            if ((base.ElementAt(index).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += base.ElementAt(index).Text().Length;
            }
            if ((base.ElementAt(index).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += base.ElementAt(index).Text().Length;
            }
            if ((base.ElementAt(index).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += base.ElementAt(index).Text().Length;
            }
            totalLength += base.ElementAt(index).Text().Length;
        }
        for (int index = 0; index < 3; index++)
        {
            shares[index] /= totalLength;
        }
        bool dominant = false;
        for (int index = 0; index < 3; index++)
        {
            if (shares[index] > dominantStyleRatio)
            {
                switch (index)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        dominant = true;
                        break;
                    case 1:
                        this.style |= FontStyle.Bold;
                        dominant = true;
                        break;
                    case 2:
                        this.style |= FontStyle.Italic;
                        dominant = true;
                        break;
                }
            }
        }
        if (!dominant)
        {
            this.style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when there are no main elements. Otherwise it walks the sorted
    /// fragments, holding the previous one in current and its text plus fill in pending. A new
    /// fragment that is not a continuation of current flushes pending into current, and current is
    /// added to the result. When it is a continuation, the text keeps accumulating and current is
    /// not added. Object elements flush current and are then added themselves.
    /// </summary>
    internal System.Collections.ArrayList SplitIntoLines(bool fragmentMode, RecognitionMode mode, float lineStart, float lineEnd)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (this.IsEmpty())
        {
            return result;
        }
        System.Collections.ArrayList items = this.CollectFragments(fragmentMode);
        StringBuilder pending = new StringBuilder(this.ElementCount());
        TextFragment current = null;
        TextFragment previous = null;
        int extraLength = 0;
        // Cursor shared by reference across all FillGap calls in this pass, so each fill is
        // computed from where the previous one left off.
        float position = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextFragment fragment = items[index] as TextFragment;
            if (fragment == null)
            {
                ObjectElement objectElement = items[index] as ObjectElement;
                if (objectElement != null)
                {
                    // Flushes the text run that precedes an object element. When mode is the
                    // default, the gap up to the object's right edge is padded with spaces.
                    if (current != null)
                    {
                        pending.Append(current.Content());
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // Gap measured in space widths. Up to 0.6 adds nothing. Otherwise the
                            // floor is taken, plus one if the remainder exceeds 0.6. Example: 2.7
                            // gives 3 spaces and 1.3 gives 1 space.
                            double gap = (objectElement.Bounds().Right - current.TextBounds().Right) / current.SpaceWidth();
                            if (gap > 0.6000000238418579)
                            {
                                int spaceCount = (int)Math.Floor(gap);
                                if (gap - spaceCount > 0.6000000238418579)
                                {
                                    spaceCount = spaceCount + 1;
                                }
                                for (int space = 0; space < spaceCount; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetContent(pending.ToString());
                        // The char count grows by the number of fill characters inserted since the
                        // last flush, so it tracks the added text.
                        current.SetCharCount(current.CharCount() + extraLength);
                        if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(fragment.Baseline());
                        }
                        result.Add(current);
                    }
                    // Both trackers are cleared, so the next fragment starts a fresh run that is
                    // not joined across the object element.
                    previous = null;
                    current = null;
                    result.Add(objectElement);
                    pending.Length = 0;
                    extraLength = 0;
                }
            }
            else
            {
                // The first fragment in sorted order is prefixed with fill covering the stretch
                // from lineStart to its own position.
                if (index == 0)
                {
                    string lead = fragment.FillGap(lineStart, lineEnd, ref position);
                    if (lead.Length > 0)
                    {
                        fragment.SetContent(string.Concat(lead, fragment.Content()));
                    }
                }
                if (current != null)
                {
                    pending.Append(current.Content());
                    // Fill between the right end of current's text and this fragment. It is
                    // appended after current's content and counted in extraLength.
                    string fill = fragment.FillGap(current.Left() + current.TextBounds().Width, lineEnd, ref position);
                    extraLength += fill.Length;
                    if (fill.Length > 0)
                    {
                        pending.Append(fill);
                    }
                    if (!fragment.IsContinuationOf(current))
                    {
                        current.SetContent(pending.ToString());
                        current.SetCharCount(current.CharCount() + extraLength);
                        pending.Length = 0;
                        extraLength = 0;
                        // A superscript or subscript fragment takes the baseline of the fragment
                        // that follows it, so it sits on the line of its neighbor.
                        if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(fragment.Baseline());
                        }
                        result.Add(current);
                    }
                }
            }
            // previous trails one step behind current. The final flush below uses it to compute
            // the fill before the last fragment.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        // The last fragment is always added. If merged text is still pending, it is placed in
        // front of the last fragment together with a closing fill.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string fill = previous.FillGap(current.Left() + current.Size().Width, lineEnd, ref position);
                // One extra character is counted when the fill equals the string returned for
                // these arguments.
                if (fill == LanvoDex.Actions.PdfNamedAction.b("", 17))
                {
                    extraLength++;
                }
                current.SetCharCount(current.CharCount() + extraLength);
                current.SetContent(string.Concat(pending.ToString(), fill, current.Content()));
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Builds the unsorted input for SplitIntoLines. Leading runs become superscript fragments,
    /// trailing runs become subscript fragments and main runs become regular fragments. Main object
    /// elements are kept as they are, and non-run members of the side lists are skipped. The final
    /// sort decides the order, not the insertion sequence.
    /// </summary>
    private System.Collections.ArrayList CollectFragments(bool fragmentMode)
    {
        System.Collections.ArrayList fragments = new System.Collections.ArrayList();
        if (this.hasLeading)
        {
            foreach (IElementProvider provider in this.leadingElements)
            {
                TextRun run = provider.GetElement() as TextRun;
                if (run == null)
                    continue;
                fragments.Add(new TextFragment(run, fragmentMode, SuperscriptStateEnum.Superscript));
            }
        }
        if (this.hasTrailing)
        {
            foreach (IElementProvider provider in this.trailingElements)
            {
                TextRun run = provider.GetElement() as TextRun;
                if (run == null)
                    continue;
                fragments.Add(new TextFragment(run, fragmentMode, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (IElementProvider provider in this)
        {
            TextRun run = provider.GetElement() as TextRun;
            if (run != null)
            {
                fragments.Add(new TextFragment(run, fragmentMode, SuperscriptStateEnum.Regular));
                continue;
            }
            ObjectElement objectElement = provider.GetElement() as ObjectElement;
            if (objectElement == null)
                continue;
            fragments.Add(objectElement);
        }
        fragments.Sort(fragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Returns only the side-list providers, trailing first and then leading. Main elements are not
    /// included.
    /// </summary>
    internal ElementSequence Children()
    {
        ElementSequence children = new ElementSequence();
        if (this.hasTrailing)
        {
            foreach (IElementProvider provider in this.trailingElements)
            {
                children.Append(provider);
            }
        }
        if (this.hasLeading)
        {
            foreach (IElementProvider provider in this.leadingElements)
            {
                children.Append(provider);
            }
        }
        return children;
    }

    /// <summary>
    /// Without side lists this defers to the base text. With them, main, trailing and leading
    /// elements are merged, sorted by position so superscripts and subscripts fall in reading
    /// order, concatenated, and followed by a fixed suffix.
    /// </summary>
    internal override string Text()
    {
        string text;
        if (this.hasTrailing || this.hasLeading)
        {
            System.Collections.ArrayList parts = new System.Collections.ArrayList();
            for (int index = 0; index < this.ElementCount(); index++)
            {
                parts.Add(base.ElementAt(index));
            }
            if (this.hasTrailing)
            {
                for (int index = 0; index < this.trailingElements.ElementCount(); index++)
                {
                    parts.Add(this.trailingElements.ElementAt(index));
                }
            }
            if (this.hasLeading)
            {
                for (int index = 0; index < this.leadingElements.ElementCount(); index++)
                {
                    parts.Add(this.leadingElements.ElementAt(index));
                }
            }
            ElementOrdering.SortByPosition(parts);
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < parts.Count; index++)
            {
                builder.Append(((LayoutElement)parts[index]).Text());
            }
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
            text = builder.ToString();
        }
        else
        {
            text = base.Text();
        }
        return text;
    }

    internal new RectangleF Frame()
    {
        return base.Frame();
    }

    /// <summary>
    /// Lazy: ComputeStyle runs only while the cached field holds the enum's default value.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.style == default(FontStyle))
        {
            this.ComputeStyle();
        }
        return this.style;
    }

    /// <summary>
    /// Uses the main elements' origin when there are any. Otherwise it falls back to the first
    /// trailing member, then the first leading member, and throws InvalidOperationException when
    /// all three are empty.
    /// </summary>
    internal override PointF Origin()
    {
        PointF origin;
        if (this.ElementCount() != 0)
        {
            origin = base.Origin();
        }
        else if (this.hasTrailing)
        {
            origin = this.trailingElements.ElementAt(0).Origin();
        }
        else if (this.hasLeading)
        {
            origin = this.leadingElements.ElementAt(0).Origin();
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        return origin;
    }

    /// <summary>
    /// The offset is measured from the base origin and applied to the main list, both side lists
    /// and the cached box, so all parts keep their relative positions without recomputing the
    /// bounds.
    /// </summary>
    internal override void SetOrigin(PointF origin)
    {
        PointF offset = new PointF(origin.X - base.Origin().X, origin.Y - base.Origin().Y);
        this.Offset(offset);
        if (this.hasTrailing)
        {
            this.trailingElements.Offset(offset);
        }
        if (this.hasLeading)
        {
            this.leadingElements.Offset(offset);
        }
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    internal bool HasTrailing()
    {
        return this.hasTrailing;
    }

    internal bool HasLeading()
    {
        return this.hasLeading;
    }

    /// <summary>
    /// Sets the dominance threshold used by ComputeStyle and creates the comparer that orders
    /// fragments for SplitIntoLines.
    /// </summary>
    static CompositeElement()
    {
        dominantStyleRatio = 0.7f;
        fragmentComparer = TextFragment.CreateComparer();
    }
}
