/*
 * Writes a section's column layout as nested elements through the writer returned by the context.
 * WriteSection fills the shared columnSet field from the section's attributes. If that load finds
 * a revision object, it loads again from that object. It then opens an element and calls
 * WriteColumns, which emits the count, optional attributes and one entry per column through
 * WriteColumnSpacing. WriteColumns and WriteColumnSpacing read columnSet, so LoadColumnState must
 * run before them.
 */
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class SectionColumnWriter
{
    private ColumnSet columnSet;
    private readonly spr᜔ context;

    internal SectionColumnWriter(spr᜔ A_0)
    {
        context = A_0;
    }

    internal void WriteSection(Section A_0)
    {
        int num = 15;
        ElementWriter ve = this.context.jfi();
        LoadColumnState(A_0, A_0.SectPr);
        if (this.columnSet.ᜉ != null)
        {
            // This load builds a fresh ColumnSet, so the state from the section's own attributes
            // is fully replaced rather than merged.
            LoadColumnState(A_0, this.columnSet.ᜉ.ᜀ());
        }
        if (this.columnSet.ᜂ > 0)
        {
            ve.ᜊ(BookmarkStart.b("", num));
            ve.ᜃ(BookmarkStart.b("", num), this.columnSet.ᜈ);
            this.WriteColumns();
            ve.ᜇ(BookmarkStart.b("", num));
        }
    }

    internal void WriteColumns()
    {
        int num = 14;
        ElementWriter ve = context.jfi();
        ve.ᜊ(BookmarkStart.b("", num));
        ElementWriter ve2 = ve;
        string p_0 = BookmarkStart.b("", num);
        int num2 = columnSet.ᜄ.Count;
        ve2.ᜃ(p_0, num2.ToString());
        if (columnSet.ᜇ)
        {
            ve.ᜃ(BookmarkStart.b("", num), columnSet.ᜅ);
        }
        if (columnSet.ᜆ)
        {
            ve.ᜌ(BookmarkStart.b("", num));
        }
        // Per-column entries are written only when the ᜇ flag is false, which is its reset value
        // from LoadColumnState.
        if (columnSet.ᜄ != null && !columnSet.ᜇ)
        {
            for (int index = 0; index < columnSet.ᜄ.Count; index++)
            {
                WriteColumnSpacing(columnSet.ᜄ[index], index);
            }
        }
        ve.ᜇ(BookmarkStart.b("", num));
    }

    /// <summary>
    /// The emitted width is the column width plus half the previous column's space and half this
    /// column's own space, converted to twips. For example, width 100 with a previous space of 12
    /// and its own space of 18 gives 100 + 6 + 9 = 115 points. The first column gets no left half
    /// and the last column no right half.
    /// </summary>
    internal void WriteColumnSpacing(Column A_0, int A_1)
    {
        float val = 0f;
        float val2 = 0f;
        if (A_1 > 0)
        {
            val = columnSet.ᜄ[A_1 - 1].Space / 2f;
        }
        if (A_1 < columnSet.ᜄ.Count - 1)
        {
            val2 = A_0.Space / 2f;
        }
        context.jfi().ᜀ(BookmarkStart.b("", 1), new object[6] {
            BookmarkStart.b("", 1),
            string.Format(BookmarkStart.b("", 1), DocumentFormatHelper.PointsToTwips(A_0.Width + val + val2)),
            BookmarkStart.b("", 1),
            (val != 0f) ? DocumentFormatHelper.FormatObjectPercent(val) : BookmarkStart.b("", 1),
            BookmarkStart.b("", 1),
            (val2 != 0f) ? DocumentFormatHelper.FormatObjectPercent(val2) : BookmarkStart.b("", 1)
        });
    }

    internal ColumnSet LoadColumnState(Section A_0, WordAttrCollection A_1)
    {
        columnSet = new ColumnSet();
        columnSet.ᜇ = false;
        for (int i = 0; i < A_1.Count; i++)
        {
            int key = A_1.dws(i);
            object obj = A_1.dwt(i);
            if (obj == null)
            {
                continue;
            }
            // Every non-null entry is counted first, and the count is undone at the end of the
            // loop if the key matches no case. The counter therefore tallies only recognized keys.
            columnSet.ᜂ++;
            if (key == 2350)
            {
                columnSet.ᜃ = (int)obj;
                continue;
            }
            if (key == 2060)
            {
                columnSet.ᜆ = (bool)obj;
                continue;
            }
            if (key == 2370)
            {
                // The integer is divided by 20 before formatting, so 720 becomes 36.
                columnSet.ᜅ = DocumentFormatHelper.FormatObjectPercent((int)obj / 20f);
                continue;
            }
            if (key == 2380)
            {
                columnSet.ᜄ = (ColumnCollection)obj;
                continue;
            }
            if (key == 2360)
            {
                columnSet.ᜇ = (bool)obj;
                continue;
            }
            if (key == 10010)
            {
                columnSet.ᜉ = (FormatRevisionInfo)obj;
                continue;
            }
            columnSet.ᜂ--;
        }
        columnSet.ᜈ = ((!context.ᜢ().Settings.ᜃ().ᜢ()) ? BookmarkStart.b("", 11) : BookmarkStart.b("", 11));
        // This increment runs after the loop whatever the attributes held.
        columnSet.ᜂ++;
        return columnSet;
    }
}
