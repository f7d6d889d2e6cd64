/*
 * Groups page text elements into one element: a main list plus optional left and right side lists,
 * which CollectRuns treats as superscript and subscript text. Constructors, Accept, AddLeft and
 * AddRight fill these lists and then rebuild the cached bounds. The constructors and Accept also
 * reset the cached style to Undefined, so Style() recomputes it from character counts. Split turns
 * the content into an ordered list of TextMeasurer and TextRun objects, joining neighbouring
 * measurers with spacing text. Several members read hasLeft and hasRight, and these flags must be
 * set before leftItems or rightItems is read.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment;


internal partial class MixedTextElement : ElementList
{
    /// <summary>
    /// Copies each item of the source list into the main list and rebuilds the bounds after each
    /// item, so the bounds are current once the loop ends.
    /// </summary>
    internal MixedTextElement(ElementList source)
    {
        int i = 0;
        while (i < source.GetCount())
        {
            ((IElementWriter)this).Add(source.GetItem(i));
            CalculateBounds();
            i++;
        }
        style = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the element out of each run, detaches the run and adds the element to the main list,
    /// rebuilding the bounds after each one.
    /// </summary>
    internal MixedTextElement(RunCollection source)
    {
        foreach (IPageRun run in source)
        {
            ((IElementWriter)this).Add(run.GetElement());
            run.Detach();
            CalculateBounds();
        }
        style = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main list, so the bounds only need to be built once here.
    /// </summary>
    internal MixedTextElement(ArrayList source):base(source)
    {
        CalculateBounds();
        style = PageElement.FontStyle.Undefined;
    }

    internal MixedTextElement(TextBlock source):base(source)
    {
        CalculateBounds();
        style = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content, then a frame around the combined bounds, then each side list with a
    /// frame in its own pen. Each side list is drawn only when its flag is set.
    /// </summary>
    internal override void Draw(PaintContext context)
    {
        base.Draw(context);
        ElementPainter.DrawFrame(context, Bounds(), ElementPainter.FramePen);
        if (hasRight == true)
        {
            ((ContentElement)rightItems).Draw(context);
            ElementPainter.DrawFrame(context, rightItems.Bounds(), ElementPainter.RightPen);
        }
        if (hasLeft == true)
        {
            ((ContentElement)leftItems).Draw(context);
            ElementPainter.DrawFrame(context, leftItems.Bounds(), ElementPainter.LeftPen);
        }

    }
    
    /// <summary>
    /// Merges another element into this one and reports whether its type was handled. For TextBlock
    /// and TextRun, base.Accept does the work, but accepted stays true whatever base returns.
    /// </summary>
    internal override bool Accept(ContentElement element)
    {
        bool accepted = true;
        if (element is TextBlock)
        {
            base.Accept(element);
        }
        else if (element is TextRun)
        {
            base.Accept(element);
        }
        else
        {
            // A MixedTextElement is copied part by part: main items go to the main list, and side
            // items go through AddRight and AddLeft so they keep their side.
            MixedTextElement other = element as MixedTextElement;
            if (other == null)
            {
                // A plain ElementList or ElementArray gives up its runs' elements to the main list
                // only. No side information is taken from it.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (IPageRun run in list)
                    {
                        ((IElementWriter)this).Add(run.GetElement());
                    }
                }
                else
                {
                    ElementArray array = element as ElementArray;
                    if (array != null)
                    {
                        foreach (IPageRun run in array)
                        {
                            ((IElementWriter)this).Add(run.GetElement());
                        }
                    }
                    else
                    {
                        // Unknown types are refused, and the bounds and style below are left
                        // untouched.
                        accepted = false;
                    }
                }
            }
            else
            {
                int num = 0;
                while (num < other.GetCount())
                {
                    ((IElementWriter)this).Add(other.GetItem(num));
                    num++;
                }
                if (other.hasRight == true)
                {
                    for (int i = 0; i < other.rightItems.GetCount(); i++)
                    {
                        AddRight(other.rightItems.GetItem(i));
                    }
                }
                if (other.hasLeft == true)
                {
                    for (int i = 0; i < other.leftItems.GetCount(); i++)
                    {
                        AddLeft(other.leftItems.GetItem(i));
                    }
                }
            }
        }
        // Bounds and style are refreshed only when the merge went ahead. Resetting style to
        // Undefined makes the next Style() call recompute it.
        if (accepted == true)
        {
            CalculateBounds();
            style = PageElement.FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the left side list, which is created on first use. A MixedTextElement is flattened,
    /// so its main, right and left items all land in the left list. hasLeft is set before the type
    /// check, so a rejected type still leaves hasLeft true and an empty list in place.
    /// </summary>
    internal void AddLeft(ContentElement element)
    {
        MixedTextElement other;
        hasLeft = true;
        if (leftItems == null)
        {
            leftItems = new ElementList();
        }
        if (element is TextBlock)
        {
            ((IElementWriter)leftItems).Add(element);
        }
        else if (element is MixedTextElement)
        {
            other = (MixedTextElement)element;
            for (int i = 0; i < other.GetCount(); i++)
            {
                ((IElementWriter)leftItems).Add(other.GetItem(i));
            }
            if (other.hasRight == true)
            {
                for (int j = 0; j < other.rightItems.GetCount(); j++)
                {
                    ((IElementWriter)leftItems).Add(other.rightItems.GetItem(j));
                }
            }
            if (other.hasLeft == true)
            {
                for (int k = 0; k < other.leftItems.GetCount(); k++)
                {
                    ((IElementWriter)leftItems).Add(other.leftItems.GetItem(k));
                }
            }
        }
        else
        {
            // Only TextBlock and MixedTextElement can go to a side list.
            throw new InvalidOperationException("");
        }

        CalculateBounds();
    }

    /// <summary>
    /// Mirror of AddLeft for the right list. A nested element's items, including its left items,
    /// all end up on the right side.
    /// </summary>
    internal void AddRight(ContentElement element)
    {
        MixedTextElement other;
        hasRight = true;
        if (rightItems == null)
        {
            rightItems = new ElementList();
        }
        if (element is TextBlock)
        {
            ((IElementWriter)rightItems).Add(element);
        }
        else if (element is MixedTextElement)
        {
            other = (MixedTextElement)element;
            for (int i = 0; i < other.GetCount(); i++)
            {
                ((IElementWriter)rightItems).Add(other.GetItem(i));
            }
            if (other.hasRight == true)
            {
                for (int j = 0; j < other.rightItems.GetCount(); j++)
                {
                    ((IElementWriter)rightItems).Add(other.rightItems.GetItem(j));
                }
            }
            if (other.hasLeft == true)
            {
                for (int k = 0; k < other.leftItems.GetCount(); k++)
                {
                    ((IElementWriter)rightItems).Add(other.leftItems.GetItem(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        CalculateBounds();
    }

    /// <summary>
    /// Rebuilds the cached bounds from a fresh rectangle, widened by the side items. Left items can
    /// only move the top up, and right items can only move the bottom down. Both can widen to the
    /// left or right.
    /// </summary>
    private void CalculateBounds()
    {
        int i;
        int j;
        base.ResetBounds();
        bounds = RectangleHelper.Create();
        if (hasLeft == true)
        {
            for (i = 0; i < leftItems.GetCount(); i++)
            {
                if (bounds.Top > leftItems.GetItem(i).Bounds().Top)
                {
                    // Growing the height by the distance the top moves keeps the bottom edge where
                    // it was.
                    bounds.Height += bounds.Top - leftItems.GetItem(i).Bounds().Top;
                    bounds.Y = leftItems.GetItem(i).Bounds().Y;
                }
                // Moving the left edge while adding the same amount to the width keeps the right
                // edge fixed. For example, X=10 and W=20 (right at 30) with an item starting at 5
                // becomes X=5 and W=25, so the right edge stays at 30.
                if (bounds.Left > leftItems.GetItem(i).Bounds().Left)
                {
                    bounds.Width += bounds.Left - leftItems.GetItem(i).Bounds().Left;
                    bounds.X = leftItems.GetItem(i).Bounds().X;
                }
                if (bounds.Right < leftItems.GetItem(i).Bounds().Right)
                {
                    bounds.Width += leftItems.GetItem(i).Bounds().Right - bounds.Right;
                }
            }
        }
        if (hasRight == true)
        {
            for (j = 0; j < rightItems.GetCount(); j++)
            {
                if (bounds.Bottom < rightItems.GetItem(j).Bounds().Bottom)
                {
                    // Only the height grows here, because Y already fixes the top.
                    bounds.Height += rightItems.GetItem(j).Bounds().Bottom - bounds.Bottom;
                }
                if (bounds.Left > rightItems.GetItem(j).Bounds().Left)
                {
                    bounds.Width += bounds.Left - rightItems.GetItem(j).Bounds().Left;
                    bounds.X = rightItems.GetItem(j).Bounds().X;
                }
                if (bounds.Right < rightItems.GetItem(j).Bounds().Right)
                {
                    bounds.Width += rightItems.GetItem(j).Bounds().Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Picks the style by share of characters rather than of items. Each item's text length counts
    /// toward every style flag it carries, and total is the sum of all lengths.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int total = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            if ((GetItem(i).Style() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                array[0] += GetItem(i).Text().Length;
            }
            if ((GetItem(i).Style() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                array[1] += GetItem(i).Text().Length;
            }
            if ((GetItem(i).Style() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                array[2] += GetItem(i).Text().Length;
            }
            total += GetItem(i).Text().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // Turns the counts into shares. When total is 0, float division gives NaN. No
            // comparison with NaN succeeds, so an empty element comes out as Mixed.
            array[j] /= total;
        }
        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            // A flag is added when its share passes splitRatio (0.7). For example, 8 bold
            // characters out of 10 give 0.8, so Bold is set, while 6 of 10 is not enough.
            if (array[k] > splitRatio)
            {
                switch (k)
                {
                    case 0:
                        style |= PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // If no flag passed the threshold, the text counts as Mixed.
        if (found == false)
        {
            style = PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which is only as current as the last CalculateBounds or
    /// SetLocation call.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Breaks the content into output pieces in sorted order. Measurers that can merge build up
    /// their text, plus spacing strings, in pending. A piece is written out when a TextRun follows
    /// or when the next measurer cannot merge. carry is passed by ref to every GetSpacing call, so
    /// its value runs through the whole walk.
    /// </summary>
    internal ArrayList Split(bool measureFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float charWidth)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList runs = CollectRuns(measureFlag);
        StringBuilder pending = new StringBuilder(GetCount());
        TextMeasurer current = null;
        TextMeasurer previous = null;
        int extraLength = 0;
        float carry = 0f;
        int index = 0;
        while (index < runs.Count)
        {
            TextMeasurer measurer = runs[index] as TextMeasurer;
            if (measurer == null)
            {
                // A TextRun closes the current group: the pending text is written into current,
                // then the TextRun is added as its own entry.
                TextRun textRun = runs[index] as TextRun;
                if (textRun != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // Only in the default recognition mode is the gap to the run filled with
                        // spaces, based on the measured space width.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            double gap = (textRun.Bounds().Right - current.GetBounds().Right) / current.GetSpaceWidth();
                            if (gap > 0.6f)
                            {
                                // Rounds the gap in units of space width, with a rounding point of
                                // 0.6 instead of 0.5. A gap of 2.7 gives 3 spaces, 2.5 gives 2,
                                // and 0.5 gives none.
                                int whole = (int)Math.Floor(gap);
                                int count = (gap - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        // extraLength counts spacing characters added during the merge, so the
                        // stored length grows to match the new text.
                        current.SetLength(current.GetLength() + extraLength);
                        if (current.GetSuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetLink(measurer.GetLink());
                        }
                        result.Add(current);
                    }
                    // Resetting previous, pending and extraLength means the next measurer starts a
                    // new group.
                    previous = null;
                    current = null;
                    result.Add(textRun);
                    pending.Length = 0;
                    extraLength = 0;
                }
            }
            else
            {
                // Only the first sorted entry gets leading spacing measured from startX.
                if (index == 0)
                {
                    string leading = measurer.GetSpacing(startX, charWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        measurer.SetText(leading + measurer.GetText());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // The spacing runs from the right edge of the current measurer (X plus width)
                    // to this measurer, and it is appended after current's text.
                    string spacing = measurer.GetSpacing(current.GetX() + current.GetSize().Width, charWidth, ref carry);
                    extraLength += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        pending.Append(spacing);
                    }
                    // When the two cannot merge, current takes the text gathered so far, including
                    // the trailing spacing, and is written out. When they can merge, current's
                    // text stays in pending and becomes a prefix of a later piece.
                    if (!measurer.CanMerge(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetLength(current.GetLength() + extraLength);
                        pending.Length = 0;
                        extraLength = 0;
                        if (current.GetSuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetLink(measurer.GetLink());
                        }
                        result.Add(current);
                    }
                }
            }
            // previous keeps the measurer before current, so the final flush can measure the tail
            // spacing.
            if (current != null)
            {
                previous = current;
            }
            current = measurer;
            index++;
        }
        if (current != null)
        {
            // The last measurer takes any pending text, the tail spacing and then its own text. An
            // empty tail still adds one to the stored length.
            if (pending.Length != 0 && previous != null)
            {
                string tail = previous.GetSpacing(current.GetX() + current.GetSize().Width, charWidth, ref carry);
                if (tail == "")
                {
                    extraLength++;
                }
                current.SetLength(current.GetLength() + extraLength);
                current.SetText(pending.ToString() + tail + current.GetText());
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Wraps each TextBlock in a TextMeasurer marked by where it came from: left as Superscript,
    /// right as Subscript, main as Regular. TextRuns from the main list go in unchanged, and other
    /// element types are left out. The mixed list is then ordered by sortComparer.
    /// </summary>
    private ArrayList CollectRuns(bool measureFlag)
    {
        ArrayList arrayList = new ArrayList();
        if (hasLeft == true)
        {
            foreach (IPageRun run in leftItems)
            {
                TextBlock textBlock = run.GetElement() as TextBlock;
                if (textBlock != null)
                {
                    arrayList.Add(new TextMeasurer(textBlock, measureFlag, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasRight == true)
        {
            foreach (IPageRun run in rightItems)
            {
                TextBlock textBlock = run.GetElement() as TextBlock;
                if (textBlock != null)
                {
                    arrayList.Add(new TextMeasurer(textBlock, measureFlag, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IPageRun run in this)
        {
            TextBlock textBlock = run.GetElement() as TextBlock;
            if (textBlock != null)
            {
                arrayList.Add(new TextMeasurer(textBlock, measureFlag, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                TextRun textRun = run.GetElement() as TextRun;
                if (textRun != null)
                {
                    arrayList.Add(textRun);
                }
            }
        }
        arrayList.Sort(sortComparer);
        return arrayList;
    }


    /// <summary>
    /// Returns the runs of the right list followed by those of the left list. Main items are not
    /// included.
    /// </summary>
    internal RunCollection Flatten()
    {
        RunCollection collection = new RunCollection();
        if (hasRight == true)
        {
            foreach (IPageRun run in rightItems)
            {
                collection.AddRun(run);
            }
        }
        if (hasLeft == true)
        {
            foreach (IPageRun run in leftItems)
            {
                collection.AddRun(run);
            }
        }
        return collection;
    }

    /// <summary>
    /// With side items present, all items are sorted together by ElementSorter and their texts
    /// joined, ending with a fixed marker string. Otherwise the base text is returned.
    /// </summary>
    internal override String Text()
    {
        if ((hasRight == true) || (hasLeft == true))
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < GetCount(); i++)
            {
                arrayList.Add(GetItem(i));
            }
            if (hasRight == true)
            {
                for (int i = 0; i < rightItems.GetCount(); i++)
                {
                    arrayList.Add(rightItems.GetItem(i));
                }

            }
            if (hasLeft == true)
            {
                for (int i = 0; i < leftItems.GetCount(); i++)
                {
                    arrayList.Add(leftItems.GetItem(i));
                }
            }
            ElementSorter.Sort(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < arrayList.Count; i++)
            {
                stringBuilder.Append(((ContentElement)arrayList[i]).Text());
            }
            stringBuilder.Append("<Tag>");
            return stringBuilder.ToString();
        }
        return base.Text();
    }

    /// <summary>
    /// Lazily computes the style and caches it. The cache is cleared by setting style back to
    /// Undefined.
    /// </summary>
    internal override PageElement.FontStyle Style()
    {
        if (style == PageElement.FontStyle.Undefined)
        {
            ComputeStyle();
        }
        return style;
    }

    /// <summary>
    /// With an empty main list, the location comes from the first right item, then the first left
    /// item. It throws if neither side is set.
    /// </summary>
    internal override PointF Location()
    {
        if (GetCount() == 0)
        {
            if (hasRight == true)
            {
                return rightItems.GetItem(0).Location();
            }
            if (hasLeft == true)
            {
                return leftItems.GetItem(0).Location();
            }
            throw new InvalidOperationException("");
        }
        return base.Location();
    }

    internal override void SetLocation(PointF location)
    {
        // The shift is measured from the main list's location, and the same offset is then applied
        // to the main and side lists.
        PointF delta = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        Offset(delta);
        if (hasRight == true)
        {
            rightItems.Offset(delta);
        }
        if (hasLeft == true)
        {
            leftItems.Offset(delta);
        }
        // The cached bounds are moved by the same delta instead of being rebuilt.
        bounds.X += delta.X;
        bounds.Y += delta.Y;
    }

    internal bool HasRight()
    {
        return hasRight;
    }

    internal bool HasLeft()
    {
        return hasLeft;
    }

    /// <summary>
    /// splitRatio is the 0.7 share threshold used by ComputeStyle, and sortComparer orders the
    /// mixed list built in CollectRuns.
    /// </summary>
    static MixedTextElement()
    {
        splitRatio = 0.7f;
        sortComparer = TextMeasurer.CreateComparer();
    }
}
