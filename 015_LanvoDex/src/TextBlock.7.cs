/*
 * Groups positioned text items and frames into a block whose main items can carry two side groups:
 * a leading group, collected as superscript, and a trailing group, collected as subscript. The
 * constructors and TryMerge fill the main group, and AddLeading and AddTrailing fill the side
 * groups. Each add or merge ends in RecalculateBounds, which caches one rectangle enclosing all
 * three groups. The dominant font style is computed lazily from character counts and is reset to
 * Undefined by the constructors and TryMerge. SplitLines turns the block into an ordered list of
 * joined text fragments and frames, inserting spaces derived from horizontal gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextBlock : ElementGroup
{
    /// <summary>
    /// Share of characters above which a style counts as dominant in DetermineStyle; the comparison
    /// is strictly greater, so exactly 0.7 does not qualify.
    /// </summary>
    private static readonly float threshold;
    /// <summary>
    /// Sort order applied to the mixed list of fragments and frames in CollectFragments; it is
    /// fetched once and shared by every instance.
    /// </summary>
    private static readonly IComparer comparer;

    /// <summary>
    /// The two flags are set as soon as AddLeading or AddTrailing runs, and every other member
    /// checks them before touching leading or trailing.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private ElementGroup leading;
    private ElementGroup trailing;
    /// <summary>
    /// Cached union of the main extent and both side groups; only RecalculateBounds and the
    /// Location setter change it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; the Style getter then calls DetermineStyle.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    static TextBlock()
    {
        threshold = 0.7f;
        comparer = TextFragment.GetComparer();
    }

    internal TextBlock(ElementGroup group)
    {
        // Bounds are recalculated after each element is added, so they stay current throughout the
        // copy.
        int a = 0;

        while (true)
        {
            if (a >= group.Count)
            {
                break;
            }

            this.Add(group.ElementAt(a));
            this.RecalculateBounds();
            a += 1;
        }

        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each cell's element and then detaches the cell, so the elements move into this block
    /// instead of staying shared with their old list.
    /// </summary>
    internal TextBlock(NodeList cells)
    {
        foreach (Cell cell in cells)
        {
            this.Add(cell.Element);
            cell.Detach();
            this.RecalculateBounds();
        }

        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(ArrayList items) : base(items)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(TextItem item) : base(item)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        BoundsPainter.Draw(context, this.Bounds, BoundsPainter.BlockPen);

        // Side groups are drawn after the main block, each outlined with its own pen so leading
        // and trailing parts can be told apart.
        if (this.hasTrailing)
        {
            this.trailing.Render(context);
            BoundsPainter.Draw(context, this.trailing.Bounds, BoundsPainter.TrailingPen);
        }

        if (this.hasLeading)
        {
            this.leading.Render(context);
            BoundsPainter.Draw(context, this.leading.Bounds, BoundsPainter.LeadingPen);
        }
    }

    internal override bool TryMerge(FlowElement element)
    {
        // TextItem and Frame go to the base merge; its result is ignored and the method still
        // returns true.
        if (element is TextItem || element is Frame)
        {
            base.TryMerge(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = (TextBlock)element;

            for (int i = 0; i < block.Count; i += 1)
            {
                this.Add(block.ElementAt(i));
            }

            // A merged block's trailing and leading items keep their roles here, unlike AddLeading
            // and AddTrailing, which flatten all three groups into one side.
            if (block.hasTrailing)
            {
                for (int j = 0; j < block.trailing.Count; j += 1)
                {
                    this.AddTrailing(block.trailing.ElementAt(j));
                }
            }

            if (block.hasLeading)
            {
                for (int k = 0; k < block.leading.Count; k += 1)
                {
                    this.AddLeading(block.leading.ElementAt(k));
                }
            }
        }
        else if (element is ElementGroup)
        {
            foreach (Cell cell in (ElementGroup)element)
            {
                this.Add(cell.Element);
            }
        }
        else
        {
            // Only FlowBlock is left as an accepted type; anything else is refused with false and
            // the block is left unchanged.
            if (!(element is FlowBlock))
            {
                return false;
            }

            foreach (Cell cell in (FlowBlock)element)
            {
                this.Add(cell.Element);
            }
        }

        this.RecalculateBounds();
        // Content changed, so the cached style is cleared and recomputed on the next Style read.
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        return true;
    }

    /// <summary>
    /// Adds a TextItem, or every item of a TextBlock (main, trailing and leading alike), to the
    /// leading group, which is created on first use; any other element type throws.
    /// </summary>
    internal void AddLeading(FlowElement element)
    {
        this.hasLeading = true;

        if (this.leading == null)
        {
            this.leading = new ElementGroup();
        }

        if (element is TextItem)
        {
            this.leading.Add(element);
        }
        else
        {
            if (!(element is TextBlock))
            {
                throw new InvalidOperationException(Resources.InvalidGroupComponent);
            }

            TextBlock block = (TextBlock)element;

            for (int i = 0; i < block.Count; i += 1)
            {
                this.leading.Add(block.ElementAt(i));
            }

            if (block.hasTrailing)
            {
                for (int j = 0; j < block.trailing.Count; j += 1)
                {
                    this.leading.Add(block.trailing.ElementAt(j));
                }
            }

            if (block.hasLeading)
            {
                for (int k = 0; k < block.leading.Count; k += 1)
                {
                    this.leading.Add(block.leading.ElementAt(k));
                }
            }
        }

        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the trailing group: a TextBlock's main, trailing and leading items
    /// all become trailing items here.
    /// </summary>
    internal void AddTrailing(FlowElement element)
    {
        this.hasTrailing = true;

        if (this.trailing == null)
        {
            this.trailing = new ElementGroup();
        }

        if (element is TextItem)
        {
            this.trailing.Add(element);
        }
        else
        {
            if (!(element is TextBlock))
            {
                throw new InvalidOperationException(Resources.InvalidGroupComponent);
            }

            TextBlock block = (TextBlock)element;

            for (int i = 0; i < block.Count; i += 1)
            {
                this.trailing.Add(block.ElementAt(i));
            }

            if (block.hasTrailing)
            {
                for (int j = 0; j < block.trailing.Count; j += 1)
                {
                    this.trailing.Add(block.trailing.ElementAt(j));
                }
            }

            if (block.hasLeading)
            {
                for (int k = 0; k < block.leading.Count; k += 1)
                {
                    this.trailing.Add(block.leading.ElementAt(k));
                }
            }
        }

        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the main group's extent and grows it to take in the side groups. Leading items
    /// may extend it up, left or right, and trailing items may extend it down, left or right.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.bounds = this.extent.ToRectangle();

        if (this.hasLeading)
        {
            for (int i = 0; i < this.leading.Count; i += 1)
            {
                if (this.bounds.Top > this.leading.ElementAt(i).Bounds.Top)
                {
                    // Height is grown before Y moves, because the difference uses the old Top.
                    // Example: Top 100, Height 20, leading Top 90 gives Height 30 and Y 90, so
                    // Bottom stays at 120.
                    this.bounds.Height = this.bounds.Height + (this.bounds.Top - this.leading.ElementAt(i).Bounds.Top);
                    this.bounds.Y = this.leading.ElementAt(i).Bounds.Y;
                }

                if (this.bounds.Left > this.leading.ElementAt(i).Bounds.Left)
                {
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.leading.ElementAt(i).Bounds.Left);
                    // Same ordering as for Y: Width grows by the old Left minus the new one, then
                    // X moves, so Right stays fixed.
                    this.bounds.X = this.leading.ElementAt(i).Bounds.X;
                }

                if (this.bounds.Right < this.leading.ElementAt(i).Bounds.Right)
                {
                    this.bounds.Width = this.bounds.Width + (this.leading.ElementAt(i).Bounds.Right - this.bounds.Right);
                }
            }
        }

        if (!this.hasTrailing)
        {
            return;
        }

        for (int j = 0; j < this.trailing.Count; j += 1)
        {
            if (this.bounds.Bottom < this.trailing.ElementAt(j).Bounds.Bottom)
            {
                // Only Height grows here, which pushes Bottom down to the trailing item's bottom;
                // trailing items never move the top edge.
                this.bounds.Height = this.bounds.Height + (this.trailing.ElementAt(j).Bounds.Bottom - this.bounds.Bottom);
            }

            if (this.bounds.Left > this.trailing.ElementAt(j).Bounds.Left)
            {
                this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.trailing.ElementAt(j).Bounds.Left);
                this.bounds.X = this.trailing.ElementAt(j).Bounds.X;
            }

            if (this.bounds.Right < this.trailing.ElementAt(j).Bounds.Right)
            {
                this.bounds.Width = this.bounds.Width + (this.trailing.ElementAt(j).Bounds.Right - this.bounds.Right);
            }
        }
    }

    /// <summary>
    /// Weights each main item by its text length and counts it under every style flag it carries,
    /// so a bold italic item adds to both shares. Example: 80 bold characters out of 100 gives a
    /// bold share of 0.8, above 0.7, so Bold is set.
    /// </summary>
    private void DetermineStyle()
    {
        float[] shares = new float[3];
        int total = 0;

        for (int i = 0; i < this.Count; i += 1)
        {
            if ((this.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += this.ElementAt(i).Text.Length;
            }

            if ((this.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += this.ElementAt(i).Text.Length;
            }

            if ((this.ElementAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += this.ElementAt(i).Text.Length;
            }

            total += this.ElementAt(i).Text.Length;
        }

        for (int j = 0; j < 3; j += 1)
        {
            // With no characters at all, total is 0 and each share becomes 0/0, which is NaN in
            // float arithmetic; NaN fails every comparison, so the style ends as Mixed.
            shares[j] /= total;
        }

        bool found = false;

        // Several flags can pass the threshold together, since one item can count under more than
        // one style; each passing flag is OR-ed in.
        for (int k = 0; k < 3; k += 1)
        {
            if (shares[k] > threshold)
            {
                if (k == 0)
                {
                    this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    found = true;
                }
                else if (k == 1)
                {
                    this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    found = true;
                }
                else
                {
                    this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    found = true;
                }
            }
        }

        if (found)
        {
            return;
        }

        // No single style covers more than 70% of the characters, so the block is marked Mixed.
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Walks the sorted fragments and frames, gathering the text of joinable fragments in buffer.
    /// When a fragment cannot join its predecessor, the predecessor receives the gathered text and
    /// is emitted as one line. Frames are emitted as separate entries and close any pending line.
    /// The same carry value is passed by reference to every SpacingFrom call in one pass.
    /// </summary>
    internal ArrayList SplitLines(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float factor)
    {
        ArrayList lines = new ArrayList();

        if (this.IsEmpty())
        {
            return lines;
        }

        ArrayList items = this.CollectFragments(flag);
        StringBuilder buffer = new StringBuilder(this.Count);
        TextFragment current = null;
        TextFragment previous = null;
        int extraSpaces = 0;
        float carry = 0f;

        for (int index = 0; index < items.Count; index += 1)
        {
            TextFragment fragment = items[index] as TextFragment;

            if (fragment != null)
            {
                // Only the first item gets indentation, measured from lineStart, and it is written
                // straight into its text.
                if (index == 0)
                {
                    string indent = fragment.SpacingFrom(lineStart, factor, ref carry);

                    if (indent.Length > 0)
                    {
                        fragment.Text = string.Concat(indent, fragment.Text);
                    }
                }

                if (current != null)
                {
                    buffer.Append(current.Text);
                    // Gap is measured from the right edge of the previous fragment (Left plus
                    // width) to this fragment and appended even when the two will not join, so a
                    // finished line carries its trailing spacing.
                    string gap = fragment.SpacingFrom(current.Left + current.Size.Width, factor, ref carry);
                    extraSpaces += gap.Length;

                    if (gap.Length > 0)
                    {
                        buffer.Append(gap);
                    }

                    if (!fragment.CanJoin(current))
                    {
                        current.Text = buffer.ToString();
                        // Spaces inserted by spacing are added to SpaceCount, keeping it in step
                        // with the text, and the counter is reset for the next line.
                        current.SpaceCount = current.SpaceCount + extraSpaces;
                        buffer.Length = 0;
                        extraSpaces = 0;

                        // A superscript or subscript fragment takes the baseline of the following
                        // fragment, so it lines up with the text after it.
                        if (current.ScriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }

                        lines.Add(current);
                    }
                }
            }
            else
            {
                Frame frame = items[index] as Frame;

                if (frame != null)
                {
                    if (current != null)
                    {
                        buffer.Append(current.Text);

                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Normal)
                        {
                            StringBuilder padding = new StringBuilder();
                            // Padding is the distance from the line's right edge to the frame's
                            // right edge, measured in character widths. Example: ratio 3.7 gives
                            // floor 3, and the fraction 0.7 exceeds 0.6, so 4 spaces are added;
                            // ratio 3.5 gives 3, and ratio 0.5 gives none.
                            double ratio = (frame.Bounds.Right - current.Bounds.Right) / current.CharWidth;

                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;

                                for (int i = 0; i < count; i += 1)
                                {
                                    padding.Append(' ');
                                }
                            }

                            buffer.Append(padding.ToString());
                        }

                        current.Text = buffer.ToString();
                        current.SpaceCount = current.SpaceCount + extraSpaces;

                        if (current.ScriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }

                        lines.Add(current);
                    }

                    // A frame breaks the flow: the state is cleared, so the next fragment starts a
                    // new line with an empty buffer.
                    previous = null;
                    current = null;
                    lines.Add(frame);
                    buffer.Length = 0;
                    extraSpaces = 0;
                }
            }

            if (current != null)
            {
                previous = current;
            }

            // After a frame, fragment is null, so current becomes null here too; fragments that
            // joined leave their text in buffer while current moves on.
            current = fragment;
        }

        if (current == null)
        {
            return lines;
        }

        // Text still pending in buffer is prefixed to the last fragment, with a spacing string
        // between them; an empty spacing still counts as one extra space.
        if (buffer.Length != 0 && previous != null)
        {
            string tail = previous.SpacingFrom(current.Left + current.Size.Width, factor, ref carry);

            if (tail == string.Empty)
            {
                extraSpaces += 1;
            }

            current.SpaceCount = current.SpaceCount + extraSpaces;
            current.Text = string.Concat(buffer.ToString(), tail, current.Text);
        }

        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Leading items are marked superscript and trailing items subscript; main items are marked
    /// regular, and only the main group contributes frames. Non-TextItem entries of the side groups
    /// are skipped, and everything is sorted with the shared comparer.
    /// </summary>
    private ArrayList CollectFragments(bool flag)
    {
        ArrayList fragments = new ArrayList();

        if (this.hasLeading)
        {
            foreach (Cell cell in this.leading)
            {
                TextItem item = cell.Element as TextItem;

                if (item != null)
                {
                    fragments.Add(new TextFragment(item, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.hasTrailing)
        {
            foreach (Cell cell in this.trailing)
            {
                TextItem item = cell.Element as TextItem;

                if (item != null)
                {
                    fragments.Add(new TextFragment(item, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (Cell cell in this)
        {
            TextItem item = cell.Element as TextItem;

            if (item != null)
            {
                fragments.Add(new TextFragment(item, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                Frame frame = cell.Element as Frame;

                if (frame != null)
                {
                    fragments.Add(frame);
                }
            }
        }

        fragments.Sort(comparer);
        return fragments;
    }

    /// <summary>
    /// Lists only the side-group cells, trailing first and then leading; main cells are not
    /// included.
    /// </summary>
    internal NodeList Runs
    {
        get
        {
            NodeList list = new NodeList();

            if (this.hasTrailing)
            {
                foreach (Cell cell in this.trailing)
                {
                    list.Append(cell);
                }
            }

            if (!this.hasLeading)
            {
                return list;
            }

            foreach (Cell cell in this.leading)
            {
                list.Append(cell);
            }

            return list;
        }
    }

    internal override string Text
    {
        get
        {
            string result;

            // Without side groups, the base text is returned unchanged.
            if (!this.hasTrailing && !this.hasLeading)
            {
                result = base.Text;
            }
            else
            {
                ArrayList elements = new ArrayList();
                int i;

                for (i = 0; i < this.Count; i++)
                {
                    elements.Add(this.ElementAt(i));
                }

                if (this.hasTrailing)
                {
                    for (i = 0; i < this.trailing.Count; i++)
                    {
                        elements.Add(this.trailing.ElementAt(i));
                    }
                }

                if (this.hasLeading)
                {
                    for (i = 0; i < this.leading.Count; i++)
                    {
                        elements.Add(this.leading.ElementAt(i));
                    }
                }

                // Items of all three groups are sorted by position, so superscripts and subscripts
                // appear where they sit on the page rather than in group order.
                ElementSorter.SortByPosition(elements);
                StringBuilder stringBuilder = new StringBuilder();

                for (int j = 0; j < elements.Count; j += 1)
                {
                    stringBuilder.Append(((FlowElement)elements[j]).Text);
                }

                // A single space is appended after the combined text, but only on this path.
                stringBuilder.Append(@" ");
                result = stringBuilder.ToString();
            }

            return result;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            // Computed on first read and kept until a constructor or TryMerge resets it.
            if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.DetermineStyle();
            }

            return this.style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // Falls back to the first trailing item, then the first leading item, when the main
            // group is empty, and throws if all three are empty.
            if (this.Count != 0)
            {
                return base.Location;
            }

            if (this.hasTrailing)
            {
                return this.trailing.ElementAt(0).Location;
            }

            if (this.hasLeading)
            {
                return this.leading.ElementAt(0).Location;
            }

            throw new InvalidOperationException(Resources.EmptyDocumentComponent);
        }
        set
        {
            // Offset is taken relative to the main group's location and applied to all three
            // groups. The cached bounds are shifted by the same amount instead of being
            // recalculated.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(offset);

            if (this.hasTrailing)
            {
                this.trailing.Offset(offset);
            }

            if (this.hasLeading)
            {
                this.leading.Offset(offset);
            }

            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing
    {
        get
        {
            return this.hasTrailing;
        }
    }

    internal bool HasLeading
    {
        get
        {
            return this.hasLeading;
        }
    }
}
