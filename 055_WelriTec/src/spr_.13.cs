/*
 * Resolves the table style named by a cell's owning table and walks that style's conditional
 * formatting codes. For each code, it tests the cell's row and column position and the table's
 * ApplyStyleFor flags to choose a class string. The chosen strings are joined. An empty result
 * sets oby and returns. Otherwise the joined string and then each part are passed to nzz.ᜀ,
 * between one call to nzz.ᜃ and one to nzz.ᜁ.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class sprᬶ : IDisposable
{
    void ᜀ(TableCell A_0)
    {
        // The lookup uses the owning table's TableStyleName and is limited to
        // StyleType.TableStyle.
        IStyle NewStyle = nzy.Styles.FindByName(A_0.OwnerRow.OwnerTable.TableStyleName, WelriTec.Documents.StyleType.TableStyle);

        // When no style is found, the method returns without setting oby or calling nzz.
        if (NewStyle == null)
            return;
        // A style with no conditional entries also returns early, with oby left unchanged.
        if ((NewStyle as kc).ᜄ().Count <= 0)
            return;

        //table cell index
        int colindex = A_0.GetCellIndex();
        //row index
        int rowindex = A_0.OwnerRow.GetRowIndex();
        Table table = A_0.OwnerRow.OwnerTable;

        string prefixClass = "";
        string tableClass = "";
        string firstColumnClass = "";
        string lastColumnClass = "";
        string oddColumnClass = "";
        string evenColumnClass = "";
        string reservedClass1 = "";
        string reservedClass2 = "";
        string firstRowFirstCellClass = "";
        string firstRowLastCellClass = "";
        string lastRowFirstCellClass = "";
        string lastRowLastCellClass = "";

        foreach (ConditionalFormattingCode Condition in (NewStyle as kc).ᜄ().Keys)
        {
            switch (Condition)
            {
                case ConditionalFormattingCode.OddColumnBanding:
                    // Odd banding skips the row's last cell. With 4 cells (indexes 0 to 3), only
                    // index 1 qualifies, because index 3 is the last cell.
                    if (colindex != A_0.OwnerRow.Cells.Count - 1 && colindex % 2 == 1 && table.ApplyStyleForBandedColumns)
                        oddColumnClass = "";
                    break;
                case ConditionalFormattingCode.EvenColumnBanding:
                    // Even banding skips both the first and the last cell. With 5 cells, only
                    // index 2 qualifies, because index 0 is first and index 4 is last.
                    if (colindex != 0 && colindex != A_0.OwnerRow.Cells.Count - 1 && colindex % 2 == 0 && table.ApplyStyleForBandedColumns)
                        evenColumnClass = "";
                    break;
                case ConditionalFormattingCode.FirstColumn:
                    if (colindex == 0 && table.ApplyStyleForFirstColumn)
                        firstColumnClass = "";
                    break;
                case ConditionalFormattingCode.LastColumn:
                    // The colindex != 0 test stops a single-cell row from matching as the last
                    // column as well as the first.
                    if (colindex != 0 && colindex == A_0.OwnerRow.Cells.Count - 1 && table.ApplyStyleForLastColumn)
                        lastColumnClass = "";
                    break;
                case ConditionalFormattingCode.FirstRowLastCell:
                    // A corner cell qualifies only when both the header-row flag and the
                    // last-column flag are on.
                    if (rowindex == 0 && colindex != 0 && colindex == A_0.OwnerRow.Cells.Count - 1
                        && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                        firstRowLastCellClass = "";
                    break;
                case ConditionalFormattingCode.FirstRowFirstCell:
                    if (rowindex == 0 && colindex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                        firstRowFirstCellClass = "";
                    break;
                case ConditionalFormattingCode.LastRowLastCell:
                    // The rowindex != 0 test stops the only row of a one-row table from matching
                    // as the last row.
                    if (rowindex != 0 && rowindex == table.Rows.Count - 1 && colindex != 0 && colindex == A_0.OwnerRow.Cells.Count - 1
                        && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                        lastRowLastCellClass = "";
                    break;
                case ConditionalFormattingCode.LastRowFirstCell:
                    if (rowindex != 0 && rowindex == table.Rows.Count - 1 && colindex == 0
                        && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                        lastRowFirstCellClass = "";
                    break;
            }
        }

        // Here firstRowLastCellClass is joined before firstRowFirstCellClass, but the separate ᜀ
        // calls below pass them in the reverse order.
        string classNames = prefixClass + tableClass + firstColumnClass + lastColumnClass + oddColumnClass + evenColumnClass
            + reservedClass1 + reservedClass2 + firstRowLastCellClass + firstRowFirstCellClass + lastRowLastCellClass + lastRowFirstCellClass;

        if (classNames == "")
        {
            // oby is set only on this path, when every part is empty.
            oby = true;
            return;
        }

        nzz.ᜃ("", odc[""]);
        // The joined string goes first. Each part is then passed on its own, including parts left
        // empty.
        nzz.ᜀ("", "", odc[""], classNames);

        nzz.ᜀ("", "", odc[""], prefixClass);
        nzz.ᜀ("", "", odc[""], tableClass);
        nzz.ᜀ("", "", odc[""], firstColumnClass);
        nzz.ᜀ("", "", odc[""], lastColumnClass);
        nzz.ᜀ("", "", odc[""], oddColumnClass);
        nzz.ᜀ("", "", odc[""], evenColumnClass);
        nzz.ᜀ("", "", odc[""], reservedClass1);
        nzz.ᜀ("", "", odc[""], reservedClass2);
        nzz.ᜀ("", "", odc[""], firstRowFirstCellClass);
        nzz.ᜀ("", "", odc[""], firstRowLastCellClass);
        nzz.ᜀ("", "", odc[""], lastRowFirstCellClass);
        nzz.ᜀ("", "", odc[""], lastRowLastCellClass);

        nzz.ᜁ();
    }
}
