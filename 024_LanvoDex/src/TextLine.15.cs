/*
 * Represents one line of recognized text as a group of flow elements, plus a head group of
 * superscript runs and a tail group of subscript runs kept apart from the main runs. The
 * constructors and AddElement fill the main group, BuildHead and BuildTail fill the side groups,
 * and after adding they recompute lineBounds so it covers all three groups. The dominant font
 * style is worked out lazily from the main runs and cached until the content changes. Wrap merges
 * the runs of all three groups, ordered by FragmentComparer, into text fragments joined by
 * computed gap text, with inline elements kept as separate entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementGroup
{
    /// <summary>
    /// Copies only the main elements of the given group, so if it is itself a TextLine its head and
    /// tail are not carried over. With an empty group the loop never runs and RecalculateBounds is
    /// not called.
    /// </summary>
    internal TextLine(ElementGroup group)
    {
        for (int i = 0; i < group.Count; i++)
        {
            this.Add(group.GetElement(i));
            this.RecalculateBounds();
        }
        // Undefined tells the Style getter to run DetectStyle on first access.
        this.cachedStyle = FontStyle.Undefined;
    }

    internal TextLine(WrapperList wrappers)
    {
        foreach (ElementWrapper current in wrappers)
        {
            this.Add(current.Element);
            // Each wrapper is released only after its element has been added to this line.
            current.Release();
            this.RecalculateBounds();
        }
        this.cachedStyle = FontStyle.Undefined;
    }

    internal TextLine(ArrayList elements) : base(elements)
    {
        this.RecalculateBounds();
        this.cachedStyle = FontStyle.Undefined;
    }

    internal TextLine(TextRun run) : base((FlowElement)run)
    {
        this.RecalculateBounds();
        this.cachedStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements, then the line's combined bounds, then each side group that exists
    /// with its own pen, so the outlines show how far head and tail widen the line.
    /// </summary>
    internal override void Draw(PaintContext context)
    {
        base.Draw(context);
        BoundsPainter.DrawRectangle(context, this.Bounds, BoundsPainter.LinePen);
        if (this.hasTail)
        {
            this.tailGroup.Draw(context);
            BoundsPainter.DrawRectangle(context, this.tailGroup.Bounds, BoundsPainter.TailPen);
        }
        if (this.hasHead)
        {
            this.headGroup.Draw(context);
            BoundsPainter.DrawRectangle(context, this.headGroup.Bounds, BoundsPainter.HeadPen);
        }
    }

    /// <summary>
    /// Returns false without changing anything when the element is of no accepted kind. The
    /// TextLine test has to come before the ElementGroup test: a TextLine is also an ElementGroup,
    /// and if the order were swapped its head and tail would be lost.
    /// </summary>
    internal override bool AddElement(FlowElement element)
    {
        bool result = true;
        if (element is TextRun || element is InlineElement)
        {
            base.AddElement(element);
        }
        else
        {
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.Count; i++)
                {
                    this.Add(line.GetElement(i));
                }
                // Side groups of the merged line stay side groups here instead of joining the main
                // runs.
                if (line.hasTail)
                {
                    for (int j = 0; j < line.tailGroup.Count; j++)
                    {
                        this.BuildTail(line.tailGroup.GetElement(j));
                    }
                }
                if (line.hasHead)
                {
                    for (int k = 0; k < line.headGroup.Count; k++)
                    {
                        this.BuildHead(line.headGroup.GetElement(k));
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
                        this.Add(item.Element);
                    }
                }
                else
                {
                    TextBlock block = element as TextBlock;
                    if (block != null)
                    {
                        foreach (ElementWrapper item2 in block)
                        {
                            this.Add(item2.Element);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        // Bounds and the cached style are reset only after a successful add, because new main runs
        // can change both.
        if (result)
        {
            this.RecalculateBounds();
            this.cachedStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Adds superscript content, creating the head group on first use. A TextLine argument is
    /// flattened, so its main, tail and head elements all land in this head group. Any type other
    /// than TextRun or TextLine throws. The cached style is not reset, since DetectStyle reads only
    /// the main elements.
    /// </summary>
    internal void BuildHead(FlowElement element)
    {
        this.hasHead = true;
        if (this.headGroup == null)
        {
            this.headGroup = new ElementGroup();
        }
        if (element is TextRun)
        {
            this.headGroup.Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException("This is for internal use only");
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count; i++)
            {
                this.headGroup.Add(line.GetElement(i));
            }
            if (line.hasTail)
            {
                for (int j = 0; j < line.tailGroup.Count; j++)
                {
                    this.headGroup.Add(line.tailGroup.GetElement(j));
                }
            }
            if (line.hasHead)
            {
                for (int k = 0; k < line.headGroup.Count; k++)
                {
                    this.headGroup.Add(line.headGroup.GetElement(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Tail counterpart of BuildHead: creates the tail group on first use and flattens a TextLine
    /// argument's main, tail and head elements into it. Any type other than TextRun or TextLine
    /// throws.
    /// </summary>
    internal void BuildTail(FlowElement element)
    {
        this.hasTail = true;
        if (this.tailGroup == null)
        {
            this.tailGroup = new ElementGroup();
        }
        if (element is TextRun)
        {
            this.tailGroup.Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException("This is for internal use only");
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count; i++)
            {
                this.tailGroup.Add(line.GetElement(i));
            }
            if (line.hasTail)
            {
                for (int j = 0; j < line.tailGroup.Count; j++)
                {
                    this.tailGroup.Add(line.tailGroup.GetElement(j));
                }
            }
            if (line.hasHead)
            {
                for (int k = 0; k < line.headGroup.Count; k++)
                {
                    this.tailGroup.Add(line.headGroup.GetElement(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the main elements' bounds and widens them to take in each head and tail element.
    /// Head elements can raise the top and widen left and right; tail elements can lower the bottom
    /// and widen left and right.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.lineBounds = this.elementBounds.ToRectangleF();
        if (this.hasHead)
        {
            for (int i = 0; i < this.headGroup.Count; i++)
            {
                RectangleF rect = this.headGroup.GetElement(i).Bounds;
                if (this.lineBounds.Top > rect.Top)
                {
                    // Height grows before Y moves, because moving Y first would change Top.
                    // Example: Y=10, Height=20 (Bottom 30) and a head element at Top 5 give Height
                    // 25 and Y 5, so Bottom stays 30.
                    this.lineBounds.Height += this.lineBounds.Top - rect.Top;
                    this.lineBounds.Y = rect.Y;
                }
                if (this.lineBounds.Left > rect.Left)
                {
                    this.lineBounds.Width += this.lineBounds.Left - rect.Left;
                    this.lineBounds.X = rect.X;
                }
                if (this.lineBounds.Right < rect.Right)
                {
                    this.lineBounds.Width += rect.Right - this.lineBounds.Right;
                }
            }
        }
        if (this.hasTail)
        {
            for (int j = 0; j < this.tailGroup.Count; j++)
            {
                RectangleF rect = this.tailGroup.GetElement(j).Bounds;
                if (this.lineBounds.Bottom < rect.Bottom)
                {
                    this.lineBounds.Height += rect.Bottom - this.lineBounds.Bottom;
                }
                if (this.lineBounds.Left > rect.Left)
                {
                    this.lineBounds.Width += this.lineBounds.Left - rect.Left;
                    this.lineBounds.X = rect.X;
                }
                if (this.lineBounds.Right < rect.Right)
                {
                    this.lineBounds.Width += rect.Right - this.lineBounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the characters of the main elements per style: index 0 regular, 1 bold, 2 italic. It
    /// then turns each sum into a share of all characters. A run with several flags counts toward
    /// each of them.
    /// </summary>
    private void DetectStyle()
    {
        float[] array = new float[3];
        int total = 0;
        for (int i = 0; i < this.Count; i++)
        {
            if ((base.GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += base.GetElement(i).Text.Length;
            }
            if ((base.GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += base.GetElement(i).Text.Length;
            }
            if ((base.GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += base.GetElement(i).Text.Length;
            }
            total += base.GetElement(i).Text.Length;
        }
        for (int k = 0; k < 3; k++)
        {
            // Float division, so zero total characters gives NaN shares, no share passes the
            // threshold, and the style becomes Mixed.
            array[k] /= total;
        }
        bool flag = false;
        // Each style whose share exceeds StyleThreshold is OR-ed in. Example: 8 bold characters
        // out of 10 give 0.8 > 0.7, so Bold is set. If no share passes, the line is Mixed.
        for (int j = 0; j < 3; j++)
        {
            if (array[j] > StyleThreshold)
            {
                switch (j)
                {
                    case 0:
                        this.cachedStyle |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.cachedStyle |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.cachedStyle |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.cachedStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.lineBounds;
        }
    }

    /// <summary>
    /// Walks the sorted fragments and chains neighbors that CanJoin. The text of a chain, with gap
    /// text between its pieces, builds up in stringBuilder, and `added` counts the gap characters.
    /// When a chain breaks, its last fragment takes the whole text and is emitted. The same
    /// `remainder` is passed by reference to every GapText call, so each call sees the value the
    /// previous one left.
    /// </summary>
    internal ArrayList Wrap(bool fragmentOption, RecognitionMode mode, float startX, float spacing)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList fragments = this.CollectFragments(fragmentOption);
        StringBuilder stringBuilder = new StringBuilder(this.Count);
        TextFragment current = null;
        TextFragment previous = null;
        int added = 0;
        float remainder = 0f;
        for (int i = 0; i < fragments.Count; i++)
        {
            TextFragment fragment = fragments[i] as TextFragment;
            if (fragment != null)
            {
                // The first fragment gets gap text for the distance from startX prepended, so the
                // line's indent becomes leading text.
                if (i == 0)
                {
                    string leading = fragment.GapText(startX, spacing, ref remainder);
                    if (leading.Length > 0)
                    {
                        fragment.Text = leading + fragment.Text;
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text);
                    // Gap text is measured from the right edge of the pending fragment (Left plus
                    // width) to the next fragment.
                    string gap = fragment.GapText(current.Left + current.Size.Width, spacing, ref remainder);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    if (!fragment.CanJoin(current))
                    {
                        current.Text = stringBuilder.ToString();
                        // The gap characters added to the chain are added to Padding.
                        current.Padding = current.Padding + added;
                        stringBuilder.Length = 0;
                        added = 0;
                        // A superscript or subscript fragment takes the BaseStyle of the fragment
                        // that follows it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.BaseStyle = fragment.BaseStyle;
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                InlineElement inline = fragments[i] as InlineElement;
                if (inline != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text);
                        // In Accurate mode the gap up to the inline element is filled with spaces
                        // measured in space widths. Example: distance 17 and space width 5 give
                        // ratio 3.4, so 3 spaces; 3.7 gives 4; 0.5 gives none.
                        if (mode == RecognitionMode.Accurate)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = inline.Bounds.Right - current.Bounds.Right;
                            float spaceWidth = current.SpaceWidth;
                            double ratio = distance / spaceWidth;
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.Text = stringBuilder.ToString();
                        current.Padding = current.Padding + added;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.BaseStyle = fragment.BaseStyle;
                        }
                        arrayList.Add(current);
                    }
                    // An inline element always ends the pending chain. It is emitted after the
                    // flushed text and all chain state is cleared.
                    previous = null;
                    current = null;
                    arrayList.Add(inline);
                    stringBuilder.Length = 0;
                    added = 0;
                }
            }
            // `previous` keeps the fragment before the one now pending. Wrap needs it at the end
            // when a chain is still open.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        // After the loop a pending fragment may remain. It is emitted alone when no text was built
        // up, or else it gets the built-up text and gap text in front of its own text.
        if (current == null)
        {
            return arrayList;
        }
        if (stringBuilder.Length == 0 || previous == null)
        {
            arrayList.Add(current);
            return arrayList;
        }
        string text = previous.GapText(current.Left + current.Size.Width, spacing, ref remainder);
        // An empty gap still counts one padding character.
        if (text == "")
        {
            added++;
        }
        current.Padding = current.Padding + added;
        current.Text = stringBuilder.ToString() + text + current.Text;
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Wraps head runs as superscript, tail runs as subscript and main runs as regular fragments,
    /// and adds main inline elements unchanged. Elements of other kinds, and non-run elements in
    /// the side groups, are dropped. The sort means insertion order does not decide output order,
    /// so FragmentComparer must accept both TextFragment and InlineElement.
    /// </summary>
    private ArrayList CollectFragments(bool fragmentOption)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasHead)
        {
            foreach (ElementWrapper current in this.headGroup)
            {
                TextRun run = current.Element as TextRun;
                if (run != null)
                {
                    arrayList.Add(new TextFragment(run, fragmentOption, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTail)
        {
            foreach (ElementWrapper current2 in this.tailGroup)
            {
                TextRun run2 = current2.Element as TextRun;
                if (run2 != null)
                {
                    arrayList.Add(new TextFragment(run2, fragmentOption, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper current3 in this)
        {
            TextRun run3 = current3.Element as TextRun;
            if (run3 != null)
            {
                arrayList.Add(new TextFragment(run3, fragmentOption, SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineElement inline = current3.Element as InlineElement;
                if (inline != null)
                {
                    arrayList.Add(inline);
                }
            }
        }
        arrayList.Sort(FragmentComparer);
        return arrayList;
    }

    /// <summary>
    /// Holds the tail wrappers followed by the head wrappers; the main elements are not included.
    /// </summary>
    internal WrapperList Flattened
    {
        get
        {
            WrapperList wrapperList = new WrapperList();
            if (this.hasTail)
            {
                foreach (ElementWrapper current in this.tailGroup)
                {
                    wrapperList.Append(current);
                }
            }
            if (this.hasHead)
            {
                foreach (ElementWrapper current2 in this.headGroup)
                {
                    wrapperList.Append(current2);
                }
            }
            return wrapperList;
        }
    }

    /// <summary>
    /// Without side groups this is the base text. Otherwise the elements of all three groups are
    /// sorted by ElementSorter, their texts are joined, and a newline is appended; the newline is
    /// added only on this path.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!this.hasTail && !this.hasHead)
            {
                return base.Text;
            }
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                arrayList.Add(base.GetElement(i));
            }
            if (this.hasTail)
            {
                for (int j = 0; j < this.tailGroup.Count; j++)
                {
                    arrayList.Add(this.tailGroup.GetElement(j));
                }
            }
            if (this.hasHead)
            {
                for (int k = 0; k < this.headGroup.Count; k++)
                {
                    arrayList.Add(this.headGroup.GetElement(k));
                }
            }
            ElementSorter.Sort(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((FlowElement)arrayList[l]).Text);
            }
            stringBuilder.Append("\n");
            return stringBuilder.ToString();
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Undefined means the content changed since the last detection, so the style is
            // computed again and cached.
            if (this.cachedStyle == FontStyle.Undefined)
            {
                this.DetectStyle();
            }
            return this.cachedStyle;
        }
    }

    internal override PointF Location
    {
        get
        {
            // The position comes from the main elements if there are any, then the first tail
            // element, then the first head element. An empty line with neither side group throws.
            if (this.Count != 0)
            {
                return base.Location;
            }
            if (this.hasTail)
            {
                return this.tailGroup.GetElement(0).Location;
            }
            if (this.hasHead)
            {
                return this.headGroup.GetElement(0).Location;
            }
            throw new InvalidOperationException("Can not be here");
        }
        set
        {
            // The shift is measured from the main elements' location and applied to all three
            // groups. lineBounds moves by the same delta instead of being recomputed, which keeps
            // it valid because every element moves equally.
            PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(pointF);
            if (this.hasTail)
            {
                this.tailGroup.Offset(pointF);
            }
            if (this.hasHead)
            {
                this.headGroup.Offset(pointF);
            }
            this.lineBounds.X += pointF.X;
            this.lineBounds.Y += pointF.Y;
        }
    }

    internal bool Tailed
    {
        get
        {
            return this.hasTail;
        }
    }

    internal bool Headed
    {
        get
        {
            return this.hasHead;
        }
    }

    /// <summary>
    /// StyleThreshold is the share of characters (0.7) a style must exceed in DetectStyle, and
    /// FragmentComparer orders the mixed list built by CollectFragments.
    /// </summary>
    static TextLine()
    {
        StyleThreshold = 0.7f;
        FragmentComparer = TextFragment.CreateComparer();
    }
}
