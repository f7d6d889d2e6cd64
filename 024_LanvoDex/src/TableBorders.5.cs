/*
 * Keeps six table border settings (top, left, bottom, right, inside horizontal, inside vertical)
 * and writes them out for each cell. TryReadTableBorders fills them from a sprm record by cutting
 * its bytes into six equal slices and handing each, with its index, to SetBorder. WriteCellBorders
 * sends each border that was read through WriteBorderSide, which uses the cell's place in its row
 * and body and the merge state of this and the next row's cell to decide whether, and how often,
 * WriteBorder runs.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System;
using System.Collections;

internal class TableBorders : ElementBase
{
    private BorderProperty top;
    private BorderProperty left;
    private BorderProperty bottom;
    private BorderProperty right;
    private BorderProperty insideHorizontal;
    private BorderProperty insideVertical;
    /// <summary>
    /// Index order 0 to 5 is top, left, bottom, right, inside horizontal, inside vertical, the
    /// order the slices appear in the record; any other index stores nothing.
    /// </summary>
    private void SetBorder(int index, BorderProperty border)
    {
        switch (index)
        {
            case 0:
                this.top = border;
                return;

            case 1:
                this.left = border;
                return;

            case 2:
                this.bottom = border;
                return;

            case 3:
                this.right = border;
                return;

            case 4:
                this.insideHorizontal = border;
                return;

            case 5:
                this.insideVertical = border;
                return;
        }
    }

    /// <summary>
    /// Returns false for any sprm other than the two border kinds and then leaves all six borders
    /// unchanged; otherwise it returns true after replacing all six.
    /// </summary>
    internal bool TryReadTableBorders(SprmRecord record)
    {
        bool result = true;
        int size = 0;
        SprmEnum sprm = (SprmEnum) record.GetOperand().zlw();
        if (sprm == SprmEnum.sprmTTableBorders80)
        {
            // The first form gives each border 4 bytes and the second 8, so the record needs at
            // least 1 + 6 × size bytes (25 or 49), or Array.Copy throws ArgumentException.
            size = 4;
        }
        else if (sprm == SprmEnum.sprmTTableBorders)
        {
            size = 8;
        }
        else
        {
            result = false;
        }
        if (size > 0)
        {
            int index = 0;
            while (index < 6)
            {
                byte[] destinationArray = new byte[size];
                // Byte 0 is skipped; slice i starts at 1 + i × size, so with size 8 the bottom
                // border (index 2) comes from bytes 17 to 24. Each border gets its own array.
                Array.Copy(record.GetBytes(), 1 + (index * size), destinationArray, 0, size);
                this.SetBorder(index, new BorderProperty(destinationArray));
                index++;
            }
        }
        return result;
    }

    public ChildElement[] GetChildElements()
    {
        return new ChildElement[0];
    }

    /// <summary>
    /// Lists the six borders in storage order; a border never read appears as a null entry rather
    /// than being left out.
    /// </summary>
    public NamedElement[] GetBorderActions()
    {
        ArrayList list = new ArrayList();
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.top));
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.left));
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.bottom));
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.right));
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.insideHorizontal));
        list.Add(new NamedElement(PdfNamedAction.b("", 1), this.insideVertical));
        return (NamedElement[]) list.ToArray(typeof(NamedElement));
    }

    /// <summary>
    /// Writes in the order inside vertical, inside horizontal, top, left, right, bottom, skipping
    /// null borders; force is always false here, so WriteBorderSide's position and merge checks
    /// alone decide what is written.
    /// </summary>
    internal void WriteCellBorders(RtfWriter writer, DocContext context, TableBody body, TableRow row, TableCell cell)
    {
        if (this.insideVertical != null)
        {
            WriteBorderSide(writer, this.insideVertical, false, body, row, cell, PdfNamedAction.b("", 3));
        }
        if (this.insideHorizontal != null)
        {
            WriteBorderSide(writer, this.insideHorizontal, false, body, row, cell, PdfNamedAction.b("", 3));
        }
        if (this.top != null)
        {
            WriteBorderSide(writer, this.top, false, body, row, cell, PdfNamedAction.b("", 3));
        }
        if (this.left != null)
        {
            WriteBorderSide(writer, this.left, false, body, row, cell, PdfNamedAction.b("", 3));
        }
        if (this.right != null)
        {
            WriteBorderSide(writer, this.right, false, body, row, cell, PdfNamedAction.b("", 3));
        }
        if (this.bottom != null)
        {
            WriteBorderSide(writer, this.bottom, false, body, row, cell, PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// Builds one StyleRecord under the given name, applies afvf according to the group the style
    /// value falls in, and writes it with ajko. A value in no listed case skips afvf, yet the
    /// record is still written.
    /// </summary>
    internal static void WriteBorderStyle(RtfWriter writer, string name, BorderProperty.WborderValues style)
    {
        StyleRecord tc = new StyleRecord(name);
        switch (style)
        {
            case BorderProperty.WborderValues.None:
            case BorderProperty.WborderValues.Nil:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Single:
            case BorderProperty.WborderValues.Thick:
            case BorderProperty.WborderValues.Apples:
            case BorderProperty.WborderValues.Arched_scallops:
            case BorderProperty.WborderValues.Baby_pacifier:
            case BorderProperty.WborderValues.Baby_rattle:
            case BorderProperty.WborderValues.Balloons_3_colors:
            case BorderProperty.WborderValues.Balloons_hot_air:
            case BorderProperty.WborderValues.Basic_black_squares:
            case BorderProperty.WborderValues.Basic_thin_lines:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Double:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Dotted:
            case BorderProperty.WborderValues.Dot_dot_dash:
            case BorderProperty.WborderValues.Basic_black_dots:
            case BorderProperty.WborderValues.Coupon_cutout_dots:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Dashed:
            case BorderProperty.WborderValues.Dot_dash:
            case BorderProperty.WborderValues.Dash_small_gap:
            case BorderProperty.WborderValues.Dash_dot_stroked:
            case BorderProperty.WborderValues.Basic_black_dashes:
            case BorderProperty.WborderValues.Basic_white_dashes:
            case BorderProperty.WborderValues.Coupon_cutout_dashes:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Outset:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Inset:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Three_d_emboss:
                tc.afvf(PdfNamedAction.b("", 13));
                break;

            case BorderProperty.WborderValues.Three_d_engrave:
                tc.afvf(PdfNamedAction.b("", 13));
                break;
        }
        writer.ajko(tc);
    }

    internal static void WriteBorder(RtfWriter writer, string name, BorderProperty border)
    {
        WriteBorderStyle(writer, PdfNamedAction.b("", 4) + name + PdfNamedAction.b("", 4), border.afws());
        if (border.afwu() != null)
        {
            writer.ajko(new StyleRecord(PdfNamedAction.b("", 4) + name + PdfNamedAction.b("", 4), border.afwu().__n5feceb66ffc86f38d952786c()));
        }
        // uint.MaxValue from afwt means no value and suppresses this record; any other value is
        // divided by 16 first, so 32 passes 2.0 to UnitConverter.alti.
        if (border.afwt() != uint.MaxValue)
        {
            writer.ajko(new StyleRecord(PdfNamedAction.b("", 4) + name + PdfNamedAction.b("", 4), UnitConverter.alti(((float) border.afwt()) / 16f)));
        }
    }

    internal static void WriteBorderSide(RtfWriter writer, BorderProperty border, bool force, TableBody body, TableRow row, TableCell cell, string side)
    {
        // IndexOf gives -1 for a cell or row not in the list, and that counts as first here, so
        // both flags come out false.
        bool notFirstCell = row.htb().IndexOf(cell) > 0;
        bool notFirstRow = body.ahqp().IndexOf(row) > 0;
        bool mergeStart;
        // mergeStart is true for any cell but the last whose adtu is NullValue, otherwise only for
        // Restart. With three cells, a NullValue cell at index 1 gives true and one at index 2
        // gives false.
        if ((row.htb().IndexOf(cell) < row.htb().Count - 1) && (cell.apbx().adtu() == CellFormat.WMergeType.NullValue))
        {
            mergeStart = true;
        }
        else
        {
            mergeStart = cell.apbx().adtu() == CellFormat.WMergeType.Restart;
        }
        bool nextMergeStart = false;
        // The last row keeps nextMergeStart false. Otherwise the cell in the same column of the
        // next row is read, so that row is expected to have a cell at that index.
        if (body.ahqp().IndexOf(row) < body.ahqp().Count - 1)
        {
            TableRow nextRow = (TableRow) body.ahqp()[body.ahqp().IndexOf(row) + 1];
            TableCell nextCell = (TableCell) nextRow.htb()[row.htb().IndexOf(cell)];
            if (nextCell.apbx().adtt() == CellFormat.WMergeType.NullValue)
            {
                nextMergeStart = true;
            }
            else
            {
                nextMergeStart = nextCell.apbx().adtt() == CellFormat.WMergeType.Restart;
            }
        }
        // The branches form an else-if chain, so at most one runs for a given side string; string
        // == compares contents, not references.
        if (side == PdfNamedAction.b("", 5))
        {
            if ((cell == null) || (row.htb().Count <= 1))
            {
                return;
            }
            // A row of one cell writes nothing; otherwise the first cell writes once, a merge
            // start after it writes twice, and any other cell once.
            if (!notFirstCell)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
            else if (mergeStart)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
            else
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
        else if (side == PdfNamedAction.b("", 5))
        {
            // Same pattern by row: a body with one row writes nothing, the first row writes once,
            // and a row whose next-row cell starts a merge writes twice.
            if ((cell == null) || (body.ahqp().Count <= 1))
            {
                return;
            }
            if (!notFirstRow)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
            else if (nextMergeStart)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
            else
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
        else if (side == PdfNamedAction.b("", 5))
        {
            // In the remaining branches force bypasses the position check, and each writes at most
            // once.
            if (force || !notFirstRow)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
        else if (side == PdfNamedAction.b("", 5))
        {
            if (force || !mergeStart)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
        else if (side == PdfNamedAction.b("", 5))
        {
            if (force || !nextMergeStart)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
        else if (side == PdfNamedAction.b("", 5))
        {
            if (force || !notFirstCell)
            {
                WriteBorder(writer, PdfNamedAction.b("", 5), border);
            }
        }
    }

    /// <summary>
    /// All six borders start null, so WriteCellBorders writes nothing until TryReadTableBorders has
    /// accepted a record.
    /// </summary>
    public TableBorders()
    {
    }
}
