/*
 * Lays out a tree of cells into the flow held by DocumentState. LayoutContent first runs
 * SplitWideRows. That step finds one-row sequences whose only styled group has two neighbouring
 * runs with a wide horizontal gap between them. It turns each part and each child of that group
 * into its own one-item sequence and appends these to the builder. Each cell that is not excluded
 * is then handled by type. Sequences go through LayoutSequence, which nests a ColumnBox as the
 * current group while the walker takes their items. Layouts go straight into the flow, and
 * floating sources are added to the current group.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ContentPaginator : AbstractPageLayout
{
    /// <summary>
    /// Created once per paginator and reused by every LayoutSequence call, which throws if the
    /// walker rejects any non-layout item.
    /// </summary>
    ContextWalker walker;
    internal ContentPaginator(DocumentContext2 context) : base(context)
    {
        walker = new ContextWalker(context);
        walker.SetActive(true);
    }
    protected override bool LayoutContent(LayoutBuilder builder, ElementGroup2 excluded)
    {
        ElementSequence sequence = default;
        ElementLayout layout = default;
        FloatingItemSource floating = default;
        // Never reassigned, so LayoutContent returns true for every input.
        bool handled = true;
        SplitWideRows(builder);
        foreach (CellCursor cell in builder)
        {
            if (excluded.Contains(cell))
            {
                continue;
            }
            // The current item is tested against all three types in turn, not as an else-if chain.
            sequence = cell.Current() as ElementSequence;
            if (sequence != null)
            {
                this.LayoutSequence(sequence);
            }
            layout = cell.Current() as ElementLayout;
            if (layout != null)
            {
                this.AddElementToFlow(layout);
            }
            floating = cell.Current() as FloatingItemSource;
            if (floating != null)
            {
                this.AddFloatingItem(floating);
            }
        }
        return handled;
    }
    static void SplitWideRows(LayoutBuilder builder)
    {
        ElementSequence sequence = default;
        StyledGroup group = default;
        ElementBuffer buffer = new ElementBuffer();
        float minGap = default;
        bool wide = default;
        MeasureContext measure = new MeasureContext();
        int index = default;
        FontRunEnumerator previous = default, next = default;
        foreach (CellCursor cell in builder) {
            sequence = cell.Current() as ElementSequence;
            if (sequence == null) {
                continue;
            }
            // Only sequences with exactly one row are candidates for splitting.
            if (sequence.Count() != 1) {
                continue;
            }
            group = sequence.Row(0).ItemAt(0) as StyledGroup;
            if (group == null) {
                continue;
            }
            // A group with a single item has no neighbouring pair whose gap could be compared.
            if (group.TotalCount() == 1) {
                continue;
            }
            if (group.ContainsSpecialElement()) {
                continue;
            }
            SizeF s = measure.MeasureString(PdfNamedAction.b("", 8), ((FontRunEnumerator)((ElementCollection)group).ItemAt(0)).CurrentFont());
            // The threshold is the measured width of the string from PdfNamedAction.b, in the
            // group's first font, times the sequence's MaxOffset. For example, a width of 4.5 and
            // a MaxOffset of 2 give 9, so any adjacent pair with a gap ratio of 9 or more marks
            // the row as wide.
            minGap = s.Width * sequence.MaxOffset();
            wide = false;
            for (index = 1; index < group.TotalCount(); index++) {
                previous = (FontRunEnumerator)((ElementCollection)group).ItemAt(index - 1);
                next = (FontRunEnumerator)((ElementCollection)group).ItemAt(index);
                if (BoxRelations.HorizontalGapRatio(previous, next) >= minGap) {
                    wide = true;
                    break;
                }
            }
            if (!wide) {
                continue;
            }
            // The group's parts are buffered first, then its children, each wrapped in a new
            // one-item sequence.
            foreach (CellCursor part in group) {
                ElementSequence single = new ElementSequence();
                single.Add(part.Current());
                buffer.Add(single);
            }
            foreach (CellCursor child in group.Children()) {
                ElementSequence single = new ElementSequence();
                single.Add(child.Current());
                buffer.Add(single);
            }
            cell.AddDefaultItem();
        }
        measure.Dispose();
        builder.ResolveNested();
        // The buffered sequences are appended only after the loop and after ResolveNested, so this
        // pass never visits them.
        builder.AppendFrom((ElementContainer)buffer);
    }
    void LayoutSequence(ElementSequence sequence)
    {
        // Saved so the outer group can be made current again once the box's items are handled.
        ElementGroup previousGroup = DocumentState.CurrentGroup();
        ColumnLayout format = BuildElementFormat(sequence);
        ColumnBox box = new ColumnBox(format);
        // The box is added to the outer group before it becomes current, so it nests inside that
        // group.
        DocumentState.CurrentGroup().Add(box);
        DocumentState.SetCurrentGroup(box);
        ArrayList collection = new ArrayList();
        for (int row = 0; row < sequence.Count(); row++) {
            ElementCollection items = sequence.Row(row);
            for (int col = 0; col < items.TotalCount(); col++) {
                Element3 item = items.ItemAt(col);
                // ElementLayout items are held back and not passed to the walker.
                if (item is ElementLayout) {
                    collection.Add(item);
                    continue;
                }
                ElementSequence sub = new ElementSequence();
                sub.Add(item);
                // Every other item gets its own sequence, attached to the parent, before the
                // walker checks it.
                sub.AttachTo(sequence);
                if (!walker.Accepts(sub)) {
                    throw new InvalidOperationException(PdfNamedAction.b("", 0));
                }
            }
        }
        DocumentState.SetCurrentGroup(previousGroup);
        // The position becomes the format's Height plus the sequence's bounds Y. For example, a
        // height of 20 at Y 100 gives 120.
        DocumentState.SetPosition((float)format.GetValue(FormatAttributeEnum.Height) + sequence.GetBounds().Y);
        // Held-back layouts join the flow only after the outer group is current again.
        foreach (ElementLayout element in collection) {
            this.AddElementToFlow(element);
        }
    }
    private void AddFloatingItem(FloatingItemSource source)
    {
        DocumentState.CurrentGroup().Add(new ValueForwarder(source));
    }
}
