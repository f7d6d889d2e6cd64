/*
 * Gathers layout elements into one run made of a main body plus optional leading and trailing
 * groups, which later become superscript and subscript segments, and turns them into text and
 * lines. It caches two values: a bounding rectangle that must be recomputed after every change to
 * any group, and a font style that stays Undefined until Style() computes it from the body.
 * Accept, AddLeading and AddTrailing grow the groups. BuildLines calls GetSegments to wrap and
 * sort every piece, then merges neighbouring segments that CanJoin into single text segments, with
 * spacing inserted between them. Text, Origin and SetOrigin also read the script groups, so the
 * run behaves as one element.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class CompositeRun : LayoutSpanGroup
{
    /// <summary>
    /// Copies each element of the given group into the body, recomputing the cached bounds after
    /// every add; no script group exists yet, so the bounds equal the base rectangle.
    /// </summary>
    internal CompositeRun(LayoutSpanGroup A_0)
    {
        for (int i = 0; i < A_0.Count(); i++)
        {
            this.Add(A_0[i]);
            this.RecomputeBounds();
        }

        // Undefined marks the style as not yet computed, so the first Style() call runs
        // RecomputeStyle.
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the element out of each holder, adds it to the body and recomputes the cached bounds
    /// after each one.
    /// </summary>
    internal CompositeRun(ElementList A_0)
    {
        foreach (ElementHolder romResource in A_0)
        {
            this.Add(romResource.Element());
            romResource.Bounds();
            this.RecomputeBounds();
        }

        this.style = FontStyle.Undefined;
    }

    internal CompositeRun(ArrayList A_0)
        : base(A_0)
    {
        this.RecomputeBounds();
        this.style = FontStyle.Undefined;
    }

    internal CompositeRun(PointShape A_0)
        : base((LayoutElement)A_0)
    {
        this.RecomputeBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the body and outlines it with the body pen, then draws each present script group with
    /// its own outline pen, so the three regions can be told apart.
    /// </summary>
    internal override void Render(RenderContext2 A_0)
    {
        base.Render(A_0);
        RenderContext.DrawBounds(A_0, this.Bounds(), RenderContext.BodyPen);
        if (this.hasTrailing)
        {
            this.trailing.Render(A_0);
            RenderContext.DrawBounds(A_0, this.trailing.Bounds(), RenderContext.TrailingPen);
        }
        if (this.hasLeading)
        {
            this.leading.Render(A_0);
            RenderContext.DrawBounds(A_0, this.leading.Bounds(), RenderContext.LeadingPen);
        }
    }

    /// <summary>
    /// Merges an element into this run and returns false, changing nothing, for any type not
    /// handled here. CompositeRun is tested before LayoutSpanGroup because a CompositeRun is also a
    /// LayoutSpanGroup; in the other order its leading and trailing groups would be flattened into
    /// the body and lose their role.
    /// </summary>
    internal override bool Accept(LayoutElement A_0)
    {
        bool accepted = true;
        // Single shapes and inline elements go to the base group unchanged.
        if (A_0 is PointShape || A_0 is InlineElement)
        {
            base.Accept(A_0);
        }
        else
        {
            CompositeRun text = A_0 as CompositeRun;
            if (text != null)
            {
                int num;
                for (num = 0; num < text.Count(); num++)
                {
                    this.Add(text[num]);
                }
                // The other run's script groups go to the matching groups here, and AddTrailing
                // and AddLeading each recompute the bounds per element.
                if (text.hasTrailing)
                {
                    for (num = 0; num < text.trailing.Count(); num++)
                    {
                        this.AddTrailing(text.trailing[num]);
                    }
                }
                if (text.hasLeading)
                {
                    for (num = 0; num < text.leading.Count(); num++)
                    {
                        this.AddLeading(text.leading[num]);
                    }
                }
            }
            else
            {
                // Plain groups and rows are flattened: only their elements reach the body, not the
                // holders.
                LayoutSpanGroup group = A_0 as LayoutSpanGroup;
                if (group != null)
                {
                    foreach (ElementHolder romResource in group)
                    {
                        this.Add(romResource.Element());
                    }
                }
                else
                {
                    TextRow row = A_0 as TextRow;
                    if (row != null)
                    {
                        foreach (ElementHolder romResource2 in row)
                        {
                            this.Add(romResource2.Element());
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }

        // Any change can move the outer rectangle and alter the mix of styles, so the bounds are
        // rebuilt and the style is reset for lazy recomputation.
        if (accepted)
        {
            this.RecomputeBounds();
            this.style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the leading group, creating it on first use. A shape is added as it is; a
    /// CompositeRun is flattened, with its body, trailing and leading elements all landing in this
    /// leading group. Any other type throws, but the flag and the empty group are set up before the
    /// check.
    /// </summary>
    internal void AddLeading(LayoutElement A_0)
    {
        this.hasLeading = true;
        if (this.leading == null)
        {
            this.leading = new LayoutSpanGroup();
        }
        if (A_0 is PointShape)
        {
            this.leading.Add(A_0);
        }
        else
        {
            CompositeRun text = A_0 as CompositeRun;
            if (text == null)
            {
                throw new InvalidOperationException(Strings.Build(772));
            }
            int num;
            for (num = 0; num < text.Count(); num++)
            {
                this.leading.Add(text[num]);
            }
            if (text.hasTrailing)
            {
                for (num = 0; num < text.trailing.Count(); num++)
                {
                    this.leading.Add(text.trailing[num]);
                }
            }
            if (text.hasLeading)
            {
                for (num = 0; num < text.leading.Count(); num++)
                {
                    this.leading.Add(text.leading[num]);
                }
            }
        }
        this.RecomputeBounds();
    }

    /// <summary>
    /// Mirrors AddLeading for the trailing group, with the same flattening of a CompositeRun and
    /// the same exception for other types.
    /// </summary>
    internal void AddTrailing(LayoutElement A_0)
    {
        this.hasTrailing = true;
        if (this.trailing == null)
        {
            this.trailing = new LayoutSpanGroup();
        }
        if (A_0 is PointShape)
        {
            this.trailing.Add(A_0);
        }
        else
        {
            CompositeRun text = A_0 as CompositeRun;
            if (text == null)
            {
                throw new InvalidOperationException(Strings.Build(772));
            }
            int num;
            for (num = 0; num < text.Count(); num++)
            {
                this.trailing.Add(text[num]);
            }
            if (text.hasTrailing)
            {
                for (num = 0; num < text.trailing.Count(); num++)
                {
                    this.trailing.Add(text.trailing[num]);
                }
            }
            if (text.hasLeading)
            {
                for (num = 0; num < text.leading.Count(); num++)
                {
                    this.trailing.Add(text.leading[num]);
                }
            }
        }
        this.RecomputeBounds();
    }

    /// <summary>
    /// Starts from the base-class rectangle and widens it to cover the script groups. Leading
    /// elements can extend it upward, left and right; trailing elements can extend it downward,
    /// left and right. For example, base X=10 Y=20 W=50 H=10, a leading top at 15 and a trailing
    /// bottom at 35 give Y=15 and H=20.
    /// </summary>
    private void RecomputeBounds()
    {
        this.bounds = base.Bounds();
        if (this.hasLeading)
        {
            for (int index = 0; index < this.leading.Count(); index++)
            {
                if (this.bounds.Top > this.leading[index].Bounds().Top)
                {
                    // Grows the height before moving Y up, so the bottom edge stays where it was.
                    this.bounds.Height += this.bounds.Top - this.leading[index].Bounds().Top;
                    this.bounds.Y = this.leading[index].Bounds().Y;
                }
                if (this.bounds.Left > this.leading[index].Bounds().Left)
                {
                    // Moving the left edge while growing the width by the same amount keeps the
                    // right edge fixed.
                    this.bounds.Width += this.bounds.Left - this.leading[index].Bounds().Left;
                    this.bounds.X = this.leading[index].Bounds().X;
                }
                if (this.bounds.Right < this.leading[index].Bounds().Right)
                {
                    this.bounds.Width += this.leading[index].Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailing)
        {
            for (int index = 0; index < this.trailing.Count(); index++)
            {
                if (this.bounds.Bottom < this.trailing[index].Bounds().Bottom)
                {
                    this.bounds.Height += this.trailing[index].Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.trailing[index].Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.trailing[index].Bounds().Left;
                    this.bounds.X = this.trailing[index].Bounds().X;
                }
                if (this.bounds.Right < this.trailing[index].Bounds().Right)
                {
                    this.bounds.Width += this.trailing[index].Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weighs each body element's Regular, Bold and Italic flags by its text length and keeps each
    /// flag whose share of all body characters is above the threshold. For example, 8 regular and 2
    /// bold characters give shares 0.8 and 0.2, so only Regular is set. With 6 and 4, neither share
    /// passes and the style becomes Mixed. Script groups are not counted.
    /// </summary>
    private void RecomputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < base.Count(); i++)
        {
            if ((this[i].Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += this[i].Text().Length;
            }
            if ((this[i].Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += this[i].Text().Length;
            }
            if ((this[i].Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += this[i].Text().Length;
            }
            total += this[i].Text().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (!(shares[i] > dominanceThreshold))
            {
                continue;
            }
            switch (i)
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
        if (!found)
        {
            this.style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which includes both script groups, rather than the base
    /// rectangle.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Produces a list of text segments and inline elements in sorted order. Consecutive segments
    /// that CanJoin build up text in value, and the merged text is written onto the segment that
    /// ends the chain. An inline element closes the open chain and is then emitted as it is. num
    /// counts the spacing characters inserted, so each emitted segment's character count includes
    /// them. num2 is carried by reference through every GetSpacing call.
    /// </summary>
    internal ArrayList BuildLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList list = new ArrayList();
        if (this.IsEmpty())
        {
            return list;
        }
        ArrayList list2 = this.GetSegments(A_0);
        StringBuilder value = new StringBuilder(this.Count());
        ScriptSegment current = null;
        ScriptSegment previous = null;
        int num = 0;
        float num2 = 0f;
        for (int i = 0; i < list2.Count; i++)
        {
            ScriptSegment segment = list2[i] as ScriptSegment;
            if (segment == null)
            {
                InlineElement inline = list2[i] as InlineElement;
                if (inline != null)
                {
                    if (current != null)
                    {
                        value.Append(current.Text());
                        // In Placement mode, the horizontal gap up to the inline element is filled
                        // with spaces measured in the segment's character width. For example, a
                        // gap of 14 with width 5 gives a ratio of 2.8 and three spaces, while a
                        // gap of 12 gives 2.4 and two spaces. A ratio up to 0.6 adds none.
                        if (A_1 == RecognitionMode.Placement)
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            float gap = inline.Bounds().Right - current.Bounds().Right;
                            double ratio = gap / current.CharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    stringBuilder.Append(' ');
                                }
                            }
                            value.Append(stringBuilder.ToString());
                        }
                        current.SetText(value.ToString());
                        current.SetCharCount(current.CharCount() + num);
                        if (current.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaselineShift(segment.BaselineShift());
                        }
                        list.Add(current);
                    }
                    // The chain is closed, so the next segment starts fresh with no text carried
                    // over.
                    previous = null;
                    current = null;
                    list.Add(inline);
                    value.Length = 0;
                    num = 0;
                }
            }
            else
            {
                // Only the very first item gets spacing measured from A_2, and that spacing is
                // prepended to its own text.
                if (i == 0)
                {
                    string leadingSpace = segment.GetSpacing(A_2, A_3, ref num2);
                    if (leadingSpace.Length > 0)
                    {
                        segment.SetText(leadingSpace + segment.Text());
                    }
                }
                if (current != null)
                {
                    value.Append(current.Text());
                    // The gap is measured from the right edge of the previous segment, which is
                    // its left position plus its width.
                    string spacing = segment.GetSpacing(current.Left() + current.Size().Width, A_3, ref num2);
                    num += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        value.Append(spacing);
                    }
                    // When the two cannot join, the text gathered so far is committed to the
                    // previous segment and emitted. The counters are cleared, so the new segment
                    // starts its own chain.
                    if (!segment.CanJoin(current))
                    {
                        current.SetText(value.ToString());
                        current.SetCharCount(current.CharCount() + num);
                        value.Length = 0;
                        num = 0;
                        if (current.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaselineShift(segment.BaselineShift());
                        }
                        list.Add(current);
                    }
                }
            }

            // previous keeps the segment before current, and the final merge step after the loop
            // needs it.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }

        // The last segment is never emitted inside the loop. If text is still pending, it is
        // joined to the front of the last segment's own text, with spacing computed from the
        // earlier segment.
        if (current != null)
        {
            if (value.Length != 0 && previous != null)
            {
                string value2 = previous.GetSpacing(current.Left() + current.Size().Width, A_3, ref num2);
                // When the final spacing matches the string built from index 774, one more
                // character is counted.
                if (value2 == Strings.Build(774))
                {
                    num++;
                }
                current.SetCharCount(current.CharCount() + num);
                current.SetText(string.Concat(value.ToString(), value2, current.Text()));
            }
            list.Add(current);
        }
        return list;
    }

    /// <summary>
    /// Wraps each shape as a segment: leading shapes as Superscript, trailing shapes as Subscript
    /// and body shapes as Regular. Body inline elements are added without wrapping, and any other
    /// element is skipped. The shared comparer sorts the list, so it must handle both segments and
    /// inline elements.
    /// </summary>
    private ArrayList GetSegments(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasLeading)
        {
            foreach (ElementHolder romResource in this.leading)
            {
                PointShape shape = romResource.Element() as PointShape;
                if (shape != null)
                {
                    arrayList.Add(new ScriptSegment(shape, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTrailing)
        {
            foreach (ElementHolder romResource2 in this.trailing)
            {
                PointShape shape2 = romResource2.Element() as PointShape;
                if (shape2 != null)
                {
                    arrayList.Add(new ScriptSegment(shape2, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementHolder romResource3 in this)
        {
            PointShape shape3 = romResource3.Element() as PointShape;
            if (shape3 != null)
            {
                arrayList.Add(new ScriptSegment(shape3, A_0, SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineElement item = romResource3.Element() as InlineElement;
                if (item != null)
                {
                    arrayList.Add(item);
                }
            }
        }
        arrayList.Sort(segmentComparer);
        return arrayList;
    }

    /// <summary>
    /// Collects the holders of the trailing group and then the leading group; body elements are not
    /// included.
    /// </summary>
    internal ElementList Children()
    {
        ElementList result = new ElementList();
        if (this.hasTrailing)
        {
            foreach (ElementHolder romResource in this.trailing)
            {
                result.Add(romResource);
            }
        }
        if (this.hasLeading)
        {
            foreach (ElementHolder romResource2 in this.leading)
            {
                result.Add(romResource2);
            }
        }
        return result;
    }

    /// <summary>
    /// With no script group, the base text is returned unchanged. Otherwise the elements of all
    /// three groups are sorted by position, so script characters fall in reading order. Their texts
    /// are joined and a line separator (U+2028) is appended.
    /// </summary>
    internal override string Text()
    {
        string text = null;
        if (this.hasTrailing | this.hasLeading)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                arrayList.Add(this[i]);
            }
            if (this.hasTrailing)
            {
                for (int j = 0; j < this.trailing.Count(); j++)
                {
                    arrayList.Add(this.trailing[j]);
                }
            }
            if (this.hasLeading)
            {
                for (int k = 0; k < this.leading.Count(); k++)
                {
                    arrayList.Add(this.leading[k]);
                }
            }
            ElementSorter.SortByPosition(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int num = 0; num < arrayList.Count; num++)
            {
                stringBuilder.Append(((LayoutElement)arrayList[num]).Text());
            }
            stringBuilder.Append('\u2028');
            text = stringBuilder.ToString();
        }
        else
        {
            text = base.Text();
        }
        return text;
    }

    /// <summary>
    /// Computes the style at most once after each change, because Accept resets it to Undefined.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.style == FontStyle.Undefined)
        {
            this.RecomputeStyle();
        }
        return this.style;
    }

    /// <summary>
    /// Uses the body origin when the body has elements, then falls back to the first trailing and
    /// then the first leading element. It throws only when all three are empty.
    /// </summary>
    internal override PointF Origin()
    {
        PointF pointF = default(PointF);
        if (this.Count() > 0)
        {
            pointF = base.Origin();
        }
        else if (this.hasTrailing)
        {
            pointF = this.trailing[0].Origin();
        }
        else
        {
            if (!this.hasLeading)
            {
                throw new InvalidOperationException(Strings.Build(773));
            }
            pointF = this.leading[0].Origin();
        }
        return pointF;
    }

    /// <summary>
    /// Moves the body and both script groups by the same offset from the body's current origin. The
    /// cached bounds are shifted by that offset instead of being rebuilt, which is valid because
    /// every part moves together.
    /// </summary>
    internal override void SetOrigin(PointF A_0)
    {
        PointF pointF = new PointF(A_0.X - base.Origin().X, A_0.Y - base.Origin().Y);
        this.Translate(pointF);
        if (this.hasTrailing)
        {
            this.trailing.Translate(pointF);
        }
        if (this.hasLeading)
        {
            this.leading.Translate(pointF);
        }
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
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
    /// A style needs more than 70 percent of the body's characters to count as dominant. Every
    /// instance shares one segment comparer.
    /// </summary>
    static CompositeRun()
    {
        dominanceThreshold = 0.7f;
        segmentComparer = ScriptSegment.CreateComparer();
    }
}
