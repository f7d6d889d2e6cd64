/*
 * Groups layout elements that form one run of text. The main elements stay in the inherited list,
 * and two optional side lists hold the rest. Leading elements widen the cached bounds upward and
 * become superscript fragments; trailing elements widen them downward and become subscript
 * fragments. Constructors and Append add elements, call UpdateBounds and reset the cached font
 * style, so Style recomputes it when next asked. WrapLines turns all three lists into sorted
 * TextFragments and joins them into output items, inserting spacing text between neighbours and
 * before leaf elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : ElementList
{
    /// <summary>
    /// Share of a run's characters, between 0 and 1, that must carry a style flag before
    /// ComputeFontStyle reports that flag for the whole run.
    /// </summary>
    private static readonly float styleThreshold;
    /// <summary>
    /// Comparer from TextFragment.CreateComparer, shared by every run; CollectFragments uses it to
    /// order fragments and leaf elements before WrapLines joins them.
    /// </summary>
    private static readonly IComparer fragmentComparer;

    /// <summary>
    /// True once CollectLeading has run; from then on leadingElements is non-null and takes part in
    /// bounds, drawing, text, fragments and moves.
    /// </summary>
    private bool leading;
    /// <summary>
    /// True once CollectTrailing has run; it guards every use of secondaryElements, which stays
    /// null until then.
    /// </summary>
    private bool trailing;
    /// <summary>
    /// Elements attached above the main text; they may raise the top edge of bounds and become
    /// superscript fragments in WrapLines.
    /// </summary>
    private ElementList leadingElements;
    /// <summary>
    /// Trailing elements attached below the main text; they may lower the bottom edge of bounds and
    /// become subscript fragments.
    /// </summary>
    private ElementList secondaryElements;
    /// <summary>
    /// Cached outline of the run and both side lists; only UpdateBounds rebuilds it, and
    /// SetLocation shifts it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Lazily computed style; Undefined means Style must call ComputeFontStyle before returning it.
    /// </summary>
    private FontStyle fontStyle;

    static TextRun()
    {
        styleThreshold = 0.7f;
        fragmentComparer = TextFragment.CreateComparer();
    }

    /// <summary>
    /// Copies each element of source into this run and rebuilds the bounds after every single add.
    /// </summary>
    internal TextRun(ElementList source)
    {
        for (int i = 0; i < source.Count(); i++)
        {
            ((IElementContainer)this).Add(source.ElementAt(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each item's element, then detaches the item from its previous container, so the
    /// elements end up owned by this run.
    /// </summary>
    internal TextRun(ItemCollection items)
    {
        foreach (ILayoutItem item in items)
        {
            ((IElementContainer)this).Add(item.GetElement());
            item.Detach();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(TextElement element) : base((LayoutElement)element)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and an outline of the whole run, then each side list with its own
    /// outline colour, trailing before leading.
    /// </summary>
    internal override void Draw(Painter painter)
    {
        base.Draw(painter);
        DrawHelper.DrawBounds(painter, Bounds(), DrawHelper.RunColor);
        if (trailing)
        {
            secondaryElements.Draw(painter);
            DrawHelper.DrawBounds(painter, secondaryElements.Bounds(), DrawHelper.TrailingColor);
        }
        if (leading)
        {
            leadingElements.Draw(painter);
            DrawHelper.DrawBounds(painter, leadingElements.Bounds(), DrawHelper.LeadingColor);
        }
    }

    /// <summary>
    /// Returns false, and leaves the run unchanged, when the element is not a text element, leaf,
    /// run, list or group. The TextRun test must come before the ElementList test, because a
    /// TextRun is also an ElementList. Testing it first keeps the other run's side lists and their
    /// roles; otherwise they would be lost or flattened into the main list.
    /// </summary>
    internal override bool Append(LayoutElement element)
    {
        bool appended = true;
        if (element is TextElement || element is LeafElement)
        {
            base.Append(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run != null)
            {
                // The other run's main elements join this run's main list; its side lists are
                // handed to CollectTrailing and CollectLeading below, so each keeps its role.
                for (int i = 0; i < run.Count(); i++)
                {
                    ((IElementContainer)this).Add(((ElementList)run).ElementAt(i));
                }
                if (run.trailing)
                {
                    for (int i = 0; i < run.secondaryElements.Count(); i++)
                    {
                        CollectTrailing(run.secondaryElements.ElementAt(i));
                    }
                }
                if (run.leading)
                {
                    for (int i = 0; i < run.leadingElements.Count(); i++)
                    {
                        CollectLeading(run.leadingElements.ElementAt(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    // Lists and groups are flattened: only their items' elements are added, with
                    // no side-list handling.
                    foreach (ILayoutItem item in list)
                    {
                        ((IElementContainer)this).Add(item.GetElement());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ILayoutItem item in group)
                        {
                            ((IElementContainer)this).Add(item.GetElement());
                        }
                    }
                    else
                    {
                        appended = false;
                    }
                }
            }
        }
        // Any successful append changes the element set, so the bounds are rebuilt and the style
        // cache cleared for Style to recompute.
        if (appended)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return appended;
    }

    /// <summary>
    /// Attaches a text element, or every element of a run, to the leading list. A run's own
    /// trailing and leading elements are flattened into this same list and lose their separate
    /// role. The flag is set and the list created before the type check, so a rejected element that
    /// throws still leaves leading true. The style cache is not touched, since ComputeFontStyle
    /// reads only the main elements.
    /// </summary>
    internal void CollectLeading(LayoutElement element)
    {
        leading = true;
        if (leadingElements == null)
        {
            leadingElements = new ElementList();
        }
        if (element is TextElement)
        {
            ((IElementContainer)leadingElements).Add(element);
        }
        else if (element is TextRun)
        {
            TextRun run = (TextRun)element;
            for (int i = 0; i < run.Count(); i++)
            {
                ((IElementContainer)leadingElements).Add(((ElementList)run).ElementAt(i));
            }
            if (run.trailing)
            {
                for (int i = 0; i < run.secondaryElements.Count(); i++)
                {
                    ((IElementContainer)leadingElements).Add(run.secondaryElements.ElementAt(i));
                }
            }
            if (run.leading)
            {
                for (int i = 0; i < run.leadingElements.Count(); i++)
                {
                    ((IElementContainer)leadingElements).Add(run.leadingElements.ElementAt(i));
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
    /// Mirror of CollectLeading for the trailing list: text elements are added directly, runs are
    /// flattened including both their side lists, and any other element throws
    /// InvalidOperationException after the flag is set.
    /// </summary>
    internal void CollectTrailing(LayoutElement element)
    {
        trailing = true;
        if (secondaryElements == null)
        {
            secondaryElements = new ElementList();
        }
        if (element is TextElement)
        {
            ((IElementContainer)secondaryElements).Add(element);
        }
        else if (element is TextRun)
        {
            TextRun run = (TextRun)element;
            for (int i = 0; i < run.Count(); i++)
            {
                ((IElementContainer)secondaryElements).Add(((ElementList)run).ElementAt(i));
            }
            if (run.trailing)
            {
                for (int i = 0; i < run.secondaryElements.Count(); i++)
                {
                    ((IElementContainer)secondaryElements).Add(run.secondaryElements.ElementAt(i));
                }
            }
            if (run.leading)
            {
                for (int i = 0; i < run.leadingElements.Count(); i++)
                {
                    ((IElementContainer)secondaryElements).Add(run.leadingElements.ElementAt(i));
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
    /// Refreshes the base bounds, then builds this run's own rectangle starting from
    /// GeometryHelper.CreateBounds and widening it around the side elements. Leading elements can
    /// move the top up and the left or right outward, but never the bottom. Example: top 10 and
    /// height 20 with a leading rect whose top is 4 gives height 26 and Y 4, so the bottom stays at
    /// 30.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        bounds = GeometryHelper.CreateBounds();
        if (leading)
        {
            for (int i = 0; i < leadingElements.Count(); i++)
            {
                RectangleF rect = leadingElements.ElementAt(i).Bounds();
                if (bounds.Top > rect.Top)
                {
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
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
        // Trailing elements can only push the bottom down and the sides out; the top edge is never
        // changed here.
        if (trailing)
        {
            for (int i = 0; i < secondaryElements.Count(); i++)
            {
                RectangleF rect = secondaryElements.ElementAt(i).Bounds();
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
    /// Counts characters of main elements per flag; an element with several flags counts toward
    /// each. Each count is divided by the total, and every flag whose share exceeds styleThreshold
    /// is OR-ed into fontStyle. Example: 10 characters with 8 bold gives 0.8, so Bold is set. When
    /// no share passes, or the total is 0 (0f/0 is NaN and NaN &gt; 0.7 is false), the result is
    /// Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < Count(); i++)
        {
            LayoutElement element = base.ElementAt(i);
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
            total += element.Text().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > styleThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which includes the side lists and is only as current as the
    /// last UpdateBounds or SetLocation.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns an empty list for an empty run. Otherwise it walks the sorted fragments, keeping the
    /// last fragment in current and buffering joined text in text. Continuation fragments keep
    /// extending the buffer, so the last fragment of a chain ends up carrying the whole chain's
    /// text. carry is passed by ref to every GetSpacing call, so the spacing computations share one
    /// running value across the line. inserted counts spacing characters added since the last
    /// flush.
    /// </summary>
    internal ArrayList WrapLines(bool flag, RecognitionMode mode, float startX, float gapUnit)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList items = CollectFragments(flag);
        StringBuilder text = new StringBuilder(Count());
        TextFragment current = null;
        TextFragment previous = null;
        int inserted = 0;
        float carry = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextFragment fragment = items[index] as TextFragment;
            if (fragment == null)
            {
                LeafElement leaf = items[index] as LeafElement;
                if (leaf != null)
                {
                    // A leaf ends the pending fragment: its buffered text is flushed into it and
                    // emitted before the leaf itself.
                    if (current != null)
                    {
                        text.Append(current.GetText());
                        if (mode == RecognitionMode.Normal)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // In Normal mode, the gap between the fragment's right edge and the
                            // leaf's right edge is measured in space widths and becomes that many
                            // spaces. Example with space width 10: gap 25 gives 2.5, so 2 spaces;
                            // gap 27 gives 2.7, so 3; gap 5 gives 0.5, so none.
                            float gap = leaf.Bounds().Right - current.GetBounds().Right;
                            double ratio = gap / current.SpaceWidth();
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
                        current.SetText(text.ToString());
                        current.SetInsertedLength(current.InsertedLength() + inserted);
                        if (current.Superscript() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseLine(fragment.BaseLine());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(leaf);
                    text.Length = 0;
                    inserted = 0;
                }
            }
            else
            {
                // Only the first sorted item gets leading spacing, measured from startX; if that
                // item is a leaf, no such spacing is added.
                if (index == 0)
                {
                    string lead = fragment.GetSpacing(startX, gapUnit, ref carry);
                    if (lead.Length > 0)
                    {
                        fragment.SetText(string.Concat(lead, fragment.GetText()));
                    }
                }
                if (current != null)
                {
                    text.Append(current.GetText());
                    // Spacing is measured from the right edge of the previous fragment (X plus
                    // width) to this fragment.
                    string gapText = fragment.GetSpacing(current.X() + current.Size().Width, gapUnit, ref carry);
                    inserted += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        text.Append(gapText);
                    }
                    // A fragment that does not continue current closes the chain. Current takes
                    // the buffered text and inserted count, and a super- or subscript one takes
                    // the following fragment's baseline. On a continuation the buffer is kept and
                    // current is not emitted.
                    if (!fragment.IsContinuationOf(current))
                    {
                        current.SetText(text.ToString());
                        current.SetInsertedLength(current.InsertedLength() + inserted);
                        text.Length = 0;
                        inserted = 0;
                        if (current.Superscript() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseLine(fragment.BaseLine());
                        }
                        result.Add(current);
                    }
                }
            }
            // Current moves to this fragment; previous keeps the one before it, so the tail step
            // below can measure spacing between the last two.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        // Emits the final fragment. When a chain is still buffered, its text, the spacing computed
        // from previous and the fragment's own text are joined. An empty spacing string still
        // counts one inserted character.
        if (current != null)
        {
            if (text.Length != 0 && previous != null)
            {
                string tail = previous.GetSpacing(current.X() + current.Size().Width, gapUnit, ref carry);
                if (tail == "")
                {
                    inserted++;
                }
                current.SetInsertedLength(current.InsertedLength() + inserted);
                current.SetText(string.Concat(text.ToString(), tail, current.GetText()));
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Builds fragments with leading elements marked Superscript, trailing elements marked
    /// Subscript and main text elements marked Regular. Main leaf elements are kept as they are,
    /// and side-list elements that are not text are skipped. The combined list is then sorted with
    /// the shared comparer.
    /// </summary>
    private ArrayList CollectFragments(bool flag)
    {
        ArrayList items = new ArrayList();
        if (leading)
        {
            foreach (ILayoutItem item in leadingElements)
            {
                TextElement element = item.GetElement() as TextElement;
                if (element != null)
                {
                    items.Add(new TextFragment(element, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (trailing)
        {
            foreach (ILayoutItem item in secondaryElements)
            {
                TextElement element = item.GetElement() as TextElement;
                if (element != null)
                {
                    items.Add(new TextFragment(element, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ILayoutItem item in this)
        {
            TextElement element = item.GetElement() as TextElement;
            if (element != null)
            {
                items.Add(new TextFragment(element, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                LeafElement leaf = item.GetElement() as LeafElement;
                if (leaf != null)
                {
                    items.Add(leaf);
                }
            }
        }
        items.Sort(fragmentComparer);
        return items;
    }

    /// <summary>
    /// Returns only the side-list items, trailing first and then leading; the main elements are not
    /// included.
    /// </summary>
    internal ItemCollection AllElements()
    {
        ItemCollection items = new ItemCollection();
        if (trailing)
        {
            foreach (ILayoutItem item in secondaryElements)
            {
                items.Add(item);
            }
        }
        if (leading)
        {
            foreach (ILayoutItem item in leadingElements)
            {
                items.Add(item);
            }
        }
        return items;
    }

    /// <summary>
    /// With side elements present, all elements are merged and ordered by
    /// ElementSorter.SortByPosition before their text is joined, so attached text lands in reading
    /// position rather than list order.
    /// </summary>
    internal override string Text()
    {
        if (trailing | leading)
        {
            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count(); i++)
            {
                elements.Add(base.ElementAt(i));
            }
            if (trailing)
            {
                for (int i = 0; i < secondaryElements.Count(); i++)
                {
                    elements.Add(secondaryElements.ElementAt(i));
                }
            }
            if (leading)
            {
                for (int i = 0; i < leadingElements.Count(); i++)
                {
                    elements.Add(leadingElements.ElementAt(i));
                }
            }
            ElementSorter.SortByPosition(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                builder.Append(((LayoutElement)elements[i]).Text());
            }
            builder.Append("");
            return builder.ToString();
        }
        return base.Text();
    }

    /// <summary>
    /// Declared with new, so this forwards to the base only when called through a TextRun
    /// reference; calls through the base type go straight to the base method.
    /// </summary>
    internal new RectangleF LayoutBounds()
    {
        return base.LayoutBounds();
    }

    /// <summary>
    /// Computed once and cached until a constructor or Append resets fontStyle to Undefined.
    /// </summary>
    internal override FontStyle Style()
    {
        if (fontStyle == FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// Uses the main elements' location when there are any, otherwise the first trailing element,
    /// then the first leading one. A run with none of these throws InvalidOperationException.
    /// </summary>
    internal override PointF Location()
    {
        if (Count() != 0)
        {
            return base.Location();
        }
        if (trailing)
        {
            return secondaryElements.ElementAt(0).Location();
        }
        if (leading)
        {
            return leadingElements.ElementAt(0).Location();
        }
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// The offset must be taken from base.Location before Translate moves the main elements. The
    /// same offset is then applied to both side lists, and the cached bounds are shifted by it
    /// instead of being rebuilt.
    /// </summary>
    internal override void SetLocation(PointF location)
    {
        PointF offset = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        Translate(offset);
        if (trailing)
        {
            secondaryElements.Translate(offset);
        }
        if (leading)
        {
            leadingElements.Translate(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    /// <summary>
    /// Reports whether CollectTrailing has attached any trailing elements.
    /// </summary>
    internal bool IsTrailing()
    {
        return trailing;
    }

    internal bool IsLeading()
    {
        return leading;
    }
}
