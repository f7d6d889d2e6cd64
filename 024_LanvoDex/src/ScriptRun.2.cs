/*
 * Groups layout elements into a run whose main list can carry two extra lists: a primary one,
 * framed with the superscript pen and tagged Superscript when split, and a secondary one, framed
 * with the subscript pen and tagged Subscript. Constructors and Accept fill the main list, while
 * AddPrimary and AddSecondary flatten text elements or whole runs into the extra lists. Each
 * successful change recomputes the cached bounds through UpdateBounds. Constructors and Accept
 * also reset the cached font style to Undefined, so Style recomputes it lazily from the main list.
 * SplitRuns turns all three lists into line-sorted segments and merges neighbours with inserted
 * spacing into a flat list of segments and inline objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

/// <summary>
/// The base list holds the main elements, and primary and secondary elements live in separate
/// lists, so loops here over Count and GetAt see only the main ones.
/// </summary>
internal class ScriptRun : ElementList
{
    /// <summary>
    /// A style flag is adopted only if elements carrying it make up more than this share of the
    /// main list's total text length.
    /// </summary>
    private static readonly float sizeRatioThreshold = 0.7f;
    /// <summary>
    /// Created once and shared by every instance; CollectSegments sorts a mixed list of segments
    /// and inline objects with it, so it receives both types.
    /// </summary>
    private static readonly IComparer lineComparer = ScriptSegment.CreateLineComparer();

    /// <summary>
    /// Set to true by the first AddPrimary call and never cleared here; it guards every use of
    /// primaryElements, which stays null until then.
    /// </summary>
    private bool isPrimary;
    /// <summary>
    /// Set to true by the first AddSecondary call and never cleared here; it guards every use of
    /// secondaryElements.
    /// </summary>
    private bool isSecondary;
    private ElementList primaryElements;
    private ElementList secondaryElements;
    /// <summary>
    /// Returned by Bounds in place of the base list's bounds; UpdateBounds builds it from the
    /// primary and secondary lists, and the Position setter shifts it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of DetermineFontStyle; the value Undefined marks it as needing recomputation.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

    /// <summary>
    /// Copies each element into the main list and recomputes the bounds after every add, so the
    /// final bounds reflect all of them.
    /// </summary>
    internal ScriptRun(ElementList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            ((IElementContainer)this).Add(list.GetAt(i));
            this.UpdateBounds();
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptRun(ElementCollection elements)
    {
        foreach (ElementWrapper wrapper in elements)
        {
            ((IElementContainer)this).Add(wrapper.Element);
            this.UpdateBounds();
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements from the ArrayList, so the bounds are computed only
    /// once afterwards.
    /// </summary>
    internal ScriptRun(ArrayList arraylist)
        : base(arraylist)
    {
        this.UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptRun(TextElement element)
        : base((LayoutElement)element)
    {
        this.UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and the run's frame first, then each extra list with its own pen,
    /// the secondary frame before the primary one.
    /// </summary>
    internal override void Render(IRenderer renderer)
    {
        base.Render(renderer);
        RenderHelper.DrawFrame(renderer, this.Bounds, RenderHelper.RunPen);
        if (isSecondary)
        {
            secondaryElements.Render(renderer);
            RenderHelper.DrawFrame(renderer, secondaryElements.Bounds, RenderHelper.SubscriptPen);
        }
        if (isPrimary)
        {
            primaryElements.Render(renderer);
            RenderHelper.DrawFrame(renderer, primaryElements.Bounds, RenderHelper.SuperscriptPen);
        }
    }

    internal override bool Accept(LayoutElement element)
    {
        // Stays true for every handled type; only an element of none of the types below leaves the
        // run unchanged and returns false.
        bool accepted = true;
        if (element is TextElement || element is InlineObject)
        {
            // The base call's own result is ignored, so text and inline objects are always
            // reported as accepted.
            base.Accept(element);
        }
        else
        {
            // ScriptRun is tested before ElementList, which it derives from, so a run keeps its
            // primary and secondary elements in the matching lists instead of having them
            // flattened into the main one.
            ScriptRun run = element as ScriptRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count; i++)
                {
                    ((IElementContainer)this).Add(run.GetAt(i));
                }
                if (run.isSecondary)
                {
                    for (int i = 0; i < run.secondaryElements.Count; i++)
                    {
                        this.AddSecondary(run.secondaryElements.GetAt(i));
                    }
                }
                if (run.isPrimary)
                {
                    for (int i = 0; i < run.primaryElements.Count; i++)
                    {
                        this.AddPrimary(run.primaryElements.GetAt(i));
                    }
                }
            }
            else
            {
                // Plain lists and wrapper lists contribute only their elements, added to the main
                // list in enumeration order.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementWrapper wrapper in list)
                    {
                        ((IElementContainer)this).Add(wrapper.Element);
                    }
                }
                else
                {
                    ElementWrapperList wrappers = element as ElementWrapperList;
                    if (wrappers != null)
                    {
                        foreach (ElementWrapper wrapper in wrappers)
                        {
                            ((IElementContainer)this).Add(wrapper.Element);
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }
        // Resetting to Undefined makes the next Style read recount the main elements, which this
        // method may have changed.
        if (accepted)
        {
            this.UpdateBounds();
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the primary list, creating it on first use; a ScriptRun is flattened, so its main,
    /// secondary and primary elements all end up here as plain primary elements.
    /// </summary>
    internal void AddPrimary(LayoutElement element)
    {
        // The flag is set and the list created before the type check, so an element that throws
        // below still leaves an empty primary list marked as present.
        isPrimary = true;
        if (primaryElements == null)
        {
            primaryElements = new ElementList();
        }
        if (element is TextElement)
        {
            ((IElementContainer)primaryElements).Add(element);
        }
        else
        {
            // Any element other than a TextElement or ScriptRun is refused with an exception
            // rather than ignored.
            if (!(element is ScriptRun))
            {
                throw new InvalidOperationException("<unreadable>");
            }
            ScriptRun run = (ScriptRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                ((IElementContainer)primaryElements).Add(run.GetAt(i));
            }
            if (run.isSecondary)
            {
                for (int i = 0; i < run.secondaryElements.Count; i++)
                {
                    ((IElementContainer)primaryElements).Add(run.secondaryElements.GetAt(i));
                }
            }
            if (run.isPrimary)
            {
                for (int i = 0; i < run.primaryElements.Count; i++)
                {
                    ((IElementContainer)primaryElements).Add(run.primaryElements.GetAt(i));
                }
            }
        }
        // The font style is not reset here because DetermineFontStyle reads only the main list,
        // which this method leaves unchanged.
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddPrimary for the secondary list, including flattening another run's primary
    /// elements into it.
    /// </summary>
    internal void AddSecondary(LayoutElement element)
    {
        isSecondary = true;
        if (secondaryElements == null)
        {
            secondaryElements = new ElementList();
        }
        if (element is TextElement)
        {
            ((IElementContainer)secondaryElements).Add(element);
        }
        else
        {
            if (!(element is ScriptRun))
            {
                throw new InvalidOperationException("<unreadable>");
            }
            ScriptRun run = (ScriptRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                ((IElementContainer)secondaryElements).Add(run.GetAt(i));
            }
            if (run.isSecondary)
            {
                for (int i = 0; i < run.secondaryElements.Count; i++)
                {
                    ((IElementContainer)secondaryElements).Add(run.secondaryElements.GetAt(i));
                }
            }
            if (run.isPrimary)
            {
                for (int i = 0; i < run.primaryElements.Count; i++)
                {
                    ((IElementContainer)secondaryElements).Add(run.primaryElements.GetAt(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Refreshes the base list's bounds, then rebuilds the bounds field from an empty rectangle
    /// using only the primary and secondary lists.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        bounds = GeometryHelper.CreateEmptyRectangle();
        if (isPrimary)
        {
            for (int i = 0; i < primaryElements.Count; i++)
            {
                RectangleF rect = primaryElements.GetAt(i).Bounds;
                // Primary elements may raise the top and widen either side but never lower the
                // bottom. Moving the top keeps the bottom fixed: with Y 10 and Height 20 (bottom
                // 30), a rect whose top is 4 gives Height 26 and Y 4, so the bottom is still 30.
                if (bounds.Top > rect.Top)
                {
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
                }
                // Widening to the left works like the top case: the width grows by the shift, so
                // the right edge stays put.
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
        if (isSecondary)
        {
            for (int i = 0; i < secondaryElements.Count; i++)
            {
                RectangleF rect = secondaryElements.GetAt(i).Bounds;
                // Secondary elements may lower the bottom and widen either side but never raise
                // the top, which mirrors the primary loop.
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
    /// Measures how much of the main list's text length carries each of the Regular, Bold and
    /// Italic flags; an element with several flags counts toward each of them.
    /// </summary>
    private void DetermineFontStyle()
    {
        float[] lengths = new float[3];
        int sumLen = 0;
        for (int i = 0; i < this.Count; i++)
        {
            PageElement.FontStyle style = this.GetAt(i).Style;
            if ((style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                lengths[0] += this.GetAt(i).Text.Length;
            }
            if ((style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                lengths[1] += this.GetAt(i).Text.Length;
            }
            if ((style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                lengths[2] += this.GetAt(i).Text.Length;
            }
            sumLen += this.GetAt(i).Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            // Turns counts into shares of the whole. With 8 bold and 2 regular characters the
            // shares are 0.8 and 0.2, so only Bold passes; with no characters at all every share
            // is NaN, which fails each comparison.
            lengths[i] /= sumLen;
        }
        bool defined = false;
        for (int i = 0; i < 3; i++)
        {
            // The test is strictly greater, so a share of exactly 0.7 is not enough; because flags
            // can overlap, Bold and Italic can both be set.
            if (lengths[i] > sizeRatioThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= PageElement.FontStyle.Regular;
                        defined = true;
                        break;
                    case 1:
                        fontStyle |= PageElement.FontStyle.Bold;
                        defined = true;
                        break;
                    case 2:
                        fontStyle |= PageElement.FontStyle.Italic;
                        defined = true;
                        break;
                }
            }
        }
        // When no flag dominates, as in a 6 to 4 split of bold and italic, the cached value is
        // overwritten with Mixed.
        if (!defined)
        {
            fontStyle = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Produces the output list for one line. A run of segments that CanMergeWith accepts collapses
    /// into the last segment of that run, whose Text then holds all their text joined by the
    /// computed spacing; inline objects stay separate entries.
    /// </summary>
    internal ArrayList SplitRuns(bool detailed, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (this.IsEmpty)
        {
            return result;
        }
        ArrayList items = this.CollectSegments(detailed);
        // Holds the text of segments waiting to be merged into a later one; gapLength counts the
        // spacing characters appended to it since the last flush.
        StringBuilder text = new StringBuilder(this.Count);
        ScriptSegment current = null;
        ScriptSegment previous = null;
        int gapLength = 0;
        // Passed by reference to every GetSpacing call, so the spacing state carries across the
        // whole line.
        float carry = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            ScriptSegment segment = items[i] as ScriptSegment;
            if (segment == null)
            {
                InlineObject inline = items[i] as InlineObject;
                if (inline != null)
                {
                    // An inline object ends the pending merge: the buffered text plus the current
                    // segment's text is flushed into that segment before the object is added. The
                    // state is then cleared, so the next segment starts fresh.
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = inline.Bounds.Right - current.Bounds.Right;
                            float charWidth = current.AverageCharWidth;
                            // In Flow mode the distance to the object is turned into spaces: a
                            // ratio of 2.7 character widths gives 3 spaces because a fraction
                            // above 0.6 rounds up, 2.5 gives 2, and 0.5 gives none.
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.Text = text.ToString();
                        current.SpacingLength = current.SpacingLength + gapLength;
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = segment.Baseline;
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(inline);
                    text.Length = 0;
                    gapLength = 0;
                }
            }
            else
            {
                // Leading spacing measured from lineStart is added only when the very first item
                // is a segment.
                if (i == 0)
                {
                    string lead = segment.GetSpacing(lineStart, spaceWidth, ref carry);
                    if (lead.Length > 0)
                    {
                        segment.Text = string.Concat(lead, segment.Text);
                    }
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // The gap runs from the current segment's right edge to the new segment. It is
                    // appended even when the two will merge, so merged text keeps its spacing.
                    string gap = segment.GetSpacing(current.X + current.Size.Width, spaceWidth, ref carry);
                    gapLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // When the segments merge, nothing is added yet: the buffer keeps the current
                    // text and gap, and a later segment receives it.
                    if (!segment.CanMergeWith(current))
                    {
                        current.Text = text.ToString();
                        current.SpacingLength = current.SpacingLength + gapLength;
                        text.Length = 0;
                        gapLength = 0;
                        // A superscript or subscript segment takes the baseline of the segment
                        // that follows it.
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = segment.Baseline;
                        }
                        result.Add(current);
                    }
                }
            }
            // previous trails current by one segment and is cleared after an inline object; the
            // final step uses it to measure the tail spacing.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        if (current != null)
        {
            // The last segment gets the remaining buffered text prepended, together with spacing
            // that the segment before it measures; with an empty buffer it is added unchanged.
            if (text.Length != 0 && previous != null)
            {
                string tail = previous.GetSpacing(current.X + current.Size.Width, spaceWidth, ref carry);
                if (tail == "<unreadable>")
                {
                    gapLength++;
                }
                current.SpacingLength = current.SpacingLength + gapLength;
                current.Text = string.Concat(text.ToString(), tail, current.Text);
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Wraps primary text elements as Superscript, secondary ones as Subscript and main ones as
    /// Regular, keeps main inline objects as they are, and drops other types. The final order comes
    /// from the line comparer, and because ArrayList.Sort is not stable, items it treats as equal
    /// may end up in any order.
    /// </summary>
    private ArrayList CollectSegments(bool detailed)
    {
        ArrayList result = new ArrayList();
        if (isPrimary)
        {
            foreach (ElementWrapper wrapper in primaryElements)
            {
                TextElement element = wrapper.Element as TextElement;
                if (element != null)
                {
                    result.Add(new ScriptSegment(element, detailed, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (isSecondary)
        {
            foreach (ElementWrapper wrapper in secondaryElements)
            {
                TextElement element = wrapper.Element as TextElement;
                if (element != null)
                {
                    result.Add(new ScriptSegment(element, detailed, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            TextElement element = wrapper.Element as TextElement;
            if (element != null)
            {
                result.Add(new ScriptSegment(element, detailed, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineObject inline = wrapper.Element as InlineObject;
                if (inline != null)
                {
                    result.Add(inline);
                }
            }
        }
        result.Sort(lineComparer);
        return result;
    }

    /// <summary>
    /// Builds a new collection with the secondary wrappers followed by the primary ones; main
    /// elements are not included, and a run with neither list yields an empty collection.
    /// </summary>
    internal ElementCollection Elements
    {
        get
        {
            ElementCollection result = new ElementCollection();
            if (isSecondary)
            {
                foreach (ElementWrapper wrapper in secondaryElements)
                {
                    result.Add(wrapper);
                }
            }
            if (isPrimary)
            {
                foreach (ElementWrapper wrapper in primaryElements)
                {
                    result.Add(wrapper);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Without extra lists this is the base text. Otherwise LineLayout.SortElements puts the
    /// elements of all three lists in order before their texts are joined, and a fixed literal is
    /// appended at the end.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(isSecondary | isPrimary))
            {
                return base.Text;
            }
            ArrayList all = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                all.Add(this.GetAt(i));
            }
            if (isSecondary)
            {
                for (int i = 0; i < secondaryElements.Count; i++)
                {
                    all.Add(secondaryElements.GetAt(i));
                }
            }
            if (isPrimary)
            {
                for (int i = 0; i < primaryElements.Count; i++)
                {
                    all.Add(primaryElements.GetAt(i));
                }
            }
            LineLayout.SortElements(all);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < all.Count; i++)
            {
                builder.Append(((LayoutElement)all[i]).Text);
            }
            builder.Append("<unreadable>");
            return builder.ToString();
        }
    }

    /// <summary>
    /// Computed lazily on the first read after a reset; the constructors and Accept set the cache
    /// back to Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.DetermineFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// Uses the main list's position when it has elements, otherwise the first secondary element,
    /// then the first primary one, and throws if the run holds nothing.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            if (this.Count != 0)
            {
                return base.Position;
            }
            if (isSecondary)
            {
                return secondaryElements.GetAt(0).Position;
            }
            if (isPrimary)
            {
                return primaryElements.GetAt(0).Position;
            }
            throw new InvalidOperationException("have none coordinate");
        }
        set
        {
            // The offset is taken from the base position, not from the getter's fallbacks, and
            // applied to all three lists; the bounds field is shifted by the same amount rather
            // than recomputed.
            PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
            this.Offset(offset);
            if (isSecondary)
            {
                secondaryElements.Offset(offset);
            }
            if (isPrimary)
            {
                primaryElements.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool IsSecondary
    {
        get
        {
            return isSecondary;
        }
    }

    internal bool IsPrimary
    {
        get
        {
            return isPrimary;
        }
    }
}
