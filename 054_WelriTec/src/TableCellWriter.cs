/*
 * Resolves one table cell's formatting and writes it out through the ContentWriter2 taken from the
 * document context. WriteCellShading builds a fresh CellState from the cell's format attributes.
 * If one of those attributes is a FormatRevision2, it runs a second pass over that revision's
 * attributes. It then writes the background colour, alignment, the side data in state.dep,
 * orientation and one optional boolean between writer.jii and writer.jik. For each pass,
 * ApplyAttributes fills the state and then resolves alignment, borders and paddings in that order.
 * Borders fall back from cell to row to table format to table style, and each level fills only the
 * sides still unset.
 */
using System.Drawing;

internal class TableCellWriter
{
    private readonly DocumentContext3 context;

    /// <summary>
    /// Carries results between the private helpers during one WriteCellShading call and is replaced
    /// on the next, so calls for two cells must not interleave on one instance.
    /// </summary>
    private CellState state;

    internal TableCellWriter(DocumentContext3 context)
    {
        this.context = context;
    }

    internal void WriteCellShading(WelriTec.TableCell cell)
    {
        ContentWriter2 writer = this.context.zta();
        // A fresh state is required because ApplyBorders fills only null sides, so borders left
        // over from a previous cell would block every fallback.
        this.state = new CellState();
        this.ApplyAttributes(cell, cell.CellFormat);
        // The revision pass runs the whole of ApplyAttributes again, so its values overwrite the
        // first pass and its attributes must also be a CellFormat for the cast in ApplyAttributes
        // to succeed; state.deq keeps accumulating across both passes.
        if (this.state.deu != null)
        {
            this.ApplyAttributes(cell, this.state.deu.abwg());
        }

        writer.jii(WelriTec.BookmarkStart.b("\ud23aᙜṞ₠\ue122Ⅴ㑨㙪敬据潰杲獯楬浧潣業⵮潣子昮塳", 7));
        Color backColor = cell.CellFormat.BackColor;
        // The background is written only when the colour's Name differs from the literal compared
        // here.
        if (backColor.Name != WelriTec.BookmarkStart.b("受", 7))
        {
            writer.pwl(WelriTec.BookmarkStart.b("䌢牯牤湥靟氯♲", 7), this.FormatColor(cell.CellFormat.BackColor));
        }

        writer.pwl(WelriTec.BookmarkStart.b("", 7), this.state.des);
        this.state.dep.adig(writer);
        // Orientation is written only when context.zsx().nyk() returns false, even if state.det
        // was set.
        if (!this.context.zsx().nyk())
        {
            writer.pwl(WelriTec.BookmarkStart.b("", 7), this.state.det);
        }

        // Attribute 3180 is read from the cell's own format, never from the revision, and a
        // non-null value must be a bool or the cast throws InvalidCastException.
        object attributeValue = cell.CellFormat.dcj(3180);
        if (attributeValue != null)
        {
            writer.pwl(WelriTec.BookmarkStart.b("", 7), (bool) attributeValue ? WelriTec.BookmarkStart.b("", 7) : WelriTec.BookmarkStart.b("", 7));
        }

        writer.jik(WelriTec.BookmarkStart.b("\u0ee1\u0baf\u0dcdබ\u0cefබ\u0cdb\u0e69അශ්\u0ceb\u0bf3\u0dcdどබබ\u0dc9බรᒸԸଖӀӐண", 7));
    }

    private string FormatColor(Color color)
    {
        string prefix = WelriTec.BookmarkStart.b("㜱⁧", 10);
        // The mask 16777215 (0xFFFFFF) drops the alpha byte, e.g. ARGB 0xFF123456 becomes 0x123456
        // (1193046) before formatting; the prefix and the format specifier come from the same
        // call.
        int rgb = color.ToArgb() & 16777215;
        return prefix + rgb.ToString(WelriTec.BookmarkStart.b("㜱⁧", 10));
    }

