/*
 * Lays out list-like content by matching item elements against runs of list formats built from
 * marker labels, and sends everything else to the base layout. Arrange tries list handling only
 * for wrap-enabled builders. ArrangeList then calls CollectRuns, which groups consecutive marker
 * labels into runs, and ArrangeItems or ArrangeBuilder, which call FindMatches for each item to
 * choose between normal layout and group handling. The pendingNodes queue is flushed into the
 * document state's slot before normally arranged content, so queued nodes precede it.
 */
using LanvoDex.Actions;
using System.Collections;

internal class ElementLayoutWalker : LayoutBase
{
    private const int MaxListNumber = 32767;

    private readonly ItemProcessor processor;

    private int defaultLevel;

    /// <summary>
    /// Queue of LayoutNode2 entries; FlushPending moves them into the document state's slot and
    /// empties it.
    /// </summary>
    private readonly ArrayList pendingNodes = new ArrayList();

    internal ElementLayoutWalker(LayoutBase parent, PageDescriptor2 page) : base(parent, page)
    {
        this.processor = new ItemProcessor(page);
    }

    internal ElementLayoutWalker(PageDescriptor2 page) : this(new ItemProcessor(page), page)
    {
    }

    /// <summary>
    /// Only a builder with wrapping enabled whose first child reports kind 2 is tried as a list. If
    /// list layout succeeds, pending nodes are flushed and the page applied to the builder.
    /// Otherwise, including for every non-builder element, the base layout handles the element.
    /// </summary>
    internal override bool Arrange(LayoutElement element)
    {
        bool flag = false;
        LayoutBuilder builder = element as LayoutBuilder;
        if (builder != null && builder.WrapEnabled() && builder[0].GetKind() == 2)
        {
            flag = this.ArrangeList(builder);
        }
        if (flag)
        {
            this.FlushPending();
            LayoutBase.ApplyPage(builder, this.DocumentState);
        }
        else
        {
            flag = base.Arrange(element);
        }
        return flag;
    }

    /// <summary>
    /// Adds the queued nodes in queue order, then clears the queue so a later flush cannot add them
    /// twice.
    /// </summary>
    private void FlushPending()
    {
        if (this.pendingNodes.Count != 0)
        {
            foreach (object obj in this.pendingNodes)
            {
                LayoutNode2 node = (LayoutNode2)obj;
                this.DocumentState.GetSlot().Add(node);
            }
            this.pendingNodes.Clear();
        }
    }

