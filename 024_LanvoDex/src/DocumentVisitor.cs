/*
 * Walks a collection of layout cells and passes each element to the handler for its type. Before
 * that, it breaks up single-column groups whose consecutive slots lie far apart. Group contents go
 * through a private PageWriter built on the same LayoutContext. While they are written, the
 * context's current item is switched to a new item for the group and then restored. Text runs and
 * boxes are handled directly against the context.
 */
using System;
using System.Collections;
using System.Drawing;

internal class DocumentVisitor : DocumentVisitorBase
{
    private PageWriter pageWriter;

    internal DocumentVisitor(LayoutContext context) : base(context)
    {
        // The PageWriter shares this visitor's LayoutContext, so it sees the current item that
        // VisitGroup switches.
        this.pageWriter = new PageWriter(context);
        this.pageWriter.__n5feceb66ffc86f38d952786c(true);
    }

    protected override bool __n5feceb66ffc86f38d952786c(ElementCollection elements, ElementCollection2 skipped)
    {
        bool flag = true;
        // Runs first because it may replace group cells with one group per element, and the loop
        // below has to see those new groups.
        SplitGroups(elements);
        foreach (Cell cell in elements)
        {
            // Cells for which skipped.ajkd is true are passed over entirely.
            if (skipped.ajkd(cell))
            {
                continue;
            }
            // The three type checks are independent, and each calls nel() again, so every handler
            // whose type matches runs for a cell.
            LayoutGroup group = cell.nel() as LayoutGroup;
            if (group != null)
            {
                this.VisitGroup(group);
            }
            TextRun2 run = cell.nel() as TextRun2;
            if (run != null)
            {
                this.xmt(run);
            }
            LayoutBox box = cell.nel() as LayoutBox;
            if (box != null)
            {
                this.VisitBox(box);
            }
        }
        // Nothing resets flag, so this returns true on every path.
        return flag;
    }

    /// <summary>
    /// Splits a single-column group into one LayoutGroup per element when any two neighbouring
    /// slots are at least a measured threshold apart.
    /// </summary>
    private static void SplitGroups(ElementCollection elements)
    {
        ElementList list = new ElementList();
        spr601 measurer = new spr601();
        foreach (Cell cell in elements)
        {
            LayoutGroup group = cell.nel() as LayoutGroup;
            // Only groups with exactly one column are candidates.
            if (group == null || group.kqc() != 1)
            {
                continue;
            }
            ComposedElement composed = group.kpl(0).__n5feceb66ffc86f38d952786c(0) as ComposedElement;
            // A composed element with a single slot, or one for which kpn() is true, has nothing
            // to split.
            if (composed == null || composed.xlr() == 1 || composed.kpn())
            {
                continue;
            }
            // Assumes the composed element is a Column; any other ComposedElement type throws
            // InvalidCastException here.
            Column column = (Column) composed;
            SizeF size = measurer.aeai(LanvoDex.Actions.PdfNamedAction.b("ɞ\x5bӽ+牂꾋ᨇ᜗\x0deꊃꦽ患疜ꘟꢑꤣꊥ궧㢩빫苭迯Ẳሶᰵﰹ⩻\x0128➽⤿㉁㑃ቅò뙇ꝉ⹋ᵍ䱏\x189ԑ", 5), ((LayoutSlot) column.__n5feceb66ffc86f38d952786c(0)).apbm());
            // The threshold is the measured width of a fixed string using the first slot's apbm()
            // value, scaled by the group's Offset(). For example, a width of 40 and an offset of
            // 1.5 give 60.
            float num = size.Width * group.Offset();
            bool flag = false;
            // Compares each slot with the one before it. The first pair whose anje value reaches
            // the threshold marks the group for splitting and ends the scan.
            for (int i = 1; i < composed.xlr(); i++)
            {
                LayoutSlot a = (LayoutSlot) column.__n5feceb66ffc86f38d952786c(i - 1);
                LayoutSlot b = (LayoutSlot) column.__n5feceb66ffc86f38d952786c(i);
                if (ElementComparer.anje(a, b) >= num)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                continue;
            }
            // The composed element's children are rewrapped first and its Elements second, each in
            // its own new LayoutGroup.
            foreach (Cell item in composed)
            {
                LayoutGroup single = new LayoutGroup();
                single.Add(item.nel());
                list.Add(single);
            }
            foreach (Cell item in composed.Elements)
            {
                LayoutGroup single = new LayoutGroup();
                single.Add(item.nel());
                list.Add(single);
            }
            cell.neh();
        }
        measurer.Dispose();
        // The new groups reach the collection only after the loop, so the foreach above never sees
        // the collection change while it runs.
        elements.__n71ee45a3c0db9a9865f7313d();
        elements.kpl((LayoutCollection) list);
    }

    /// <summary>
    /// Writes one group under a new spr4982 item built from the group's attributes. It then
    /// restores the previous current item and calls krt with the group's height plus its top.
    /// </summary>
    private void VisitGroup(LayoutGroup group)
    {
        // Remembers the current item so krt can restore it once the group's blocks are written.
        ListItemBase items = base.kre.krs();
        AttributeSet attributes = this.xms((Block) group);
        spr4982 item = new spr4982(attributes);
        base.kre.krs().Add(item);
        // Makes the new item current while the blocks below are written.
        base.kre.krt((ListItemBase) item);
        ArrayList list = new ArrayList();
        for (int index = 0; index < group.kqc(); index++)
        {
            Column column = group.kpl(index);
            for (int i = 0; i < column.xlr(); i++)
            {
                Block block = column.__n5feceb66ffc86f38d952786c(i);
                // Text runs are held back and written only after krt restores the earlier item.
                if (block is TextRun2)
                {
                    list.Add(block);
                    continue;
                }
                // Every other block is wrapped in its own LayoutGroup linked to the original group
                // through kpa. A false result from krf aborts the whole visit with an exception.
                LayoutGroup wrapper = new LayoutGroup();
                wrapper.Add(block);
                wrapper.kpa(group);
                if (!this.pageWriter.krf((Block) wrapper))
                {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ɞ\x5bӹ+牂ꠉᨓ\u465e੖ส", 13));
                }
            }
        }
        base.kre.krt(items);
        LayoutContext context = base.kre;
        // For example, a Height attribute of 20 on a group whose bounds start at Y 100 passes 120
        // to krt.
        float height = (float) attributes.ankx(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height);
        RectangleF bounds = group.Bounds();
        context.krt(height + bounds.Y);
        foreach (TextRun2 run in list)
        {
            this.xmt(run);
        }
    }

    private void VisitBox(LayoutBox box)
    {
        // Boxes do not go through the PageWriter; each becomes an spr6488 added to the context's
        // current list.
        base.kre.krs().Add(new spr6488(box));
    }
}
