/*
 * Gathers the layout elements of one text line, keeping ordinary spans in the inherited list and
 * two side lists, leadingRuns and trailingRuns, which CollectRuns turns into superscript and
 * subscript runs. The constructors, Add, BuildLeading and BuildTrailing load elements and then
 * call UpdateFrame, which caches a frame that widens the base bounding box to cover both side
 * lists; Bounds, Render and the Location setter use that frame. Style is worked out lazily from
 * character counts and reset to Undefined whenever Add changes the content. SplitLines sorts every
 * run, folds continuing runs together with generated spacing text, and emits LayoutSymbol entries
 * on their own.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextLine : ElementList
{
    /// <summary>
    /// Share of a line's characters that one font style must exceed, strictly, before
    /// ExamineFontStyle treats that style as dominant.
    /// </summary>
    private static readonly float scriptRatio = 0.7f;

    /// <summary>
    /// Sort order that CollectRuns applies to the mixed list of TextRun and LayoutSymbol entries
    /// before SplitLines walks it.
    /// </summary>
    private static readonly IComparer elementOrder = TextRun.CreateComparer();

    /// <summary>
    /// Set only by BuildLeading, and guards every access to leadingRuns, which stays null until
    /// then.
    /// </summary>
    private bool hasTrailing;
    /// <summary>
    /// Set only by BuildTrailing, and guards every access to trailingRuns, which stays null until
    /// then.
    /// </summary>
    private bool hasLeading;
    private ElementList leadingRuns;
    private ElementList trailingRuns;
    /// <summary>
    /// Cached bounds returned by Bounds; only UpdateFrame and the Location setter change it, so a
    /// direct change to the base list leaves it stale.
    /// </summary>
    private RectangleF frame;
    /// <summary>
    /// Cached result of ExamineFontStyle; Undefined means it must be recomputed on the next Style
    /// read.
    /// </summary>
    private PageElement.FontStyle style;

    internal TextLine(ElementList elements)
    {
        // The frame is recomputed after each span; with an empty input UpdateFrame never runs and
        // frame keeps its default value.
        for (int i = 0; i < elements.Count; i++)
        {
            ((ElementContainer)this).Add(elements.GetSpan(i));
            UpdateFrame();
        }
        style = PageElement.FontStyle.Undefined;
    }

    internal TextLine(ElementGroup2 group)
    {
        foreach (ElementItem item in group)
        {
            ((ElementContainer)this).Add(item.GetElement());
            // Each item is released only after its element has been taken into this line.
            item.Release();
            UpdateFrame();
        }
        style = PageElement.FontStyle.Undefined;
    }

    internal TextLine(ArrayList list)
        : base(list)
    {
        UpdateFrame();
        style = PageElement.FontStyle.Undefined;
    }

    internal TextLine(LayoutPoint point)
        : base((LayoutElement)point)
    {
        UpdateFrame();
        style = PageElement.FontStyle.Undefined;
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        DebugOverlay.DrawRectangle(context, Bounds, DebugOverlay.LinePen);

        // trailingRuns belong to hasLeading here, matching the pairing used by BuildTrailing.
        if (hasLeading)
        {
            ((LayoutElement)trailingRuns).Render(context);
            DebugOverlay.DrawRectangle(context, trailingRuns.Bounds, DebugOverlay.TrailingPen);
        }

        if (hasTrailing)
        {
            ((LayoutElement)leadingRuns).Render(context);
            DebugOverlay.DrawRectangle(context, leadingRuns.Bounds, DebugOverlay.LeadingPen);
        }
    }

    internal override bool Add(LayoutElement element)
    {
        bool added = true;

        // Points and symbols go straight into the main list; they carry no side lists to merge.
        if (element is LayoutPoint || element is LayoutSymbol)
        {
            base.Add(element);
        }
        else
        {
            // The TextLine test must come before the ElementList test, since a TextLine is an
            // ElementList and would otherwise be flattened without its side lists.
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.Count; i++)
                {
                    ((ElementContainer)this).Add(line.GetSpan(i));
                }

                // Side lists keep their own role: the other line's trailingRuns go through
                // BuildTrailing and its leadingRuns through BuildLeading.
                if (line.hasLeading)
                {
                    for (int i = 0; i < line.trailingRuns.Count; i++)
                    {
                        BuildTrailing(line.trailingRuns.GetSpan(i));
                    }
                }

                if (line.hasTrailing)
                {
                    for (int i = 0; i < line.leadingRuns.Count; i++)
                    {
                        BuildLeading(line.leadingRuns.GetSpan(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementItem item in list)
                    {
                        ((ElementContainer)this).Add(item.GetElement());
                    }
                }
                else
                {
                    ElementBlock block = element as ElementBlock;
                    if (block != null)
                    {
                        foreach (ElementItem item in block)
                        {
                            ((ElementContainer)this).Add(item.GetElement());
                        }
                    }
                    else
                    {
                        // Any other element type is refused without touching the frame or the
                        // cached style, and the caller gets false.
                        added = false;
                    }
                }
            }
        }

        if (added)
        {
            UpdateFrame();
            style = PageElement.FontStyle.Undefined;
        }

        return added;
    }

    /// <summary>
    /// Adds a LayoutPoint, or every span of a TextLine including both of its side lists, to
    /// leadingRuns, creating the list on first use; any other type throws. The flag is set before
    /// UpdateFrame so the new spans widen the frame.
    /// </summary>
    internal void BuildLeading(LayoutElement element)
    {
        hasTrailing = true;

        if (leadingRuns == null)
        {
            leadingRuns = new ElementList();
        }

        if (element is LayoutPoint)
        {
            ((ElementContainer)leadingRuns).Add(element);
        }
        else if (element is TextLine)
        {
            TextLine line = (TextLine)element;

            for (int i = 0; i < line.Count; i++)
            {
                ((ElementContainer)leadingRuns).Add(line.GetSpan(i));
            }

            if (line.hasLeading)
            {
                for (int i = 0; i < line.trailingRuns.Count; i++)
                {
                    ((ElementContainer)leadingRuns).Add(line.trailingRuns.GetSpan(i));
                }
            }

            if (line.hasTrailing)
            {
                for (int i = 0; i < line.leadingRuns.Count; i++)
                {
                    ((ElementContainer)leadingRuns).Add(line.leadingRuns.GetSpan(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Unsupported element type.");
        }

        UpdateFrame();
    }

    /// <summary>
    /// Mirror of BuildLeading for trailingRuns: a TextLine's main spans and both of its side lists
    /// are all flattened into this one list.
    /// </summary>
    internal void BuildTrailing(LayoutElement element)
    {
        hasLeading = true;

        if (trailingRuns == null)
        {
            trailingRuns = new ElementList();
        }

        if (element is LayoutPoint)
        {
            ((ElementContainer)trailingRuns).Add(element);
        }
        else if (element is TextLine)
        {
            TextLine line = (TextLine)element;

            for (int i = 0; i < line.Count; i++)
            {
                ((ElementContainer)trailingRuns).Add(line.GetSpan(i));
            }

            if (line.hasLeading)
            {
                for (int i = 0; i < line.trailingRuns.Count; i++)
                {
                    ((ElementContainer)trailingRuns).Add(line.trailingRuns.GetSpan(i));
                }
            }

            if (line.hasTrailing)
            {
                for (int i = 0; i < line.leadingRuns.Count; i++)
                {
                    ((ElementContainer)trailingRuns).Add(line.leadingRuns.GetSpan(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Unsupported element type.");
        }

        UpdateFrame();
    }

    /// <summary>
    /// Starts from the base bounding box and grows it. leadingRuns can raise the top and widen left
    /// and right, while trailingRuns can lower the bottom and widen left and right. Example: a
    /// frame from Y 100 to 120 and a leading span with top 92 gives Height 28 and Y 92, so the
    /// bottom stays at 120.
    /// </summary>
    private void UpdateFrame()
    {
        base.RecalculateBounds();
        frame = boundingBox.ToRectangleF();

        if (hasTrailing)
        {
            for (int i = 0; i < leadingRuns.Count; i++)
            {
                RectangleF span = leadingRuns.GetSpan(i).Bounds;

                if (frame.Top > span.Top)
                {
                    frame.Height += frame.Top - span.Top;
                    frame.Y = span.Y;
                }

                if (frame.Left > span.Left)
                {
                    // Width grows by the overhang before X moves left, so the right edge stays
                    // where it was; the right test below then compares against that kept edge.
                    frame.Width += frame.Left - span.Left;
                    frame.X = span.X;
                }

                if (frame.Right < span.Right)
                {
                    frame.Width += span.Right - frame.Right;
                }
            }
        }

        if (hasLeading)
        {
            for (int i = 0; i < trailingRuns.Count; i++)
            {
                RectangleF span = trailingRuns.GetSpan(i).Bounds;

                if (frame.Bottom < span.Bottom)
                {
                    frame.Height += span.Bottom - frame.Bottom;
                }

                if (frame.Left > span.Left)
                {
                    frame.Width += frame.Left - span.Left;
                    frame.X = span.X;
                }

                if (frame.Right < span.Right)
                {
                    frame.Width += span.Right - frame.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text length per style flag over the main spans only, divides each sum by the total
    /// length, and sets every style whose share passes scriptRatio. Several flags can be set at
    /// once: 10 characters with 8 bold and 10 regular give shares 0.8 and 1.0, so both Bold and
    /// Regular are set. With no characters, each 0/0 share is NaN and fails the test, so the result
    /// is Mixed.
    /// </summary>
    private void ExamineFontStyle()
    {
        float[] fontStyleLenFlag = new float[3];
        int totalLength = 0;

        for (int i = 0; i < Count; i++)
        {
            LayoutElement element = GetSpan(i);

            if ((element.Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                fontStyleLenFlag[0] += element.Text.Length;
            }

            if ((element.Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                fontStyleLenFlag[1] += element.Text.Length;
            }

            if ((element.Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                fontStyleLenFlag[2] += element.Text.Length;
            }

            totalLength += element.Text.Length;
        }

        for (int i = 0; i < 3; i++)
        {
            fontStyleLenFlag[i] /= totalLength;
        }

        bool dominantStyle = false;

        for (int i = 0; i < 3; i++)
        {
            if (fontStyleLenFlag[i] > scriptRatio)
            {
                switch (i)
                {
                    case 0:
                        // The flag is ORed into the current value of style rather than assigned.
                        style |= PageElement.FontStyle.Regular;
                        dominantStyle = true;
                        break;

                    case 1:
                        style |= PageElement.FontStyle.Bold;
                        dominantStyle = true;
                        break;

                    case 2:
                        style |= PageElement.FontStyle.Italic;
                        dominantStyle = true;
                        break;
                }
            }
        }

        if (!dominantStyle)
        {
            style = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return frame;
        }
    }

    /// <summary>
    /// Returns the sorted runs rebuilt as output entries. A run that IsContinuationOf the one
    /// before has its text folded into a growing buffer. When continuity breaks, the buffered run
    /// takes the buffer as its text and its char count grows by the number of spacing characters
    /// added. A symbol closes any buffered run and is added as its own entry.
    /// </summary>
    internal ArrayList SplitLines(bool isAscending, RecognitionMode mode, float startOffset, float symbolMarginFactor)
    {
        ArrayList result = new ArrayList();

        if (IsEmpty())
        {
            return result;
        }

        ArrayList runs = CollectRuns(isAscending);
        StringBuilder text = new StringBuilder(Count);
        TextRun current = null;
        TextRun previous = null;
        int extraChars = 0;
        // Carried by ref through every BuildSpacing call, so each call gets whatever the previous
        // call left in it.
        float carry = 0f;

        for (int index = 0; index < runs.Count; index++)
        {
            TextRun run = runs[index] as TextRun;

            if (run != null)
            {
                if (index == 0)
                {
                    // Only the first entry gets spacing measured from startOffset, and only when
                    // it is a TextRun; the spacing is put before its text.
                    string leading = run.BuildSpacing(startOffset, symbolMarginFactor, ref carry);
                    if (leading.Length > 0)
                    {
                        run.SetText(string.Concat(leading, run.GetText()));
                    }
                }

                if (current != null)
                {
                    text.Append(current.GetText());
                    // Spacing is measured from the right edge of the buffered run, its left plus
                    // its width, up to this run.
                    string gap = run.BuildSpacing(current.GetLeft() + current.GetSize().Width, symbolMarginFactor, ref carry);
                    extraChars += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }

                    if (!run.IsContinuationOf(current))
                    {
                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + extraChars);
                        text.Length = 0;
                        extraChars = 0;

                        // Superscript and subscript runs take the baseline of the run that follows
                        // them.
                        if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }

                        result.Add(current);
                    }
                }
            }
            else
            {
                LayoutSymbol symbol = runs[index] as LayoutSymbol;

                if (symbol != null)
                {
                    if (current != null)
                    {
                        text.Append(current.GetText());

                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = symbol.Bounds.Right - current.GetBounds().Right;
                            float charWidth = current.GetCharWidth();
                            // Padding counts how many character widths lie between the buffered
                            // run's right edge and the symbol's right edge. A fraction above 0.6
                            // rounds up: a ratio of 2.5 gives 2 spaces, 2.7 gives 3, 0.65 gives 1,
                            // and 0.6 or less gives none.
                            double ratio = distance / charWidth;

                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaces = ratio - whole > 0.6f ? whole + 1 : whole;

                                for (int i = 0; i < spaces; i++)
                                {
                                    padding.Append(' ');
                                }
                            }

                            text.Append(padding.ToString());
                        }

                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + extraChars);

                        if (current.GetScriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }

                        result.Add(current);
                    }

                    // The buffer and both run references are cleared, so runs after a symbol start
                    // a new output entry.
                    previous = null;
                    current = null;
                    result.Add(symbol);
                    text.Length = 0;
                    extraChars = 0;
                }
            }

            if (current != null)
            {
                previous = current;
            }
            // Non-TextRun entries make run null here, so current is null again after a symbol.
            current = run;
        }

        if (current == null)
        {
            return result;
        }

        // The last run is never finalized inside the loop. If earlier continuing text is still
        // buffered, that text, a spacing gap from previous, and the run's own text are joined into
        // it. An empty gap still adds one to the char count.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.BuildSpacing(current.GetLeft() + current.GetSize().Width, symbolMarginFactor, ref carry);
            if (gap == "")
            {
                extraChars++;
            }

            current.SetCharCount(current.GetCharCount() + extraChars);
            current.SetText(string.Concat(text.ToString(), gap, current.GetText()));
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Side-list points become Superscript runs for leadingRuns and Subscript runs for
    /// trailingRuns. Main points become Regular runs, symbols are kept as they are, and other
    /// element types are dropped before sorting.
    /// </summary>
    private ArrayList CollectRuns(bool isAscending)
    {
        ArrayList runs = new ArrayList();

        if (hasTrailing)
        {
            foreach (ElementItem item in leadingRuns)
            {
                LayoutPoint point = item.GetElement() as LayoutPoint;
                if (point != null)
                {
                    runs.Add(new TextRun(point, isAscending, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasLeading)
        {
            foreach (ElementItem item in trailingRuns)
            {
                LayoutPoint point = item.GetElement() as LayoutPoint;
                if (point != null)
                {
                    runs.Add(new TextRun(point, isAscending, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementItem item in this)
        {
            LayoutPoint point = item.GetElement() as LayoutPoint;
            if (point != null)
            {
                runs.Add(new TextRun(point, isAscending, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                LayoutSymbol symbol = item.GetElement() as LayoutSymbol;
                if (symbol != null)
                {
                    runs.Add(symbol);
                }
            }
        }

        runs.Sort(elementOrder);
        return runs;
    }

    /// <summary>
    /// Holds only the side-list items, trailingRuns first and then leadingRuns; the main spans are
    /// not included.
    /// </summary>
    internal ElementGroup2 Flatten
    {
        get
        {
            ElementGroup2 group = new ElementGroup2();

            if (hasLeading)
            {
                foreach (ElementItem item in trailingRuns)
                {
                    group.Append(item);
                }
            }

            if (hasTrailing)
            {
                foreach (ElementItem item in leadingRuns)
                {
                    group.Append(item);
                }
            }

            return group;
        }
    }

    internal override string Text
    {
        get
        {
            string text;

            // With side lists present, all spans are sorted together with ElementSorter so that
            // script text lands in position order, not list order.
            if (hasLeading | hasTrailing)
            {
                ArrayList elements = new ArrayList();

                for (int i = 0; i < Count; i++)
                {
                    elements.Add(GetSpan(i));
                }

                if (hasLeading)
                {
                    for (int i = 0; i < trailingRuns.Count; i++)
                    {
                        elements.Add(trailingRuns.GetSpan(i));
                    }
                }

                if (hasTrailing)
                {
                    for (int i = 0; i < leadingRuns.Count; i++)
                    {
                        elements.Add(leadingRuns.GetSpan(i));
                    }
                }

                ElementSorter.Sort(elements);

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < elements.Count; i++)
                {
                    builder.Append(((LayoutElement)elements[i]).Text);
                }
                builder.Append("");
                text = builder.ToString();
            }
            else
            {
                text = base.Text;
            }

            return text;
        }
    }

    /// <summary>
    /// Add resets the cache, but BuildLeading and BuildTrailing do not; only main spans affect the
    /// result anyway.
    /// </summary>
    internal override PageElement.FontStyle Style
    {
        get
        {
            if (style == PageElement.FontStyle.Undefined)
            {
                ExamineFontStyle();
            }
            return style;
        }
    }

    internal override PointF Location
    {
        get
        {
            PointF location;

            // With an empty main list, the first span of trailingRuns, then of leadingRuns, stands
            // in; a line with no spans at all throws.
            if (Count != 0)
            {
                location = base.Location;
            }
            else if (hasLeading)
            {
                location = trailingRuns.GetSpan(0).Location;
            }
            else if (hasTrailing)
            {
                location = leadingRuns.GetSpan(0).Location;
            }
            else
            {
                throw new InvalidOperationException("The line contains no elements.");
            }

            return location;
        }
        set
        {
            // The offset is taken from base.Location. For example, moving from (10,20) to (15,18)
            // gives (5,-2), which shifts the main spans, both side lists and the cached frame
            // alike without calling UpdateFrame.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);

            if (hasLeading)
            {
                trailingRuns.Offset(offset);
            }

            if (hasTrailing)
            {
                leadingRuns.Offset(offset);
            }

            frame.X += offset.X;
            frame.Y += offset.Y;
        }
    }

    /// <summary>
    /// True once BuildTrailing has run, meaning trailingRuns holds the subscript-side spans.
    /// </summary>
    internal bool HasLeading
    {
        get
        {
            return hasLeading;
        }
    }

    /// <summary>
    /// True once BuildLeading has run, meaning leadingRuns holds the superscript-side spans.
    /// </summary>
    internal bool HasTrailing
    {
        get
        {
            return hasTrailing;
        }
    }
}