    /// <summary>
    /// Expects the builder's first child to hold marker lines at index 0 and items at index 1.
    /// Markers without a usable format land in collected and are laid out by the base class after
    /// the items. The result reflects item arrangement only.
    /// </summary>
    private bool ArrangeList(LayoutBuilder builder)
    {
        bool result = false;
        ElementGroup3 group = builder[0][0] as ElementGroup3;
        if (group != null)
        {
            LayoutBuilder collected = new LayoutBuilder(true);
            System.Collections.ArrayList runs;
            if (this.CollectRuns(group, out runs, collected))
            {
                ElementGroup2 items = builder[0][1] as ElementGroup2;
                if (items != null)
                {
                    result = this.ArrangeItems(items, runs);
                }
                if (collected.TotalCount() != 0)
                {
                    base.Arrange(collected);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each expanded entry gets normal layout under the grandparent of the items' parent when
    /// nothing matches. Otherwise its matches, wrapped as one run, go to ArrangeGroup. The flag
    /// returned is from the last entry, or false if there were none.
    /// </summary>
    private bool ArrangeItems(ElementGroup2 items, System.Collections.ArrayList runs)
    {
        bool flag = false;
        ElementGroup3 group = items as ElementGroup3;
        if (group != null)
        {
            ElementGroup2 expanded = new ElementGroup2(Helper.Expand(group));
            foreach (object obj in expanded)
            {
                ListCursor cursor = (ListCursor)obj;
                System.Collections.ArrayList matches = this.FindMatches(cursor.Current, runs);
                if (matches == null)
                {
                    this.FlushPending();
                    cursor.Current.SetParent(items.GetParent().GetParent());
                    flag = base.Arrange(cursor.Current);
                }
                else
                {
                    System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
                    wrapped.Add(matches);
                    cursor.Current.SetParent(group.GetParent());
                    // The cast throws InvalidCastException if a matched entry is not an
                    // ElementGroup3.
                    flag = this.ArrangeGroup((ElementGroup3)cursor.Current, wrapped);
                }
            }
            return flag;
        }
        LayoutBuilder builder = items as LayoutBuilder;
        if (builder != null)
        {
            flag = this.ArrangeBuilder(builder, runs);
        }
        return flag;
    }

    private bool ArrangeGroup(ElementGroup3 group, System.Collections.ArrayList runs)
    {
        return true;
    }

    /// <summary>
    /// Normalizes the builder before iterating, so the children seen here are the normalized ones.
    /// </summary>
    private bool ArrangeBuilder(LayoutBuilder builder, System.Collections.ArrayList runs)
    {
        bool flag = false;
        PageLayoutRules.Normalize(builder);
        foreach (object obj in builder)
        {
            ListCursor cursor = (ListCursor)obj;
            System.Collections.ArrayList matches = this.FindMatches(cursor.Current, runs);
            // Every child is moved up to its grandparent before branching, so the parent used
            // below is that grandparent.
            cursor.Current.SetParent(cursor.Current.GetParent().GetParent());
            if (matches == null)
            {
                this.FlushPending();
                // Unmatched children are reparented to the builder's grandparent while page
                // settings and Arrange run, then restored to the builder.
                cursor.Current.SetParent(builder.GetParent().GetParent());
                LayoutBase.ApplyPage(cursor.Current, this.DocumentState);
                flag = this.Arrange(cursor.Current);
                cursor.Current.SetParent(builder);
            }
            else if (cursor.Current is ElementGroup3)
            {
                System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
                wrapped.Add(matches);
                flag = this.ArrangeGroup((ElementGroup3)cursor.Current, wrapped);
            }
            else if (cursor.Current is LayoutBuilder)
            {
                System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
                wrapped.Add(matches);
                ElementGroup3 group = new ElementGroup3();
                group.SetParent(cursor.Current.GetParent());
                this.ArrangeGroup(group, wrapped);
                flag = this.Arrange(cursor.Current);
                // Scale becomes the distance from the parent's top to the child's bottom, e.g.
                // bottom 120 and parent Y 100 give 20.
                this.DocumentState.SetScale(cursor.Current.Bounds().Bottom - cursor.Current.GetParent().Bounds().Y);
            }
        }
        return flag;
    }

    /// <summary>
    /// Concatenates matches from every run in run order. A null result, not an empty list, signals
    /// that nothing matched, and callers rely on that to pick normal layout.
    /// </summary>
    private System.Collections.ArrayList FindMatches(LayoutElement element, System.Collections.ArrayList runs)
    {
        System.Collections.ArrayList arrayList = null;
        for (int i = 0; i < runs.Count; i++)
        {
            System.Collections.ArrayList matches = MatchRun((System.Collections.ArrayList)runs[i], element);
            if (matches != null)
            {
                if (arrayList == null)
                {
                    arrayList = new System.Collections.ArrayList();
                }
                arrayList.AddRange(matches);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// An empty run or a non-IListFormat entry throws InvalidOperationException. Every entry whose
    /// element FloatComparer.Matches accepts is kept, so one run can yield several matches.
    /// </summary>
    private static System.Collections.ArrayList MatchRun(System.Collections.ArrayList run, LayoutElement element)
    {
        System.Collections.ArrayList arrayList = null;
        if (run.Count == 0)
        {
            throw new System.InvalidOperationException(PdfNamedAction.DecodeString("omuteeq}k€mcrj~mb\u007F}üj}ƒjw\u0007wo}d~k|$q\u007F&z}~y\u007F\u001B~~p~v`s|}ƒ~z\0vtui|wk_{xt}v,", 2));
        }
        for (int i = 0; i < run.Count; i++)
        {
            IListFormat format = run[i] as IListFormat;
            if (format == null)
            {
                throw new System.InvalidOperationException(PdfNamedAction.DecodeString("omuteeq}k€mcrj~mb\u007F}üj}ƒjw\u0007wo}d~k|$q\u007F&z}~y\u007F\u001B~~p~v`s|}ƒ~z\0vtui|wk_{xt}v,", 2));
            }
            if (!FloatComparer.Matches(format.GetElement(), element))
            {
                continue;
            }
            if (arrayList == null)
            {
                arrayList = new System.Collections.ArrayList();
            }
            arrayList.Add(format);
        }
        return arrayList;
    }

    /// <summary>
    /// Scans only the leading entries of kind 1 and stops at the first other kind. Entries with no
    /// format go to collected without breaking the current run. Example: with formats A, B and C,
    /// where B continues A but C does not continue B, the runs are [A, B] and [C].
    /// </summary>
    private bool CollectRuns(ElementGroup3 group, out System.Collections.ArrayList runs, LayoutBuilder collected)
    {
        runs = new System.Collections.ArrayList();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        int i = 0;
        while (i < group.ItemCount())
        {
            if (group[i].GetKind() != 1)
            {
                break;
            }
            System.Collections.ArrayList numbers;
            IListFormat format = this.GetFormat(group, i, out numbers);
            if (format == null)
            {
                collected.Add(group[i][0]);
            }
            else if (arrayList.Count == 0)
            {
                arrayList.Add(format);
            }
            else
            {
                // Continuity is checked only against the last format of the current run.
                if (format.Continues((IListFormat)arrayList[arrayList.Count - 1]))
                {
                    arrayList.Add(format);
                }
                else
                {
                    // Closes the current run and starts a new one with this format.
                    runs.Add(arrayList);
                    arrayList = new System.Collections.ArrayList();
                    arrayList.Add(format);
                }
            }
            i++;
        }
        if (arrayList.Count != 0)
        {
            runs.Add(arrayList);
        }
        // True only when at least one run was built.
        return runs.Count != 0;
    }

    /// <summary>
    /// A bullet label gets a format at defaultLevel with no numbers. Otherwise the label must parse
    /// as numbers. Any number above 32767 discards the format, so the entry is collected as plain
    /// content.
    /// </summary>
    private IListFormat GetFormat(ElementGroup3 group, int index, out System.Collections.ArrayList numbers)
    {
        IListFormat format = null;
        numbers = null;
        if (!IListFormat.IsBullet(group[index][0].Label()))
        {
            if (IListFormat.TryParseNumbers(group[index][0].Label(), out numbers))
            {
                format = new IListFormat(group[index][0], numbers);
            }
        }
        else
        {
            format = new IListFormat(group[index][0], this.defaultLevel);
        }
        if (numbers != null && !this.AreNumbersInRange(numbers))
        {
            format = null;
        }
        return format;
    }

    /// <summary>
    /// An empty list counts as in range. The check stops at the first value above 32767.
    /// </summary>
    private bool AreNumbersInRange(System.Collections.ArrayList numbers)
    {
        bool result = true;
        foreach (int num in numbers)
        {
            if (num > 32767)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
