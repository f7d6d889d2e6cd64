/*
 * Groups page text elements into one run with separate superscript and subscript groups, keeps a
 * cached bounding rectangle, works out a dominant font style and turns the run into ordered,
 * space-padded text lines. Elements come in through the constructors, AddElement, AddSuperscript
 * and AddSubscript, which flatten nested runs into the matching group and then call Comptue to
 * rebuild the cached bounds. The style is worked out lazily: a successful AddElement resets it to
 * Undefined, and the next Style read counts characters again. WrapLines wraps main, superscript
 * and subscript text into LineSegments, sorts them with the line elements and merges joined
 * segments into padded strings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : ElementGroup
{
    #region 字段

    /// <summary>
    /// A style counts as dominant only when its share of the run's main-element characters is
    /// strictly greater than this fraction. For example, 8 bold characters out of 10 give 0.8,
    /// which qualifies.
    /// </summary>
    private static float sizeThreshold = 0.7f;
    /// <summary>
    /// One comparer shared by all runs. CollectSegments uses it to sort the mixed list of
    /// LineSegments and line elements before WrapLines walks that list.
    /// </summary>
    private static IComparer segmentComparer = LineSegment.CreateComparer();

    private ElementGroup superscriptRuns;
    private ElementGroup subscriptRuns;
    private bool hasSuperscript;
    private bool hasSubscript;
    private RectangleF bounds;
    private FontStyle fontStyle;

    #endregion

    #region 构造函数
    /// <summary>
    /// 根据元素组创建字符串组成的新元素。
    /// </summary>
    /// <param name="stringList">元素组。</param>
    internal TextRun(ElementGroup stringList)
    {
        // Comptue runs after each added element, so the cached bounds stay current while the run
        // is being built.
        for (int i = 0; i < stringList.Count; i++)
        {
            AddElement(stringList[i]);
            Comptue();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(StringNewMergeList stringList)
    {
        foreach (ElementRef sub in stringList)
        {
            // Each entry is added through its StringInfo, so AddElement's flattening rules apply.
            // The entry is cleared only after its element has been added.
            AddElement(sub.StringInfo);
            sub.ClearMemeType();
            Comptue();
        }
        fontStyle = FontStyle.Undefined;
    }
    /// <summary>
    /// 根据元素组创建字符串组成的新元素。
    /// </summary>
    /// <param name="stringList">元素组。</param>
    internal TextRun(ArrayList stringList)
        : base(stringList)
    {
        Comptue();
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(TextElement element)
        : base((PageElementBase)element)
    {
        Comptue();
        fontStyle = FontStyle.Undefined;
    }

    #endregion

    #region 方法

    internal override void Draw(DrawingContext context)
    {
        base.Draw(context);
        DrawingHelper.DrawRectangle(context, Bounds, DrawingHelper.RunPen);
        if (hasSubscript)
        {
            ((PageElementBase)subscriptRuns).Draw(context);
            DrawingHelper.DrawRectangle(context, subscriptRuns.Bounds, DrawingHelper.SubscriptPen);
        }
        if (hasSuperscript)
        {
            ((PageElementBase)superscriptRuns).Draw(context);
            DrawingHelper.DrawRectangle(context, superscriptRuns.Bounds, DrawingHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for element types it does not handle. A nested TextRun is
    /// split up: its main elements, subscripts and superscripts go to this run's matching groups.
    /// An ElementGroup or ElementContainer is unpacked recursively through each entry's StringInfo.
    /// </summary>
    internal override bool AddElement(PageElementBase element)
    {
        bool added = true;
        if (element is TextElement || element is ILineElement)
        {
            base.AddElement(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count; i++)
                    AddElement(run[i]);
                if (run.hasSubscript)
                {
                    for (int i = 0; i < run.subscriptRuns.Count; i++)
                        AddSubscript(run.subscriptRuns[i]);
                }
                if (run.hasSuperscript)
                {
                    for (int i = 0; i < run.superscriptRuns.Count; i++)
                        AddSuperscript(run.superscriptRuns[i]);
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (ElementRef item in group)
                        AddElement(item.StringInfo);
                }
                else
                {
                    ElementContainer container = element as ElementContainer;
                    if (container != null)
                    {
                        foreach (ElementRef item in container)
                            AddElement(item.StringInfo);
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // A successful add clears the cached style so that Style recomputes it from the new
        // contents. It also rebuilds the bounds.
        if (added)
        {
            Comptue();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Every element of a TextRun passed here goes into the superscript group, including its own
    /// subscripts, so nested script levels are merged into one. Any type other than TextElement or
    /// TextRun throws. The cached style is not reset, because ComputeFontStyle counts only main
    /// elements.
    /// </summary>
    internal void AddSuperscript(PageElementBase element)
    {
        hasSuperscript = true;
        if (superscriptRuns == null)
            superscriptRuns = new ElementGroup();
        if (element is TextElement)
        {
            superscriptRuns.AddElement(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run == null)
                throw new InvalidOperationException("");
            for (int i = 0; i < run.Count; i++)
                superscriptRuns.AddElement(run[i]);
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscriptRuns.Count; i++)
                    superscriptRuns.AddElement(run.subscriptRuns[i]);
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscriptRuns.Count; i++)
                    superscriptRuns.AddElement(run.superscriptRuns[i]);
            }
        }
        Comptue();
    }

    /// <summary>
    /// Works like AddSuperscript. Every part of a TextRun passed here, including its superscripts,
    /// is moved into the subscript group.
    /// </summary>
    internal void AddSubscript(PageElementBase element)
    {
        hasSubscript = true;
        if (subscriptRuns == null)
            subscriptRuns = new ElementGroup();
        if (element is TextElement)
        {
            subscriptRuns.AddElement(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run == null)
                throw new InvalidOperationException("");
            for (int i = 0; i < run.Count; i++)
                subscriptRuns.AddElement(run[i]);
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscriptRuns.Count; i++)
                    subscriptRuns.AddElement(run.subscriptRuns[i]);
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscriptRuns.Count; i++)
                    subscriptRuns.AddElement(run.superscriptRuns[i]);
            }
        }
        Comptue();
    }

    /// <summary>
    /// Rebuilds the cached bounds from an empty rectangle. Superscripts can push the top edge up
    /// and widen the left and right edges. Subscripts can push the bottom edge down and widen the
    /// left and right edges. For example, if the top is 10 and a superscript's top is 6, the height
    /// grows by 4 and Y becomes 6.
    /// </summary>
    private void Comptue()
    {
        base.Invalidate();
        bounds = RectangleFactory.CreateEmpty();
        if (hasSuperscript)
        {
            for (int i = 0; i < superscriptRuns.Count; i++)
            {
                RectangleF rc = superscriptRuns[i].Bounds;
                if (bounds.Top > rc.Top)
                {
                    bounds.Height += bounds.Top - rc.Top;
                    bounds.Y = rc.Y;
                }
                if (bounds.Left > rc.Left)
                {
                    bounds.Width += bounds.Left - rc.Left;
                    bounds.X = rc.X;
                }
                if (bounds.Right < rc.Right)
                    bounds.Width += rc.Right - bounds.Right;
            }
        }
        if (hasSubscript)
        {
            for (int i = 0; i < subscriptRuns.Count; i++)
            {
                RectangleF rc = subscriptRuns[i].Bounds;
                // Subscripts never move the top edge. They only extend the height downward to the
                // lowest subscript bottom.
                if (bounds.Bottom < rc.Bottom)
                    bounds.Height += rc.Bottom - bounds.Bottom;
                if (bounds.Left > rc.Left)
                {
                    bounds.Width += bounds.Left - rc.Left;
                    bounds.X = rc.X;
                }
                if (bounds.Right < rc.Right)
                    bounds.Width += rc.Right - bounds.Right;
            }
        }
    }

    /// <summary>
    /// Weights each main element by its text length. An element whose flags include several styles
    /// adds to each of them, so the ratios can add up to more than 1. For example, 3 bold
    /// characters and 2 regular ones give a bold ratio of 0.6 and a regular ratio of 0.4. Neither
    /// is above 0.7, so the style becomes Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] ratios = new float[3];
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            PageElementBase element = this[i];
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
                ratios[0] += element.Text.Length;
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
                ratios[1] += element.Text.Length;
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
                ratios[2] += element.Text.Length;
            total += element.Text.Length;
        }
        // If the run has no characters, each ratio is 0 divided by 0, which gives NaN. NaN never
        // passes the threshold test, so the result falls through to Mixed.
        for (int i = 0; i < 3; i++)
            ratios[i] /= total;

        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (!(ratios[i] > sizeThreshold))
                continue;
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
        if (!found)
            fontStyle = FontStyle.Mixed;
    }

    /// <summary>
    /// Returns an ArrayList that holds LineSegments and line elements in sorted order. Segments
    /// joined to the one before them are merged, with gap text between them. The first segment gets
    /// leading padding measured from startX.
    /// </summary>
    internal ArrayList WrapLines(bool flag, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        // When this check holds, no lines are built and an empty list is returned.
        if (AllElementsNonEmpty())
            return lines;

        ArrayList segments = CollectSegments(flag);
        StringBuilder text = new StringBuilder(Count);
        LineSegment current = null;
        LineSegment previous = null;
        int padding = 0;
        float remainder = 0f;
        // current holds the segment waiting to be emitted, and text collects the strings from all
        // the joined segments before it. padding counts how many gap characters were added so they
        // can be added to PaddingCount when the line is emitted.
        for (int index = 0; index < segments.Count; index++)
        {
            LineSegment segment = segments[index] as LineSegment;
            if (segment != null)
            {
                if (index == 0)
                {
                    string leading = segment.FillGap(startX, spaceWidth, ref remainder);
                    if (leading.Length > 0)
                        segment.Text = string.Concat(leading, segment.Text);
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // Gap text is measured from the right edge of the waiting segment to the start
                    // of this segment. remainder is passed by ref so that rounding carries over
                    // from one gap to the next.
                    string gap = segment.FillGap(current.X + current.Bounds.Width, spaceWidth, ref remainder);
                    padding += gap.Length;
                    if (gap.Length > 0)
                        text.Append(gap);
                    // A break here moves the accumulated text into the waiting segment and resets
                    // the buffer and padding. The new segment then starts the next merged line.
                    if (!segment.IsJoinedWith(current))
                    {
                        current.Text = text.ToString();
                        current.PaddingCount = current.PaddingCount + padding;
                        text.Length = 0;
                        padding = 0;
                        // A superscript or subscript segment that is emitted takes the baseline of
                        // the segment after it, so it lines up with the following text.
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = segment.Baseline;
                        lines.Add(current);
                    }
                }
            }
            else
            {
                ILineElement lineElement = segments[index] as ILineElement;
                if (lineElement != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text);
                        // In Layout mode, the distance up to the line element's right edge is
                        // turned into a number of spaces. A fraction above 0.6 rounds up. For
                        // example, 3.7 character widths give 4 spaces, 2.5 give 2 spaces, and 0.5
                        // give none.
                        if (mode == RecognitionMode.Layout)
                        {
                            double gap = (lineElement.Bounds.Right - current.Bounds.Right) / current.CharWidth;
                            if (gap > 0.6f)
                            {
                                int count = (int)Math.Floor(gap);
                                if (gap - count > 0.6f)
                                    count++;
                                text.Append(' ', count);
                            }
                        }
                        current.Text = text.ToString();
                        current.PaddingCount = current.PaddingCount + padding;
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = segment.Baseline;
                        lines.Add(current);
                    }
                    // A line element ends the current merge. Both segment references are cleared,
                    // and the line element is added to the output by itself.
                    previous = null;
                    current = null;
                    lines.Add(lineElement);
                    text.Length = 0;
                    padding = 0;
                }
            }
            if (current != null)
                previous = current;
            // When the item was a line element, segment is null here, so the next LineSegment
            // starts with no waiting predecessor.
            current = segment;
        }

        if (current == null)
            return lines;
        // For the last segment, any buffered text from joined predecessors is placed in front of
        // it, with a tail gap taken from the previous segment. When that gap is empty, padding is
        // still increased by one.
        if (text.Length != 0 && previous != null)
        {
            string tail = previous.FillGap(current.X + current.Size.Width, spaceWidth, ref remainder);
            if (tail == "")
                padding++;
            current.PaddingCount = current.PaddingCount + padding;
            current.Text = string.Concat(text.ToString(), tail, current.Text);
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Superscripts are wrapped first, then subscripts, then main elements, each LineSegment tagged
    /// with its script state. Line elements from the main group are kept as they are. Other element
    /// types are dropped. The final order comes only from the sort.
    /// </summary>
    private ArrayList CollectSegments(bool flag)
    {
        ArrayList segments = new ArrayList();
        if (hasSuperscript)
        {
            foreach (ElementRef item in superscriptRuns)
            {
                TextElement element = item.StringInfo as TextElement;
                if (element != null)
                    segments.Add(new LineSegment(element, flag, SuperscriptStateEnum.Superscript));
            }
        }
        if (hasSubscript)
        {
            foreach (ElementRef item in subscriptRuns)
            {
                TextElement element = item.StringInfo as TextElement;
                if (element != null)
                    segments.Add(new LineSegment(element, flag, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementRef item in this)
        {
            TextElement element = item.StringInfo as TextElement;
            if (element != null)
            {
                segments.Add(new LineSegment(element, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                ILineElement lineElement = item.StringInfo as ILineElement;
                if (lineElement != null)
                    segments.Add(lineElement);
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }
    #endregion

    #region 属性

    /// <summary>
    /// Returns the rectangle cached by Comptue and shifted by the Location setter. It is not
    /// recomputed when read.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Contains only the subscript entries followed by the superscript entries. Main elements are
    /// left out.
    /// </summary>
    internal StringNewMergeList RunSequence
    {
        get
        {
            StringNewMergeList list = new StringNewMergeList();
            if (hasSubscript)
            {
                foreach (ElementRef item in subscriptRuns)
                    list.Add(item);
            }
            if (hasSuperscript)
            {
                foreach (ElementRef item in superscriptRuns)
                    list.Add(item);
            }
            return list;
        }
    }

    internal override string Text
    {
        get
        {
            // With no script groups this is just the base text. Otherwise main, subscript and
            // superscript elements are sorted together by position and their texts are joined.
            if (!(hasSubscript | hasSuperscript))
                return base.Text;

            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
                elements.Add(this[i]);
            if (hasSubscript)
            {
                for (int i = 0; i < subscriptRuns.Count; i++)
                    elements.Add(subscriptRuns[i]);
            }
            if (hasSuperscript)
            {
                for (int i = 0; i < superscriptRuns.Count; i++)
                    elements.Add(superscriptRuns[i]);
            }
            TextLayoutHelper.SortByPosition(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
                builder.Append(((PageElementBase)elements[i]).Text);
            builder.Append("");
            return builder.ToString();
        }
    }

    internal RectangleF ContentBounds
    {
        get
        {
            return base.FirstBounds;
        }
    }

    /// <summary>
    /// Computed lazily and cached until the next successful AddElement sets it back to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
                ComputeFontStyle();
            return fontStyle;
        }
    }

    internal override PointF Location
    {
        get
        {
            // For a run with no main elements, the location falls back to the first subscript and
            // then to the first superscript. A run with none of these throws.
            if (Count != 0)
                return base.Location;
            if (hasSubscript)
                return subscriptRuns[0].Location;
            if (hasSuperscript)
                return superscriptRuns[0].Location;
            throw new InvalidOperationException("");
        }
        set
        {
            // The shift is measured from the main elements' location and then applied to both
            // script groups and to the cached bounds, so everything moves together without calling
            // Comptue.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSubscript)
                subscriptRuns.Offset(offset);
            if (hasSuperscript)
                superscriptRuns.Offset(offset);
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSubscript
    {
        get
        {
            return hasSubscript;
        }
    }

    internal bool HasSuperscript
    {
        get
        {
            return hasSuperscript;
        }
    }

    #endregion
}
