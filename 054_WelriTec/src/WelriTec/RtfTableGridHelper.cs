/*
 * Keeps a table's column grid as a list of twip widths stored under an attribute key on the
 * table's row format, and turns that grid into cell widths. WriteTableGrid sends the differences
 * between neighbouring grid entries to the writer, then, when the format has a revision, the
 * stored list itself. ReadTableGrid puts a new list under the key and fills it from the reader,
 * and ReadRevisedTableGrid hands the earlier list to the revision format before reading again.
 * UpdateCellWidths builds a grid from the first row if none is stored, then sums grid columns for
 * each cell by its grid span.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WelriTec.Formatting;

namespace WelriTec
{
    internal class RtfTableGridHelper
    {
        /// <summary>
        /// Attribute keys for the grid list, the grid-before and grid-after counts, a cell's grid
        /// span and the row's preferred width.
        /// </summary>
        private const int TableGridKey = 5103;
        private const int RowGridBeforeKey = 5104;
        private const int RowGridAfterKey = 5105;
        private const int CellGridSpanKey = 3900;
        private const int RowPreferredWidthKey = 4250;

        // constructor must be private to avoid instantiation
        private RtfTableGridHelper()
        {
        }

        /// <summary>
        /// Writes the table grid for the specified table.
        /// </summary>
        /// <param name="keeper"></param>
        /// <param name="table">The table.</param>
        internal static void WriteTableGrid( spr᥉ keeper, Table table )
        {
            RowFormat rowFormat = table.TableFormat;
            List<float> tableGrids = table.TableGrid;
            ArrayList arrayList = null;
            // arrayList stays null without a revision, so the second block below is skipped.
            if ( rowFormat.HasFormatRevision )
            {
                arrayList = GetTableGrid( rowFormat );
            }

            keeper.ᜊ( BookmarkStart.b( "", 10 ) );
            // The loop starts at 1 because each value is the difference from the previous entry:
            // entries 0, 1440 and 2880 give 1440 and 1440 before t.ᜀ is applied. With fewer than
            // two entries nothing is written inside the element.
            for ( int prev = 1; prev < tableGrids.Count; prev++ )
            {
                // calculate the distance between this width and the previous
                int centerToCenter = t.ᜀ( tableGrids[ prev ] - tableGrids[ prev - 1 ], 0 );
                keeper.ᜀ( BookmarkStart.b( "", 10 ), new object[] { BookmarkStart.b( "", 10 ), centerToCenter } );
            }

            if ( arrayList != null )
            {
                // The two ᜊ calls here are balanced by the two ᜐ calls after the loop, and the
                // final ᜐ balances the first ᜊ.
                keeper.ᜊ( BookmarkStart.b( "", 10 ) );
                keeper.ᜊ( BookmarkStart.b( "", 10 ) );
                // Unlike the main grid, these entries are written as stored, with no differencing;
                // each must be a boxed int or the loop's cast throws.
                foreach ( int tableGridTwipWidth in arrayList )
                {
                    keeper.ᜀ( BookmarkStart.b( "", 10 ), new object[] { BookmarkStart.b( "", 10 ), tableGridTwipWidth } );
                }
                keeper.ᜐ( );
                keeper.ᜐ( );
            }

            keeper.ᜐ( );
        }

        /// <summary>
        /// Reads the width of each column in a row
        /// </summary>
        /// <param name="keeper"></param>
        /// <param name="rowFormat">The row format.</param>
        internal static void ReadTableGrid( spr᳦ keeper, RowFormat rowFormat )
        {
            // Setting a new list first means a repeated read replaces any grid stored earlier
            // instead of adding to it.
            ArrayList tableGrid = new ArrayList( );
            rowFormat.SetAttr( TableGridKey, tableGrid );

            while ( keeper.ᜃ( BookmarkStart.b( "", 15 ) ) )
            {
                string name = keeper.ᜭ( );
                if ( name == BookmarkStart.b( "", 15 ) )
                {
                    // Stays 0 when no child matches; if several match, the last one wins. Every
                    // accepted element adds exactly one entry.
                    int distanceCenterToCenter = 0;
                    while ( keeper.ᜧ( ) )
                    {
                        if ( keeper.ᜭ( ) == BookmarkStart.b( "", 15 ) )
                        {
                            distanceCenterToCenter = keeper.ᜏ( );
                        }
                    }
                    tableGrid.Add( distanceCenterToCenter );
                }
                else if ( name == BookmarkStart.b( "", 15 ) )
                {
                    ReadRevisedTableGrid( keeper, rowFormat );
                }
                else
                {
                    // Elements that match neither name are passed to ᜂ and add nothing to the
                    // grid.
                    keeper.ᜂ( );
                }
            }
        }

        /// <summary>
        /// Updates the cell widths of the row.
        /// </summary>
        /// <param name="row">The row.</param>
        internal static void UpdateCellWidths( TableRow row )
        {
            // Defaults: no preferred widths are written, only the twip widths of the cells.
            UpdateCellWidths( row, false, false, 0 );
        }

        /// <summary>
        /// Updates the cell widths of the row.
        /// </summary>
        /// <param name="row">The row.</param>
        internal static void UpdateCellWidths( TableRow row, bool writeGridAndCellWidths, bool percentWidth, int pointWidth )
        {
            Table table = row.ParentTable;
            // The grid is built lazily, once, from the first row when the table has none.
            if ( !table.TableFormat.HasKey( TableGridKey ) )
            {
                CreateTableGridFromFirstRow( table );
            }

            // The unaccepted pass runs first and only with a revision; the accepted pass below
            // always runs.
            if ( table.TableFormat.HasFormatRevision )
            {
                ApplyCellWidths( row, false, writeGridAndCellWidths, percentWidth, pointWidth );
            }

            ApplyCellWidths( row, true, writeGridAndCellWidths, percentWidth, pointWidth );
        }

        /// <summary>
        /// Sets the parts for row width.
        /// </summary>
        /// <param name="rowFormat">The row format.</param>
        /// <param name="widthAfter">The width after.</param>
        private static void SetRowGridWidths( RowFormat rowFormat, dz widthAfter )
        {
            // Stores two values of widthAfter as grid-before and grid-after attributes and passes
            // the other two, as floats, to GridBeforeWidth and GridAfterWidth.
            rowFormat.SetAttr( RowGridBeforeKey, widthAfter.ᜅ() );
            rowFormat.SetAttr( RowGridAfterKey, widthAfter.ᜂ() );
            rowFormat.GridBeforeWidth.ᜀ( (float) widthAfter.ᜄ() );
            rowFormat.GridAfterWidth.ᜀ( (float) widthAfter.ᜃ() );
        }

        /// <summary>
        /// Applies the grid widths to the cells of the row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="accepted">if set to <c>true</c> the revisions are accepted.</param>
        /// <param name="writeGridAndCellWidths">if set to <c>true</c> the preferred cell width is set too.</param>
        /// <param name="percentWidth">if set to <c>true</c> the preferred width is in percent.</param>
        /// <param name="pointWidth">The width the percentage relates to.</param>
        private static void ApplyCellWidths( TableRow row, bool accepted, bool writeGridAndCellWidths, bool percentWidth, int pointWidth )
        {
            //get right row format
            RowFormat originalRowFormat = GetRowFormat( row.RowFormat, accepted );
            // With accepted set, both formats come from GetRowFormat with their revisions
            // accepted, so reads see the revised values.
            RowFormat originalTableFormat = GetRowFormat( row.ParentTable.TableFormat, accepted );

            ArrayList tableGrid = (ArrayList) originalTableFormat.ᜐ( TableGridKey );
            // gridBefore is the index of the first grid column the row's cells use.
            int gridBefore = (int) originalRowFormat.bou( RowGridBeforeKey );

            // An empty grid leaves every cell unchanged.
            if ( tableGrid.Count <= 0 )
            {
                return;
            }

            // A running column index shared by all cells, so each cell starts where the previous
            // one stopped.
            int accumulateMultipleCellWidth = gridBefore;
            foreach ( TableCell cell in row.Cells )
            {
                int cellWidth = 0;
                CellFormat cellFormat = cell.CellFormat;
                short gridSpan = (short) GetCellFormat( cellFormat, accepted ).bou( CellGridSpanKey );
                // Math.Min keeps a span that runs past the grid inside it. Example: grid 1440,
                // 2880, 720, gridBefore 1 and span 2 sum columns 1 and 2, giving 3600 twips.
                int iLength = Math.Min( accumulateMultipleCellWidth + gridSpan, tableGrid.Count );

                while ( accumulateMultipleCellWidth < iLength )
                {
                    cellWidth += Convert.ToInt32( tableGrid[ accumulateMultipleCellWidth++ ] );
                }

                // A span of 0 or a start past the last column gives 0, and the cell keeps its
                // widths.
                if ( cellWidth == 0 )
                {
                    continue;
                }

                if ( accepted )
                {
                    if ( writeGridAndCellWidths )
                    {
                        if ( percentWidth )
                        {
                            // Percentage of pointWidth: 3600 of 7200 gives 50. A pointWidth of 0
                            // yields infinity or NaN through float division rather than an
                            // exception.
                            cellFormat.RevisedPr.CellWidth = (float) cellWidth / (float) pointWidth * 100f;
                            cellFormat.RevisedPr.WidthUnit = WelriTec.FtsWidth.Percentage;
                        }
                        else
                        {
                            // Dividing by 20 turns twips into points: 3600 twips gives 180.
                            cellFormat.RevisedPr.CellWidth = cellWidth / 20f;
                            cellFormat.RevisedPr.WidthUnit = WelriTec.FtsWidth.Point;
                        }
                    }
                    // The twip width is set even when no preferred width is written.
                    cellFormat.RevisedPr.TwipCellWidth = cellWidth;
                }
                else
                {
                    // The unaccepted pass writes to the base format, and only for cells with their
                    // own revision.
                    if ( !cellFormat.HasFormatRevision )
                    {
                        continue;
                    }

                    if ( writeGridAndCellWidths )
                    {
                        if ( percentWidth )
                        {
                            cell.SetCellWidth( (float) cellWidth / (float) pointWidth * 100f, WelriTec.CellWidthType.Percentage );
                        }
                        else
                        {
                            cell.SetCellWidth( cellWidth / 20f, WelriTec.CellWidthType.Point );
                        }
                    }
                    cellFormat.TwipCellWidth = cellWidth;
                }
            }
        }

        /// <summary>
        /// Gets the right row format.
        /// </summary>
        /// <param name="rowFormat">The row format.</param>
        /// <param name="accepted">if set to <c>true</c> [accepted].</param>
        /// <returns></returns>
        private static RowFormat GetRowFormat( RowFormat rowFormat, bool accepted )
        {
            // The accepted branch returns the result of cdk() with AcceptFormatRevision applied to
            // it; the other branch returns the argument itself.
            if ( accepted )
            {
                RowFormat row = rowFormat.cdk();
                row.AcceptFormatRevision();
                return row;
            }

            return rowFormat;
        }

        private static CellFormat GetCellFormat( CellFormat cellFormat, bool accepted )
        {
            if ( accepted )
            {
                // Revisions are accepted on the clone, not on the cell's own format.
                CellFormat cellF = ( CellFormat )cellFormat.Clone();

                cellF.AcceptFormatRevision();
                return cellF;
            }

            return cellFormat;
        }

        private static void SetPreferredRowWidth( ArrayList tableGrid, RowFormat rowFormat, TableRow row, bool alwaysWPSpecific, bool percentWidth, int pointWidth )
        {
            // Sums the widths of the columns before the row's first cell; a gridBefore larger than
            // the grid's count throws.
            int gridBefore = ( int )rowFormat.bou( RowGridBeforeKey );
            int last = 0;
            int num = 0;

            while ( num < gridBefore )
            {
                last += ( int )tableGrid[ num ];
                num++;
            }

            RowFormat format;
            // With alwaysWPSpecific and a revision, the width goes into the revision's format
            // instead of the row's own.
            if ( row.RowFormat.HasFormatRevision && alwaysWPSpecific )
            {
                format = ( RowFormat )row.RowFormat.FormatRevision.ᜀ();
            }
            else
            {
                format = row.RowFormat;
            }

            sprᨷ sprm = ( sprᨷ )format.ᜐ( RowPreferredWidthKey );
            if ( percentWidth )
            {
                // The factor here is 50: a sum of 1440 against a pointWidth of 7200 gives 10.
                sprm.ᜀ( (float) last / (float) pointWidth * 50f );
                sprm.ᜀ( WelriTec.FtsWidth.Percentage );
            }
            else
            {
                sprm.ᜀ( (float) last );
                sprm.ᜀ( WelriTec.FtsWidth.Point );
            }
        }

        private static void CreateTableGridFromFirstRow( Table table )
        {
            ArrayList arrayList = new ArrayList( );

            // The list is stored before it is filled, so the table format holds the same list
            // object that is filled below.
            table.TableFormat.SetAttr( TableGridKey, arrayList );

            foreach ( TableCell cellWithWidth in table.FirstRow.Cells )
            {
                float cellWidth = cellWithWidth.CellFormat.CellWidth;
                // Cells with zero or negative width are skipped, so the grid can have fewer
                // columns than the row has cells.
                if ( cellWidth > 0f )
                {
                    // Points times 20 give twips. Math.Round keeps two decimals and the int cast
                    // then drops them: 72.53 gives 1450.6, stored as 1450.
                    arrayList.Add( ( int )Math.Round( ( double )( cellWidth * 20f ), 2 ) );
                }
            }
        }

        private static void ReadRevisedTableGrid( spr᳦ keeper, RowFormat rowFormat )
        {
            while ( keeper.ᜃ( BookmarkStart.b( "", 17 ) ) )
            {
                if ( keeper.ᜭ( ) == BookmarkStart.b( "", 17 ) )
                {
                    // This is the grid read so far, taken before ReadTableGrid below puts a new
                    // list under the key.
                    ArrayList tableGrid = ( ArrayList )rowFormat.ᜐ( TableGridKey );
                    // With no revision yet, one is created on an empty RowFormat with an empty
                    // string and DateTime.MinValue.
                    if ( rowFormat.FormatRevision == null )
                    {
                        ( (WordAttrCollection) rowFormat ).FormatRevision = new zi( new RowFormat( ), "", DateTime.MinValue );
                    }
                    // The revision format keeps the earlier list, and the row format's own key
                    // then receives the newly read grid.
                    rowFormat.FormatRevision.ᜀ().SetAttr( TableGridKey, tableGrid );
                    ReadTableGrid( keeper, rowFormat );
                }
                else
                {
                    keeper.ᜂ( );
                }
            }
        }

        private static ArrayList GetTableGrid( WordAttrCollection attributes )
        {
            // Returns the list under the grid key of the given collection, cast to ArrayList;
            // WriteTableGrid calls it with the table's format.
            return ( ArrayList )attributes.ᜐ( TableGridKey );
        }
    }
}
