/*
 * A styled text run collects layout elements into a main row plus two lazily created side rows,
 * one filled through AddBoldElement and one through AddItalicElement. Nested runs, rows and
 * paragraph layouts are flattened into these rows as they are added. Each change recomputes a
 * stored rectangle, and the dominant font style is computed lazily and cached. The run renders its
 * rows with coloured frames, merges all rows into position-sorted text, and turns its sections and
 * columns into TextSegment lists with gap and padding text between them. Moving the origin shifts
 * all three rows and the stored rectangle together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class StyledRun : ElementRow
{
    /// <summary>
    /// Share threshold set to 0.7 in the static constructor; ComputeFontStyle adds a style flag
    /// only when more than this fraction of the text carries it.
    /// </summary>
    private static float scaleFactor;
    /// <summary>
    /// Comparer from TextSegment.CreateComparer, used to order the mixed list of segments and
    /// columns built by CollectSegments.
    /// </summary>
    private static IComparer Comparer;
    /// <summary>
    /// Side row filled by AddItalicElement; it stays null until the first such call, so every read
    /// is guarded by hasItalicRuns.
    /// </summary>
    private ElementRow pieces;
    /// <summary>
    /// Side row filled by AddBoldElement; it stays null until the first such call, so every read is
    /// guarded by hasBoldRuns.
    /// </summary>
    private ElementRow children;
    private bool hasItalicRuns;
    private bool hasBoldRuns;
    /// <summary>
    /// Rectangle returned by the Bounds override, rebuilt by RecalculateBounds only from the two
    /// side rows.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeFontStyle; Undefined means it must be recomputed on the next read of
    /// Style.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Copies each element of the given row through AddElement, so nested runs and rows are
    /// flattened rather than stored whole.
    /// </summary>
    internal StyledRun(ElementRow row)
    {
        for (int i = 0; i < row.ElementCount(); i++)
        {
            AddElement(row.ElementAt(i));
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each slot is released right after its element is taken, so the list's slots are consumed by
    /// this constructor.
    /// </summary>
    internal StyledRun(ElementList list)
    {
        foreach (ElementSlot slot in list)
        {
            AddElement(slot.GetElement());
            slot.Release();
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main row directly, so no flattening happens here; only the
    /// rectangle and the style cache are set.
    /// </summary>
    internal StyledRun(ArrayList elements) : base(elements)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal StyledRun(Section section) : base(section)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main row with a default frame, then each side row that exists with its own colour,
    /// so the row layers can be told apart on screen.
    /// </summary>
    internal override void RenderTo(IRenderContext2 context)
    {
        base.RenderTo(context);
        PaintHelper.DrawFrame(context, Bounds, PaintHelper.DefaultColor);
        if (hasBoldRuns)
        {
            children.RenderTo(context);
            PaintHelper.DrawFrame(context, children.Bounds, PaintHelper.BoldColor);
        }
        if (hasItalicRuns)
        {
            pieces.RenderTo(context);
            PaintHelper.DrawFrame(context, pieces.Bounds, PaintHelper.ItalicColor);
        }
    }

    /// <summary>
    /// Returns false, changing nothing, for any element that is not a Section, Column, StyledRun,
    /// ElementRow or ParagraphLayout.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        bool added = true;
        if (element is Section || element is Column)
        {
            base.AddElement(element);
        }
        else
        {
            // The StyledRun test must come before the ElementRow test because StyledRun derives
            // from ElementRow; the plain row branch would copy only the main row and drop the side
            // rows.
            StyledRun run = element as StyledRun;
            if (run != null)
            {
                for (int i = 0; i < run.ElementCount(); i++)
                {
                    AddElement(run.ElementAt(i));
                }
                // A nested run's side rows are routed to the matching side rows of this run, and
                // each element goes through the same checks as a direct call.
                if (run.hasBoldRuns)
                {
                    for (int i = 0; i < run.children.ElementCount(); i++)
                    {
                        AddBoldElement(run.children.ElementAt(i));
                    }
                }
                if (run.hasItalicRuns)
                {
                    for (int i = 0; i < run.pieces.ElementCount(); i++)
                    {
                        AddItalicElement(run.pieces.ElementAt(i));
                    }
                }
            }
            else
            {
                // Plain rows and paragraph layouts are unpacked slot by slot, recursing so that
                // nested containers are flattened as well.
                ElementRow row = element as ElementRow;
                if (row != null)
                {
                    foreach (ElementSlot slot in row)
                    {
                        AddElement(slot.GetElement());
                    }
                }
                else
                {
                    ParagraphLayout layout = element as ParagraphLayout;
                    if (layout != null)
                    {
                        foreach (ElementSlot slot in layout)
                        {
                            AddElement(slot.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Every successful add invalidates the cached style, so the next read of Style recounts
        // over the new contents.
        if (added)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Sections go straight into the italic row; any other element must be a StyledRun or an
    /// InvalidOperationException is thrown, so a Column passed here fails.
    /// </summary>
    internal void AddItalicElement(LayoutElement element)
    {
        hasItalicRuns = true;
        if (pieces == null)
        {
            pieces = new ElementRow();
        }
        if (element is Section)
        {
            pieces.AddElement(element);
        }
        else
        {
            if (!(element is StyledRun))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
            }
            StyledRun run = (StyledRun)element;
            // All three rows of the given run, main, bold and italic, are merged into this one
            // row, so its own bold parts are treated here as italic.
            for (int i = 0; i < run.ElementCount(); i++)
            {
                pieces.AddElement(run.ElementAt(i));
            }
            if (run.hasBoldRuns)
            {
                for (int i = 0; i < run.children.ElementCount(); i++)
                {
                    pieces.AddElement(run.children.ElementAt(i));
                }
            }
            if (run.hasItalicRuns)
            {
                for (int i = 0; i < run.pieces.ElementCount(); i++)
                {
                    pieces.AddElement(run.pieces.ElementAt(i));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Same as AddItalicElement but fills the bold row; every row of a given run, including its
    /// italic row, is merged into the bold row.
    /// </summary>
    internal void AddBoldElement(LayoutElement element)
    {
        hasBoldRuns = true;
        if (children == null)
        {
            children = new ElementRow();
        }
        if (element is Section)
        {
            children.AddElement(element);
        }
        else
        {
            if (!(element is StyledRun))
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 1));
            }
            StyledRun run = (StyledRun)element;
            for (int i = 0; i < run.ElementCount(); i++)
            {
                children.AddElement(run.ElementAt(i));
            }
            if (run.hasBoldRuns)
            {
                for (int i = 0; i < run.children.ElementCount(); i++)
                {
                    children.AddElement(run.children.ElementAt(i));
                }
            }
            if (run.hasItalicRuns)
            {
                for (int i = 0; i < run.pieces.ElementCount(); i++)
                {
                    children.AddElement(run.pieces.ElementAt(i));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// The base bounds are updated first, but the stored rectangle restarts from RectHelper.Empty()
    /// and grows only from the side rows; with neither flag set it stays at that value.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        bounds = RectHelper.Empty();
        if (hasItalicRuns)
        {
            for (int i = 0; i < pieces.ElementCount(); i++)
            {
                RectangleF piece = pieces.ElementAt(i).Bounds;
                // Italic pieces can raise the top edge: if the rectangle's top is 10 and a piece's
                // top is 4, the height grows by 6 and Y becomes 4 so the bottom edge stays where
                // it was.
                if (bounds.Top > piece.Top)
                {
                    bounds.Height += bounds.Top - piece.Top;
                    bounds.Y = piece.Y;
                }
                if (bounds.Left > piece.Left)
                {
                    bounds.Width += bounds.Left - piece.Left;
                    bounds.X = piece.X;
                }
                // Only the width grows here, since X is unchanged the left edge is kept and the
                // right edge moves out to the piece's right.
                if (bounds.Right < piece.Right)
                {
                    bounds.Width += piece.Right - bounds.Right;
                }
            }
        }
        if (hasBoldRuns)
        {
            for (int i = 0; i < children.ElementCount(); i++)
            {
                RectangleF child = children.ElementAt(i).Bounds;
                // Bold children extend only the bottom, left and right edges; the top edge is
                // never moved by this loop.
                if (bounds.Bottom < child.Bottom)
                {
                    bounds.Height += child.Bottom - bounds.Bottom;
                }
                if (bounds.Left > child.Left)
                {
                    bounds.Width += bounds.Left - child.Left;
                    bounds.X = child.X;
                }
                if (bounds.Right < child.Right)
                {
                    bounds.Width += child.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Each element's text length is added to every style bucket its flags contain, so text that is
    /// both bold and italic counts toward both shares.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < ElementCount(); i++)
        {
            LayoutElement element = base.ElementAt(i);
            int length = element.Text.Length;
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += length;
            }
            total += length;
        }
        // Lengths become fractions of the total; for example 8 bold and 2 regular characters give
        // shares of 0.2 regular and 0.8 bold.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            // A share must exceed the 0.7 threshold: in the 8 and 2 example only Bold is set,
            // while 6 bold and 4 italic pass no test and the result is Mixed.
            if (shares[i] > scaleFactor)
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

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Builds an ordered list of TextSegment and Column items: segments on one line are merged into
    /// a single text with gap strings between them, and columns split the output.
    /// </summary>
    internal ArrayList BuildSegments(bool keepFormatting, RecognitionMode mode, float startX, float pageWidth)
    {
        ArrayList result = new ArrayList();
        // When AllNonEmpty() reports true, no segments are built and the empty list is returned.
        if (AllNonEmpty())
        {
            return result;
        }
        ArrayList items = CollectSegments(keepFormatting);
        StringBuilder pending = new StringBuilder(ElementCount());
        TextSegment current = null;
        TextSegment previous = null;
        int gapLength = 0;
        // The cursor is passed by reference to every BuildGap call, so later gaps depend on the
        // position reached by earlier ones.
        float cursor = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextSegment segment = items[index] as TextSegment;
            if (segment != null)
            {
                // Only the first item in sorted order gets leading gap text measured from startX.
                if (index == 0)
                {
                    string lead = segment.BuildGap(startX, pageWidth, ref cursor);
                    if (lead.Length > 0)
                    {
                        segment.SetText(string.Concat(lead, segment.GetText()));
                    }
                }
                // The previous segment's text and the gap to this one are held in pending; they
                // are written into the previous segment only when this one starts a new line.
                if (current != null)
                {
                    pending.Append(current.GetText());
                    string gap = segment.BuildGap(current.GetX() + current.GetBounds().Width, pageWidth, ref cursor);
                    gapLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    if (!segment.SameLine(current))
                    {
                        // Closing a line replaces the segment's text with all merged text of that
                        // line and raises its spacing by the total gap length counted.
                        current.SetText(pending.ToString());
                        current.SetSpacing(current.GetSpacing() + gapLength);
                        pending.Length = 0;
                        gapLength = 0;
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                Column column = items[index] as Column;
                if (column != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // In mode A the text is padded up to the column's right edge: 25 units
                        // over a width of 10 gives ratio 2.5 and 2 spaces, 27 gives 2.7 and 3
                        // spaces.
                        if (mode == RecognitionMode.A)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = column.Bounds.Right - current.GetBounds().Right;
                            double ratio = distance / current.GetCharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetSpacing(current.GetSpacing() + gapLength);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        result.Add(current);
                    }
                    // A column ends the current line, so both trackers and the pending buffers are
                    // reset and the column is emitted in its sorted place.
                    previous = null;
                    current = null;
                    result.Add(column);
                    pending.Length = 0;
                    gapLength = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a column item the segment variable is null, so current becomes null and the next
            // segment starts without merging across the column.
            current = segment;
        }
        if (current == null)
        {
            return result;
        }
        // Text still pending belongs to the last line; it is written in front of the final
        // segment's own text together with the tail gap.
        if (pending.Length != 0 && previous != null)
        {
            string tail = previous.BuildGap(current.GetX() + current.GetSize().Width, pageWidth, ref cursor);
            // If the tail gap equals this decrypted string, one more unit is counted into the
            // spacing.
            if (tail == PdfNamedAction.DecryptString("", 5))
            {
                gapLength++;
            }
            current.SetSpacing(current.GetSpacing() + gapLength);
            current.SetText(string.Concat(pending.ToString(), tail, current.GetText()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Side row sections are wrapped with a fixed script state, italic row as Superscript and bold
    /// row as Subscript, main row as Regular; main row columns are kept as they are.
    /// </summary>
    private ArrayList CollectSegments(bool keepFormatting)
    {
        ArrayList result = new ArrayList();
        if (hasItalicRuns)
        {
            foreach (ElementSlot slot in pieces)
            {
                Section section = slot.GetElement() as Section;
                if (section != null)
                {
                    result.Add(new TextSegment(section, keepFormatting, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasBoldRuns)
        {
            foreach (ElementSlot slot in children)
            {
                Section section = slot.GetElement() as Section;
                if (section != null)
                {
                    result.Add(new TextSegment(section, keepFormatting, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementSlot slot in this)
        {
            Section section = slot.GetElement() as Section;
            if (section != null)
            {
                result.Add(new TextSegment(section, keepFormatting, SuperscriptStateEnum.Regular));
            }
            else
            {
                Column column = slot.GetElement() as Column;
                if (column != null)
                {
                    result.Add(column);
                }
            }
        }
        // Sorting with the shared comparer mixes all three rows into one order, which
        // BuildSegments relies on for its line and column handling.
        result.Sort(Comparer);
        return result;
    }

    /// <summary>
    /// Returns a new list with the bold row's slots first and then the italic row's; elements of
    /// the main row are not included.
    /// </summary>
    internal ElementList Elements
    {
        get
        {
            ElementList list = new ElementList();
            if (hasBoldRuns)
            {
                foreach (ElementSlot slot in children)
                {
                    list.Append(slot);
                }
            }
            if (hasItalicRuns)
            {
                foreach (ElementSlot slot in pieces)
                {
                    list.Append(slot);
                }
            }
            return list;
        }
    }

    internal override string Text
    {
        get
        {
            // Without side rows the base text is used; otherwise all three rows are merged and
            // sorted by ElementUtils.SortElements so the text follows position, not row.
            if (!(hasBoldRuns | hasItalicRuns))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < ElementCount(); i++)
            {
                elements.Add(base.ElementAt(i));
            }
            if (hasBoldRuns)
            {
                for (int i = 0; i < children.ElementCount(); i++)
                {
                    elements.Add(children.ElementAt(i));
                }
            }
            if (hasItalicRuns)
            {
                for (int i = 0; i < pieces.ElementCount(); i++)
                {
                    elements.Add(pieces.ElementAt(i));
                }
            }
            ElementUtils.SortElements(elements);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                text.Append(((LayoutElement)elements[i]).Text);
            }
            // The merged form, unlike the base path, ends with this decrypted suffix.
            text.Append(PdfNamedAction.DecryptString("", 18));
            return text.ToString();
        }
    }

    internal RectangleF ContentBounds
    {
        get { return base.FirstBounds; }
    }

    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
            {
                ComputeFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// An empty main row falls back to the first bold element and then the first italic element; if
    /// all three rows are empty, an InvalidOperationException is thrown.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (ElementCount() != 0)
            {
                return base.Origin;
            }
            if (hasBoldRuns)
            {
                return children.ElementAt(0).Origin;
            }
            if (hasItalicRuns)
            {
                return pieces.ElementAt(0).Origin;
            }
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 19));
        }
        set
        {
            // The delta is taken from the main row's origin: from (5, 10) to (8, 6) gives (3, -4),
            // which is then applied to every row and the stored rectangle.
            PointF delta = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Offset(delta);
            if (hasBoldRuns)
            {
                children.Offset(delta);
            }
            if (hasItalicRuns)
            {
                pieces.Offset(delta);
            }
            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    internal bool HasBold
    {
        get { return hasBoldRuns; }
    }

    internal bool HasItalic
    {
        get { return hasItalicRuns; }
    }

    /// <summary>
    /// Sets the 0.7 style threshold and creates the comparer shared by every instance.
    /// </summary>
    static StyledRun()
    {
        scaleFactor = 0.7f;
        Comparer = TextSegment.CreateComparer();
    }
}
