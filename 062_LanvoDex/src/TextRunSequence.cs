/// <summary>
/// Groups layout items into one text line, keeping main items in the inherited list plus two
/// optional side lists, primary runs and secondary runs, that are later emitted as superscript and
/// subscript text. Add, AddToPrimary and AddToSecondary flatten nested sequences into these lists,
/// and each change recomputes the cached bounds and resets the cached font style. Style() computes
/// the style lazily from the share of label characters carrying each flag. WrapText merges the
/// sorted items into text elements, inserting gap strings and padding spaces, and IsEnabled,
/// SetPosition, Label and Render read or move all three lists together.
/// </summary>
internal class TextRunSequence : PointList
{
    /// <summary>
    /// Fraction of label characters that must carry a style flag, strictly more than this, for
    /// ComputeTextStyle to assign that flag.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Shared ordering used by CollectElements to sort text elements and spacing items before
    /// WrapText walks them.
    /// </summary>
    private static readonly System.Collections.IComparer ElementComparer;

    /// <summary>
    /// Each flag is set by the matching AddTo method and guards every read of its list, which stays
    /// null until that first call.
    /// </summary>
    private bool hasPrimaryRuns;
    private bool hasSecondaryRuns;
    private PointList primaryRuns;
    private PointList secondaryRuns;
    /// <summary>
    /// Cached extent from UpdateBounds, shifted in place by SetPosition; Bounds() returns it
    /// without recomputing.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeTextStyle; Undefined marks it stale so Style() recomputes on the
    /// next call.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle textStyle;

    static TextRunSequence()
    {
        StyleThreshold = 0.7f;
        ElementComparer = TextElement.CreateComparer();
    }

