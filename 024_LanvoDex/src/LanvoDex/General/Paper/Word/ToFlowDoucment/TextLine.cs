/*
 * Holds one line of page elements: a main list of text and graphic elements, plus optional left
 * and right side groups that become superscript and subscript segments when the line is split up.
 * Every constructor, merge and append ends by recomputing a layout rectangle that covers the main
 * elements and both side groups, and Bounds returns that rectangle instead of the base one. The
 * font style is computed lazily from character counts, and the constructors and each successful
 * merge reset it to Undefined. WrapToWidth sorts the line into script segments and graphics, joins
 * consecutive pieces of one run into a single text, and inserts spacing strings between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Drawing2D;
using LanvoDex;


namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    internal partial class TextLine : ElementGroup
    {
        /// <summary>
        /// Copies the group's elements one at a time and recomputes the layout bounds after each
        /// addition.
        /// </summary>
        internal TextLine(ElementGroup group)
        {
            for (int i = 0; i < group.ElementCount(); i++)
            {
                this.AddElement(group.ElementAt(i));
                this.UpdateBounds();
            }
            this.fontStyle = PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Each run's element is added and then measured before the bounds are recomputed, so the
        /// run's size is current when the rectangle is rebuilt.
        /// </summary>
        internal TextLine(RunList runs)
        {
            foreach (ElementWrapper run in runs)
            {
                this.AddElement(run.Element);
                run.Measure();
                this.UpdateBounds();
            }
            this.fontStyle = PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// The base constructor adds the elements, so only the layout bounds and the cached style
        /// need setting here.
        /// </summary>
        internal TextLine(ArrayList elements) : base(elements)
        {
            this.UpdateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
        }

        internal TextLine(TextElement element) : base(element)
        {
            this.UpdateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// The base draws the main elements; the line's layout bounds and each side group's bounds
        /// are then outlined with separate pens, with the side groups drawn after the main content.
        /// </summary>
        internal override void Render(RenderContext context)
        {
            base.Render(context);
            DrawHelper.DrawBounds(context, this.Bounds, DrawHelper.LinePen);
            if (this.hasRightElements)
            {
                this.rightElements.Render(context);
                DrawHelper.DrawBounds(context, this.rightElements.Bounds, DrawHelper.RightPen);
            }
            if (this.hasLeftElements)
            {
                this.leftElements.Render(context);
                DrawHelper.DrawBounds(context, this.leftElements.Bounds, DrawHelper.LeftPen);
            }
        }

        /// <summary>
        /// Text and graphic elements go to the base merge; a TextLine adds its main elements here
        /// and carries its side groups into this line's matching side groups; any other
        /// ElementGroup or ItemSequence is flattened into the main list. Any other type leaves the
        /// line untouched and returns false. After the base merge, true is returned whatever the
        /// base call produced.
        /// </summary>
        internal override bool MergeElement(LayoutElement element)
        {
            bool merged = true;
            if (element is TextElement || element is GraphicElement)
            {
                base.MergeElement(element);
            }
            else
            {
                TextLine line = element as TextLine;
                if (line != null)
                {
                    for (int i = 0; i < line.ElementCount(); i++)
                    {
                        this.AddElement(line.ElementAt(i));
                    }
                    if (line.hasRightElements)
                    {
                        for (int j = 0; j < line.rightElements.ElementCount(); j++)
                        {
                            this.AppendRight(line.rightElements.ElementAt(j));
                        }
                    }
                    if (line.hasLeftElements)
                    {
                        for (int k = 0; k < line.leftElements.ElementCount(); k++)
                        {
                            this.AppendLeft(line.leftElements.ElementAt(k));
                        }
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementWrapper item in group)
                        {
                            this.AddElement(item.Element);
                        }
                    }
                    else
                    {
                        ItemSequence sequence = element as ItemSequence;
                        if (sequence != null)
                        {
                            foreach (ElementWrapper item in sequence)
                            {
                                this.AddElement(item.Element);
                            }
                        }
                        else
                        {
                            merged = false;
                        }
                    }
                }
            }
            // A successful merge rebuilds the layout rectangle and clears the cached style, so the
            // next Style read recomputes it over the new mix of elements.
            if (merged)
            {
                this.UpdateBounds();
                this.fontStyle = PageElement.FontStyle.Undefined;
            }
            return merged;
        }

        /// <summary>
        /// A TextElement is added as is. A TextLine is flattened, so its main, right and left
        /// elements all land in this line's left group and the incoming line's side split is lost.
        /// Any other element type throws.
        /// </summary>
        internal void AppendLeft(LayoutElement element)
        {
            this.hasLeftElements = true;
            if (this.leftElements == null)
            {
                this.leftElements = new ElementGroup();
            }
            if (element is TextElement)
            {
                this.leftElements.AddElement(element);
            }
            else if (element is TextLine)
            {
                TextLine line = (TextLine) element;
                for (int i = 0; i < line.ElementCount(); i++)
                {
                    this.leftElements.AddElement(line.ElementAt(i));
                }
                if (line.hasRightElements)
                {
                    for (int j = 0; j < line.rightElements.ElementCount(); j++)
                    {
                        this.leftElements.AddElement(line.rightElements.ElementAt(j));
                    }
                }
                if (line.hasLeftElements)
                {
                    for (int k = 0; k < line.leftElements.ElementCount(); k++)
                    {
                        this.leftElements.AddElement(line.leftElements.ElementAt(k));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("");
            }
            // Grows the layout rectangle to cover the new left element.
            this.UpdateBounds();
        }

        /// <summary>
        /// Mirrors AppendLeft: text is added directly, and a TextLine's main, left and right
        /// elements are all put into this line's right group.
        /// </summary>
        internal void AppendRight(LayoutElement element)
        {
            this.hasRightElements = true;
            if (this.rightElements == null)
            {
                this.rightElements = new ElementGroup();
            }
            if (element is TextElement)
            {
                this.rightElements.AddElement(element);
            }
            else if (element is TextLine)
            {
                TextLine line = (TextLine) element;
                for (int i = 0; i < line.ElementCount(); i++)
                {
                    this.rightElements.AddElement(line.ElementAt(i));
                }
                if (line.hasRightElements)
                {
                    for (int j = 0; j < line.rightElements.ElementCount(); j++)
                    {
                        this.rightElements.AddElement(line.rightElements.ElementAt(j));
                    }
                }
                if (line.hasLeftElements)
                {
                    for (int k = 0; k < line.leftElements.ElementCount(); k++)
                    {
                        this.rightElements.AddElement(line.leftElements.ElementAt(k));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("");
            }
            this.UpdateBounds();
        }

        /// <summary>
        /// Starts from the base bounds and widens them to enclose the side groups. Example: base
        /// Y=100, height 20 (bottom 120); a left element with top 95 gives Y=95, height 25; a right
        /// element with bottom 130 then adds 10, giving height 35.
        /// </summary>
        private void UpdateBounds()
        {
            this.layoutBounds = base.Bounds;
            int i;
            // Left elements can raise the top and push out the left or right edge, but they never
            // lower the bottom.
            if (this.hasLeftElements)
            {
                for (i = 0; i < this.leftElements.ElementCount(); i++)
                {
                    if (this.layoutBounds.Top > this.leftElements.ElementAt(i).Bounds.Top)
                    {
                        this.layoutBounds.Height += this.layoutBounds.Top - this.leftElements.ElementAt(i).Bounds.Top;
                        this.layoutBounds.Y = this.leftElements.ElementAt(i).Bounds.Y;
                    }
                    if (this.layoutBounds.Left > this.leftElements.ElementAt(i).Bounds.Left)
                    {
                        this.layoutBounds.Width += this.layoutBounds.Left - this.leftElements.ElementAt(i).Bounds.Left;
                        this.layoutBounds.X = this.leftElements.ElementAt(i).Bounds.X;
                    }
                    if (this.layoutBounds.Right < this.leftElements.ElementAt(i).Bounds.Right)
                    {
                        this.layoutBounds.Width += this.leftElements.ElementAt(i).Bounds.Right - this.layoutBounds.Right;
                    }
                }
            }
            // Right elements can lower the bottom and push out either side edge, but they never
            // raise the top.
            if (this.hasRightElements)
            {
                for (i = 0; i < this.rightElements.ElementCount(); i++)
                {
                    if (this.layoutBounds.Bottom < this.rightElements.ElementAt(i).Bounds.Bottom)
                    {
                        this.layoutBounds.Height += this.rightElements.ElementAt(i).Bounds.Bottom - this.layoutBounds.Bottom;
                    }
                    if (this.layoutBounds.Left > this.rightElements.ElementAt(i).Bounds.Left)
                    {
                        this.layoutBounds.Width += this.layoutBounds.Left - this.rightElements.ElementAt(i).Bounds.Left;
                        this.layoutBounds.X = this.rightElements.ElementAt(i).Bounds.X;
                    }
                    if (this.layoutBounds.Right < this.rightElements.ElementAt(i).Bounds.Right)
                    {
                        this.layoutBounds.Width += this.rightElements.ElementAt(i).Bounds.Right - this.layoutBounds.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Each flag's share is the number of characters carrying that flag divided by all
        /// characters in the main elements. A share above RatioThreshold sets the flag. Example: 8
        /// regular characters out of 10 gives 0.8, so Regular is set; 7 out of 10 gives exactly
        /// 0.7, which is not above the threshold.
        /// </summary>
        private void DetermineFontStyle()
        {
            float[] ratios = new float[3];
            int totalLength = 0;
            for (int i = 0; i < this.ElementCount(); i++)
            {
                // The three tests are independent, so one element whose style has several flags
                // counts toward several shares.
                if ((this.ElementAt(i).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
                {
                    ratios[0] += this.ElementAt(i).Text.Length;
                }
                if ((this.ElementAt(i).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
                {
                    ratios[1] += this.ElementAt(i).Text.Length;
                }
                if ((this.ElementAt(i).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
                {
                    ratios[2] += this.ElementAt(i).Text.Length;
                }
                totalLength += this.ElementAt(i).Text.Length;
            }
            for (int j = 0; j < 3; j++)
            {
                ratios[j] /= totalLength;
            }
            bool found = false;
            for (int k = 0; k < 3; k++)
            {
                if (ratios[k] > RatioThreshold)
                {
                    switch (k)
                    {
                        case 0:
                            this.fontStyle |= PageElement.FontStyle.Regular;
                            found = true;
                            break;

                        case 1:
                            this.fontStyle |= PageElement.FontStyle.Bold;
                            found = true;
                            break;

                        case 2:
                            this.fontStyle |= PageElement.FontStyle.Italic;
                            found = true;
                            break;
                    }
                }
            }
            // If no share passes the threshold, the style becomes Mixed rather than any single
            // flag.
            if (!found)
            {
                this.fontStyle = PageElement.FontStyle.Mixed;
            }
        }

        /// <summary>
        /// Returns the rectangle kept by UpdateBounds and the Location setter, which also covers
        /// the side groups.
        /// </summary>
        internal override RectangleF Bounds
        {
            get
            {
                return this.layoutBounds;
            }
        }

        /// <summary>
        /// Returns an ordered list of ScriptSegment and GraphicElement items. A segment's text
        /// gains the text and spacing of any earlier segments of the same run. An empty line
        /// returns an empty list.
        /// </summary>
        internal ArrayList WrapToWidth(bool preserveStyle, RecognitionMode mode, float startX, float spaceWidth)
        {
            ArrayList result = new ArrayList();
            if (this.IsEmpty())
            {
                return result;
            }
            ArrayList items = this.BuildSegments(preserveStyle);
            StringBuilder pending = new StringBuilder(this.ElementCount());
            ScriptSegment current = null;
            ScriptSegment previous = null;
            // Counts the spacing characters added to pending since the last flush, and is added to
            // the flushed segment's PaddingCount. The carry value is passed by reference through
            // every GetSpacing call, so it is shared across the whole line.
            int padding = 0;
            float carry = 0f;
            for (int index = 0; index < items.Count; index++)
            {
                ScriptSegment segment = items[index] as ScriptSegment;
                if (segment == null)
                {
                    GraphicElement graphic = items[index] as GraphicElement;
                    if (graphic != null)
                    {
                        // A graphic ends the text in progress: the held segment receives the
                        // accumulated text and is emitted before the graphic itself.
                        if (current != null)
                        {
                            pending.Append(current.Text);
                            // In Union mode, the gap up to the graphic's right edge is measured in
                            // average character widths. Example: 25 units at 10 per character
                            // gives 2.5, so the floor is 2 and the fraction 0.5 does not exceed
                            // 0.6, which yields 2 spaces; 2.7 yields 3; 0.5 yields none.
                            if (mode == RecognitionMode.Union)
                            {
                                StringBuilder spaces = new StringBuilder();
                                double ratio = (graphic.Bounds.Right - current.Bounds.Right) / current.AverageCharWidth;
                                if (ratio > 0.6f)
                                {
                                    int whole = (int) Math.Floor(ratio);
                                    int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                    for (int k = 0; k < count; k++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                pending.Append(spaces.ToString());
                            }
                            current.Text = pending.ToString();
                            current.PaddingCount = current.PaddingCount + padding;
                            if (current.ScriptState != PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.Baseline = segment.Baseline;
                            }
                            result.Add(current);
                        }
                        // After a graphic there is no held or previous segment, so the next text
                        // segment starts a fresh run.
                        previous = null;
                        current = null;
                        result.Add(graphic);
                        pending.Length = 0;
                        padding = 0;
                    }
                }
                else
                {
                    // Only the very first item gets leading spacing measured from startX. If the
                    // first item is a graphic, no leading spacing is added.
                    if (index == 0)
                    {
                        string leading = segment.GetSpacing(startX, spaceWidth, ref carry);
                        if (leading.Length > 0)
                        {
                            segment.Text = string.Concat(leading, segment.Text);
                        }
                    }
                    if (current != null)
                    {
                        pending.Append(current.Text);
                        // The gap is measured from the right edge of the held segment, which is
                        // its left plus its width.
                        string gap = segment.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref carry);
                        padding += gap.Length;
                        if (gap.Length > 0)
                        {
                            pending.Append(gap);
                        }
                        // While segments belong to the same run, pending keeps growing and the
                        // held segment is simply replaced below. The text is only written out when
                        // the run changes.
                        if (!segment.IsSameRun(current))
                        {
                            current.Text = pending.ToString();
                            current.PaddingCount = current.PaddingCount + padding;
                            pending.Length = 0;
                            padding = 0;
                            // A superscript or subscript segment takes the baseline of the segment
                            // that follows it.
                            if (current.ScriptState != PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.Baseline = segment.Baseline;
                            }
                            result.Add(current);
                        }
                    }
                }
                // previous remembers the segment held before the current one. Because segment is
                // null when the item was a graphic, current is then cleared.
                if (current != null)
                {
                    previous = current;
                }
                current = segment;
            }
            // The last held segment is always emitted. If same-run text is still pending, it is
            // joined to the segment's own text, with a gap between them.
            if (current != null)
            {
                if (pending.Length != 0 && previous != null)
                {
                    string gap = previous.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref carry);
                    // An empty gap still counts as one padding character.
                    if (gap == "")
                    {
                        padding++;
                    }
                    current.PaddingCount = current.PaddingCount + padding;
                    current.Text = string.Concat(pending.ToString(), gap, current.Text);
                }
                result.Add(current);
            }
            return result;
        }

        /// <summary>
        /// Left-group text becomes superscript segments, right-group text becomes subscript
        /// segments, and main text becomes regular segments. Main graphics are kept as they are,
        /// and graphics in the side groups are dropped.
        /// </summary>
        private ArrayList BuildSegments(bool preserveStyle)
        {
            ArrayList segments = new ArrayList();
            TextElement text = null;
            GraphicElement graphic = null;
            if (this.hasLeftElements)
            {
                foreach (ElementWrapper item in this.leftElements)
                {
                    text = item.Element as TextElement;
                    if (text != null)
                    {
                        segments.Add(new ScriptSegment(text, preserveStyle, PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (this.hasRightElements)
            {
                foreach (ElementWrapper item in this.rightElements)
                {
                    text = item.Element as TextElement;
                    if (text != null)
                    {
                        segments.Add(new ScriptSegment(text, preserveStyle, PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (ElementWrapper item in this)
            {
                text = item.Element as TextElement;
                if (text != null)
                {
                    segments.Add(new ScriptSegment(text, preserveStyle, PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    graphic = item.Element as GraphicElement;
                    if (graphic != null)
                    {
                        segments.Add(graphic);
                    }
                }
            }
            // The combined list is ordered by the comparer that ScriptSegment.CreateComparer
            // builds, so side and main pieces interleave by that order rather than by the order
            // they were collected in.
            segments.Sort(SortComparer);
            return segments;
        }

        /// <summary>
        /// Yields only the side-group wrappers, right group first and then left, and never the main
        /// elements. With no side groups, the list is empty.
        /// </summary>
        internal RunList Runs
        {
            get
            {
                RunList runs = new RunList();
                if (this.hasRightElements)
                {
                    foreach (ElementWrapper item in this.rightElements)
                    {
                        runs.Add(item);
                    }
                }
                if (this.hasLeftElements)
                {
                    foreach (ElementWrapper item in this.leftElements)
                    {
                        runs.Add(item);
                    }
                }
                return runs;
            }
        }

        /// <summary>
        /// When side groups exist, all elements from the main list and both groups are sorted by
        /// ElementSorter and their texts concatenated. Otherwise the base text is used.
        /// </summary>
        internal override string Text
        {
            get
            {
                string text;
                if (this.hasRightElements || this.hasLeftElements)
                {
                    ArrayList elements = new ArrayList();
                    for (int i = 0; i < this.ElementCount(); i++)
                    {
                        elements.Add(this.ElementAt(i));
                    }
                    if (this.hasRightElements)
                    {
                        for (int j = 0; j < this.rightElements.ElementCount(); j++)
                        {
                            elements.Add(this.rightElements.ElementAt(j));
                        }
                    }
                    if (this.hasLeftElements)
                    {
                        for (int k = 0; k < this.leftElements.ElementCount(); k++)
                        {
                            elements.Add(this.leftElements.ElementAt(k));
                        }
                    }
                    ElementSorter.Sort(elements);
                    StringBuilder builder = new StringBuilder();
                    for (int l = 0; l < elements.Count; l++)
                    {
                        builder.Append(((LayoutElement) elements[l]).Text);
                    }
                    builder.Append("");
                    text = builder.ToString();
                    return text;
                }
                return base.Text;
            }
        }

        /// <summary>
        /// The style is computed on first read after a reset, and the cached value is returned
        /// until the next constructor or merge resets it.
        /// </summary>
        internal override PageElement.FontStyle Style
        {
            get
            {
                if (this.fontStyle == PageElement.FontStyle.Undefined)
                {
                    this.DetermineFontStyle();
                }
                return this.fontStyle;
            }
        }

        /// <summary>
        /// Falls back from the main elements to the first right element, then to the first left
        /// element. A line with no elements at all throws.
        /// </summary>
        internal override System.Drawing.PointF Location
        {
            get
            {
                if (this.ElementCount() > 0)
                {
                    return base.Location;
                }
                if (this.hasRightElements)
                {
                    return this.rightElements.ElementAt(0).Location;
                }
                if (this.hasLeftElements)
                {
                    return this.leftElements.ElementAt(0).Location;
                }
                throw new InvalidOperationException("");
            }
            // The offset is taken from the base location of the main elements and applied to the
            // main list and both side groups. The layout rectangle is shifted by the same amount,
            // not recomputed, so it keeps covering the side groups.
            set
            {
                PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
                this.Translate(offset);
                if (this.hasRightElements)
                {
                    this.rightElements.Translate(offset);
                }
                if (this.hasLeftElements)
                {
                    this.leftElements.Translate(offset);
                }
                this.layoutBounds.X += offset.X;
                this.layoutBounds.Y += offset.Y;
            }
        }

        internal bool HasRightElements
        {
            get
            {
                return this.hasRightElements;
            }
        }

        internal bool HasLeftElements
        {
            get
            {
                return this.hasLeftElements;
            }
        }

        /// <summary>
        /// Sets the share a style flag must exceed in DetermineFontStyle, and builds the single
        /// comparer that BuildSegments uses to sort segments.
        /// </summary>
        static TextLine()
        {
            RatioThreshold = 0.7f;
            SortComparer = ScriptSegment.CreateComparer();
        }
    }
}
