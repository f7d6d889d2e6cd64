/*
 * Builds a text block out of main runs plus two side groups: leading runs, flagged by isExpanded,
 * and trailing runs, flagged by isComposite. The constructors and CanAccept copy content in from
 * groups, cell lists, sequences or other blocks. Each of these recomputes the cached bounds and
 * resets styleFlags to Undefined, so the Style getter works out the dominant style again on its
 * next read. WrapSegments and CollectSegments turn the main and side runs into ScriptSegments
 * sorted by position. Neighbouring segments are joined into strings, with filler text for the gaps
 * between them. Text, Location and Flattened also fold the side groups in beside the main
 * elements.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextBlock : ElementGroup
{
    /// <summary>
    /// Copies each element of source into this block and recalculates bounds after every addition.
    /// Because the bounds are refreshed each time, they are never stale between adds.
    /// </summary>
    internal TextBlock(ElementGroup source)
    {
        for (int i = 0; i < source.ElementCount(); i++)
        {
            ((IElementContainer)this).Add(source.ElementAt(i));
            this.RecalculateBounds();
        }
        // Undefined marks the style as not yet computed, so the first read of Style runs
        // ComputeStyle.
        this.styleFlags = FontStyle.Undefined;
    }

    internal TextBlock(CellList cells)
    {
        // Each cell's content is added before the cell is Reset. Resetting first would lose the
        // content before it could be copied.
        foreach (Cell current in cells)
        {
            ((IElementContainer)this).Add(current.Content());
            current.Reset();
            this.RecalculateBounds();
        }
        this.styleFlags = FontStyle.Undefined;
    }

    internal TextBlock(ArrayList elements)
        : base(elements)
    {
        // The base constructor has already stored the elements, so only the cached bounds and
        // style need setting here.
        this.RecalculateBounds();
        this.styleFlags = FontStyle.Undefined;
    }

    internal TextBlock(TextRun run)
        : base((Node)run)
    {
        this.RecalculateBounds();
        this.styleFlags = FontStyle.Undefined;
    }

    /// <summary>
    /// breakRatio is the share of characters that one style must strictly exceed to be reported by
    /// ComputeStyle. elementComparer orders the mixed segment list in CollectSegments.
    /// </summary>
    static TextBlock()
    {
        breakRatio = 0.7f;
        elementComparer = ScriptSegment.CreateComparer();
    }

    /// <summary>
    /// Draws the base content with a block outline, then each side group present with its own pen,
    /// trailing before leading.
    /// </summary>
    internal override void AppendElement(RenderContext context)
    {
        base.AppendElement(context);
        Painter.DrawOutline(context, this.Bounds, Painter.BlockPen);
        if (this.isComposite)
        {
            ((Node)this.trailingRuns).AppendElement(context);
            Painter.DrawOutline(context, this.trailingRuns.Bounds, Painter.TrailingPen);
        }
        if (this.isExpanded)
        {
            ((Node)this.leadingRuns).AppendElement(context);
            Painter.DrawOutline(context, this.leadingRuns.Bounds, Painter.LeadingPen);
        }
    }

    /// <summary>
    /// Despite the name, this merges content rather than only testing it. Text runs and inline
    /// objects go to the base. Another TextBlock has its main, trailing and leading runs added to
    /// the matching parts of this block. Other ElementGroups and RunSequences contribute their
    /// cells' contents. Any other node returns false and leaves bounds and style unchanged.
    /// </summary>
    internal override bool CanAccept(Node node)
    {
        bool accepted = true;
        if (node is TextRun || node is InlineObject)
        {
            base.CanAccept(node);
        }
        else
        {
            TextBlock block = node as TextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.ElementCount(); i++)
                {
                    ((IElementContainer)this).Add(((ElementGroup)block).ElementAt(i));
                }
                // Going through AddTrailingRun keeps the side of each run, and it sets isComposite
                // and creates the group when needed.
                if (block.isComposite)
                {
                    for (int j = 0; j < block.trailingRuns.ElementCount(); j++)
                    {
                        this.AddTrailingRun(block.trailingRuns.ElementAt(j));
                    }
                }
                if (block.isExpanded)
                {
                    for (int k = 0; k < block.leadingRuns.ElementCount(); k++)
                    {
                        this.AddLeadingRun(block.leadingRuns.ElementAt(k));
                    }
                }
            }
            else
            {
                ElementGroup group = node as ElementGroup;
                if (group != null)
                {
                    // Enumerating the group yields Cells, and only their contents are stored, not
                    // the cells themselves.
                    foreach (Cell current in group)
                    {
                        ((IElementContainer)this).Add(current.Content());
                    }
                }
                else
                {
                    RunSequence sequence = node as RunSequence;
                    if (sequence != null)
                    {
                        foreach (Cell current2 in sequence)
                        {
                            ((IElementContainer)this).Add(current2.Content());
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }
        // Refresh happens only when something was merged. The style is reset because the character
        // mix may have changed.
        if (accepted)
        {
            this.RecalculateBounds();
            this.styleFlags = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Sets isExpanded and creates the group lazily before checking the argument, so a rejected
    /// node still leaves an empty leading group behind. A TextRun is added directly. A TextBlock is
    /// flattened, so its main, trailing and leading runs all land in the leading group and lose
    /// their own sides. Any other node throws.
    /// </summary>
    internal void AddLeadingRun(Node run)
    {
        this.isExpanded = true;
        if (this.leadingRuns == null)
        {
            this.leadingRuns = new ElementGroup();
        }
        // TextRun is tested first, so a run never goes through the block flattening below.
        if (run is TextRun)
        {
            ((IElementContainer)this.leadingRuns).Add(run);
        }
        else
        {
            TextBlock block = run as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException("The math is incompatible with the destination.");
            }
            for (int i = 0; i < block.ElementCount(); i++)
            {
                ((IElementContainer)this.leadingRuns).Add(((ElementGroup)block).ElementAt(i));
            }
            if (block.isComposite)
            {
                for (int j = 0; j < block.trailingRuns.ElementCount(); j++)
                {
                    ((IElementContainer)this.leadingRuns).Add(block.trailingRuns.ElementAt(j));
                }
            }
            if (block.isExpanded)
            {
                for (int k = 0; k < block.leadingRuns.ElementCount(); k++)
                {
                    ((IElementContainer)this.leadingRuns).Add(block.leadingRuns.ElementAt(k));
                }
            }
        }
        // Bounds are recomputed but styleFlags is not reset here, so a previously cached Style
        // value stays in place.
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AddLeadingRun for the trailing group. It sets isComposite and flattens a TextBlock
    /// argument entirely into trailingRuns, whichever side its runs came from.
    /// </summary>
    internal void AddTrailingRun(Node run)
    {
        this.isComposite = true;
        if (this.trailingRuns == null)
        {
            this.trailingRuns = new ElementGroup();
        }
        if (run is TextRun)
        {
            ((IElementContainer)this.trailingRuns).Add(run);
        }
        else
        {
            TextBlock block = run as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException("The math is incompatible with the destination.");
            }
            for (int i = 0; i < block.ElementCount(); i++)
            {
                ((IElementContainer)this.trailingRuns).Add(((ElementGroup)block).ElementAt(i));
            }
            if (block.isComposite)
            {
                for (int j = 0; j < block.trailingRuns.ElementCount(); j++)
                {
                    ((IElementContainer)this.trailingRuns).Add(block.trailingRuns.ElementAt(j));
                }
            }
            if (block.isExpanded)
            {
                for (int k = 0; k < block.leadingRuns.ElementCount(); k++)
                {
                    ((IElementContainer)this.trailingRuns).Add(block.leadingRuns.ElementAt(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Runs base.UpdateBounds, then restarts bounds from Geometry.EmptyRectangle and widens it by
    /// the side groups. Leading runs can push the top, left and right edges outward but never the
    /// bottom. Trailing runs can push the bottom, left and right edges but never the top.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.bounds = Geometry.EmptyRectangle();
        if (this.isExpanded)
        {
            for (int i = 0; i < this.leadingRuns.ElementCount(); i++)
            {
                if (this.bounds.Top > this.leadingRuns.ElementAt(i).Bounds.Top)
                {
                    // Example: bounds with Y 10 and height 20 meeting a leading run whose top is 4
                    // grow by 6 to height 26 and move to Y 4, so the bottom stays at 30.
                    this.bounds.Height += this.bounds.Top - this.leadingRuns.ElementAt(i).Bounds.Top;
                    this.bounds.Y = this.leadingRuns.ElementAt(i).Bounds.Y;
                }
                if (this.bounds.Left > this.leadingRuns.ElementAt(i).Bounds.Left)
                {
                    // Widening by the gap and then moving X keeps the right edge fixed while the
                    // left edge moves out.
                    this.bounds.Width += this.bounds.Left - this.leadingRuns.ElementAt(i).Bounds.Left;
                    this.bounds.X = this.leadingRuns.ElementAt(i).Bounds.X;
                }
                if (this.bounds.Right < this.leadingRuns.ElementAt(i).Bounds.Right)
                {
                    this.bounds.Width += this.leadingRuns.ElementAt(i).Bounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.isComposite)
        {
            for (int j = 0; j < this.trailingRuns.ElementCount(); j++)
            {
                // Trailing runs only extend the box downward; the top stays where the main and
                // leading runs put it.
                if (this.bounds.Bottom < this.trailingRuns.ElementAt(j).Bounds.Bottom)
                {
                    this.bounds.Height += this.trailingRuns.ElementAt(j).Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.trailingRuns.ElementAt(j).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.trailingRuns.ElementAt(j).Bounds.Left;
                    this.bounds.X = this.trailingRuns.ElementAt(j).Bounds.X;
                }
                if (this.bounds.Right < this.trailingRuns.ElementAt(j).Bounds.Right)
                {
                    this.bounds.Width += this.trailingRuns.ElementAt(j).Bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style across the main elements only; side runs are ignored. An element
    /// whose Style carries several flags counts toward each of them. The counts are then divided by
    /// the total length.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int num = 0;
        for (int i = 0; i < this.ElementCount(); i++)
        {
            if ((this.ElementAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += this.ElementAt(i).Text.Length;
            }
            if ((this.ElementAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += this.ElementAt(i).Text.Length;
            }
            if ((this.ElementAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += this.ElementAt(i).Text.Length;
            }
            // num totals all characters, styled or not, so the three shares need not add up to 1.
            num += this.ElementAt(i).Text.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // This is float division. With zero total characters, 0/0 gives NaN, every comparison
            // below fails, and the block ends up Mixed.
            array[j] /= num;
        }
        bool matched = false;
        for (int k = 0; k < 3; k++)
        {
            // The comparison is strict. Example: 8 bold characters out of 10 give 0.8 > 0.7, so
            // Bold is set; exactly 7 of 10 would not qualify.
            if (array[k] > breakRatio)
            {
                switch (k)
                {
                    case 0:
                        this.styleFlags |= FontStyle.Regular;
                        matched = true;
                        break;
                    case 1:
                        this.styleFlags |= FontStyle.Bold;
                        matched = true;
                        break;
                    case 2:
                        this.styleFlags |= FontStyle.Italic;
                        matched = true;
                        break;
                }
            }
        }
        // When no style dominates, Mixed replaces the flags entirely instead of being OR-ed in.
        if (!matched)
        {
            this.styleFlags = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the field built by RecalculateBounds, which includes the side groups, rather than
    /// the base group's own bounds.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Walks the sorted segments while holding back the previous one. Its text, plus the filler for
    /// the gap up to the current segment, goes into stringBuilder, and num counts the filler
    /// characters. When the current segment does not overlap the previous one, the gathered text is
    /// written into the previous segment and it is emitted. Overlapping segments keep accumulating
    /// instead, so they merge into one.
    /// </summary>
    internal ArrayList WrapSegments(bool preserveStyle, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        // An empty block yields an empty list, and no segments are built.
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList segments = this.CollectSegments(preserveStyle);
        StringBuilder stringBuilder = new StringBuilder(this.ElementCount());
        ScriptSegment previous = null;
        ScriptSegment anchor = null;
        int num = 0;
        float position = 0f;
        for (int i = 0; i < segments.Count; i++)
        {
            ScriptSegment current = segments[i] as ScriptSegment;
            if (current != null)
            {
                if (i == 0)
                {
                    // Only the first segment gets a filler measured from lineStart, so leading
                    // indentation is kept. position is passed by ref so every BuildFiller call
                    // shares the running position.
                    string lead = current.BuildFiller(lineStart, spaceWidth, ref position);
                    if (lead.Length > 0)
                    {
                        current.SetText(lead + current.GetText());
                    }
                }
                if (previous != null)
                {
                    stringBuilder.Append(previous.GetText());
                    // The gap is measured from the right edge of the previous segment, its Left
                    // plus its Width.
                    string text = current.BuildFiller(previous.Left() + previous.Size().Width, spaceWidth, ref position);
                    num += text.Length;
                    if (text.Length > 0)
                    {
                        stringBuilder.Append(text);
                    }
                    if (!current.Overlaps(previous))
                    {
                        previous.SetText(stringBuilder.ToString());
                        previous.SetPadding(previous.GetPadding() + num);
                        stringBuilder.Length = 0;
                        num = 0;
                        // A superscript or subscript segment takes the anchor of the segment that
                        // follows it.
                        if (previous.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            previous.SetAnchor(current.Anchor());
                        }
                        arrayList.Add(previous);
                    }
                }
            }
            else
            {
                // An inline object flushes the pending segment and is emitted on its own. Anchor,
                // previous and the builder are then cleared, so text never merges across it.
                InlineObject inline = segments[i] as InlineObject;
                if (inline != null)
                {
                    if (previous != null)
                    {
                        stringBuilder.Append(previous.GetText());
                        if (mode == RecognitionMode.Layout)
                        {
                            StringBuilder stringBuilder2 = new StringBuilder();
                            // In Layout mode the gap to the object's right edge is converted into
                            // spaces. Example: a gap of 2.7 space widths gives floor 2, and since
                            // 0.7 > 0.6 it rounds up to 3 spaces. A gap of 1.3 gives 1 space, and
                            // 0.5 gives none.
                            double val = (inline.Bounds.Right - previous.GetBounds().Right) / previous.SpaceWidth();
                            if (val > 0.6000000238418579)
                            {
                                int j = (int)Math.Floor(val);
                                int num3 = val - j > 0.6000000238418579 ? j + 1 : j;
                                for (int k = 0; k < num3; k++)
                                {
                                    stringBuilder2.Append(' ');
                                }
                            }
                            stringBuilder.Append(stringBuilder2.ToString());
                        }
                        previous.SetText(stringBuilder.ToString());
                        previous.SetPadding(previous.GetPadding() + num);
                        if (previous.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            previous.SetAnchor(current.Anchor());
                        }
                        arrayList.Add(previous);
                    }
                    anchor = null;
                    previous = null;
                    arrayList.Add(inline);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            // anchor always trails one segment behind previous. After an inline object, current is
            // null, so previous becomes null too.
            if (previous != null)
            {
                anchor = previous;
            }
            previous = current;
        }
        // The last pending segment is always emitted. If text from overlapping predecessors is
        // still in the builder, that text and a filler built from anchor are put in front of the
        // segment's own text.
        if (previous != null)
        {
            if (stringBuilder.Length != 0 && anchor != null)
            {
                string tail = anchor.BuildFiller(previous.Left() + previous.Size().Width, spaceWidth, ref position);
                if (tail == PdfNamedAction.b("", 11))
                {
                    num++;
                }
                previous.SetPadding(previous.GetPadding() + num);
                previous.SetText(stringBuilder.ToString() + tail + previous.GetText());
            }
            arrayList.Add(previous);
        }
        return arrayList;
    }

    /// <summary>
    /// Wraps leading runs as Superscript, trailing runs as Subscript and main runs as Regular, and
    /// keeps inline objects as they are. Other cell contents are skipped. The sort puts everything
    /// in comparer order, so insertion order does not matter to WrapSegments.
    /// </summary>
    private ArrayList CollectSegments(bool preserveStyle)
    {
        ArrayList arrayList = new ArrayList();
        if (this.isExpanded)
        {
            foreach (Cell current in this.leadingRuns)
            {
                TextRun run = current.Content() as TextRun;
                if (run != null)
                {
                    arrayList.Add(new ScriptSegment(run, preserveStyle, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.isComposite)
        {
            foreach (Cell current2 in this.trailingRuns)
            {
                TextRun run2 = current2.Content() as TextRun;
                if (run2 != null)
                {
                    arrayList.Add(new ScriptSegment(run2, preserveStyle, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (Cell current3 in this)
        {
            TextRun run3 = current3.Content() as TextRun;
            if (run3 != null)
            {
                arrayList.Add(new ScriptSegment(run3, preserveStyle, SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineObject inline = current3.Content() as InlineObject;
                if (inline != null)
                {
                    arrayList.Add(inline);
                }
            }
        }
        arrayList.Sort(elementComparer);
        return arrayList;
    }

    /// <summary>
    /// Lists only the side groups' cells, trailing first then leading; main elements are not
    /// included.
    /// </summary>
    internal CellList Flattened
    {
        get
        {
            CellList cellList = new CellList();
            if (this.isComposite)
            {
                foreach (Cell current in this.trailingRuns)
                {
                    cellList.Append(current);
                }
            }
            if (this.isExpanded)
            {
                foreach (Cell current2 in this.leadingRuns)
                {
                    cellList.Append(current2);
                }
            }
            return cellList;
        }
    }

    internal override string Text
    {
        get
        {
            string result;
            // With side groups present, all elements are merged and sorted by position before
            // concatenation, and a suffix is appended. Otherwise the base text is used as it is.
            if (this.isComposite || this.isExpanded)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < this.ElementCount(); i++)
                {
                    arrayList.Add(this.ElementAt(i));
                }
                if (this.isComposite)
                {
                    for (int j = 0; j < this.trailingRuns.ElementCount(); j++)
                    {
                        arrayList.Add(this.trailingRuns.ElementAt(j));
                    }
                }
                if (this.isExpanded)
                {
                    for (int k = 0; k < this.leadingRuns.ElementCount(); k++)
                    {
                        arrayList.Add(this.leadingRuns.ElementAt(k));
                    }
                }
                ElementSorter.SortByPosition(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int l = 0; l < arrayList.Count; l++)
                {
                    stringBuilder.Append(((Node)arrayList[l]).Text);
                }
                stringBuilder.Append(PdfNamedAction.b("", 19));
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    /// <summary>
    /// Computed lazily and cached until a constructor or CanAccept resets it to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (this.styleFlags == FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.styleFlags;
        }
    }

    internal override PointF Location
    {
        get
        {
            // Uses the main group's location when it has elements. Otherwise it falls back to the
            // first trailing run, then the first leading run. A block with no content at all
            // throws.
            PointF result;
            if (this.ElementCount() != 0)
            {
                result = base.Location;
            }
            else if (this.isComposite)
            {
                result = this.trailingRuns.ElementAt(0).Location;
            }
            else if (this.isExpanded)
            {
                result = this.leadingRuns.ElementAt(0).Location;
            }
            else
            {
                this.ElementCount();
                throw new InvalidOperationException("The math must has element");
            }
            return result;
        }
        set
        {
            // The offset is measured from the base location and applied to the main group, both
            // side groups and the cached bounds alike. This keeps everything aligned without
            // running RecalculateBounds.
            PointF delta = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(delta);
            if (this.isComposite)
            {
                this.trailingRuns.Offset(delta);
            }
            if (this.isExpanded)
            {
                this.leadingRuns.Offset(delta);
            }
            this.bounds.X += delta.X;
            this.bounds.Y += delta.Y;
        }
    }

    /// <summary>
    /// Becomes true once AddTrailingRun has run; nothing in this class clears it.
    /// </summary>
    internal bool IsComposite
    {
        get
        {
            return this.isComposite;
        }
    }

    /// <summary>
    /// Becomes true once AddLeadingRun has run; nothing in this class clears it.
    /// </summary>
    internal bool IsExpanded
    {
        get
        {
            return this.isExpanded;
        }
    }
}