    /// <summary>
    /// Copies each item through the overridden Add, so nested sequences and lists are flattened
    /// rather than stored whole.
    /// </summary>
    internal TextRunSequence(PointList source)
    {
        int index = 0;

        while (index < source.PointCount())
        {
            Add(source.GetItemAt(index));
            UpdateBounds();
            index++;
        }
        textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Each item is added, then reset, before bounds are recomputed for the next one.
    /// </summary>
    internal TextRunSequence(PageElementList source)
    {
        foreach (ItemLocation item in source)
        {
            Add(item.GetElement());
            item.Reset();
            UpdateBounds();
        }
        textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Hands the whole list to the base constructor, then recomputes bounds once instead of per
    /// item.
    /// </summary>
    internal TextRunSequence(System.Collections.ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRunSequence(PageElementSequence word)
        : base(word)
    {
        UpdateBounds();
        textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the base content and fills this line's bounds, then draws and fills secondary runs and
    /// then primary runs, so primary fills are painted last.
    /// </summary>
    internal override void Render(SizedShape context)
    {
        base.Render(context);
        ColorPalette2.FillRectangle(context, Bounds(), ColorPalette2.LightGreenFill);

        if (hasSecondaryRuns)
        {
            secondaryRuns.Render(context);
            ColorPalette2.FillRectangle(context, secondaryRuns.Bounds(), ColorPalette2.DarkSeaGreenFill);
        }

        if (hasPrimaryRuns)
        {
            primaryRuns.Render(context);
            ColorPalette2.FillRectangle(context, primaryRuns.Bounds(), ColorPalette2.LightSeaGreenFill);
        }
    }

    /// <summary>
    /// Words and boxes are stored directly; TextRunSequence is tested before PointList because it
    /// is itself a PointList and would otherwise lose its side lists. Any other type returns false
    /// and leaves bounds and style untouched.
    /// </summary>
    internal override bool Add(LayoutElement element)
    {
        bool added = true;
        if (element is PageElementSequence || element is PageElementBox)
        {
            base.Add(element);
        }
        else
        {
            // Merges another sequence by re-adding its main items one by one and routing its
            // secondary and primary items into this sequence's matching side lists.
            TextRunSequence sequence = element as TextRunSequence;
            if (null != sequence)
            {
                int index = 0;
                while (index < sequence.PointCount())
                {
                    Add(sequence.GetItemAt(index));
                    index++;
                }

                if (sequence.hasSecondaryRuns)
                {
                    int secondaryIndex = 0;
                    while (secondaryIndex < sequence.secondaryRuns.PointCount())
                    {
                        AddToSecondary(sequence.secondaryRuns.GetItemAt(secondaryIndex));
                        secondaryIndex++;
                    }
                }

                if (sequence.hasPrimaryRuns)
                {
                    int primaryIndex = 0;
                    while (primaryIndex < sequence.primaryRuns.PointCount())
                    {
                        AddToPrimary(sequence.primaryRuns.GetItemAt(primaryIndex));
                        primaryIndex++;
                    }
                }
            }
            else
            {
                // Plain point lists and element lists are unpacked recursively, so each inner item
                // is classified again by this same method.
                PointList list = element as PointList;
                if (null != list)
                {
                    foreach (ItemLocation item in list)
                    {
                        Add(item.GetElement());
                    }
                }
                else
                {
                    ElementList2 elements = element as ElementList2;
                    if (null != elements)
                    {
                        foreach (ItemLocation item in elements)
                        {
                            Add(item.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Only a successful add refreshes bounds and marks the style stale for the next Style()
        // call.
        if (added)
        {
            UpdateBounds();
            textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts a single word or a whole sequence; for a sequence, its main, secondary and primary
    /// items all land in the primary list, losing their own grouping. Other types raise
    /// InvalidOperationException.
    /// </summary>
    internal void AddToPrimary(LayoutElement element)
    {
        hasPrimaryRuns = true;
        if (primaryRuns == null)
        {
            primaryRuns = new PointList();
        }
        if (element is PageElementSequence)
        {
            primaryRuns.Add(element);
        }
        else if (element is TextRunSequence)
        {
            TextRunSequence sequence = (TextRunSequence)element;
            for (int index = 0; index < sequence.PointCount(); index++)
            {
                primaryRuns.Add(sequence.GetItemAt(index));
            }
            if (sequence.hasSecondaryRuns)
            {
                for (int secondaryIndex = 0; secondaryIndex < sequence.secondaryRuns.PointCount(); secondaryIndex++)
                {
                    primaryRuns.Add(sequence.secondaryRuns.GetItemAt(secondaryIndex));
                }
            }
            if (sequence.hasPrimaryRuns)
            {
                for (int primaryIndex = 0; primaryIndex < sequence.primaryRuns.PointCount(); primaryIndex++)
                {
                    primaryRuns.Add(sequence.primaryRuns.GetItemAt(primaryIndex));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddToPrimary that fills the secondary list; a sequence's primary items also end up
    /// here as secondary runs.
    /// </summary>
    internal void AddToSecondary(LayoutElement element)
    {
        hasSecondaryRuns = true;
        if (secondaryRuns == null)
        {
            secondaryRuns = new PointList();
        }
        if (element is PageElementSequence)
        {
            secondaryRuns.Add(element);
        }
        else if (element is TextRunSequence)
        {
            TextRunSequence sequence = (TextRunSequence)element;
            for (int index = 0; index < sequence.PointCount(); index++)
            {
                secondaryRuns.Add(sequence.GetItemAt(index));
            }
            if (sequence.hasSecondaryRuns)
            {
                for (int secondaryIndex = 0; secondaryIndex < sequence.secondaryRuns.PointCount(); secondaryIndex++)
                {
                    secondaryRuns.Add(sequence.secondaryRuns.GetItemAt(secondaryIndex));
                }
            }
            if (sequence.hasPrimaryRuns)
            {
                for (int primaryIndex = 0; primaryIndex < sequence.primaryRuns.PointCount(); primaryIndex++)
                {
                    secondaryRuns.Add(sequence.primaryRuns.GetItemAt(primaryIndex));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from GeometryHelper's empty rectangle and grows it only from the side lists: primary
    /// runs can raise the top and widen left or right, secondary runs can lower the bottom and
    /// widen left or right. Main items do not enter these loops.
    /// </summary>
    private void UpdateBounds()
    {
        base.PropagateToParent();
        bounds = GeometryHelper.EmptyRectangle();
        if (hasPrimaryRuns)
        {
            int primaryIndex = 0;
            while (primaryIndex < primaryRuns.PointCount())
            {
                // Moving the top up keeps the bottom fixed: with Top 10 and Height 5, a run with
                // Top 4 adds 6 to Height and sets Y to 4, so the bottom stays at 15.
                if (bounds.Top > primaryRuns.GetItemAt(primaryIndex).Bounds().Top)
                {
                    bounds.Height += bounds.Top - primaryRuns.GetItemAt(primaryIndex).Bounds().Top;
                    bounds.Y = primaryRuns.GetItemAt(primaryIndex).Bounds().Y;
                }
                if (bounds.Left > primaryRuns.GetItemAt(primaryIndex).Bounds().Left)
                {
                    bounds.Width += bounds.Left - primaryRuns.GetItemAt(primaryIndex).Bounds().Left;
                    bounds.X = primaryRuns.GetItemAt(primaryIndex).Bounds().X;
                }
                if (bounds.Right < primaryRuns.GetItemAt(primaryIndex).Bounds().Right)
                {
                    bounds.Width += primaryRuns.GetItemAt(primaryIndex).Bounds().Right - bounds.Right;
                }
                primaryIndex++;
            }
        }
        if (hasSecondaryRuns)
        {
            int secondaryIndex = 0;
            while (secondaryIndex < secondaryRuns.PointCount())
            {
                // Secondary runs only push the bottom down, growing Height by the overhang; Y is
                // never changed here.
                if (bounds.Bottom < secondaryRuns.GetItemAt(secondaryIndex).Bounds().Bottom)
                {
                    bounds.Height += secondaryRuns.GetItemAt(secondaryIndex).Bounds().Bottom - bounds.Bottom;
                }
                if (bounds.Left > secondaryRuns.GetItemAt(secondaryIndex).Bounds().Left)
                {
                    bounds.Width += bounds.Left - secondaryRuns.GetItemAt(secondaryIndex).Bounds().Left;
                    bounds.X = secondaryRuns.GetItemAt(secondaryIndex).Bounds().X;
                }
                if (bounds.Right < secondaryRuns.GetItemAt(secondaryIndex).Bounds().Right)
                {
                    bounds.Width += secondaryRuns.GetItemAt(secondaryIndex).Bounds().Right - bounds.Right;
                }
                secondaryIndex++;
            }
        }
    }

    /// <summary>
    /// Sums label lengths of main items carrying Regular, Bold and Italic flags, divides each by
    /// the total label length, and ORs in every flag whose share exceeds StyleThreshold. Example: a
    /// bold 8-character label and a regular 2-character label give 0.8 and 0.2, so only Bold is
    /// set.
    /// </summary>
    private void ComputeTextStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;
        int index = 0;
        while (index < PointCount())
        {
            if ((base.GetItemAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                ratios[0] += base.GetItemAt(index).Label().Length;
            }
            if ((base.GetItemAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                ratios[1] += base.GetItemAt(index).Label().Length;
            }
            if ((base.GetItemAt(index).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                ratios[2] += base.GetItemAt(index).Label().Length;
            }
            totalLength += base.GetItemAt(index).Label().Length;
            index++;
        }

        // An item with several flags counts toward each of them, so more than one ratio can pass
        // the threshold.
        for (int ratioIndex = 0; ratioIndex < 3; ratioIndex++)
        {
            ratios[ratioIndex] /= totalLength;
        }

        bool matched = false;
        for (int styleIndex = 0; styleIndex < 3; styleIndex++)
        {
            if (ratios[styleIndex] > StyleThreshold)
            {
                switch (styleIndex)
                {
                    case 0:
                        textStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        matched = true;
                        break;
                    case 1:
                        textStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        matched = true;
                        break;
                    case 2:
                        textStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        matched = true;
                        break;
                }
            }
        }

        // When no ratio passes the threshold, the whole field is overwritten with Mixed rather
        // than combined.
        if (!matched)
        {
            textStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Turns the sorted items into a list of text elements and spacing items; consecutive text
    /// elements that MatchesObject accepts are merged into one, with gap strings from WrapText
    /// between them. The ref wrapState is threaded through every WrapText call so each gap depends
    /// on the ones before it.
    /// </summary>
    internal System.Collections.ArrayList WrapText(bool preserveFormat, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float limit)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (IsEmpty())
        {
            return result;
        }

        // Elements come back sorted by ElementComparer, with primary runs marked Superscript,
        // secondary Subscript and main items Regular.
        System.Collections.ArrayList elements = CollectElements(preserveFormat);
        System.Text.StringBuilder buffer = new System.Text.StringBuilder(PointCount());
        TextElement current = null;
        TextElement previous = null;
        int insertedLength = 0;
        float wrapState = 0f;
        for (int index = 0; index < elements.Count; index++)
        {
            TextElement element = elements[index] as TextElement;
            if (element != null)
            {
                // The very first text element gets any leading text for startPosition prepended to
                // its own text.
                if (index == 0)
                {
                    string leading = element.WrapText(startPosition, limit, ref wrapState);
                    if (leading.Length > 0)
                    {
                        element.Text = string.Concat(leading, element.Text);
                    }
                }
                // current holds the element seen on the previous pass; its text goes into the
                // buffer, and the gap up to the new element is measured from current's right edge.
                if (current != null)
                {
                    buffer.Append(current.Text);
                    string gap = element.WrapText(current.Offset + current.Size.Width, limit, ref wrapState);
                    insertedLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        buffer.Append(gap);
                    }
                    // A mismatch ends the merged run: current takes the whole buffered text, its
                    // Order is raised by the number of inserted gap characters, and it is emitted.
                    if (!element.MatchesObject(current))
                    {
                        current.Text = buffer.ToString();
                        current.Order = current.Order + insertedLength;
                        buffer.Length = 0;
                        insertedLength = 0;
                        // Superscript and subscript runs take the baseline of the element that
                        // follows them.
                        if (current.Superscript != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = element.Baseline;
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                // A spacing item flushes the pending text element and is then emitted itself,
                // resetting the buffer and merge state.
                LayoutItem2 spacing = elements[index] as LayoutItem2;
                if (spacing != null)
                {
                    if (current != null)
                    {
                        buffer.Append(current.Text);
                        // Padding is added only in the default recognition mode, as the gap width
                        // divided by one character width. Example: a 27-unit gap with 10-unit
                        // characters gives 2.7, floor 2, fraction 0.7 over 0.6, so 3 spaces; 25
                        // units gives 2.5 and 2 spaces; 5 units gives 0.5 and none.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            System.Text.StringBuilder padding = new System.Text.StringBuilder();
                            float distance = spacing.Bounds().Right - current.Area.Right;
                            float characterWidth = current.MeasureWidth();
                            double spaceCount = distance / characterWidth;
                            if (spaceCount > 0.6f)
                            {
                                int wholeSpaces = (int)System.Math.Floor(spaceCount);
                                int paddingLength = spaceCount - wholeSpaces > 0.6f ? wholeSpaces + 1 : wholeSpaces;
                                for (int spaceIndex = 0; spaceIndex < paddingLength; spaceIndex++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            buffer.Append(padding.ToString());
                        }
                        current.Text = buffer.ToString();
                        current.Order = current.Order + insertedLength;
                        if (current.Superscript != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = element.Baseline;
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(spacing);
                    buffer.Length = 0;
                    insertedLength = 0;
                }
            }

            // previous keeps the last non-null current, which the tail step uses after the loop.
            if (current != null)
            {
                previous = current;
            }
            // After a spacing item this sets current back to null, since element is null for
            // non-text items.
            current = element;
        }

        // Nothing pending means the last item was spacing or the list held no text elements.
        if (current == null)
        {
            return result;
        }
        // Leftover buffered text is joined in front of the last element with a tail gap; one more
        // inserted character is counted when the tail equals a fixed DecryptString value.
        if (buffer.Length != 0 && previous != null)
        {
            string tail = previous.WrapText(current.Offset + current.Size.Width, limit, ref wrapState);
            if (tail == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15))
            {
                insertedLength++;
            }
            current.Order = current.Order + insertedLength;
            current.Text = string.Concat(buffer.ToString(), tail, current.Text);
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Builds TextElement wrappers for words in the primary, secondary and main lists plus raw
    /// spacing items, ignoring anything else, then sorts them all together.
    /// </summary>
    private System.Collections.ArrayList CollectElements(bool preserveFormat)
    {
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        if (hasPrimaryRuns)
        {
            foreach (ItemLocation primaryItem in primaryRuns)
            {
                PageElementSequence primaryWord = primaryItem.GetElement() as PageElementSequence;
                if (primaryWord != null)
                {
                    elements.Add(new TextElement(primaryWord, preserveFormat, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondaryRuns)
        {
            foreach (ItemLocation secondaryItem in secondaryRuns)
            {
                PageElementSequence secondaryWord = secondaryItem.GetElement() as PageElementSequence;
                if (secondaryWord != null)
                {
                    elements.Add(new TextElement(secondaryWord, preserveFormat, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ItemLocation item in this)
        {
            PageElementSequence word = item.GetElement() as PageElementSequence;
            if (word != null)
            {
                elements.Add(new TextElement(word, preserveFormat, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                LayoutItem2 spacing = item.GetElement() as LayoutItem2;
                if (spacing != null)
                {
                    elements.Add(spacing);
                }
            }
        }
        elements.Sort(ElementComparer);
        return elements;
    }

    /// <summary>
    /// Builds a new list each call holding secondary runs then primary runs; main items are not
    /// included.
    /// </summary>
    internal PageElementList Runs
    {
        get
        {
            PageElementList runs = new PageElementList();
            if (hasSecondaryRuns)
            {
                foreach (ItemLocation secondaryItem in secondaryRuns)
                {
                    runs.AddElement(secondaryItem);
                }
            }
            if (hasPrimaryRuns)
            {
                foreach (ItemLocation primaryItem in primaryRuns)
                {
                    runs.AddElement(primaryItem);
                }
            }
            return runs;
        }
    }

    /// <summary>
    /// With side runs present, main, secondary and primary items are merged, sorted by X, and their
    /// labels concatenated with a fixed suffix appended; otherwise the base label is used
    /// unchanged.
    /// </summary>
    internal override string Label()
    {
            string text;
            if (hasPrimaryRuns || hasSecondaryRuns)
            {
                System.Collections.ArrayList elements = new System.Collections.ArrayList();
                for (int index = 0; index < PointCount(); index++)
                {
                    elements.Add(base.GetItemAt(index));
                }
                if (hasSecondaryRuns)
                {
                    for (int secondaryIndex = 0; secondaryIndex < secondaryRuns.PointCount(); secondaryIndex++)
                    {
                        elements.Add(secondaryRuns.GetItemAt(secondaryIndex));
                    }
                }
                if (hasPrimaryRuns)
                {
                    for (int primaryIndex = 0; primaryIndex < primaryRuns.PointCount(); primaryIndex++)
                    {
                        elements.Add(primaryRuns.GetItemAt(primaryIndex));
                    }
                }
                ElementSorter.SortByX(elements);
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
                {
                    builder.Append(((LayoutElement)elements[elementIndex]).Label());
                }
                builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
                text = builder.ToString();
            }
            else
            {
                text = base.Label();
            }
            return text;
    }

    /// <summary>
    /// Lazy: computes only when the cache is Undefined, which every constructor and successful Add
    /// sets.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (textStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            ComputeTextStyle();
        }
        return textStyle;
    }

    /// <summary>
    /// Location comes from the main items when any exist, else the first secondary run, else the
    /// first primary run; an entirely empty sequence raises InvalidOperationException.
    /// </summary>
    internal override System.Drawing.PointF IsEnabled()
    {
            System.Drawing.PointF location;
            if (PointCount() != 0)
            {
                location = base.IsEnabled();
            }
            else if (hasSecondaryRuns)
            {
                location = secondaryRuns.GetItemAt(0).IsEnabled();
            }
            else if (hasPrimaryRuns)
            {
                location = primaryRuns.GetItemAt(0).IsEnabled();
            }
            else
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
            }
            return location;
    }

    /// <summary>
    /// The offset is measured from the main items' location, and the same offset moves main items,
    /// both side lists and the cached bounds, so width and height are kept without a full
    /// UpdateBounds.
    /// </summary>
    internal override void SetPosition(System.Drawing.PointF value)
    {
            float offsetX = value.X - base.IsEnabled().X;
            float offsetY = value.Y - base.IsEnabled().Y;
            System.Drawing.PointF offset = new System.Drawing.PointF(offsetX, offsetY);
            Offset(offset);
            if (hasSecondaryRuns)
            {
                secondaryRuns.Offset(offset);
            }
            if (hasPrimaryRuns)
            {
                primaryRuns.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
    }

    /// <summary>
    /// True once AddToSecondary has been called at least once.
    /// </summary>
    internal bool HasSecondaryRuns
    {
        get
        {
            return hasSecondaryRuns;
        }
    }

    /// <summary>
    /// Reports only whether AddToPrimary has been called; secondary runs do not affect it.
    /// </summary>
    internal bool AllValid
    {
        get
        {
            return hasPrimaryRuns;
        }
    }
}
