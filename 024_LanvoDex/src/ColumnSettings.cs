/*
 * Collects a section's column layout from sprm records and reports it as properties, child entries
 * and draw commands. TryApplyColumnSprm fills the fields as records arrive. The sprmSCcolumns
 * record creates the column array that the width and spacing sprms then index into, so those
 * records take effect only after it. GetProperties and GetChildren report the collected state, and
 * WriteTo emits the count and the spacing.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.Collections;

internal class ColumnSettings : ActionBase2
{
    private FlagValue flag;

    private UnsignedTwips spacing;

    private ActionTarget columnCount;

    private Column[] columns;

    private FlagValue extraFlag = new FlagValue(0);

    /// <summary>
    /// Returns true when the record is one of the four column sprms handled here, and false for any
    /// other, leaving every field unchanged.
    /// </summary>
    internal bool TryApplyColumnSprm(SprmRecord Prl)
    {
        switch ((SprmEnum) Prl.Descriptor().zmo())
        {
            case SprmEnum.sprmSCcolumns:
                {
                    // The operand holds one less than the stored value, so an operand of 1 yields
                    // ActionTarget(2). A repeated sprmSCcolumns replaces the array and drops any
                    // earlier per-column values.
                    this.columnCount = new ActionTarget(BitConverter.ToInt16(Prl.Bytes(), 0) + 1);

                    this.columns = new Column[this.columnCount.alux()];
                }
                break;

            case SprmEnum.sprmSDxaColWidth:
                // Operand byte 0 is the column index and bytes 1–2 are the width. An index outside
                // the array, or any index before sprmSCcolumns, is ignored.
                if (this.HasColumn((int)Prl.Bytes()[0]))
                {
                    this.columns[(int)Prl.Bytes()[0]].zja(new UnsignedTwips((uint)BitConverter.ToUInt16(Prl.Bytes(), 1)));
                }
                break;

            case SprmEnum.sprmSDxaColSpacing:
                // This uses the same index-then-value layout as the width record, but sets the
                // column's own spacing through ziz.
                if (this.HasColumn((int)Prl.Bytes()[0]))
                {
                    this.columns[(int)Prl.Bytes()[0]].ziz(new UnsignedTwips((uint)BitConverter.ToUInt16(Prl.Bytes(), 1)));
                }
                break;

            case SprmEnum.sprmSDxaColumns:
                // Unlike the per-column records, this operand has no index byte and sets one
                // spacing value for the whole section.
                this.spacing = new UnsignedTwips((uint)BitConverter.ToUInt16(Prl.Bytes(), 0));
                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// This is false while no array exists, so per-column sprms seen before the count are dropped
    /// instead of indexing a null array.
    /// </summary>
    private bool HasColumn(int index)
    {
        return this.columns != null && index >= 0 && index < this.columns.Length;
    }

    public ActionItem[] GetProperties()
    {
        const int stringIndex = 4;

        ArrayList list = new ArrayList();

        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.flag));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.spacing));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.columnCount));
        list.Add(new ActionItem(PdfNamedAction.b("", stringIndex), this.extraFlag));

        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }

    /// <summary>
    /// Yields one entry per array slot in index order, or an empty array when no column count was
    /// applied.
    /// </summary>
    public ActionEntry[] GetChildren()
    {
        if (this.columns != null)
        {
            ArrayList list = new ArrayList();

            int stringIndex = 14;

            foreach (Column PageColumnBundle in this.columns)
            {
                list.Add(new ActionEntry(PdfNamedAction.b("", stringIndex), PageColumnBundle));
            }

            return (ActionEntry[])list.ToArray(typeof(ActionEntry));
        }
        return new ActionEntry[0];
    }

    internal void WriteTo(ContentWriter4 writer, PageContext context)
    {
        int stringIndex = 9;

        // Nothing is written until sprmSCcolumns has been applied. After that, the count is
        // written first and the section spacing second.
        if (this.columnCount != null)
        {
            writer.ajlp(new DrawCommand(PdfNamedAction.b("", stringIndex), this.columnCount));
            writer.ajlp(new DrawCommand(PdfNamedAction.b("", stringIndex), PositionFactory.aluf(this.spacing.xnv())));
        }
    }
}
