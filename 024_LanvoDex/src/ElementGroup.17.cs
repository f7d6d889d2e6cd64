/*
 * Groups layout elements into one unit: a main run of text and line-break elements held by the
 * inherited list, plus optional leading and trailing element lists that CollectPieces treats as
 * superscript and subscript text. The group keeps one cached rectangle covering all three lists,
 * and it rebuilds it through UpdateBounds after each construction or merge. Style is computed
 * lazily: the constructors and successful Contains calls reset it to Undefined, and Style() then
 * rebuilds it from character counts. SplitIntoLines sorts every piece by position and joins runs
 * of continuing pieces into line pieces, padded with spaces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : ElementList
{
    /// <summary>
    /// Copies each element of the given list into the main list. Bounds are refreshed after every
    /// append, so they are current even mid-copy. Style is reset to force a recomputation.
    /// </summary>
    internal ElementGroup(ElementList list)
    {
        for (int i = 0; i < list.Count(); i++)
        {
            this.Append(list.ItemAt(i));
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Moves each node's element into the main list. The element is read before the node is
    /// detached from its collection.
    /// </summary>
    internal ElementGroup(NodeCollection nodes)
    {
        foreach (ElementNode node in nodes)
        {
            this.Append(node.Element());
            node.Detach();
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor loads the elements, so bounds are computed once afterwards.
    /// </summary>
    internal ElementGroup(ArrayList list) : base(list)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal ElementGroup(TextElement element) : base(element)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and then frames this.Bounds(), which already spans the leading and
    /// trailing extents. Each side list is drawn and framed with its own pen, so the three roles
    /// can be told apart.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        DrawHelper.DrawFrame(context, this.Bounds(), DrawHelper.GroupPen);
        if (this.hasTrailing)
        {
            this.trailing.Draw(context);
            DrawHelper.DrawFrame(context, this.trailing.Bounds(), DrawHelper.TrailingPen);
        }
        if (this.hasLeading)
        {
            this.leading.Draw(context);
            DrawHelper.DrawFrame(context, this.leading.Bounds(), DrawHelper.LeadingPen);
        }
    }

    /// <summary>
    /// Merges the element into this group rather than only testing membership. The result says
    /// whether its type was accepted. Text and break elements are handed to base.Contains. A
    /// group's main items join the main list, and its trailing and leading items go through
    /// AddTrailing and AddLeading, so they keep their role. An ElementList or ParagraphSection has
    /// its nodes' elements appended to the main list. Any other type returns false and leaves
    /// bounds and style untouched.
    /// </summary>
    internal override bool Contains(LayoutElement element)
    {
        bool flag = true;
        if ((element is TextElement) || (element is BreakElement))
        {
            base.Contains(element);
        }
        else
        {
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
                for (int i = 0; i < group.Count(); i++)
                {
                    this.Append(group.ItemAt(i));
                }
                if (group.hasTrailing)
                {
                    for (int j = 0; j < group.trailing.Count(); j++)
                    {
                        this.AddTrailing(group.trailing.ItemAt(j));
                    }
                }
                if (group.hasLeading)
                {
                    for (int k = 0; k < group.leading.Count(); k++)
                    {
                        this.AddLeading(group.leading.ItemAt(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementNode node in list)
                    {
                        this.Append(node.Element());
                    }
                }
                else
                {
                    ParagraphSection section = element as ParagraphSection;
                    if (section != null)
                    {
                        foreach (ElementNode node2 in section)
                        {
                            this.Append(node2.Element());
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
        }
        // Bounds and the cached style are refreshed only when an element was accepted.
        if (flag)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        return flag;
    }

    /// <summary>
    /// Marks the group as having leading elements and creates the list on first use. A text element
    /// is appended as is. A group is flattened into the leading list: its main items first, then
    /// its trailing items, then its leading items. Any other type throws InvalidOperationException.
    /// </summary>
    internal void AddLeading(LayoutElement element)
    {
        this.hasLeading = true;
        if (this.leading == null)
        {
            this.leading = new ElementList();
        }
        if (element is TextElement)
        {
            this.leading.Append(element);
        }
        else
        {
            if (!(element is ElementGroup))
            {
                throw new InvalidOperationException("Elements must be homogeneous");
            }
            ElementGroup group = (ElementGroup)element;
            for (int i = 0; i < group.Count(); i++)
            {
                this.leading.Append(group.ItemAt(i));
            }
            if (group.hasTrailing)
            {
                for (int j = 0; j < group.trailing.Count(); j++)
                {
                    this.leading.Append(group.trailing.ItemAt(j));
                }
            }
            if (group.hasLeading)
            {
                for (int k = 0; k < group.leading.Count(); k++)
                {
                    this.leading.Append(group.leading.ItemAt(k));
                }
            }
        }
        // Recomputed because leading items can push the group's top, left and right edges outward.
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the trailing list. It flattens a group in the same order and throws
    /// for any type that is neither text nor group.
    /// </summary>
    internal void AddTrailing(LayoutElement element)
    {
        this.hasTrailing = true;
        if (this.trailing == null)
        {
            this.trailing = new ElementList();
        }
        if (element is TextElement)
        {
            this.trailing.Append(element);
        }
        else
        {
            if (!(element is ElementGroup))
            {
                throw new InvalidOperationException("Elements must be homogeneous");
            }
            ElementGroup group = (ElementGroup)element;
            for (int i = 0; i < group.Count(); i++)
            {
                this.trailing.Append(group.ItemAt(i));
            }
            if (group.hasTrailing)
            {
                for (int j = 0; j < group.trailing.Count(); j++)
                {
                    this.trailing.Append(group.trailing.ItemAt(j));
                }
            }
            if (group.hasLeading)
            {
                for (int k = 0; k < group.leading.Count(); k++)
                {
                    this.trailing.Append(group.leading.ItemAt(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the main list's bounds, which RefreshBounds produces and
    /// GeometryHelper.LastBounds returns. It then widens them for each side item. Leading items may
    /// extend the top, left and right edges but never the bottom. Trailing items may extend the
    /// bottom, left and right edges but never the top.
    /// </summary>
    private void UpdateBounds()
    {
        base.RefreshBounds();
        this.bounds = GeometryHelper.LastBounds();
        if (this.hasLeading)
        {
            for (int i = 0; i < this.leading.Count(); i++)
            {
                if (this.bounds.Top > this.leading.ItemAt(i).Bounds().Top)
                {
                    // Height grows by the gap before Y moves up, so the bottom edge stays put.
                    // Example: Y 10 and height 20 (bottom 30) with a leading top of 6 gives height
                    // 24 and Y 6, and the bottom is still 30.
                    this.bounds.Height += this.bounds.Top - this.leading.ItemAt(i).Bounds().Top;
                    this.bounds.Y = this.leading.ItemAt(i).Bounds().Y;
                }
                if (this.bounds.Left > this.leading.ItemAt(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.leading.ItemAt(i).Bounds().Left;
                    this.bounds.X = this.leading.ItemAt(i).Bounds().X;
                }
                if (this.bounds.Right < this.leading.ItemAt(i).Bounds().Right)
                {
                    this.bounds.Width += this.leading.ItemAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailing)
        {
            for (int j = 0; j < this.trailing.Count(); j++)
            {
                // Example: with bottom 30, a trailing item whose bottom is 34 adds 4 to the
                // height.
                if (this.bounds.Bottom < this.trailing.ItemAt(j).Bounds().Bottom)
                {
                    this.bounds.Height += this.trailing.ItemAt(j).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.trailing.ItemAt(j).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.trailing.ItemAt(j).Bounds().Left;
                    this.bounds.X = this.trailing.ItemAt(j).Bounds().X;
                }
                if (this.bounds.Right < this.trailing.ItemAt(j).Bounds().Right)
                {
                    this.bounds.Width += this.trailing.ItemAt(j).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style flag across the main items. A text carrying several flags counts
    /// toward each of them. Every flag whose share of all characters exceeds dominantShare is ORed
    /// into the style. Example: 10 characters, 8 bold and 2 regular, give a bold share of 0.8,
    /// above 0.7, so Bold is set and Regular at 0.2 is not. If no share passes, the style becomes
    /// Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int total = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            if ((base.ItemAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += base.ItemAt(i).Text().Length;
            }
            if ((base.ItemAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += base.ItemAt(i).Text().Length;
            }
            if ((base.ItemAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += base.ItemAt(i).Text().Length;
            }
            total += base.ItemAt(i).Text().Length;
        }
        // Turns the per-flag character sums into fractions of the total character count.
        for (int j = 0; j < 3; j++)
        {
            array[j] /= total;
        }
        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            if (array[k] > ElementGroup.dominantShare)
            {
                switch (k)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            this.style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns TextPiece and BreakElement items in position order. The loop lags one piece behind:
    /// 'current' is the piece before 'piece'. Its text and the spaces that bridge to the next piece
    /// accumulate in the builder. When the next piece does not continue it, the accumulated run
    /// text is written into 'current' and emitted, so a run is carried by its last piece. 'carry'
    /// is threaded by reference through every LeadingSpaces call, and 'added' counts inserted
    /// spaces for the source length.
    /// </summary>
    internal ArrayList SplitIntoLines(bool flag, RecognitionMode mode, float left, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList pieces = this.CollectPieces(flag);
        StringBuilder stringBuilder = new StringBuilder(this.Count());
        TextPiece current = null;
        TextPiece previous = null;
        int added = 0;
        float carry = 0f;
        for (int j = 0; j < pieces.Count; j++)
        {
            TextPiece piece = pieces[j] as TextPiece;
            if (piece != null)
            {
                if (j == 0)
                {
                    // Only the first piece gets spaces for its distance from the given left
                    // position.
                    string prefix = piece.LeadingSpaces(left, spaceWidth, ref carry);
                    if (prefix.Length > 0)
                    {
                        piece.SetText(prefix + piece.Text());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text());
                    // The gap is measured from the right edge of 'current', which is its left plus
                    // its width, to the start of 'piece'.
                    string gap = piece.LeadingSpaces(current.Left() + current.Bounds().Width, spaceWidth, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    if (!piece.IsContinuationOf(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetSourceLength(current.SourceLength() + added);
                        stringBuilder.Length = 0;
                        added = 0;
                        // A superscript or subscript piece that ends a run takes the baseline of
                        // the piece that follows it.
                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(piece.Baseline());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                BreakElement lineBreak = pieces[j] as BreakElement;
                if (lineBreak != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text());
                        // In Fixed mode the line is padded out to the break's right edge in
                        // character-width columns. A column counts only when its fraction exceeds
                        // 0.6. Example: a distance of 25 with char width 10 is 2.5 columns and
                        // gives 2 spaces, 2.7 gives 3 spaces, and 0.5 gives none.
                        if (mode == RecognitionMode.Fixed)
                        {
                            StringBuilder stringBuilder2 = new StringBuilder();
                            double columns = (lineBreak.Bounds().Right - current.Bounds().Right) / current.CharWidth();
                            if (columns > 0.60000002384185791)
                            {
                                int whole = (int)Math.Floor(columns);
                                int count = (columns - whole > 0.60000002384185791) ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    stringBuilder2.Append(' ');
                                }
                            }
                            stringBuilder.Append(stringBuilder2.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetSourceLength(current.SourceLength() + added);
                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(piece.Baseline());
                        }
                        arrayList.Add(current);
                    }
                    // A break closes the line. It is emitted after the flushed piece, and all run
                    // state is cleared so the next piece starts fresh.
                    previous = null;
                    current = null;
                    arrayList.Add(lineBreak);
                    stringBuilder.Length = 0;
                    added = 0;
                }
            }
            // 'previous' keeps the piece before 'current', which the final flush uses to compute
            // its separator.
            if (current != null)
            {
                previous = current;
            }
            current = piece;
        }
        // Flushes the last piece. Text from earlier continuing pieces still in the builder is
        // placed in front of it with a separator. An empty separator still adds one to the source
        // length.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string separator = previous.LeadingSpaces(current.Left() + current.Size().Width, spaceWidth, ref carry);
                if (separator == "")
                {
                    added++;
                }
                current.SetSourceLength(current.SourceLength() + added);
                current.SetText(stringBuilder.ToString() + separator + current.Text());
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    /// <summary>
    /// Wraps leading text as Superscript, trailing text as Subscript and main text as Regular, and
    /// keeps break elements from the main list. Other element kinds are dropped. The final sort by
    /// the shared position comparer makes the output order independent of insertion order.
    /// </summary>
    private ArrayList CollectPieces(bool flag)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasLeading)
        {
            foreach (ElementNode node in this.leading)
            {
                TextElement text = node.Element() as TextElement;
                if (text != null)
                {
                    arrayList.Add(new TextPiece(text, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTrailing)
        {
            foreach (ElementNode node2 in this.trailing)
            {
                TextElement text2 = node2.Element() as TextElement;
                if (text2 != null)
                {
                    arrayList.Add(new TextPiece(text2, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node3 in this)
        {
            TextElement text3 = node3.Element() as TextElement;
            if (text3 != null)
            {
                arrayList.Add(new TextPiece(text3, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                BreakElement lineBreak = node3.Element() as BreakElement;
                if (lineBreak != null)
                {
                    arrayList.Add(lineBreak);
                }
            }
        }
        arrayList.Sort(ElementGroup.comparer);
        return arrayList;
    }

    /// <summary>
    /// Collects the nodes of the trailing list followed by the leading list, without the main
    /// list's nodes.
    /// </summary>
    internal NodeCollection Flattened()
    {
        NodeCollection nodes = new NodeCollection();
        if (this.hasTrailing)
        {
            foreach (ElementNode node in this.trailing)
            {
                nodes.AddNode(node);
            }
        }
        if (this.hasLeading)
        {
            foreach (ElementNode node2 in this.leading)
            {
                nodes.AddNode(node2);
            }
        }
        return nodes;
    }

    /// <summary>
    /// Without side elements this is just the main list's text. Otherwise all three lists are
    /// merged, put in reading order by LineBuilder, concatenated and ended with CRLF.
    /// </summary>
    internal override string Text()
    {
        if (!this.hasTrailing && !this.hasLeading)
        {
            return base.Text();
        }
        ArrayList arrayList = new ArrayList();
        for (int j = 0; j < this.Count(); j++)
        {
            arrayList.Add(base.ItemAt(j));
        }
        if (this.hasTrailing)
        {
            for (int k = 0; k < this.trailing.Count(); k++)
            {
                arrayList.Add(this.trailing.ItemAt(k));
            }
        }
        if (this.hasLeading)
        {
            for (int i = 0; i < this.leading.Count(); i++)
            {
                arrayList.Add(this.leading.ItemAt(i));
            }
        }
        LineBuilder.SortInReadingOrder(arrayList);
        StringBuilder stringBuilder = new StringBuilder();
        foreach (object obj in arrayList)
        {
            stringBuilder.Append(((LayoutElement)obj).Text());
        }
        stringBuilder.Append("\r\n");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Passes through to the inherited outer bounds rather than the cached group bounds.
    /// </summary>
    internal RectangleF OuterBounds()
    {
        return base.OuterBounds();
    }

    /// <summary>
    /// Undefined marks the cache as stale, so ComputeStyle runs only on the first call after a
    /// reset.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.style == FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.style;
    }

    /// <summary>
    /// Prefers the main list's location. If the main list is empty, it uses the first trailing item
    /// and then the first leading item. It throws when none of them supplies one.
    /// </summary>
    internal override PointF Location()
    {
        if (this.Count() != 0)
        {
            return base.Location();
        }
        if (this.hasTrailing)
        {
            return this.trailing.ItemAt(0).Location();
        }
        if (this.hasLeading)
        {
            return this.leading.ItemAt(0).Location();
        }
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// The offset is measured from the main list's current location and applied to all three lists.
    /// The cached bounds are shifted by the same amount instead of recomputed. Example: a location
    /// of (10, 5) moved to (12, 8) offsets everything by (2, 3).
    /// </summary>
    internal override void SetLocation(PointF location)
    {
        PointF pointF = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        this.Offset(pointF);
        if (this.hasTrailing)
        {
            this.trailing.Offset(pointF);
        }
        if (this.hasLeading)
        {
            this.leading.Offset(pointF);
        }
        this.bounds.X = this.bounds.X + pointF.X;
        this.bounds.Y = this.bounds.Y + pointF.Y;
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
    /// dominantShare is the share threshold that ComputeStyle uses. The comparer orders the pieces
    /// sorted in CollectPieces.
    /// </summary>
    static ElementGroup()
    {
        ElementGroup.dominantShare = 0.7f;
        ElementGroup.comparer = TextPiece.PositionComparer();
    }

    /// <summary>
    /// Set by AddLeading and checked before every access to 'leading'.
    /// </summary>
    private bool hasLeading;

    /// <summary>
    /// Stays null until the first AddLeading call creates it.
    /// </summary>
    private ElementList leading;

    private bool hasTrailing;

    /// <summary>
    /// Stays null until the first AddTrailing call creates it.
    /// </summary>
    private ElementList trailing;

    /// <summary>
    /// Spans the main, leading and trailing elements. UpdateBounds rebuilds it, SetLocation shifts
    /// it, and Bounds() returns it.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Cached dominant style. Undefined means it must be recomputed.
    /// </summary>
    private FontStyle style;

    private static float dominantShare;

    private static IComparer comparer;
}
