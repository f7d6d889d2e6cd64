/*
 * Groups layout elements into a text block that carries two extra element lists, a first run and a
 * second run, beside its own element list. These runs are turned into TextRun objects tagged
 * Superscript and Subscript. Constructors and Accept fill the main list, and AppendToFirstRun and
 * AppendToSecondRun fill the runs. Each of these paths refreshes a cached bounds rectangle through
 * UpdateBounds, which Bounds, Draw and the Location setter rely on. BreakIntoRuns merges all three
 * lists, in comparer order, into positioned text runs. Embedded spaces are inferred from
 * horizontal gaps between runs.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledTextBlock : ElementList
{
    /// <summary>
    /// Copies each element of the source list into the main list, refreshing the cached bounds
    /// after every addition, then resets the style so it is worked out again later.
    /// </summary>
    internal StyledTextBlock(ElementList source)
    {
        for (int i = 0; i < source.Count(); i++)
        {
            ((IElementSink) this).Add(source.GetElement(i));
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    internal StyledTextBlock(ElementItemCollection source)
    {
        foreach (ElementItem item in source)
        {
            ((IElementSink) this).Add(item.GetElement());
            // The item is released only after its element has been added to this block.
            item.Release();
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main list from the ArrayList; bounds and style are then set
    /// up exactly as in the other constructors.
    /// </summary>
    internal StyledTextBlock(ArrayList source) : base(source)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal StyledTextBlock(FlowSource source) : base(source)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements first and outlines the whole block. Then each run present is drawn
    /// and outlined in its own colour, with the first run drawn last so that it sits on top.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        Painter.DrawFrame(context, this.Bounds, Painter.BlockColor);
        if (this.hasSecondRun)
        {
            this.secondRun.Draw(context);
            Painter.DrawFrame(context, this.secondRun.Bounds, Painter.SecondRunColor);
        }
        if (this.hasFirstRun)
        {
            this.firstRun.Draw(context);
            Painter.DrawFrame(context, this.firstRun.Bounds, Painter.FirstRunColor);
        }
    }

    /// <summary>
    /// Merges another element into this block and returns whether its type was handled. A
    /// FlowSource or ElementGroup goes to the base class, and its result is not used. A
    /// StyledTextBlock is taken apart so each of its lists lands in the matching list here. Other
    /// lists and item sources have their elements added to the main list. Any other type is refused
    /// with false and leaves bounds and style untouched.
    /// </summary>
    internal override bool Accept(LayoutElement element)
    {
        bool accepted = true;
        if (element is FlowSource || element is ElementGroup)
        {
            base.Accept(element);
        }
        else
        {
            // This test must come before the ElementList test below, because StyledTextBlock
            // derives from ElementList and would otherwise lose its runs by falling into that
            // branch.
            StyledTextBlock block = element as StyledTextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.Count(); i++)
                {
                    ((IElementSink) this).Add(block.GetElement(i));
                }
                if (block.hasSecondRun)
                {
                    for (int j = 0; j < block.secondRun.Count(); j++)
                    {
                        this.AppendToSecondRun(block.secondRun.GetElement(j));
                    }
                }
                if (block.hasFirstRun)
                {
                    for (int k = 0; k < block.firstRun.Count(); k++)
                    {
                        this.AppendToFirstRun(block.firstRun.GetElement(k));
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
                        ((IElementSink) this).Add(item.GetElement());
                    }
                }
                else
                {
                    ElementItemSource items = element as ElementItemSource;
                    if (items != null)
                    {
                        foreach (ElementItem item in items)
                        {
                            ((IElementSink) this).Add(item.GetElement());
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }
        // Only an accepted merge changes content, so only then are the cached bounds rebuilt and
        // the style reset for recomputation.
        if (accepted)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the first run, creating its list on first use. A FlowSource is stored as is. A
    /// StyledTextBlock is flattened, with its main elements, then its second run, then its first
    /// run, all into this first run. Any other type throws InvalidOperationException.
    /// </summary>
    internal void AppendToFirstRun(LayoutElement element)
    {
        // The flag is raised before the type check, so it is already set when the exception is
        // thrown.
        this.hasFirstRun = true;
        if (this.firstRun == null)
        {
            this.firstRun = new ElementList();
        }
        if (element is FlowSource)
        {
            ((IElementSink) this.firstRun).Add(element);
        }
        else
        {
            if (!(element is StyledTextBlock))
            {
                throw new InvalidOperationException(Pdf3DAnnotation.DecryptString("", 0));
            }
            StyledTextBlock block = (StyledTextBlock) element;
            for (int i = 0; i < block.Count(); i++)
            {
                ((IElementSink) this.firstRun).Add(block.GetElement(i));
            }
            if (block.hasSecondRun)
            {
                for (int j = 0; j < block.secondRun.Count(); j++)
                {
                    ((IElementSink) this.firstRun).Add(block.secondRun.GetElement(j));
                }
            }
            if (block.hasFirstRun)
            {
                for (int k = 0; k < block.firstRun.Count(); k++)
                {
                    ((IElementSink) this.firstRun).Add(block.firstRun.GetElement(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AppendToFirstRun that targets the second run, with the same flattening order and
    /// the same exception for types other than FlowSource and StyledTextBlock.
    /// </summary>
    internal void AppendToSecondRun(LayoutElement element)
    {
        this.hasSecondRun = true;
        if (this.secondRun == null)
        {
            this.secondRun = new ElementList();
        }
        if (element is FlowSource)
        {
            ((IElementSink) this.secondRun).Add(element);
        }
        else
        {
            if (!(element is StyledTextBlock))
            {
                throw new InvalidOperationException(Pdf3DAnnotation.DecryptString("", 12));
            }
            StyledTextBlock block = (StyledTextBlock) element;
            for (int i = 0; i < block.Count(); i++)
            {
                ((IElementSink) this.secondRun).Add(block.GetElement(i));
            }
            if (block.hasSecondRun)
            {
                for (int j = 0; j < block.secondRun.Count(); j++)
                {
                    ((IElementSink) this.secondRun).Add(block.secondRun.GetElement(j));
                }
            }
            if (block.hasFirstRun)
            {
                for (int k = 0; k < block.firstRun.Count(); k++)
                {
                    ((IElementSink) this.secondRun).Add(block.firstRun.GetElement(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Rebuilds the cached bounds: the base recalculates its own extent, then the rectangle is
    /// widened to cover run elements. First-run elements may extend it upward, left and right.
    /// Second-run elements may extend it downward, left and right.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        this.bounds = RectangleFactory.Create();
        if (this.hasFirstRun)
        {
            for (int i = 0; i < this.firstRun.Count(); i++)
            {
                System.Drawing.RectangleF runBounds = this.firstRun.GetElement(i).Bounds;
                if (this.bounds.Top > runBounds.Top)
                {
                    // Height is grown before Y moves up, so Bottom stays put; for example, a top
                    // of 100 with height 20 and a run top of 92 becomes Y 92, height 28, bottom
                    // still 120.
                    this.bounds.Height += this.bounds.Top - runBounds.Top;
                    this.bounds.Y = runBounds.Y;
                }
                if (this.bounds.Left > runBounds.Left)
                {
                    // Width grows before X moves left so that Right is unchanged; the Right check
                    // below then sees the updated edge.
                    this.bounds.Width += this.bounds.Left - runBounds.Left;
                    this.bounds.X = runBounds.X;
                }
                if (this.bounds.Right < runBounds.Right)
                {
                    this.bounds.Width += runBounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasSecondRun)
        {
            for (int j = 0; j < this.secondRun.Count(); j++)
            {
                System.Drawing.RectangleF runBounds = this.secondRun.GetElement(j).Bounds;
                // Second-run elements never move the top edge, only the bottom, so the rectangle
                // grows downward without changing Y.
                if (this.bounds.Bottom < runBounds.Bottom)
                {
                    this.bounds.Height += runBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > runBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - runBounds.Left;
                    this.bounds.X = runBounds.X;
                }
                if (this.bounds.Right < runBounds.Right)
                {
                    this.bounds.Width += runBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Derives the block style from the main list only, weighting each element by its text length.
    /// An element with several style flags counts toward each of them. Any style covering more than
    /// styleThreshold of all characters is ORed into the stored style. If none qualifies, the style
    /// becomes Mixed. For example, 8 regular characters out of 10 gives 0.8, so Regular; 7 out of
    /// 10 is 0.7, which is not above 0.7, so Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            if ((this.GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += this.GetElement(i).Text.Length;
            }
            if ((this.GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += this.GetElement(i).Text.Length;
            }
            if ((this.GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += this.GetElement(i).Text.Length;
            }
            totalLength += this.GetElement(i).Text.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With no characters the float division gives NaN, no comparison below succeeds, and
            // the style ends up Mixed.
            shares[j] /= totalLength;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            if (shares[k] > styleThreshold)
            {
                switch (k)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        flag = true;
                        break;

                    case 1:
                        this.style |= FontStyle.Bold;
                        flag = true;
                        break;

                    case 2:
                        this.style |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the rectangle kept by UpdateBounds and the Location setter, which includes the runs,
    /// not just the main list.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Converts the block into an ArrayList of TextRun and ElementGroup entries in comparer order.
    /// A TextRun whose successor continues from it has its text carried forward and prefixed to
    /// that successor. Spaces computed from gaps are inserted between runs, and their count is
    /// added to the character count. An empty block yields an empty list.
    /// </summary>
    internal ArrayList BreakIntoRuns(bool keepFormatting, RecognitionMode mode, float startPosition, float spacingBase)
    {
        ArrayList list = new ArrayList();
        if (this.IsEmpty())
        {
            return list;
        }
        ArrayList runs = this.CollectRuns(keepFormatting);
        StringBuilder text = new StringBuilder(this.Count());
        // current is the run waiting to be emitted, text accumulates carried-forward text plus
        // spacing, and addedLength counts the inserted spacing characters that are added to the
        // character count.
        TextRun current = null;
        TextRun previous = null;
        int addedLength = 0;
        float position = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun run = runs[index] as TextRun;
            if (run == null)
            {
                ElementGroup group = runs[index] as ElementGroup;
                if (group != null)
                {
                    // A group closes the pending run: its text and, in the default recognition
                    // mode, trailing spaces up to the group are applied. Then the run and the
                    // group are both emitted and all accumulators start fresh.
                    if (current != null)
                    {
                        text.Append(current.GetText());
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap runs to the group's right edge and is measured in character
                            // widths of the pending run.
                            float gap = group.Bounds.Right - current.GetBounds().Right;
                            float charWidth = current.GetCharWidth();
                            double ratio = gap / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int) Math.Floor(ratio);
                                // A fractional part above 0.6 rounds up: a gap of 27 with width 10
                                // gives ratio 2.7 and 3 spaces, 25 gives 2.5 and 2 spaces, and 5
                                // gives 0.5 and none because the ratio is not above 0.6.
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.SetText(text.ToString());
                        current.SetCharacterCount(current.GetCharacterCount() + addedLength);
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }
                        list.Add(current);
                    }
                    previous = null;
                    current = null;
                    list.Add(group);
                    text.Length = 0;
                    addedLength = 0;
                }
            }
            else
            {
                // Only the very first entry gets leading spaces measured from the caller's
                // startPosition; later runs are spaced from the run before them.
                if (index == 0)
                {
                    string leading = run.GetLeadingSpaces(startPosition, spacingBase, ref position);
                    if (leading.Length > 0)
                    {
                        run.SetText(string.Concat(leading, run.GetText()));
                    }
                }
                if (current != null)
                {
                    text.Append(current.GetText());
                    // Spacing is measured from the pending run's right edge, its left plus its
                    // width, to this run, and is counted even when the two are merged.
                    string spacing = run.GetLeadingSpaces(current.GetLeft() + current.GetSize().Width, spacingBase, ref position);
                    addedLength += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        text.Append(spacing);
                    }
                    // When the new run does not continue the pending one, the pending run gets all
                    // accumulated text and its adjusted count and is emitted. Otherwise the text
                    // stays in the builder and is carried into a later run.
                    if (!run.ContinuesFrom(current))
                    {
                        current.SetText(text.ToString());
                        current.SetCharacterCount(current.GetCharacterCount() + addedLength);
                        text.Length = 0;
                        addedLength = 0;
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }
                        list.Add(current);
                    }
                }
            }
            // previous keeps the last run that was pending, needed for the final spacing after the
            // loop.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // current is null when the last entry was a group, which was already emitted.
        if (current == null)
        {
            return list;
        }
        if (text.Length != 0 && previous != null)
        {
            string spacing = previous.GetLeadingSpaces(current.GetLeft() + current.GetSize().Width, spacingBase, ref position);
            // A spacing result equal to this fixed comparison string counts one more character
            // toward the final run's count.
            if (spacing == Pdf3DAnnotation.DecryptString("", 10))
            {
                addedLength++;
            }
            current.SetCharacterCount(current.GetCharacterCount() + addedLength);
            // Carried-forward text and spacing are prefixed to the last run's own text before it
            // is emitted.
            current.SetText(string.Concat(text.ToString(), spacing, current.GetText()));
        }
        list.Add(current);
        return list;
    }

    /// <summary>
    /// Builds the unsorted mix of TextRun and ElementGroup entries, first-run sources as
    /// Superscript, second-run sources as Subscript and main sources as Regular. Main-list elements
    /// that are neither type are dropped. The shared comparer then orders the mix, so it has to
    /// handle both entry types.
    /// </summary>
    private ArrayList CollectRuns(bool keepFormatting)
    {
        ArrayList list = new ArrayList();
        if (this.hasFirstRun)
        {
            foreach (ElementItem item in this.firstRun)
            {
                FlowSource source = item.GetElement() as FlowSource;
                if (source != null)
                {
                    list.Add(new TextRun(source, keepFormatting, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSecondRun)
        {
            foreach (ElementItem item in this.secondRun)
            {
                FlowSource source = item.GetElement() as FlowSource;
                if (source != null)
                {
                    list.Add(new TextRun(source, keepFormatting, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementItem item in this)
        {
            FlowSource source = item.GetElement() as FlowSource;
            if (source != null)
            {
                list.Add(new TextRun(source, keepFormatting, SuperscriptStateEnum.Regular));
            }
            else
            {
                ElementGroup group = item.GetElement() as ElementGroup;
                if (group != null)
                {
                    list.Add(group);
                }
            }
        }
        list.Sort(runComparer);
        return list;
    }

    /// <summary>
    /// Returns the items of the second run followed by those of the first run. The main list is not
    /// included, and a block with no runs yields an empty collection.
    /// </summary>
    internal ElementItemCollection Flatten()
    {
        ElementItemCollection items = new ElementItemCollection();
        if (this.hasSecondRun)
        {
            foreach (ElementItem item in this.secondRun)
            {
                items.Add(item);
            }
        }
        if (!this.hasFirstRun)
        {
            return items;
        }
        foreach (ElementItem item in this.firstRun)
        {
            items.Add(item);
        }
        return items;
    }

    /// <summary>
    /// With any run present, all elements from the three lists are sorted by position, their texts
    /// are joined and a fixed suffix is appended. Without runs the base text is returned unchanged.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (this.hasSecondRun || this.hasFirstRun)
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < this.Count(); i++)
                {
                    list.Add(this.GetElement(i));
                }
                if (this.hasSecondRun)
                {
                    for (int j = 0; j < this.secondRun.Count(); j++)
                    {
                        list.Add(this.secondRun.GetElement(j));
                    }
                }
                if (this.hasFirstRun)
                {
                    for (int k = 0; k < this.firstRun.Count(); k++)
                    {
                        list.Add(this.firstRun.GetElement(k));
                    }
                }
                ElementOrdering.SortByPosition(list);
                StringBuilder builder = new StringBuilder();
                for (int m = 0; m < list.Count; m++)
                {
                    builder.Append(((LayoutElement) list[m]).Text);
                }
                builder.Append(Pdf3DAnnotation.DecryptString("", 15));
                return builder.ToString();
            }
            return base.Text;
        }
    }

    /// <summary>
    /// Computes the style lazily whenever the stored value equals the enum default; constructors
    /// and Accept reset it so later reads reflect the current content.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (this.style == default(FontStyle))
            {
                this.ComputeStyle();
            }
            return this.style;
        }
    }

    /// <summary>
    /// Uses the main list's location when it has elements, falling back to the first element of the
    /// second run, then of the first run. If no list has anything, the getter throws
    /// InvalidOperationException.
    /// </summary>
    internal override System.Drawing.PointF Location
    {
        get
        {
            if (this.Count() > 0)
            {
                return base.Location;
            }
            if (this.hasSecondRun)
            {
                return this.secondRun.GetElement(0).Location;
            }
            if (this.hasFirstRun)
            {
                return this.firstRun.GetElement(0).Location;
            }
            this.Count();
            throw new InvalidOperationException(Pdf3DAnnotation.DecryptString("", 11));
        }
        set
        {
            // The shift is measured from the main list's location, and the same shift is applied
            // to both runs and to the cached bounds so they stay aligned without a full
            // UpdateBounds.
            System.Drawing.PointF offset = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(offset);
            if (this.hasSecondRun)
            {
                this.secondRun.Offset(offset);
            }
            if (this.hasFirstRun)
            {
                this.firstRun.Offset(offset);
            }
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// Reports whether AppendToSecondRun, directly or through Accept, has been called on this
    /// block.
    /// </summary>
    internal bool HasSecondRun
    {
        get
        {
            return this.hasSecondRun;
        }
    }

    /// <summary>
    /// Reports whether AppendToFirstRun, directly or through Accept, has been called on this block.
    /// </summary>
    internal bool HasFirstRun
    {
        get
        {
            return this.hasFirstRun;
        }
    }

    /// <summary>
    /// styleThreshold is the share a style must exceed in ComputeStyle, and runComparer orders the
    /// entries built by CollectRuns.
    /// </summary>
    static StyledTextBlock()
    {
        styleThreshold = 0.7f;
        runComparer = TextRun.CreateComparer();
    }
}
