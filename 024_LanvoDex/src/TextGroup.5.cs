/*
 * Groups paragraphs and box elements into one unit that can also carry a separate leading
 * collection and trailing collection, which later become superscript and subscript segments.
 * Elements come in through the constructors or Add, which flattens nested groups, collections and
 * rows. AppendToLeading and AppendToTrailing fill the side collections, and each change rebuilds
 * the combined bounds. BuildSegments duplicates and sorts all parts through GetSortedElements,
 * then merges segments on the same line into TextSegment runs padded with gap text, with box
 * elements emitted between runs. Style is computed lazily and cached until Add resets it, and the
 * Origin setter moves all three collections together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A group of elements with optional leading and trailing elements attached.
/// </summary>
internal class TextGroup : ElementCollection
{
    /// <summary>
    /// Share of the group's text length that one font style must strictly exceed in ComputeStyle; a
    /// share of exactly 0.7 does not qualify.
    /// </summary>
    private static readonly float StyleThreshold = 0.7f;

    /// <summary>
    /// Orders the mixed list of TextSegment and BoxElement items built by GetSortedElements before
    /// BuildSegments walks it.
    /// </summary>
    private static readonly IComparer SegmentComparer = TextSegment.CreateComparer();

    /// <summary>
    /// Set to true by AppendToLeading, and it guards every read of _leading, which stays null until
    /// the first append; _hasTrailing plays the same role for _trailing.
    /// </summary>
    private bool _hasLeading;

    private bool _hasTrailing;

    private ElementCollection _leading;

    private ElementCollection _trailing;

    /// <summary>
    /// Combined bounds reported by Bounds; rebuilt by _UpdateBoundRect and shifted in place by the
    /// Origin setter.
    /// </summary>
    private RectangleF _boundRect;

    /// <summary>
    /// Cached result of ComputeStyle; Undefined means the next Style read recomputes it.
    /// </summary>
    private FontStyle _status;

    internal TextGroup(ElementCollection pb)
        : base()
    {
        for (int i = 0; i < pb.TableCount; i++)
        {
            this.Add(pb[i]);
            this._UpdateBoundRect();
        }

        this._status = FontStyle.Undefined;
    }

    internal TextGroup(PartCollection ps)
        : base()
    {
        // The copy is taken before Clear is called on the source wrapper, so the group holds the
        // duplicate rather than the wrapper being cleared.
        foreach (ElementWrapper para in ps)
        {
            this.Add(para.Duplicate());
            para.Clear();
            this._UpdateBoundRect();
        }

        this._status = FontStyle.Undefined;
    }

    internal TextGroup(ArrayList list)
        : base(list)
    {
        this._UpdateBoundRect();
        this._status = FontStyle.Undefined;
    }

    internal TextGroup(Paragraph paragraph)
        : base(paragraph)
    {
        this._UpdateBoundRect();
        this._status = FontStyle.Undefined;
    }

    internal override void Accept(LayoutVisitor visitor)
    {
        base.AcceptElements(visitor);
        // The group frame uses Bounds, so it encloses the leading and trailing elements as well as
        // the group's own.
        Painter.DrawFrame(visitor, this.Bounds, Painter.GroupPen);

        if (this._hasTrailing)
        {
            this._trailing.Accept(visitor);
            Painter.DrawFrame(visitor, this._trailing.Bounds, Painter.TrailingPen);
        }

        if (this._hasLeading)
        {
            this._leading.Accept(visitor);
            Painter.DrawFrame(visitor, this._leading.Bounds, Painter.LeadingPen);
        }
    }

    /// <remarks>
    /// Add an element, a group or the elements of a collection to this group
    /// </remarks>
    internal override bool Add(Element element)
    {
        bool added = true;

        // Paragraphs and boxes are stored as they are; every other kind is unpacked below and
        // re-added piece by piece.
        if (element is Paragraph || element is BoxElement)
        {
            base.Add(element);
        }
        else
        {
            // TextGroup must be tested before ElementCollection because it is one; its own
            // elements, trailing and leading are routed into the matching parts of this group.
            TextGroup pg = element as TextGroup;
            if (pg != null)
            {
                for (int i = 0; i < pg.TableCount; i++)
                {
                    this.Add(pg[i]);
                }

                if (pg._hasTrailing)
                {
                    for (int i = 0; i < pg._trailing.TableCount; i++)
                    {
                        this.AppendToTrailing(pg._trailing[i]);
                    }
                }

                if (pg._hasLeading)
                {
                    for (int i = 0; i < pg._leading.TableCount; i++)
                    {
                        this.AppendToLeading(pg._leading[i]);
                    }
                }
            }
            else
            {
                // Collections and rows are flattened by adding duplicates of their wrappers, so
                // the source keeps its own elements.
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    foreach (ElementWrapper wrapper in collection)
                    {
                        this.Add(wrapper.Duplicate());
                    }
                }
                else
                {
                    ElementRow row = element as ElementRow;
                    if (row != null)
                    {
                        foreach (ElementWrapper wrapper in row)
                        {
                            this.Add(wrapper.Duplicate());
                        }
                    }
                    else
                    {
                        // Unsupported kinds return false and leave bounds and the cached style
                        // untouched.
                        added = false;
                    }
                }
            }
        }

        if (added)
        {
            this._UpdateBoundRect();
            // Resetting the cached style makes the next Style read count the new elements.
            this._status = FontStyle.Undefined;
        }

        return added;
    }

    internal void AppendToLeading(Element element)
    {
        // The side collection is created on first use.
        this._hasLeading = true;
        if (this._leading == null)
        {
            this._leading = new ElementCollection();
        }

        if (element is Paragraph)
        {
            this._leading.Add(element);
        }
        else if (element is TextGroup)
        {
            // Every part of the incoming group, including its own trailing and leading elements,
            // lands flat in this leading collection with no distinction between them; the elements
            // are added directly, not duplicated.
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.TableCount; i++)
            {
                this._leading.Add(group[i]);
            }

            if (group._hasTrailing)
            {
                for (int i = 0; i < group._trailing.TableCount; i++)
                {
                    this._leading.Add(group._trailing[i]);
                }
            }

            if (group._hasLeading)
            {
                for (int i = 0; i < group._leading.TableCount; i++)
                {
                    this._leading.Add(group._leading[i]);
                }
            }
        }
        else
        {
            // Only paragraphs and text groups are accepted as leading elements.
            throw new InvalidOperationException("");
        }

        this._UpdateBoundRect();
    }

    internal void AppendToTrailing(Element element)
    {
        this._hasTrailing = true;
        if (this._trailing == null)
        {
            this._trailing = new ElementCollection();
        }

        if (element is Paragraph)
        {
            this._trailing.Add(element);
        }
        else if (element is TextGroup)
        {
            // Same flattening as in AppendToLeading: all parts of the incoming group end up in
            // this trailing collection.
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.TableCount; i++)
            {
                this._trailing.Add(group[i]);
            }

            if (group._hasTrailing)
            {
                for (int i = 0; i < group._trailing.TableCount; i++)
                {
                    this._trailing.Add(group._trailing[i]);
                }
            }

            if (group._hasLeading)
            {
                for (int i = 0; i < group._leading.TableCount; i++)
                {
                    this._trailing.Add(group._leading[i]);
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        this._UpdateBoundRect();
    }

    /// <summary>
    /// Calls the base bounds update, then restarts _boundRect from the factory's empty rectangle
    /// and grows it over the side collections; Bounds reports the result.
    /// </summary>
    private void _UpdateBoundRect()
    {
        base.UpdateBoundRect();
        this._boundRect = GeometryFactory.CreateEmptyRect();

        if (this._hasLeading)
        {
            for (int i = 0; i < this._leading.TableCount; i++)
            {
                RectangleF rect = this._leading[i].Bounds;

                // Leading elements can only push the top, left and right edges: a rect with top
                // 100 and height 50 meeting a leading rect at top 80 becomes height 70 at Y 80, so
                // its bottom stays at 150.
                if (this._boundRect.Top > rect.Top)
                {
                    this._boundRect.Height += this._boundRect.Top - rect.Top;
                    this._boundRect.Y = rect.Y;
                }

                if (this._boundRect.Left > rect.Left)
                {
                    this._boundRect.Width += this._boundRect.Left - rect.Left;
                    this._boundRect.X = rect.X;
                }

                if (this._boundRect.Right < rect.Right)
                {
                    this._boundRect.Width += rect.Right - this._boundRect.Right;
                }
            }
        }

        if (this._hasTrailing)
        {
            for (int i = 0; i < this._trailing.TableCount; i++)
            {
                RectangleF rect = this._trailing[i].Bounds;

                // Trailing elements can only push the bottom, left and right edges; the top is
                // never moved here.
                if (this._boundRect.Bottom < rect.Bottom)
                {
                    this._boundRect.Height += rect.Bottom - this._boundRect.Bottom;
                }

                if (this._boundRect.Left > rect.Left)
                {
                    this._boundRect.Width += this._boundRect.Left - rect.Left;
                    this._boundRect.X = rect.X;
                }

                if (this._boundRect.Right < rect.Right)
                {
                    this._boundRect.Width += rect.Right - this._boundRect.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums text length per style over the group's own elements only, turns each sum into a share
    /// of the total and ORs in every style whose share exceeds StyleThreshold.
    /// </summary>
    private void ComputeStyle()
    {
        float[] lengths = new float[3];
        int total = 0;

        for (int i = 0; i < this.TableCount; i++)
        {
            Element element = base[i];

            // The checks are independent, so one element's text can count toward several styles.
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                lengths[0] += element.Text.Length;
            }

            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                lengths[1] += element.Text.Length;
            }

            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                lengths[2] += element.Text.Length;
            }

            total += element.Text.Length;
        }

        // With no text, total is 0 and each 0f / 0 gives NaN; NaN never compares greater than the
        // threshold, so the result is Mixed.
        for (int i = 0; i < 3; i++)
        {
            lengths[i] /= total;
        }

        bool found = false;
        // Example: 7 bold characters and 3 regular ones give shares 0.7 and 0.3; neither exceeds
        // 0.7, so the group is Mixed.
        for (int i = 0; i < 3; i++)
        {
            if (lengths[i] > StyleThreshold)
            {
                switch (i)
                {
                    case 0:
                        this._status |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this._status |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this._status |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (!found)
        {
            this._status = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Get bounds of this group including leading and trailing elements
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return this._boundRect;
        }
    }

    /// <summary>
    /// Returns segments and boxes in sorted order, merging each run of same-line segments into one
    /// TextSegment whose content holds the joined text and gaps and whose padding grows by the gap
    /// characters added; minwidth and parawidth feed BuildGap.
    /// </summary>
    internal ArrayList BuildSegments(
        bool canneal,
        RecognitionMode mode,
        float minwidth,
        float parawidth)
    {
        ArrayList list = new ArrayList();

        // An empty group yields an empty list.
        if (this.IsEmpty())
        {
            return list;
        }

        // Sorted duplicates are edited below, so the group's stored elements keep their content.
        ArrayList paralist = this.GetSortedElements(canneal);

        StringBuilder sb = new StringBuilder(this.TableCount);
        TextSegment para = null;
        TextSegment previous = null;
        int tempnum2 = 0;
        // Passed by ref to every BuildGap call, so gap state carries across the whole pass.
        float offset = 0f;

        for (int i = 0; i < paralist.Count; i++)
        {
            TextSegment thisword = paralist[i] as TextSegment;

            if (thisword != null)
            {
                // Only the first item, when it is a segment, gets a gap measured from minwidth
                // prepended to its own content.
                if (i == 0)
                {
                    string tempstr0 = thisword.BuildGap(minwidth, parawidth, ref offset);
                    if (tempstr0.Length > 0)
                    {
                        thisword.SetContent(tempstr0 + thisword.GetContent());
                    }
                }

                // The pending segment's text and the gap from its right edge to the current
                // segment are appended to the line buffer; tempnum2 counts gap characters for the
                // padding.
                if (para != null)
                {
                    sb.Append(para.GetContent());
                    string gap = thisword.BuildGap(para.GetLeft() + para.GetSize().Width, parawidth, ref offset);
                    tempnum2 += gap.Length;
                    if (gap.Length > 0)
                    {
                        sb.Append(gap);
                    }

                    // When the current segment starts a new line, the buffered line text is
                    // written into the pending segment, which is emitted, and the buffer and gap
                    // count restart.
                    if (!thisword.IsSameLine(para))
                    {
                        para.SetContent(sb.ToString());
                        para.SetPadding(para.GetPadding() + tempnum2);
                        sb.Length = 0;
                        tempnum2 = 0;

                        // Superscript and subscript segments take the anchor of the segment that
                        // follows them.
                        if (para.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            para.SetAnchor(thisword.GetAnchor());
                        }

                        list.Add(para);
                    }
                }
            }
            else
            {
                BoxElement box = paralist[i] as BoxElement;

                if (box != null)
                {
                    if (para != null)
                    {
                        sb.Append(para.GetContent());

                        // In Normal mode, spaces fill the distance from the pending segment's
                        // right edge to the box's right edge, measured in character widths.
                        if (mode == RecognitionMode.Normal)
                        {
                            StringBuilder spaces = new StringBuilder();
                            double ratio = (box.Bounds.Right - para.GetRect().Right) / para.GetCharWidth();

                            // A ratio of 3.7 gives 3 whole widths plus one for the 0.7 remainder,
                            // so 4 spaces; 3.5 gives 3; 0.5 gives none.
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;

                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            sb.Append(spaces.ToString());
                        }

                        para.SetContent(sb.ToString());
                        para.SetPadding(para.GetPadding() + tempnum2);

                        if (para.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            para.SetAnchor(thisword.GetAnchor());
                        }

                        list.Add(para);
                    }

                    // A box ends the run: nothing stays pending, so the next segment starts fresh.
                    previous = null;
                    para = null;
                    list.Add(box);
                    sb.Length = 0;
                    tempnum2 = 0;
                }
            }

            // previous keeps the last segment that was pending before the current item, for the
            // final gap after the loop.
            if (para != null)
            {
                previous = para;
            }

            para = thisword;
        }

        // The last pending segment is always emitted; if buffered text precedes it, a final gap is
        // placed between that text and the segment's own content.
        if (para != null)
        {
            if (sb.Length != 0 && previous != null)
            {
                string tempstr1 = previous.BuildGap(para.GetLeft() + para.GetSize().Width, parawidth, ref offset);
                // An empty gap string still adds one to the padding count.
                if (tempstr1 == "")
                {
                    tempnum2++;
                }

                para.SetPadding(para.GetPadding() + tempnum2);
                para.SetContent(sb.ToString() + tempstr1 + para.GetContent());
            }

            list.Add(para);
        }

        return list;
    }

    /// <summary>
    /// Leading elements become Superscript segments, trailing ones Subscript, the group's own
    /// paragraphs Regular, and boxes are kept as duplicated boxes.
    /// </summary>
    private ArrayList GetSortedElements(bool canneal)
    {
        ArrayList paralist = new ArrayList();

        if (this._hasLeading)
        {
            foreach (ElementWrapper wrapper in this._leading)
            {
                Paragraph pa = wrapper.Duplicate() as Paragraph;
                if (pa != null)
                {
                    paralist.Add(new TextSegment(pa, canneal, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this._hasTrailing)
        {
            foreach (ElementWrapper wrapper in this._trailing)
            {
                Paragraph pa = wrapper.Duplicate() as Paragraph;
                if (pa != null)
                {
                    paralist.Add(new TextSegment(pa, canneal, SuperscriptStateEnum.Subscript));
                }
            }
        }

        // Own elements that are neither paragraph nor box are skipped.
        foreach (ElementWrapper wrapper in this)
        {
            Paragraph pa = wrapper.Duplicate() as Paragraph;
            if (pa != null)
            {
                paralist.Add(new TextSegment(pa, canneal, SuperscriptStateEnum.Regular));
            }
            else
            {
                BoxElement box = wrapper.Duplicate() as BoxElement;
                if (box != null)
                {
                    paralist.Add(box);
                }
            }
        }

        paralist.Sort(TextGroup.SegmentComparer);
        return paralist;
    }

    /// <summary>
    /// Get the trailing and leading elements of this group
    /// </summary>
    internal PartCollection Parts
    {
        get
        {
            PartCollection parts = new PartCollection();

            // Trailing wrappers come first, then leading ones.
            if (this._hasTrailing)
            {
                foreach (ElementWrapper wrapper in this._trailing)
                {
                    parts.Add(wrapper);
                }
            }

            if (this._hasLeading)
            {
                foreach (ElementWrapper wrapper in this._leading)
                {
                    parts.Add(wrapper);
                }
            }

            return parts;
        }
    }

    /// <summary>
    /// Get text in current group
    /// </summary>
    /// <returns>text</returns>
    internal override string Text
    {
        get
        {
            string s = "";

            // With no side collections, the base text is returned; otherwise all parts are merged,
            // sorted by ElementSorter and their texts joined with no separator.
            if (this._hasTrailing | this._hasLeading)
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < this.TableCount; i++)
                {
                    list.Add(base[i]);
                }

                if (this._hasTrailing)
                {
                    for (int i = 0; i < this._trailing.TableCount; i++)
                    {
                        list.Add(this._trailing[i]);
                    }
                }

                if (this._hasLeading)
                {
                    for (int i = 0; i < this._leading.TableCount; i++)
                    {
                        list.Add(this._leading[i]);
                    }
                }

                ElementSorter.Sort(list);
                StringBuilder txt = new StringBuilder();

                for (int i = 0; i < list.Count; i++)
                {
                    txt.Append(((Element)list[i]).Text);
                }

                txt.Append("");
                s = txt.ToString();
            }
            else
            {
                s = base.Text;
            }

            return s;
        }
    }

    /// <summary>
    /// Get bounds of the group's own elements
    /// </summary>
    internal RectangleF ContentBounds
    {
        get
        {
            // Covers only the group's own elements, unlike Bounds, which also covers leading and
            // trailing elements.
            return this.CollectionBounds;
        }
    }

    /// <summary>
    /// Get status of this group
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            // Computed on first read after construction or a successful Add, then served from the
            // cache.
            if (this._status == FontStyle.Undefined)
            {
                this.ComputeStyle();
            }

            return this._status;
        }
    }

    internal override PointF Origin
    {
        get
        {
            // Falls back to the first trailing element, then the first leading one, when the group
            // has no own elements.
            if (this.TableCount != 0)
            {
                return base.Location;
            }

            if (this._hasTrailing)
            {
                return this._trailing[0].Location;
            }

            if (this._hasLeading)
            {
                return this._leading[0].Location;
            }

            // A group with no elements in any part has no origin.
            throw new InvalidOperationException("");
        }
        set
        {
            // The shift is measured from the own elements' location: moving from (10,20) to
            // (15,18) gives an offset of (5,-2), applied to all three collections.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(offset);

            if (this._hasTrailing)
            {
                this._trailing.Offset(offset);
            }

            if (this._hasLeading)
            {
                this._leading.Offset(offset);
            }

            // _boundRect is shifted by the same offset instead of being rebuilt.
            this._boundRect.X += offset.X;
            this._boundRect.Y += offset.Y;
        }
    }

    /// <summary>
    /// Determine whether or not trailing elements were appended
    /// </summary>
    internal bool IsTrailingSet
    {
        get
        {
            return this._hasTrailing;
        }
    }

    /// <summary>
    /// Determine whether or not leading elements were appended
    /// </summary>
    internal bool IsLeadingSet
    {
        get
        {
            return this._hasLeading;
        }
    }
}
