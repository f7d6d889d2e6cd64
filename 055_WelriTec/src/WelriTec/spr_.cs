/*
 * Writes a table cell's properties through the nzz writer. Each block opens an element with nzz.ᜃ,
 * writes attributes, and closes it with nzz.ᜁ(). Element and attribute texts come from
 * ColumnCollection.b with a per-method integer key, and each text also indexes odc.
 * WriteCellProperties uses an explicit GridSpan above 1 when the cell has one; otherwise it asks
 * GetGridSpan, which matches the cell's width against the table's grid entries. GetGridSpan stores
 * each result in the cell's bta and reads bta from earlier siblings, so cells of a row need
 * handling left to right.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
    internal partial class sprᬶ : IDisposable
    {
        void WriteRowProperties(TableCell cell, RowFormat preRowFormat, RowFormat rowFormat)
        {
            int key = 8;
            CellFormat format = cell.CellFormat;
            // Nothing is written unless the format holds a value for at least one of keys 3, 4 or
            // 5.
            if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
            {
                return;
            }
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            // A non-empty BackColor wins; a fixed text is written only when there is no color but
            // key 3 is present.
            if (format.BackColor != System.Drawing.Color.Empty)
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(format.BackColor));
            }
            else if (format.HasKey(3))
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            // The same choice as for BackColor, applied to cell.ForeColor and key 4.
            if (cell.ForeColor != System.Drawing.Color.Empty)
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜀ(cell.ForeColor));
            }
            else if (cell.CellFormat.HasKey(4))
            {
                nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
            }
            // Once past the early return, the texture attribute is written every time, whatever
            // the colors were.
            string texture = ᜀ(cell.TextureStyle);
            nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], texture);
            nzz.ᜁ();
        }

        void WriteCellMerge(CellFormat format)
        {
            int key = 15;
            // Horizontal and vertical merges each get their own element. A merge value other than
            // Start or Continue still opens and closes the element, but the switch adds no
            // attribute.
            if (format.HorizontalMerge != CellMerge.None)
            {
                nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                CellMerge horizontalMerge = format.HorizontalMerge;
                switch (horizontalMerge)
                {
                    case CellMerge.Start:
                        nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                        break;
                    case CellMerge.Continue:
                        nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                        break;
                }
                nzz.ᜁ();
            }
            if (format.VerticalMerge != CellMerge.None)
            {
                nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                CellMerge verticalMerge = format.VerticalMerge;
                switch (verticalMerge)
                {
                    case CellMerge.Start:
                        nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                        break;
                    case CellMerge.Continue:
                        nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                        break;
                }
                nzz.ᜁ();
            }
        }

        void WriteCellBorders(CellFormat format)
        {
            int key = 7;
            // Default borders produce no element at all.
            if (format.Borders.IsDefault)
            {
                return;
            }
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            ᜀ(format.Borders, 8);
            nzz.ᜁ();
        }

        void WriteCellProperties(TableCell cell)
        {
            int key = 19;
            int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
            // A negative GridBefore is clamped to 0 because GetGridSpan uses it as an index into
            // TableGrid.
            if (gridBefore < 0)
            {
                gridBefore = 0;
            }
            // An explicit span above 1 is written as it stands, and no width-based span is
            // computed.
            if (cell.GridSpan > 1)
            {
                nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                short cellSpan = cell.GridSpan;
                nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], cellSpan.ToString());
                nzz.ᜁ();
                return;
            }
            if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
            {
                return;
            }
            // Tables whose DocxTableFormat HasFormat never get a computed span.
            if (cell.OwnerRow.OwnerTable.DocxTableFormat.HasFormat)
            {
                return;
            }
            int gridSpan = GetGridSpan(cell, gridBefore);
            // A computed span of 1 or less writes nothing.
            if (gridSpan <= 1)
            {
                return;
            }
            nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
            nzz.ᜀ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], gridSpan.ToString());
            nzz.ᜁ();
        }

        int GetGridSpan(TableCell cellObject, int gridBefore)
        {
            if (cellObject == null)
            {
                return 1;
            }
            int cellIndex = cellObject.beh();
            Table ownerTable = cellObject.OwnerRow.OwnerTable;
            float tableWidth = ownerTable.ᜁ(ownerTable);
            // The table width is scaled by 20 so it can be compared with cellWidth. For a 300-wide
            // table this gives 6000.
            float tableWidthTwips = tableWidth * 20f;
            float cellWidth = ownerTable.ᜀ(cellObject, tableWidth);
            // Cells that continue a vertical merge take their width from the overload that also
            // receives the owner row.
            if (cellObject.CellFormat.VerticalMerge == CellMerge.Continue)
            {
                cellWidth = ownerTable.ᜀ(cellObject.OwnerRow, cellObject, tableWidth);
            }
            // An exact float match with the full width means the cell spans every grid entry
            // except the last one and those skipped by gridBefore. With 5 entries and gridBefore
            // 1, that is 5 - 1 - 1 = 3.
            if (cellWidth == tableWidthTwips)
            {
                return ownerTable.TableGrid.Count - 1 - gridBefore;
            }
            int gridIndex = gridBefore + 1;
            TableCell previous = cellObject.PreviousSibling as TableCell;
            while (previous != null)
            {
                // The spans already stored in bta on earlier siblings are added to find where this
                // cell starts in the grid.
                gridIndex += previous.bta;
                previous = previous.PreviousSibling as TableCell;
            }
            float width = cellWidth;
            float start = 0f;
            // Starting past the end of the grid gives a span of 1 and leaves bta unchanged.
            if (gridIndex >= ownerTable.TableGrid.Count)
            {
                return 1;
            }
            float end = ownerTable.TableGrid[gridIndex];
            // The first cell measures from the entry at gridBefore, and later cells from the entry
            // just before gridIndex. With gridBefore 0 and no siblings, gridIndex is 1, so start
            // is TableGrid[0] and end is TableGrid[1].
            if (cellIndex <= 0)
            {
                start = ownerTable.TableGrid[gridBefore];
            }
            else
            {
                start = ownerTable.TableGrid[gridIndex - 1];
            }
            // A sprᷬ.ᜀ result of at most 10 between the cell width and this single column's extent
            // counts as a one-column cell.
            if (sprᷬ.ᜀ(width, end - start) <= 10f)
            {
                cellObject.bta = 1;
                return 1;
            }
            int next = gridIndex + 1;
            int gridSpan = 1;
            int count = ownerTable.TableGrid.Count;
            // start stays fixed while end moves one grid entry to the right per pass. The loop
            // stops when sprᷬ.ᜀ is no longer positive or the grid runs out.
            while (sprᷬ.ᜀ(width, end - start) > 0 && next != count)
            {
                end = ownerTable.TableGrid[next];
                gridSpan++;
                next++;
            }
            // The span is stored in bta so that later siblings in the row can offset their
            // starting index.
            cellObject.bta = gridSpan;
            return gridSpan;
        }

        void WriteCellPreferredWidth(TableCell cell)
        {
            int key = 2;
            // A width type of None writes no preferred-width element.
            if (cell.WidthType == FtsWidth.None)
            {
                return;
            }
            FtsWidth widthType = cell.WidthType;
            switch (widthType)
            {
                case FtsWidth.Auto:
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    nzz.ᜁ();
                    return;

                case FtsWidth.Percentage:
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    // Scaling is multiplied by 50 before formatting, so a Scaling of 40 is passed
                    // to ᜁ as 2000.
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ᜁ(cell.Scaling * 50f));
                    nzz.ᜁ();
                    return;

                case FtsWidth.Point:
                    nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], ColumnCollection.b("", key));
                    int num;
                    // When oct is set, the width comes from TrackCellFormat.CellWidth instead of
                    // cell.Width. Either value is multiplied by 20 and rounded, so 72.4 becomes
                    // 1448.
                    if (oct)
                    {
                        num = (int)Math.Round(cell.TrackCellFormat.CellWidth * 20f);
                    }
                    else
                    {
                        num = (int)Math.Round(cell.Width * 20f);
                    }
                    nzz.ᜁ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)], num.ToString());
                    nzz.ᜁ();
                    return;
            }
        }
    }
}
