/*
 * Groups the text elements of one paragraph into a single layout node and turns them into text
 * runs. Main elements live in the base set, while two side sets, secondary and attached, hold
 * elements that are merged in from other groups. RecalculateBounds widens the base bounds to cover
 * both side sets, and it runs after every structural change. The font style is computed lazily and
 * cleared on most changes. BreakIntoRuns sorts all runs by position and joins neighbouring text,
 * inserting gap strings, until a container element or a break between runs ends the current piece.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ParagraphGroup : ElementSet
{
    internal ParagraphGroup(ElementSet elements)
    {
        // Bounds are recalculated after each element is added, so each add sees the current
        // combined rectangle.
        for (int i = 0; i < elements.ElementCount(); i++)
        {
            ((ElementGroup)this).AddElement(elements[i]);
            RecalculateBounds();
        }
        // Undefined marks the style as not yet computed, so the first read of Style calls
        // DetermineStyle.
        fontStyle = FontStyle.Undefined;
    }

    internal ParagraphGroup(GridCellList cells)
    {
        foreach (GridCell item in cells)
        {
            ((ElementGroup)this).AddElement(item.Element);
            // The cell is released only after its element has been taken into this group.
            item.Release();
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal ParagraphGroup(ArrayList elements)
        : base(elements)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal ParagraphGroup(TextElement element)
        : base((LayoutNode)element)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Attaches the main elements first, then outlines each set's bounds with its own pen so the
    /// three sets can be told apart when drawn.
    /// </summary>
    internal override void Attach(RenderTarget target)
    {
        base.Attach(target);
        BoundsRenderer.Draw(target, Bounds, BoundsRenderer.PrimaryPen);
        if (hasSecondary)
        {
            secondaryElements.Attach(target);
            BoundsRenderer.Draw(target, secondaryElements.Bounds, BoundsRenderer.SecondaryPen);
        }
        if (hasAttached)
        {
            attachedElements.Attach(target);
            BoundsRenderer.Draw(target, attachedElements.Bounds, BoundsRenderer.AttachedPen);
        }
    }

    /// <summary>
    /// Returns false only for a node type it cannot take, and in that case bounds and style are
    /// left unchanged.
    /// </summary>
    internal override bool TryAddElement(LayoutNode element)
    {
        bool result = true;
        // Text and container elements go to the base set, and the base result is not used, so this
        // path always reports true.
        if (element is TextElement || element is ContainerElement)
        {
            base.TryAddElement(element);
        }
        else
        {
            // ParagraphGroup is tested before ElementSet because a ParagraphGroup is also an
            // ElementSet; in the other order its side sets would be lost.
            ParagraphGroup other = element as ParagraphGroup;
            if (other != null)
            {
                for (int i = 0; i < other.ElementCount(); i++)
                {
                    ((ElementGroup)this).AddElement(other[i]);
                }
                if (other.hasSecondary)
                {
                    for (int j = 0; j < other.secondaryElements.ElementCount(); j++)
                    {
                        // The other group's secondary elements go to this group's secondary set,
                        // and its attached elements go to the attached set below, so each keeps
                        // its role.
                        AddSecondaryElement(other.secondaryElements[j]);
                    }
                }
                if (other.hasAttached)
                {
                    for (int k = 0; k < other.attachedElements.ElementCount(); k++)
                    {
                        AddElement(other.attachedElements[k]);
                    }
                }
            }
            else
            {
                ElementSet set = element as ElementSet;
                if (set != null)
                {
                    foreach (GridCell item in set)
                    {
                        ((ElementGroup)this).AddElement(item.Element);
                    }
                }
                else
                {
                    ElementContainer2 container = element as ElementContainer2;
                    if (container != null)
                    {
                        foreach (GridCell item2 in container)
                        {
                            ((ElementGroup)this).AddElement(item2.Element);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Adds to the attached set. A ParagraphGroup argument is flattened, so its main, secondary and
    /// attached elements all land in this one set and lose their separate roles. Any other non-text
    /// node throws, but only after hasAttached has already been set to true and the set created.
    /// </summary>
    internal void AddElement(LayoutNode element)
    {
        hasAttached = true;
        if (attachedElements == null)
        {
            attachedElements = new ElementSet();
        }
        if (element is TextElement)
        {
            attachedElements.AddElement(element);
        }
        else
        {
            if (!(element is ParagraphGroup))
            {
                throw new InvalidOperationException(string.Empty);
            }
            ParagraphGroup other = (ParagraphGroup)element;
            for (int i = 0; i < other.ElementCount(); i++)
            {
                attachedElements.AddElement(other[i]);
            }
            if (other.hasSecondary)
            {
                for (int j = 0; j < other.secondaryElements.ElementCount(); j++)
                {
                    attachedElements.AddElement(other.secondaryElements[j]);
                }
            }
            if (other.hasAttached)
            {
                for (int k = 0; k < other.attachedElements.ElementCount(); k++)
                {
                    attachedElements.AddElement(other.attachedElements[k]);
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddElement for the secondary set, flattening a ParagraphGroup's three sets into it.
    /// Like AddElement, it sets the flag before the type check.
    /// </summary>
    internal void AddSecondaryElement(LayoutNode element)
    {
        hasSecondary = true;
        if (secondaryElements == null)
        {
            secondaryElements = new ElementSet();
        }
        if (element is TextElement)
        {
            secondaryElements.AddElement(element);
        }
        else
        {
            if (!(element is ParagraphGroup))
            {
                throw new InvalidOperationException(string.Empty);
            }
            ParagraphGroup other = (ParagraphGroup)element;
            for (int i = 0; i < other.ElementCount(); i++)
            {
                secondaryElements.AddElement(other[i]);
            }
            if (other.hasSecondary)
            {
                for (int j = 0; j < other.secondaryElements.ElementCount(); j++)
                {
                    secondaryElements.AddElement(other.secondaryElements[j]);
                }
            }
            if (other.hasAttached)
            {
                for (int k = 0; k < other.attachedElements.ElementCount(); k++)
                {
                    secondaryElements.AddElement(other.attachedElements[k]);
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the bounds that LineHelper.GetBounds returns after base.Traverse. Attached
    /// elements can widen these bounds to the left, right or top, and secondary elements to the
    /// left, right or bottom. For example, X=10 and Width=100 (Right 110) with an attached element
    /// whose Left is 5 gives Width 105 and X 5, and Right stays 110.
    /// </summary>
    private void RecalculateBounds()
    {
        base.Traverse();
        combinedBounds = LineHelper.GetBounds();
        if (hasAttached)
        {
            for (int i = 0; i < attachedElements.ElementCount(); i++)
            {
                RectangleF rectangleF = attachedElements[i].Bounds;
                if (combinedBounds.Left > rectangleF.Left)
                {
                    combinedBounds.Width += combinedBounds.Left - rectangleF.Left;
                    combinedBounds.X = rectangleF.X;
                }
                if (combinedBounds.Right < rectangleF.Right)
                {
                    combinedBounds.Width += rectangleF.Right - combinedBounds.Right;
                }
                if (combinedBounds.Top > rectangleF.Top)
                {
                    combinedBounds.Height += combinedBounds.Top - rectangleF.Top;
                    combinedBounds.Y = rectangleF.Y;
                }
            }
        }
        if (!hasSecondary)
        {
            return;
        }
        for (int j = 0; j < secondaryElements.ElementCount(); j++)
        {
            RectangleF rectangleF = secondaryElements[j].Bounds;
            if (combinedBounds.Left > rectangleF.Left)
            {
                combinedBounds.Width += combinedBounds.Left - rectangleF.Left;
                combinedBounds.X = rectangleF.X;
            }
            if (combinedBounds.Right < rectangleF.Right)
            {
                combinedBounds.Width += rectangleF.Right - combinedBounds.Right;
            }
            if (combinedBounds.Bottom < rectangleF.Bottom)
            {
                combinedBounds.Height += rectangleF.Bottom - combinedBounds.Bottom;
            }
        }
    }

    /// <summary>
    /// Adds up each style flag's share of all label characters and sets every flag whose share is
    /// above DominantShareThreshold. For example, a 3-character bold label and a 7-character
    /// regular label give regular 0.7 and bold 0.3, so no share exceeds 0.7 and the result is
    /// Mixed. Flags can overlap, so the shares may add up to more than 1.
    /// </summary>
    private void DetermineStyle()
    {
        float[] array = new float[3]
        {
        0f,
        0f,
        0f
        };
        int num = 0;
        bool flag = false;
        for (int num3 = 0; num3 < ElementCount(); num3++)
        {
            if ((this[num3].Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += (float)this[num3].Label.Length;
            }
            if ((this[num3].Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += (float)this[num3].Label.Length;
            }
            if ((this[num3].Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += (float)this[num3].Label.Length;
            }
            num += this[num3].Label.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With no label characters, num is 0 and each share becomes 0/0, which is NaN; NaN
            // never passes the comparison, so the style ends up Mixed.
            array[j] /= (float)num;
        }
        for (int i = 0; i < 3; i++)
        {
            if (array[i] > DominantShareThreshold)
            {
                switch (i)
                {
                    case 0:
                        // The flags are ORed into the stored value rather than assigned.
                        fontStyle |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return combinedBounds;
        }
    }

    /// <summary>
    /// Returns the runs and containers in sorted order, with gaps turned into space strings. Text
    /// from runs that continue one another is collected in stringBuilder, and num counts the gap
    /// characters added to it. carry is passed by reference through every BuildGap call, so the gap
    /// calculations share it. A group with empty rows yields an empty list.
    /// </summary>
    internal ArrayList BreakIntoRuns(bool runFlag, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (HasEmptyRows)
        {
            return arrayList;
        }
        ArrayList runs = CollectRuns(runFlag);
        StringBuilder stringBuilder = new StringBuilder(ElementCount());
        TextRun current = null;
        TextRun previous = null;
        int num = 0;
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun run = runs[index] as TextRun;
            if (run != null)
            {
                // Only the first run gets a leading gap, measured from startX.
                if (index == 0)
                {
                    string leading = run.BuildGap(startX, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        run.Text = leading + run.Text;
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text);
                    // The gap is measured from the right edge of the previous run, which is StartX
                    // plus its width.
                    string gap = run.BuildGap(current.StartX + current.Size.Width, spaceWidth, ref carry);
                    num += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When the new run does not continue the current one, the collected text,
                    // including the trailing gap, becomes the current run's text and that run is
                    // emitted.
                    if (!run.ContinuesFrom(current))
                    {
                        current.Text = stringBuilder.ToString();
                        current.CharacterCount = current.CharacterCount + num;
                        stringBuilder.Length = 0;
                        num = 0;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                ContainerElement container = runs[index] as ContainerElement;
                if (container != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text);
                        // In Default mode, the space before a container is filled with spaces.
                        // width divided by AverageCharWidth gives a count, rounded up only when
                        // the fraction is above 0.6. For example, ratios of 2.5 and 2.7 give 2 and
                        // 3 spaces, and a ratio of 0.5 gives none.
                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder padding = new StringBuilder();
                            float width = container.Bounds.Right - current.Bounds.Right;
                            float height = current.AverageCharWidth;
                            double ratio = width / height;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.Text = stringBuilder.ToString();
                        current.CharacterCount = current.CharacterCount + num;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        arrayList.Add(current);
                    }
                    // A container ends the current text piece, so both run references and the
                    // accumulated text are cleared before the container is emitted on its own.
                    previous = null;
                    current = null;
                    arrayList.Add(container);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a container entry run is null, so the next text run starts with no current run.
            current = run;
        }
        if (current != null)
        {
            // Leftover text from continuing runs is joined in front of the last run's own text. If
            // the tail gap is empty, one extra character is still counted.
            if (stringBuilder.Length != 0 && previous != null)
            {
                string tail = previous.BuildGap(current.StartX + current.Size.Width, spaceWidth, ref carry);
                if (tail == string.Empty)
                {
                    num++;
                }
                current.CharacterCount = current.CharacterCount + num;
                current.Text = stringBuilder.ToString() + tail + current.Text;
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    /// <summary>
    /// Wraps attached text elements as Superscript runs, secondary ones as Subscript runs and main
    /// ones as Regular runs, and passes container elements through unchanged. The whole list is
    /// then sorted with the shared RunComparer.
    /// </summary>
    private ArrayList CollectRuns(bool runFlag)
    {
        ArrayList arrayList = new ArrayList();
        if (hasAttached)
        {
            foreach (GridCell item in attachedElements)
            {
                TextElement element = item.Element as TextElement;
                if (element != null)
                {
                    arrayList.Add(new TextRun(element, runFlag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondary)
        {
            foreach (GridCell item2 in secondaryElements)
            {
                TextElement element = item2.Element as TextElement;
                if (element != null)
                {
                    arrayList.Add(new TextRun(element, runFlag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (GridCell item3 in this)
        {
            TextElement element = item3.Element as TextElement;
            if (element != null)
            {
                arrayList.Add(new TextRun(element, runFlag, SuperscriptStateEnum.Regular));
            }
            else
            {
                ContainerElement container = item3.Element as ContainerElement;
                if (container != null)
                {
                    arrayList.Add(container);
                }
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns only the secondary cells followed by the attached cells; the main elements are not
    /// included.
    /// </summary>
    internal GridCellList GetChildren()
    {
        GridCellList cells = new GridCellList();
        if (hasSecondary)
        {
            foreach (GridCell item in secondaryElements)
            {
                cells.AddCell(item);
            }
        }
        if (!hasAttached)
        {
            return cells;
        }
        foreach (GridCell item2 in attachedElements)
        {
            cells.AddCell(item2);
        }
        return cells;
    }

    internal override string Label
    {
        get
        {
            string result = string.Empty;
            // With side sets present, labels from all three sets are sorted together with
            // ElementSorter and joined, so the text follows position rather than set. A line feed
            // is then appended.
            if (hasSecondary || hasAttached)
            {
                ArrayList arrayList = new ArrayList();
                int num = 0;
                for (; num < ElementCount(); num++)
                {
                    arrayList.Add(this[num]);
                }
                if (hasSecondary)
                {
                    for (int i = 0; i < secondaryElements.ElementCount(); i++)
                    {
                        arrayList.Add(secondaryElements[i]);
                    }
                }
                if (hasAttached)
                {
                    for (int k = 0; k < attachedElements.ElementCount(); k++)
                    {
                        arrayList.Add(attachedElements[k]);
                    }
                }
                ElementSorter.Sort(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int j = 0; j < arrayList.Count; j++)
                {
                    stringBuilder.Append(((LayoutNode)arrayList[j]).Label);
                }
                stringBuilder.Append((char)10);
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Label;
            }
            return result;
        }
    }

    internal new RectangleF ContentBounds
    {
        get
        {
            return base.ContentBounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
            {
                DetermineStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// The getter falls back to the first secondary element, then to the first attached element,
    /// and throws when all three sets are empty.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            PointF result = default(PointF);
            if (ElementCount() != 0)
            {
                result = base.Position;
            }
            else if (hasSecondary)
            {
                result = secondaryElements[0].Position;
            }
            else if (hasAttached)
            {
                result = attachedElements[0].Position;
            }
            else
            {
                throw new InvalidOperationException();
            }
            return result;
        }
        set
        {
            // The setter moves every set by the same delta from the base position and shifts
            // combinedBounds directly, so no recalculation is needed.
            PointF pointF = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
            Offset(pointF);
            if (hasSecondary)
            {
                secondaryElements.Offset(pointF);
            }
            if (hasAttached)
            {
                attachedElements.Offset(pointF);
            }
            combinedBounds.X += pointF.X;
            combinedBounds.Y += pointF.Y;
        }
    }

    internal bool HasSuperscript
    {
        get
        {
            return hasSecondary;
        }
    }

    internal bool HasSubscript
    {
        get
        {
            return hasAttached;
        }
    }

    /// <summary>
    /// The threshold and comparer are created once and shared by all instances.
    /// </summary>
    static ParagraphGroup()
    {
        DominantShareThreshold = 0.7f;
        RunComparer = TextRun.CreateComparer();
    }
}
