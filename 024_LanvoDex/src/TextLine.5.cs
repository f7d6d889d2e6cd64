/*
 * Represents one text line as a box of main elements plus two optional side runs, leadingRun and
 * trailingRun, which CollectSegments tags as Subscript and Superscript segments. Add flattens
 * incoming text lines, column boxes and element groups into these collections, sending a nested
 * line's runs through CopyElementsTrailing and CopyElements, and after each accepted element it
 * recomputes the bounds field and resets the cached style. Style works out the dominant font style
 * on demand from the text lengths of the main elements. The ArrayList-returning method merges the
 * sorted segments into output segments and separators, inserting gap text between them, while
 * Text, Origin and the origin setter treat the main elements and both runs together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextLine : ColumnBox
{
    /// <summary>
    /// Share of a line's total text length that one style flag must exceed before ComputeStyle
    /// adopts it; set to 0.7 in the static constructor.
    /// </summary>
    private static float dominanceThreshold;
    /// <summary>
    /// Comparer obtained from ScriptSegment.pqr() that CollectSegments uses to order segments and
    /// separators before they are merged.
    /// </summary>
    private static IComparer segmentComparer;

    /// <summary>
    /// Set to true only by CopyElements, together with creating trailingRun, and never cleared in
    /// this class; every read of trailingRun is guarded by this flag.
    /// </summary>
    private bool hasTrailingRun;
    /// <summary>
    /// Set to true only by CopyElementsTrailing, together with creating leadingRun; guards every
    /// read of leadingRun.
    /// </summary>
    private bool hasLeadingRun;
    private ColumnBox trailingRun;
    private ColumnBox leadingRun;
    /// <summary>
    /// Cached line rectangle returned by Bounds(); RecalculateBounds rebuilds it and the origin
    /// setter shifts it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeStyle; Undefined means it must be recomputed, so every constructor
    /// and each accepted Add set it back to Undefined.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    static TextLine()
    {
        dominanceThreshold = 0.7f;
        segmentComparer = ScriptSegment.pqr();
    }

    /// <summary>
    /// Copies the elements of source one at a time through this class's Add, so nested lines, boxes
    /// and groups are flattened, and the bounds are rebuilt after each copy.
    /// </summary>
    internal TextLine(ColumnBox source)
    {
        int index = 0;
        while (true)
        {
            if (index >= source.wxk())
            {
                break;
            }
            this.Add(source.__n5feceb66ffc86f38d952786c(index));
            this.RecalculateBounds();
            index++;
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// For each wrapper, adds the element returned by mxf() and then calls mxb() on that wrapper,
    /// so the call on the wrapper happens only after its element has been added here.
    /// </summary>
    internal TextLine(SegmentList source)
    {
        foreach (ElementWrapper wrapper in source)
        {
            this.Add(wrapper.mxf());
            wrapper.mxb();
            this.RecalculateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor receives the elements, so they bypass this class's Add and are not
    /// flattened; bounds are rebuilt only once afterwards.
    /// </summary>
    internal TextLine(ArrayList elements)
        : base(elements)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(Section2 section)
        : base((Element)section)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the base content first, then reports the line's bounds and, when present, each run's
    /// content and bounds, each paired with its own LayoutHelper marker value.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementVisitor visitor)
    {
        base.kkd(visitor);
        LayoutHelper.akvl(visitor, this.Bounds(), LayoutHelper.akvf);
        if (this.hasLeadingRun)
        {
            this.leadingRun.__n5feceb66ffc86f38d952786c(visitor);
            LayoutHelper.akvl(visitor, this.leadingRun.Bounds(), LayoutHelper.akvg);
        }
        if (this.hasTrailingRun)
        {
            this.trailingRun.__n5feceb66ffc86f38d952786c(visitor);
            LayoutHelper.akvl(visitor, this.trailingRun.Bounds(), LayoutHelper.akvh);
        }
    }

    /// <summary>
    /// Accepts Section2 and SeparatorElement directly and unpacks containers recursively; returns
    /// false and leaves bounds and style untouched for any other element type.
    /// </summary>
    internal override bool Add(Element element)
    {
        bool added = true;
        if (element is Section2 || element is SeparatorElement)
        {
            base.Add(element);
        }
        else
        {
            // TextLine must be checked before ColumnBox because a TextLine is itself a ColumnBox,
            // so the ColumnBox branch would otherwise catch it and the nested line's runs would
            // not be copied into this line's runs.
            TextLine line = element as TextLine;
            if (line != null)
            {
                // The nested line's main elements go back through Add, while its leadingRun goes
                // into this line's leadingRun and its trailingRun into this line's trailingRun,
                // keeping each run on the same side.
                for (int index = 0; index < line.wxk(); index++)
                {
                    this.Add(line.__n5feceb66ffc86f38d952786c(index));
                }
                if (line.hasLeadingRun)
                {
                    for (int index = 0; index < line.leadingRun.wxk(); index++)
                    {
                        this.CopyElementsTrailing(line.leadingRun.__n5feceb66ffc86f38d952786c(index));
                    }
                }
                if (line.hasTrailingRun)
                {
                    for (int index = 0; index < line.trailingRun.wxk(); index++)
                    {
                        this.CopyElements(line.trailingRun.__n5feceb66ffc86f38d952786c(index));
                    }
                }
            }
            else
            {
                ColumnBox box = element as ColumnBox;
                if (box != null)
                {
                    foreach (ElementWrapper wrapper in box)
                    {
                        this.Add(wrapper.mxf());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementWrapper wrapper in group)
                        {
                            this.Add(wrapper.mxf());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // For a nested container, the recursive Add calls have already recalculated the bounds
        // once per element, so this final pass repeats work but keeps the result current.
        if (added)
        {
            this.RecalculateBounds();
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Puts element into trailingRun: a Section2 is added as is, and a TextLine is flattened so
    /// that its main elements and both of its runs all land in trailingRun, losing the split
    /// between them.
    /// </summary>
    internal void CopyElements(Element element)
    {
        int messageKey = 16;
        // The flag and the run box are set before the type check, so they remain set even when the
        // InvalidOperationException below is thrown.
        this.hasTrailingRun = true;
        if (this.trailingRun == null)
        {
            this.trailingRun = new ColumnBox();
        }

        if (element is Section2)
        {
            this.trailingRun.Add(element);
        }
        else
        {
            // Only Section2 and TextLine are accepted here; any other element type throws, with a
            // message taken from PdfNamedAction.b using messageKey.
            if (!(element is TextLine))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
            }
            TextLine line = (TextLine)element;
            for (int index = 0; index < line.wxk(); index++)
            {
                this.trailingRun.Add(line.__n5feceb66ffc86f38d952786c(index));
            }
            if (line.hasLeadingRun)
            {
                for (int index = 0; index < line.leadingRun.wxk(); index++)
                {
                    this.trailingRun.Add(line.leadingRun.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (line.hasTrailingRun)
            {
                for (int index = 0; index < line.trailingRun.wxk(); index++)
                {
                    this.trailingRun.Add(line.trailingRun.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        // Recalculates bounds but leaves the cached style as it is; since ComputeStyle reads only
        // the main elements, adding run elements does not change its result.
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of CopyElements that fills leadingRun instead of trailingRun, with the same
    /// flattening of a nested TextLine and the same exception for other element types.
    /// </summary>
    internal void CopyElementsTrailing(Element element)
    {
        int messageKey = 17;
        this.hasLeadingRun = true;
        if (this.leadingRun == null)
        {
            this.leadingRun = new ColumnBox();
        }

        if (element is Section2)
        {
            this.leadingRun.Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
            }
            TextLine line = (TextLine)element;
            for (int index = 0; index < line.wxk(); index++)
            {
                this.leadingRun.Add(line.__n5feceb66ffc86f38d952786c(index));
            }
            if (line.hasLeadingRun)
            {
                for (int index = 0; index < line.leadingRun.wxk(); index++)
                {
                    this.leadingRun.Add(line.leadingRun.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (line.hasTrailingRun)
            {
                for (int index = 0; index < line.trailingRun.wxk(); index++)
                {
                    this.leadingRun.Add(line.trailingRun.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the base rectangle given by GeometryHelper.aqut() after the base call, then
    /// widens it for trailingRun elements upward, left and right, and for leadingRun elements
    /// downward, left and right.
    /// </summary>
    private void RecalculateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        this.bounds = GeometryHelper.aqut();

        if (this.hasTrailingRun)
        {
            for (int index = 0; index < this.trailingRun.wxk(); index++)
            {
                RectangleF elementBounds = this.trailingRun.__n5feceb66ffc86f38d952786c(index).Bounds();
                // Grows the top edge while keeping the bottom fixed; for example, with Top 100,
                // Height 20 and a run element at Top 94, Height becomes 26 and Y becomes 94, so
                // Bottom stays 120.
                if (this.bounds.Top > elementBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - elementBounds.Top;
                    this.bounds.Y = elementBounds.Y;
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - elementBounds.Left;
                    this.bounds.X = elementBounds.X;
                }
                // Only Width changes here, because X is unchanged and Right is X plus Width.
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width += elementBounds.Right - this.bounds.Right;
                }
            }
        }

        // Run elements below the line extend only the bottom edge; the top edge is not moved for
        // leadingRun elements.
        if (this.hasLeadingRun)
        {
            for (int index = 0; index < this.leadingRun.wxk(); index++)
            {
                RectangleF elementBounds = this.leadingRun.__n5feceb66ffc86f38d952786c(index).Bounds();
                if (this.bounds.Bottom < elementBounds.Bottom)
                {
                    this.bounds.Height += elementBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - elementBounds.Left;
                    this.bounds.X = elementBounds.X;
                }
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width += elementBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of the main elements for each of the Regular, Bold and Italic flags,
    /// divides by the total length, and ORs in every flag whose share exceeds dominanceThreshold.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.wxk(); index++)
        {
            Element element = base.__n5feceb66ffc86f38d952786c(index);
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle elementStyle = element.Style();
            int length = element.Text().Length;
            // Each flag is tested on its own, so an element that is both bold and italic counts
            // toward both shares, and the three shares can add up to more than 1.
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += length;
            }
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += length;
            }
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += length;
            }
            totalLength += length;
        }

        for (int index = 0; index < 3; index++)
        {
            shares[index] /= totalLength;
        }

        // For example, 8 bold characters and 2 regular ones give shares of 0.8 and 0.2, so Bold is
        // added; with 6 and 4, no share passes 0.7 and the style becomes Mixed.
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            if (shares[index] > dominanceThreshold)
            {
                switch (index)
                {
                    case 0:
                        // The flags are ORed into the current style value instead of replacing it,
                        // so a line can end with more than one flag set.
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (!found)
        {
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when kkq() is true; otherwise walks the sorted segments, joining
    /// consecutive segments that segment.pqr(current) accepts into pending text and emitting
    /// finished segments and separators in order.
    /// </summary>
    internal ArrayList __n5feceb66ffc86f38d952786c(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode recognitionMode, float lineStart, float spacing)
    {
        ArrayList result = new ArrayList();
        if (this.kkq())
        {
            return result;
        }

        ArrayList segments = this.CollectSegments(flag);
        StringBuilder pending = new StringBuilder(this.wxk());
        ScriptSegment current = null;
        ScriptSegment previous = null;
        int extraLength = 0;
        // Passed by reference to every gap-text call on pqr, so state produced for one gap carries
        // over to the next call.
        float offset = 0f;

        for (int index = 0; index < segments.Count; index++)
        {
            ScriptSegment segment = segments[index] as ScriptSegment;
            if (segment == null)
            {
                SeparatorElement separator = segments[index] as SeparatorElement;
                if (separator != null)
                {
                    // A separator ends the open segment: its pending text, any computed spaces and
                    // the extra length are written into current before current is emitted ahead of
                    // the separator.
                    if (current != null)
                    {
                        pending.Append(current.pqu());
                        // Spaces are added only when recognitionMode equals its default value.
                        if (recognitionMode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = separator.Bounds().Right - current.prb().Right;
                            float charWidth = current.pre();
                            // The number of spaces is the gap divided by current.pre(); for
                            // example, a gap of 11 with a width of 4 gives 2.75, which passes 0.6,
                            // floors to 2, and rounds up to 3 because the fraction 0.75 also
                            // exceeds 0.6.
                            double spaceCount = gap / charWidth;
                            // A gap below 0.6 of a character yields no spaces at all; a gap of 10
                            // with a width of 4 gives 2.5, whose fraction 0.5 does not exceed 0.6,
                            // so exactly 2 spaces are added.
                            if (spaceCount > 0.6f)
                            {
                                int wholeSpaces = (int)Math.Floor(spaceCount);
                                int count = spaceCount - wholeSpaces > 0.6f ? wholeSpaces + 1 : wholeSpaces;
                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }

                        current.pqr(pending.ToString());
                        current.pqr(current.pqt() + extraLength);
                        if (current.pqx() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.pqr(segment.pqs());
                        }
                        result.Add(current);
                    }

                    // Resets all merge state after a separator so the next segment starts a fresh
                    // run.
                    previous = null;
                    current = null;
                    result.Add(separator);
                    pending.Length = 0;
                    extraLength = 0;
                }
            }
            else
            {
                // Only the first entry of the sorted list gets a prefix, computed by pqr from
                // lineStart and spacing; if a separator sorts first, no prefix is added.
                if (index == 0)
                {
                    string leading = segment.pqr(lineStart, spacing, ref offset);
                    if (leading.Length > 0)
                    {
                        segment.pqr(leading + segment.pqu());
                    }
                }

                if (current != null)
                {
                    pending.Append(current.pqu());
                    // The gap text is computed from the end of current, its pqw() plus the width
                    // of prb(), and is counted in extraLength before it is added to pending.
                    string gapText = segment.pqr(current.pqw() + current.prb().Width, spacing, ref offset);
                    extraLength += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        pending.Append(gapText);
                    }

                    // When the new segment does not accept current, current receives the collected
                    // text and its adjusted pqt() value and is emitted; pending and extraLength
                    // are cleared so the new segment starts its own group.
                    if (!segment.pqr((object)current))
                    {
                        current.pqr(pending.ToString());
                        current.pqr(current.pqt() + extraLength);
                        pending.Length = 0;
                        extraLength = 0;
                        if (current.pqx() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.pqr(segment.pqs());
                        }
                        result.Add(current);
                    }
                }
            }

            // previous always holds the segment seen before current, which the final tail step
            // needs.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }

        if (current == null)
        {
            return result;
        }

        // After the loop the last segment is still open; when text has been collected, its tail
        // string from previous.pqr is compared with PdfNamedAction.b("", 18), and a match adds one
        // to extraLength.
        if (pending.Length != 0 && previous != null)
        {
            string tail = previous.pqr(current.pqw() + current.prd().Width, spacing, ref offset);
            if (tail == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                extraLength++;
            }
            current.pqr(current.pqt() + extraLength);
            current.pqr(pending.ToString() + tail + current.pqu());
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps trailingRun sections as Superscript, leadingRun sections as Subscript and main
    /// sections as Regular, keeps main separators as they are, and drops any other element type.
    /// </summary>
    private ArrayList CollectSegments(bool flag)
    {
        ArrayList segments = new ArrayList();

        if (this.hasTrailingRun)
        {
            foreach (ElementWrapper wrapper in this.trailingRun)
            {
                Section2 section = wrapper.mxf() as Section2;
                if (section != null)
                {
                    segments.Add(new ScriptSegment(section, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.hasLeadingRun)
        {
            foreach (ElementWrapper wrapper in this.leadingRun)
            {
                Section2 section = wrapper.mxf() as Section2;
                if (section != null)
                {
                    segments.Add(new ScriptSegment(section, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementWrapper wrapper in this)
        {
            Section2 section = wrapper.mxf() as Section2;
            if (section != null)
            {
                segments.Add(new ScriptSegment(section, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                SeparatorElement separator = wrapper.mxf() as SeparatorElement;
                if (separator != null)
                {
                    segments.Add(separator);
                }
            }
        }

        // ArrayList.Sort is not stable, so the insertion order above does not dependably decide
        // how equal entries are ordered.
        segments.Sort(segmentComparer);
        return segments;
    }

    /// <summary>
    /// Returns only the wrappers of the two runs, leadingRun first, and never the main elements.
    /// </summary>
    internal SegmentList AllElements()
    {
        SegmentList elements = new SegmentList();
        if (this.hasLeadingRun)
        {
            foreach (ElementWrapper wrapper in this.leadingRun)
            {
                elements.Add(wrapper);
            }
        }
        if (this.hasTrailingRun)
        {
            foreach (ElementWrapper wrapper in this.trailingRun)
            {
                elements.Add(wrapper);
            }
        }
        return elements;
    }

    /// <summary>
    /// With no runs the base text is returned unchanged; otherwise all main and run elements are
    /// passed together to LineLayoutHelper.afce before their texts are joined.
    /// </summary>
    internal override string Text()
    {
        if (!(this.hasLeadingRun | this.hasTrailingRun))
        {
            return base.Text();
        }

        ArrayList elements = new ArrayList();
        for (int index = 0; index < this.wxk(); index++)
        {
            elements.Add(base.__n5feceb66ffc86f38d952786c(index));
        }
        if (this.hasLeadingRun)
        {
            for (int index = 0; index < this.leadingRun.wxk(); index++)
            {
                elements.Add(this.leadingRun.__n5feceb66ffc86f38d952786c(index));
            }
        }
        if (this.hasTrailingRun)
        {
            for (int index = 0; index < this.trailingRun.wxk(); index++)
            {
                elements.Add(this.trailingRun.__n5feceb66ffc86f38d952786c(index));
            }
        }

        LineLayoutHelper.afce(elements);
        StringBuilder text = new StringBuilder();
        for (int index = 0; index < elements.Count; index++)
        {
            text.Append(((Element)elements[index]).Text());
        }
        // This suffix from PdfNamedAction.b is added only on the path with runs, not to the text
        // returned by base.Text().
        text.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        return text.ToString();
    }

    /// <summary>
    /// Comes from wxi() rather than from the bounds field that Bounds() returns.
    /// </summary>
    internal RectangleF ContentBounds()
    {
        return this.wxi();
    }

    /// <summary>
    /// Computes the style lazily and caches it until the next Add or constructor resets it to
    /// Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.style;
    }

    /// <summary>
    /// Prefers the base origin when wxk() is not zero, then the first element of leadingRun, then
    /// the first element of trailingRun, and throws when all three are empty.
    /// </summary>
    internal override PointF Origin()
    {
        int messageKey = 13;
        if (this.wxk() != 0)
        {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (this.hasLeadingRun)
        {
            return this.leadingRun.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        if (this.hasTrailingRun)
        {
            return this.trailingRun.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
    }

    /// <summary>
    /// Moves the line so the base origin lands on origin; for example, going from (40, 15) to (50,
    /// 20) gives an offset of (10, 5), which is applied to the main content, both runs and the
    /// cached bounds.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF origin)
    {
        float offsetX = origin.X - base.__nd4735e3a265e16eee03f5971().X;
        float offsetY = origin.Y - base.__nd4735e3a265e16eee03f5971().Y;
        PointF offset = new PointF(offsetX, offsetY);
        this.wxh(offset);
        if (this.hasLeadingRun)
        {
            this.leadingRun.wxh(offset);
        }
        if (this.hasTrailingRun)
        {
            this.trailingRun.wxh(offset);
        }
        // The cached bounds are shifted by the same offset instead of being recalculated, so they
        // stay aligned with the moved content.
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    internal bool HasLeadingRun()
    {
        return this.hasLeadingRun;
    }

    internal bool HasTrailingRun()
    {
        return this.hasTrailingRun;
    }
}
