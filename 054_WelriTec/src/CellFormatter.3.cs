/*
 * Reads a table cell's format attributes into a fresh CellState, along with any nested
 * CellAttributes they carry. It fills missing borders and paddings from the owning row and table,
 * then writes the collected values between the writer's omd and omf calls. ReadAttributes must
 * finish before the writes, because egb, egc, egd and the border set efz are all filled by it.
 * state.ega keeps a running count of attributes that yielded a usable value.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class CellFormatter
{
    private readonly DocumentContext context;
    /// <summary>
    /// Replaced at the start of each ApplyCellFormat call and shared by every private helper during
    /// that call.
    /// </summary>
    private CellState state;

    internal CellFormatter(DocumentContext context)
    {
        this.context = context;
    }

    internal void ApplyCellFormat(TableCell cell)
    {
        var writer = context.afbs();
        // A new state per call keeps values from the previously formatted cell out of this one.
        state = new CellState();
        ReadAttributes(cell, (WordAttrCollection)cell.CellFormat);
        // Key 10010 stores nested attributes in ege, and this second pass writes into the same
        // state, so its values replace the first pass's for shared keys. It also reruns text
        // layout, row borders and paddings, so egc is recomputed from that pass's own alignment
        // and orientation.
        if (state.ege != null)
        {
            ReadAttributes(cell, state.ege.egv());
        }

        writer.omd(ColumnCollection.b("", 2));
        writer.omx(ColumnCollection.b("", 2), state.egb);
        writer.omx(ColumnCollection.b("", 2), state.egc);
        state.efz.WriteBorders(writer);
        if (!context.afbp().aecq())
        {
            writer.omx(ColumnCollection.b("", 2), state.egd);
        }

        // Key 3180 is read from the cell format alone, never from the nested attributes. A null
        // result writes nothing; otherwise the bool picks one of two values.
        object value = cell.CellFormat.ebg(3180);
        if (value != null)
        {
            writer.omx(ColumnCollection.b("", 2),
                       (bool)value ? ColumnCollection.b("", 2) : ColumnCollection.b("", 2));
        }
        writer.omf(ColumnCollection.b("", 2));
    }

    /// <summary>
    /// Walks the collection by index, taking keys from uzb and values from uzc and skipping nulls.
    /// Each non-null value raises ega first; the default branch and a null text-orientation result
    /// take it back.
    /// </summary>
    private void ReadAttributes(TableCell cell, WordAttrCollection attributes)
    {
        // Defaults used when no 3060 or 3050 key is present.
        WelriTec.Documents.VerticalAlignment verticalAlignment =
            WelriTec.Documents.VerticalAlignment.Bottom;
        WelriTec.Fields.Shape.TextOrientation orientation =
            WelriTec.Fields.Shape.TextOrientation.Horizontal;
        bool hasVerticalAlignment = false;
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.uzb(i);
            object value = attributes.uzc(i);
            if (value == null)
                continue;

            state.ega++;
            switch (key)
            {
                case 3050:
                    orientation = (WelriTec.Fields.Shape.TextOrientation)value;
                    state.egd = DocEnumConverter.FormatTextOrientation2(
                                    (WelriTec.Fields.Shape.TextOrientation)value);
                    if (state.egd == null)
                        state.ega--;
                    break;
                case 3060:
                    // Lets ApplyTextLayout tell an explicit Bottom alignment from the default.
                    hasVerticalAlignment = true;
                    verticalAlignment = (WelriTec.Documents.VerticalAlignment)value;
                    break;
                case 3110:
                    state.efz.borderTop.pkw = (WelriTec.Formatting.Border)value;
                    break;
                case 3120:
                    state.efz.borderBottom.pkw = (WelriTec.Formatting.Border)value;
                    break;
                case 3130:
                    state.efz.borderRight.pkw = (WelriTec.Formatting.Border)value;
                    break;
                case 3140:
                    state.efz.borderLeft.pkw = (WelriTec.Formatting.Border)value;
                    break;
                case 3170:
                    state.egb = ValueConverter3.aeap((CellShading)value);
                    break;
                case 10010:
                    // Only stored here; ApplyCellFormat runs the second pass over it afterwards.
                    state.ege = (CellAttributes)value;
                    break;
                default:
                    state.ega--;
                    break;
            }
        }

        // These run at the end of every pass, once all keys have been read.
        ApplyTextLayout(cell, verticalAlignment, orientation, hasVerticalAlignment);
        ApplyRowBorders(cell);
        ApplyPaddings(cell, (CellFormat)attributes);
    }

    private void ApplyTextLayout(TableCell cell,
                                 WelriTec.Documents.VerticalAlignment verticalAlignment,
                                 WelriTec.Fields.Shape.TextOrientation orientation,
                                 bool hasVerticalAlignment)
    {
        // Reads the first paragraph's horizontal alignment, so the cell must contain at least one
        // paragraph.
        state.egc = DocEnumConverter.FormatTextLayout(verticalAlignment, orientation,
                                                      cell.Paragraphs[0].Format.HorizontalAlignment,
                                                      hasVerticalAlignment);
        // Key 3060 already raised ega in ReadAttributes, and that count is removed when gnq is
        // false for egc. When gnq is true and no 3060 key was seen, one is added instead.
        if (!StringHelper.gnq(state.egc) && hasVerticalAlignment)
            state.ega--;
        if (StringHelper.gnq(state.egc) && !hasVerticalAlignment)
            state.ega++;
    }

    /// <summary>
    /// Each side takes the cell's own padding when its key is present (3070 top, 3080 bottom, 3090
    /// left, 3100 right); otherwise it takes the row's padding, truncated to int.
    /// </summary>
    private void ApplyPaddings(TableCell cell, CellFormat format)
    {
        RowFormat rowFormat = cell.OwnerRow.RowFormat;
        int top = format.HasKey(3070) ? (int)format.Paddings.Top : (int)rowFormat.Paddings.Top;
        int bottom = format.HasKey(3080) ? (int)format.Paddings.Bottom : (int)rowFormat.Paddings.Bottom;
        int left = format.HasKey(3090) ? (int)format.Paddings.Left : (int)rowFormat.Paddings.Left;
        int right = format.HasKey(3100) ? (int)format.Paddings.Right : (int)rowFormat.Paddings.Right;

        // Example: width 10 with left 6 and right 5 gives 10 <= 11, so both horizontal paddings
        // become 0.
        if (format.CellWidth <= left + right)
        {
            left = right = 0;
        }

        // A zero padding leaves that entry's pks unchanged.
        if (top != 0)
            state.efz.borderTop.pks = ValueConverter3.aear(top);
        if (bottom != 0)
            state.efz.borderRight.pks = ValueConverter3.aear(bottom);
        if (left != 0)
            state.efz.borderBottom.pks = ValueConverter3.aear(left);
        if (right != 0)
            state.efz.borderLeft.pks = ValueConverter3.aear(right);
    }

    /// <summary>
    /// Fills only the entries still null after the attribute pass. The first round uses the row's
    /// vertical border: top and bottom unless this is the first row, right and left unless it is
    /// the last.
    /// </summary>
    private void ApplyRowBorders(TableCell cell)
    {
        var row = cell.OwnerRow;
        RowFormat format = row.RowFormat;

        if (state.efz.borderTop.pkw == null && row.OwnerTable != null
            && row != row.OwnerTable.FirstRow)
            state.efz.borderTop.pkw = format.Borders.Vertical;

        if (state.efz.borderRight.pkw == null && row.OwnerTable != null
            && row != row.OwnerTable.LastRow)
            state.efz.borderRight.pkw = format.Borders.Vertical;

        if (state.efz.borderBottom.pkw == null && row.OwnerTable != null
            && row != row.OwnerTable.FirstRow)
            state.efz.borderBottom.pkw = format.Borders.Vertical;

        if (state.efz.borderLeft.pkw == null && row.OwnerTable != null
            && row != row.OwnerTable.LastRow)
            state.efz.borderLeft.pkw = format.Borders.Vertical;

        // The second round uses the table's first row format: top for the first row and right for
        // the last row. Bottom comes from its left border for the row's first cell, and left from
        // its right border for the row's last cell.
        format = row.OwnerTable.FirstRow.RowFormat;

        if (state.efz.borderTop.pkw == null && row.OwnerTable != null
            && row == row.OwnerTable.FirstRow)
            state.efz.borderTop.pkw = format.Borders.Top;

        if (state.efz.borderRight.pkw == null && row.OwnerTable != null
            && row == row.OwnerTable.LastRow)
            state.efz.borderRight.pkw = format.Borders.Bottom;

        if (state.efz.borderBottom.pkw == null && row.Cells[0] == cell)
            state.efz.borderBottom.pkw = format.Borders.Left;

        if (state.efz.borderLeft.pkw == null && row.Cells[row.Cells.Count - 1] == cell)
            state.efz.borderLeft.pkw = format.Borders.Right;

        // Called only after all four entries are settled.
        state.efz.HasVisibleBorder(true, false);
    }
}
