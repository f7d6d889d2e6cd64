internal partial class ScriptedTextGroup : LayoutElementGroup
{
    /// <summary>
    /// Copies the elements of an existing group one by one into this group, so the source group
    /// keeps its own elements; no subscripts or superscripts are set up.
    /// </summary>
    internal ScriptedTextGroup(LayoutElementGroup group)
    {
        for (int i = 0; i < group.Count(); i++)
        {
            // Bounds are recomputed after each element, so the cached rectangle always covers
            // every element added so far.
            base.Add(group.GetAt(i));
            this.UpdateBounds();
        }
        // Undefined marks the style as not yet worked out; GetFontStyle computes it lazily from
        // the elements on first request.
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Builds the group from collection entries, taking each entry's element and marking the entry
    /// consumed.
    /// </summary>
    internal ScriptedTextGroup(LayoutEntryCollection entries)
    {
        // The explicit enumerator with a finally that disposes it behaves like a foreach loop over
        // the collection.
        System.Collections.IEnumerator enumerator = entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutEntry entry = (LayoutEntry)enumerator.Current;
                base.Add(entry.GetElement());
                // Marking the entry consumed happens right after its element is added, so an entry
                // is flagged only once its element is in this group.
                entry.MarkConsumed();
                this.UpdateBounds();
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// The base constructor takes the element list, and bounds are computed once afterwards.
    /// </summary>
    internal ScriptedTextGroup(System.Collections.ArrayList elements)
        : base(elements)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Starts the group from a single text chunk, with no subscripts or superscripts.
    /// </summary>
    internal ScriptedTextGroup(TextChunk chunk)
        : base(chunk)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Draws the main content, then a frame around the whole group, then each script group with its
    /// own frame style; frames are drawn after their content so they appear on top.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        FrameRenderer.DrawFrame(context, this.GetBounds(), FrameRenderer.GroupStyle);
        if (this.hasSubscript)
        {
            this.subscripts.Draw(context);
            FrameRenderer.DrawFrame(context, this.subscripts.GetBounds(), FrameRenderer.SubscriptStyle);
        }
        if (this.hasSuperscript)
        {
            this.superscripts.Draw(context);
            FrameRenderer.DrawFrame(context, this.superscripts.GetBounds(), FrameRenderer.SuperscriptStyle);
        }
    }
    /// <summary>
    /// Absorbs another element into this group and returns true, or returns false for an
    /// unsupported type and leaves the group, its bounds and its style unchanged.
    /// </summary>
    internal override bool Merge(LayoutElement element)
    {
        bool merged = true;
        // Single text chunks and graphics go through the base merge; its return value is not used,
        // so this case always reports success.
        if (element is TextChunk || element is GraphicElement)
        {
            base.Merge(element);
        }
        else
        {
            // A scripted group hands over its main elements as well as its subscripts and
            // superscripts, each kept in the same role here.
            ScriptedTextGroup group = element as ScriptedTextGroup;
            if (group != null)
            {
                for (int i = 0; i < group.Count(); i++)
                {
                    base.Add(group.GetAt(i));
                }
                if (group.hasSubscript)
                {
                    // AddSubscript recomputes the bounds on every call, so a source with many
                    // subscripts triggers one recalculation per element.
                    for (int j = 0; j < group.subscripts.Count(); j++)
                    {
                        this.AddSubscript(group.subscripts.GetAt(j));
                    }
                }
                if (group.hasSuperscript)
                {
                    for (int k = 0; k < group.superscripts.Count(); k++)
                    {
                        this.AddSuperscript(group.superscripts.GetAt(k));
                    }
                }
            }
            else
            {
                // A plain element group or an entry list is read entry by entry, and only the
                // element of each entry is added.
                LayoutElementGroup elementGroup = element as LayoutElementGroup;
                if (elementGroup != null)
                {
                    System.Collections.IEnumerator enumerator = elementGroup.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            LayoutEntry entry = (LayoutEntry)enumerator.Current;
                            base.Add(entry.GetElement());
                        }
                    }
                    finally
                    {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                else
                {
                    LayoutEntryList entryList = element as LayoutEntryList;
                    if (entryList != null)
                    {
                        System.Collections.IEnumerator enumerator2 = entryList.GetEnumerator();
                        try
                        {
                            while (enumerator2.MoveNext())
                            {
                                LayoutEntry entry2 = (LayoutEntry)enumerator2.Current;
                                base.Add(entry2.GetElement());
                            }
                        }
                        finally
                        {
                            System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                            if (disposable2 != null)
                            {
                                disposable2.Dispose();
                            }
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }
        // After a successful merge the bounds are refreshed and the style is reset, because the
        // new elements may change which style dominates.
        if (merged)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }
    /// <summary>
    /// Adds a text chunk or all content of a scripted group to the superscript group, creating that
    /// group on first use; any other type throws InvalidOperationException.
    /// </summary>
    internal void AddSuperscript(LayoutElement element)
    {
        // The flag is set before the type check, so an unsupported element that throws still
        // leaves hasSuperscript true and the superscript group created.
        this.hasSuperscript = true;
        if (this.superscripts == null)
        {
            this.superscripts = new LayoutElementGroup();
        }
        if (element is TextChunk)
        {
            this.superscripts.Add(element);
        }
        else
        {
            if (!(element is ScriptedTextGroup))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ﲝﲟﲚﲝﲣﲘﲖﲙﲚﲗﲕﲑﳂ赵┶㨸㘺䨼派₀㌲㔴㠶㌸㜺㤼戾搀匂漄㐆㐈㈊稌㰎䌐夒㘔㌖礘嘚吜伞蘠πρςσה", 17));
            }
            ScriptedTextGroup group = (ScriptedTextGroup)element;
            // Main elements, subscripts and superscripts of the given group are all flattened into
            // this group's superscripts.
            for (int i = 0; i < group.Count(); i++)
            {
                this.superscripts.Add(group.GetAt(i));
            }
            if (group.hasSubscript)
            {
                for (int j = 0; j < group.subscripts.Count(); j++)
                {
                    this.superscripts.Add(group.subscripts.GetAt(j));
                }
            }
            if (group.hasSuperscript)
            {
                for (int k = 0; k < group.superscripts.Count(); k++)
                {
                    this.superscripts.Add(group.superscripts.GetAt(k));
                }
            }
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Mirror of AddSuperscript for the subscript group: a text chunk is added directly, a scripted
    /// group is flattened into subscripts, anything else throws.
    /// </summary>
    internal void AddSubscript(LayoutElement element)
    {
        // As with superscripts, the flag and the group exist even when the element is rejected
        // below.
        this.hasSubscript = true;
        if (this.subscripts == null)
        {
            this.subscripts = new LayoutElementGroup();
        }
        if (element is TextChunk)
        {
            this.subscripts.Add(element);
        }
        else
        {
            if (!(element is ScriptedTextGroup))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("ﲝﲟﲚﲝﲣﲘﲖﲙﲚﲗﲕﲑﳂ赵┶㨸㘺䨼派₀㌲㔴㠶㌸㜺㤼戾搀匂漄㐆㐈㈊稌㰎䌐夒㘔㌖礘嘚吜伞蘠πρςσה", 8));
            }
            ScriptedTextGroup group = (ScriptedTextGroup)element;
            for (int i = 0; i < group.Count(); i++)
            {
                this.subscripts.Add(group.GetAt(i));
            }
            if (group.hasSubscript)
            {
                for (int j = 0; j < group.subscripts.Count(); j++)
                {
                    this.subscripts.Add(group.subscripts.GetAt(j));
                }
            }
            if (group.hasSuperscript)
            {
                for (int k = 0; k < group.superscripts.Count(); k++)
                {
                    this.subscripts.Add(group.superscripts.GetAt(k));
                }
            }
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Starts from the main elements' rectangle and widens it so every script element fits:
    /// superscripts may extend the top, left and right edges, subscripts the bottom, left and right
    /// edges.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        // Copies the base bounds into the cached rectangle that GetBounds returns.
        this.bounds = this.baseBounds.ToRectangle();
        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscripts.Count(); i++)
            {
                System.Drawing.RectangleF elementBounds = this.superscripts.GetAt(i).GetBounds();
                // Moving the top up keeps the bottom fixed. Example: top 10, height 20,
                // superscript top 6 gives height 24 and Y 6, so the bottom stays at 30.
                if (this.bounds.Top > elementBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - elementBounds.Top;
                    this.bounds.Y = elementBounds.Y;
                }
                // Moving the left edge keeps the right edge fixed by growing the width by the same
                // amount.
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
        if (this.hasSubscript)
        {
            for (int j = 0; j < this.subscripts.Count(); j++)
            {
                System.Drawing.RectangleF elementBounds2 = this.subscripts.GetAt(j).GetBounds();
                // Only the height grows for a lower subscript, since the top is already set by the
                // main elements and superscripts.
                if (this.bounds.Bottom < elementBounds2.Bottom)
                {
                    this.bounds.Height += elementBounds2.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > elementBounds2.Left)
                {
                    this.bounds.Width += this.bounds.Left - elementBounds2.Left;
                    this.bounds.X = elementBounds2.X;
                }
                if (this.bounds.Right < elementBounds2.Right)
                {
                    this.bounds.Width += elementBounds2.Right - this.bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Measures what share of the characters carries each of Regular, Bold and Italic, and sets
    /// every style whose share is above the threshold; if none passes, the style is Mixed.
    /// </summary>
    private void DetermineFontStyle()
    {
        // Index 0 holds Regular, 1 Bold, 2 Italic, each as a character count until it is divided
        // by the total.
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            LayoutElement element = this.GetAt(i);
            // Shares are weighted by text length, so a long chunk counts more than a short one.
            int length = element.GetText().Length;
            // The checks are flag tests rather than exclusive cases, so one element can add to
            // several shares at once.
            if ((element.GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += length;
            }
            if ((element.GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += length;
            }
            if ((element.GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += length;
            }
            total += length;
        }
        for (int i = 0; i < 3; i++)
        {
            // If the group's text is empty, total is zero and float division gives NaN, which
            // fails every comparison below, so the result becomes Mixed.
            shares[i] /= total;
        }
        bool dominant = false;
        for (int j = 0; j < 3; j++)
        {
            // More than one style can pass. Example: 10 characters of which 8 are bold and 8
            // italic give 0.8 for both, and both flags are set.
            if (shares[j] > ScriptedTextGroup.dominantStyleThreshold)
            {
                switch (j)
                {
                    case 0:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        break;
                    case 1:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        break;
                    case 2:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        break;
                }
                dominant = true;
            }
        }
        // Mixed replaces the style outright, whatever was combined into it before.
        if (!dominant)
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF GetBounds()
    {
        return this.bounds;
    }
    /// <summary>
    /// Turns the group into a list of text runs and graphics in sorted order, joining runs that
    /// continue one another into one run and inserting gap text between them.
    /// </summary>
    internal System.Collections.ArrayList BuildTextRuns(bool layoutFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // An empty group gives an empty list without building runs.
        if (this.IsEmpty())
        {
            return result;
        }
        System.Collections.ArrayList runs = this.CollectRuns(layoutFlag);
        // pending collects the text of runs already joined into the run that is about to be
        // emitted.
        System.Text.StringBuilder pending = new System.Text.StringBuilder(this.Count());
        TextRunInfo current = null;
        TextRunInfo previous = null;
        int offset = 0;
        // carry is passed by reference to every GetLeadingText call, so what one gap computation
        // leaves behind affects the next.
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRunInfo run = runs[index] as TextRunInfo;
            if (run == null)
            {
                // A graphic ends the current joined run: the run is emitted first, then the
                // graphic, and all joining state is reset.
                GraphicElement graphic = runs[index] as GraphicElement;
                if (graphic != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // Only in the default recognition mode is the gap before a graphic filled
                        // with spaces.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            // The gap from the run's right edge to the graphic's right edge,
                            // measured in character widths, sets the number of spaces.
                            double ratio = (graphic.GetBounds().Right - current.GetBounds().Right) / current.GetCharWidth();
                            // Gaps of 0.6 character widths or less add nothing. Example: a ratio
                            // of 2.7 gives whole 2 with a remainder of 0.7, so 3 spaces; a ratio
                            // of 1.3 gives 1 space; a ratio of 0.5 gives none.
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        // offset counts the gap characters inserted into the joined text, and the
                        // start index moves forward by that count.
                        current.SetStartIndex(current.GetStartIndex() + offset);
                        // Script runs take the anchor of the run being processed, which ties them
                        // to the neighbouring run.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(run.GetAnchor());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(graphic);
                    pending.Length = 0;
                    offset = 0;
                }
            }
            else
            {
                // Only the first run gets leading text measured from the line start, so
                // indentation before the group is kept.
                if (index == 0)
                {
                    string leading = run.GetLeadingText(lineStart, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // The gap is measured from the right edge of the previous run to this run.
                    string gap = run.GetLeadingText(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
                    offset += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    // Runs that do not continue the previous one cause the accumulated text to be
                    // flushed into the previous run, which is then emitted; continuing runs keep
                    // adding to pending.
                    if (!run.IsContinuationOf(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetStartIndex(current.GetStartIndex() + offset);
                        pending.Length = 0;
                        offset = 0;
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(run.GetAnchor());
                        }
                        result.Add(current);
                    }
                }
            }
            if (current != null)
            {
                // previous trails current by one step, so the final step can measure the gap at
                // the end.
                previous = current;
            }
            // For a graphic, run is null here, so current is cleared and the next run starts a
            // fresh chain.
            current = run;
        }
        // The last run is always emitted; if earlier runs were joined into it, their pending text
        // and a trailing gap are placed in front of its own text.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string trailing = previous.GetLeadingText(current.GetX() + current.GetSize().Width, spaceWidth, ref carry);
                if (trailing == LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
                {
                    offset++;
                }
                current.SetStartIndex(current.GetStartIndex() + offset);
                current.SetText(pending.ToString() + trailing + current.GetText());
            }
            result.Add(current);
        }
        return result;
    }
    /// <summary>
    /// Wraps every text chunk as a run tagged Superscript, Subscript or Regular, adds graphics from
    /// the main elements only, and sorts everything with the shared run comparer.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool layoutFlag)
    {
        System.Collections.ArrayList runs = new System.Collections.ArrayList();
        if (this.hasSuperscript)
        {
            System.Collections.IEnumerator enumerator = this.superscripts.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    LayoutEntry entry = (LayoutEntry)enumerator.Current;
                    TextChunk chunk = entry.GetElement() as TextChunk;
                    if (chunk != null)
                    {
                        // Only text chunks are taken from the script groups; any other element
                        // there is skipped.
                        runs.Add(new TextRunInfo(chunk, layoutFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        if (this.hasSubscript)
        {
            System.Collections.IEnumerator enumerator2 = this.subscripts.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    LayoutEntry entry2 = (LayoutEntry)enumerator2.Current;
                    TextChunk chunk2 = entry2.GetElement() as TextChunk;
                    if (chunk2 != null)
                    {
                        runs.Add(new TextRunInfo(chunk2, layoutFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            finally
            {
                System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
        }
        System.Collections.IEnumerator enumerator3 = this.GetEnumerator();
        try
        {
            while (enumerator3.MoveNext())
            {
                LayoutEntry entry3 = (LayoutEntry)enumerator3.Current;
                TextChunk chunk3 = entry3.GetElement() as TextChunk;
                if (chunk3 != null)
                {
                    runs.Add(new TextRunInfo(chunk3, layoutFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    GraphicElement graphic = entry3.GetElement() as GraphicElement;
                    if (graphic != null)
                    {
                        runs.Add(graphic);
                    }
                }
            }
        }
        finally
        {
            System.IDisposable disposable3 = enumerator3 as System.IDisposable;
            if (disposable3 != null)
            {
                disposable3.Dispose();
            }
        }
        // Sorting puts script and main runs into the order that BuildTextRuns expects, which is
        // decided by the comparer built in the static constructor.
        runs.Sort(ScriptedTextGroup.runComparer);
        return runs;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutEntryCollection GetScriptEntries()
    {
        LayoutEntryCollection entries = new LayoutEntryCollection();
        if (this.hasSubscript)
        {
            System.Collections.IEnumerator enumerator = this.subscripts.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    LayoutEntry value = (LayoutEntry)enumerator.Current;
                    entries.Add(value);
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        if (this.hasSuperscript)
        {
            System.Collections.IEnumerator enumerator2 = this.superscripts.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    LayoutEntry value2 = (LayoutEntry)enumerator2.Current;
                    entries.Add(value2);
                }
            }
            finally
            {
                System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
        }
        return entries;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetText()
    {
        string result;
        if (this.hasSubscript || this.hasSuperscript)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                arrayList.Add(this.GetAt(i));
            }
            if (this.hasSubscript)
            {
                for (int i = 0; i < this.subscripts.Count(); i++)
                {
                    arrayList.Add(this.subscripts.GetAt(i));
                }
            }
            if (this.hasSuperscript)
            {
                for (int i = 0; i < this.superscripts.Count(); i++)
                {
                    arrayList.Add(this.superscripts.GetAt(i));
                }
            }
            // Sorting by position interleaves script text with the main text instead of appending
            // it at the end.
            ElementSorter.SortByPosition(arrayList);
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < arrayList.Count; i++)
            {
                stringBuilder.Append(((LayoutElement)arrayList[i]).GetText());
            }
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
            result = stringBuilder.ToString();
        }
        else
        {
            result = base.GetText();
        }
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
    {
        if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.DetermineFontStyle();
        }
        return this.fontStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetLocation()
    {
        if (this.Count() != 0)
        {
            return base.GetLocation();
        }
        if (this.hasSubscript)
        {
            return this.subscripts.GetAt(0).GetLocation();
        }
        if (this.hasSuperscript)
        {
            return this.superscripts.GetAt(0).GetLocation();
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF location)
    {
        // The delta is taken from the main elements' location, not from the cached bounds, which
        // may reach further out because of scripts.
        System.Drawing.PointF delta = new System.Drawing.PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);
        this.Offset(delta);
        if (this.hasSubscript)
        {
            this.subscripts.Offset(delta);
        }
        if (this.hasSuperscript)
        {
            this.superscripts.Offset(delta);
        }
        // The cached rectangle is shifted directly rather than recomputed, since every part moved
        // by the same delta.
        this.bounds.X = this.bounds.X + delta.X;
        this.bounds.Y = this.bounds.Y + delta.Y;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSubscript()
    {
        return this.hasSubscript;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSuperscript()
    {
        return this.hasSuperscript;
    }
    static ScriptedTextGroup()
    {
        // A style must cover more than 70 percent of the characters to count as dominant. Example:
        // 7 bold characters out of 10 give exactly 0.7, which does not pass.
        ScriptedTextGroup.dominantStyleThreshold = 0.7f;
        ScriptedTextGroup.runComparer = TextRunInfo.CreateComparer();
    }
}