    private void ApplyAttributes(WelriTec.TableCell cell, WelriTec.Formatting.WordAttrCollection attributes)
    {
        // Defaults used when keys 3060 or 3050 are absent, so alignment can still be derived from
        // the paragraph.
        WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
        WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
        bool hasVerticalAlignment = false;
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.jdy(i);
            object value = attributes.jdz(i);
            // Null values are skipped and never counted in state.deq.
            if (value == null)
            {
                continue;
            }

            // The counter is raised for every non-null attribute and each case that produces no
            // output lowers it again, so the net value counts only attributes that will be
            // written.
            this.state.deq++;
            switch (key)
            {
            case 1:
                {
                    // The value for key 1 must be a Borders, otherwise the as cast yields null and
                    // the property reads throw.
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    // A side is copied only when it is neither default nor EqualsDefined; sides
                    // left null are filled later by ApplyBorders.
                    if (!borders.Top.IsDefault && !borders.Top.EqualsDefined)
                    {
                        this.state.dep.adib.joz = borders.Top;
                    }

                    if (!borders.Bottom.IsDefault && !borders.Bottom.EqualsDefined)
                    {
                        this.state.dep.adic.joz = borders.Bottom;
                    }

                    if (!borders.Left.IsDefault && !borders.Left.EqualsDefined)
                    {
                        this.state.dep.adid.joz = borders.Left;
                    }

                    if (!borders.Right.IsDefault && !borders.Right.EqualsDefined)
                    {
                        this.state.dep.adie.joz = borders.Right;
                    }

                    // Borders are written through state.dep, not as counted attributes, so this
                    // attribute is uncounted.
                    this.state.deq--;
                    break;
                }

            case 2:
                {
                    WelriTec.Formatting.Paddings paddings = value as WelriTec.Formatting.Paddings;
                    // ApplyPaddings, which runs after the loop, overwrites these four values with
                    // its own per-side choice.
                    this.state.dep.adib.jou = UnitConverter3.nua((double) paddings.Top);
                    this.state.dep.adic.jou = UnitConverter3.nua((double) paddings.Bottom);
                    this.state.dep.adid.jou = UnitConverter3.nua((double) paddings.Left);
                    this.state.dep.adie.jou = UnitConverter3.nua((double) paddings.Right);
                    this.state.deq--;
                    break;
                }

            case 3050:
                orientation = (WelriTec.Fields.Shape.TextOrientation) value;
                this.state.det = DocEnumConverter2.TextOrientationToName((WelriTec.Fields.Shape.TextOrientation) value);
                // An orientation with no name yields nothing to write, so it is uncounted.
                if (this.state.det == null)
                {
                    this.state.deq--;
                }

                break;
            case 3060:
                // Remembered so ApplyTextAlignment can undo this count if no alignment name
                // results.
                hasVerticalAlignment = true;
                verticalAlignment = (WelriTec.Documents.VerticalAlignment) value;
                break;
            case 3170:
                this.state.der = UnitConverter3.ntx((ColorBorder) value);
                break;
            // Storing the revision makes WriteCellShading run a second pass; this key stays
            // counted.
            case 10010:
                this.state.deu = (FormatRevision2) value;
                break;
            default:
                this.state.deq--;
                break;
            }
        }

        // These run after the loop so they see every attribute; the cast requires the collection
        // to be a CellFormat.
        this.ApplyTextAlignment(cell, verticalAlignment, orientation, hasVerticalAlignment);
        this.ApplyBorders(cell);
        this.ApplyPaddings(cell, (WelriTec.Formatting.CellFormat) attributes);
    }

    private void ApplyTextAlignment(WelriTec.TableCell cell, WelriTec.Documents.VerticalAlignment verticalAlignment, WelriTec.Fields.Shape.TextOrientation orientation, bool hasVerticalAlignment)
    {
        WelriTec.Documents.Paragraph paragraph = cell.ayw();
        // Without a paragraph, state.des keeps whatever value it already had.
        if (paragraph != null)
        {
            this.state.des = DocEnumConverter2.GetTextBoxAlignmentName(verticalAlignment, orientation, paragraph.Format.HorizontalAlignment, hasVerticalAlignment);
        }

        // Together these keep exactly one count for alignment when state.des is non-empty and none
        // when it is empty, whether or not key 3060 was present.
        if (!Utilities.IsNonEmptyString(this.state.des) && hasVerticalAlignment)
        {
            this.state.deq--;
        }

        if (Utilities.IsNonEmptyString(this.state.des) && !hasVerticalAlignment)
        {
            this.state.deq++;
        }
    }

    private void ApplyPaddings(WelriTec.TableCell cell, WelriTec.Formatting.CellFormat cellFormat)
    {
        WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
        // Keys 3070 to 3100 mark a padding set on the cell for that side; otherwise the row's
        // padding is used.
        float top = cellFormat.HasKey(3070) ? cellFormat.Paddings.Top : rowFormat.Paddings.Top;
        float bottom = cellFormat.HasKey(3080) ? cellFormat.Paddings.Bottom : rowFormat.Paddings.Bottom;
        float left = cellFormat.HasKey(3090) ? cellFormat.Paddings.Left : rowFormat.Paddings.Left;
        float right = cellFormat.HasKey(3100) ? cellFormat.Paddings.Right : rowFormat.Paddings.Right;
        // When the horizontal paddings would fill the cell, both are dropped, e.g. width 10 with
        // left 6 and right 5 gives 11, so left and right become 0 while top and bottom stay.
        if (cellFormat.CellWidth <= left + right)
        {
            left = right = 0F;
        }

        this.state.dep.adib.jou = UnitConverter3.nua((double) top);
        this.state.dep.adic.jou = UnitConverter3.nua((double) bottom);
        this.state.dep.adid.jou = UnitConverter3.nua((double) left);
        this.state.dep.adie.jou = UnitConverter3.nua((double) right);
    }

    private void ApplyBorders(WelriTec.TableCell cell)
    {
        WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
        // When the row's borders are not default, every side still unset takes a row value here,
        // so later steps can only fill sides for which that value was null.
        if (!rowFormat.Borders.IsDefault)
        {
            if (this.state.dep.adib.joz == null && cell.OwnerRow != null)
            {
                this.state.dep.adib.joz = rowFormat.Borders.Top;
            }

            if (this.state.dep.adic.joz == null && cell.OwnerRow != null)
            {
                this.state.dep.adic.joz = rowFormat.Borders.Bottom;
            }

            if (this.state.dep.adid.joz == null && cell.OwnerRow != null)
            {
                // Only when cell.aps() returns 0 does the left side use the row's Left edge;
                // otherwise it uses the row's inner Vertical line.
                if (cell.aps() != 0)
                {
                    this.state.dep.adid.joz = rowFormat.Borders.Vertical;
                } else
                {
                    this.state.dep.adid.joz = rowFormat.Borders.Left;
                }
            }

            if (this.state.dep.adie.joz == null && cell.OwnerRow != null)
            {
                // Only the row's LastCell uses the row's Right edge on its right side; every other
                // cell uses the inner Vertical line.
                if (cell != cell.OwnerRow.LastCell)
                {
                    this.state.dep.adie.joz = rowFormat.Borders.Vertical;
                } else
                {
                    this.state.dep.adie.joz = rowFormat.Borders.Right;
                }
            }
        }

        WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
        if (!tableFormat.Borders.IsDefault)
        {
            // Inner edges are tried first, then outer ones. For example, a middle cell of a 3×3
            // table gets Horizontal top and bottom and Vertical left and right, while the top-left
            // cell gets Top, Left, Horizontal bottom and Vertical right.
            if (this.state.dep.adib.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
            {
                this.state.dep.adib.joz = tableFormat.Borders.Horizontal;
            }

            if (this.state.dep.adic.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
            {
                this.state.dep.adic.joz = tableFormat.Borders.Horizontal;
            }

            if (this.state.dep.adid.joz == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
            {
                this.state.dep.adid.joz = tableFormat.Borders.Vertical;
            }

            if (this.state.dep.adie.joz == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
            {
                this.state.dep.adie.joz = tableFormat.Borders.Vertical;
            }

            if (this.state.dep.adib.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
            {
                this.state.dep.adib.joz = tableFormat.Borders.Top;
            }

            if (this.state.dep.adic.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
            {
                this.state.dep.adic.joz = tableFormat.Borders.Bottom;
            }

            if (this.state.dep.adid.joz == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
            {
                this.state.dep.adid.joz = tableFormat.Borders.Left;
            }

            if (this.state.dep.adie.joz == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
            {
                this.state.dep.adie.joz = tableFormat.Borders.Right;
            }
        }

        // Style borders apply only when the table's borders are default or NoBorder, the cell's
        // own borders are default, and a table style exists; they use the same inner-then-outer
        // order.
        if ((tableFormat.Borders.IsDefault || tableFormat.Borders.NoBorder) && cell.CellFormat.Borders.IsDefault && cell.OwnerRow.OwnerTable.TableStyle != null)
        {
            WelriTec.Formatting.RowFormat styleFormat = cell.OwnerRow.OwnerTable.TableStyle.__n4e07408562bedb8b60ce05c1();
            if (this.state.dep.adib.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
            {
                this.state.dep.adib.joz = styleFormat.Borders.Horizontal;
            }

            if (this.state.dep.adic.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
            {
                this.state.dep.adic.joz = styleFormat.Borders.Horizontal;
            }

            if (this.state.dep.adid.joz == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
            {
                this.state.dep.adid.joz = styleFormat.Borders.Vertical;
            }

            if (this.state.dep.adie.joz == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
            {
                this.state.dep.adie.joz = styleFormat.Borders.Vertical;
            }

            if (this.state.dep.adib.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
            {
                this.state.dep.adib.joz = styleFormat.Borders.Top;
            }

            if (this.state.dep.adic.joz == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
            {
                this.state.dep.adic.joz = styleFormat.Borders.Bottom;
            }

            if (this.state.dep.adid.joz == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
            {
                this.state.dep.adid.joz = styleFormat.Borders.Left;
            }

            if (this.state.dep.adie.joz == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
            {
                this.state.dep.adie.joz = styleFormat.Borders.Right;
            }
        }

        this.state.dep.adig(true, false);
    }
}
