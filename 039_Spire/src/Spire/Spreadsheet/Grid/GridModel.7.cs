/*
 * Resizes column widths or row heights to fit cell content, and saves the grid model as XML. Each
 * resize method clips the range to the grid and copies the current sizes into an array. Unless
 * shrinking is disabled, it clears the array, then asks each included cell's cell model for its
 * preferred extent and keeps the largest value per line. Sizes are written back in one inserter
 * block only if some entry changed, and the views are then refreshed.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
    {
		#region ResizeRowsToFit and ResizeColumnsToFit
        /// <summary>
        /// Returns false only for an empty range; otherwise it returns true once the views are
        /// refreshed. With useCellData, non-covered cells are measured from the Data store rather
        /// than the composed style.
        /// </summary>
        public bool ResizeColumnsToFit( GridRangeInfo range, GridResizeToFitOptions options, bool useCellData )
        {
			if ( range.IsEmpty )
				return false;

			bool includeCoveredRangeIfAnyCellIncluded = ( options & GridResizeToFitOptions.IncludeCellsWithinCoveredRange ) != 0;
			// Setting IncludeCellsWithinCoveredRange also turns on covered-cell resizing.
			bool resizeCoveredCells = ( options & GridResizeToFitOptions.ResizeCoveredCells ) != 0 || includeCoveredRangeIfAnyCellIncluded;
			bool noShrinkSize = ( options & GridResizeToFitOptions.NoShrinkSize ) != 0;
			bool includeHeaderSize = ( options & GridResizeToFitOptions.IncludeHeaders ) != 0;
			bool includeHiddenCells = ( options & GridResizeToFitOptions.IncludeHiddenCells ) != 0;

			// truncate unbound range
			range = range.Clone( 0, 0, RowCount, ColumnCount );
			using ( new FormulaEngineBase() )
			{
				try
				{
					double[] cols = LineSizeUtil.GetArray( ColumnWidths, range.Left, range.Right );
					double[] oldcols = (double[])cols.Clone();

					// Setting every entry to -1 lets any measured width replace it, so columns can
					// shrink; with NoShrinkSize the current widths stay as the floor.
					if ( !noShrinkSize )
					{
						for (int i = 0; i < cols.Length; i++)
							cols[i] = -1d;
					}

					// The header row is visited first by setting row to 0, then restored at the
					// end of the pass. For example, with Top 5, row 0 is processed, row is set to
					// 4, and the loop increments it to 5.
					bool includeHeaderRow = includeHeaderSize && range.Top > 0;
					for (int row = range.Top; row <= range.Bottom; row++)
					{
						if ( includeHeaderRow )
							row = 0;

						for (int col = range.Left; col <= range.Right; col++)
						{
							CoveredCellInfo coveredRange = CoveredCells.Find( row, col );
							bool include = false;
							// A non-covered cell counts only when its row has a positive height. A
							// covered range counts once, at its top row and right column, and only
							// if the clipped range reaches its left edge and bottom.
							if ( coveredRange == null || includeCoveredRangeIfAnyCellIncluded )
								include = RowHeights[row] > 0d;
							else if ( resizeCoveredCells || coveredRange.Width == 1 )
								include = row == coveredRange.Top && col == coveredRange.Right
									&& range.Left <= coveredRange.Left && range.Bottom >= coveredRange.Bottom;

							if ( !include )
							{
								// An excluded cell keeps its column's current width, so a cleared
								// -1 entry does not replace it.
								if ( includeHiddenCells )
									cols[col - range.Left] = ColumnWidths[col];
								continue;
							}

							Size size;
							if ( coveredRange != null )
							{
								GridStyleInfo style = this[coveredRange.Top, coveredRange.Left];
								// A covered range is measured as a whole from its top-left cell's
								// style.
								size = style.CellModel.SetRange( coveredRange.Top, coveredRange.Left, style, GridQueryBounds.Width );
								// The widths of the covered columns before this one are
								// subtracted, so only the remainder applies here. For example,
								// span columns 2 to 4 with widths 50 and 40 and a measured width
								// of 150 give 60, then 62 after padding.
								if ( col > coveredRange.Left )
									size.Width -= (int)LineSizeUtil.GetTotalSize( ColumnWidths, coveredRange.Left, col - 1 );
							}
							else if ( !useCellData )
							{
								GridStyleInfo style = this[row, col];
								size = style.CellModel.SetRange( row, col, style, GridQueryBounds.Width );
							}
							else
							{
								GridStyleInfo style = Data[row, col] == null ? new GridStyleInfo() : new GridStyleInfo( Data[row, col] );
								SpreadCellModelBase cellModel = style.CellModel;
								if ( cellModel == null )
									cellModel = CellModels[XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString( "", 14 )];
								size = cellModel.SetRange( row, col, style, GridQueryBounds.Width );
							}
							// The extra 2 gives each measured width a small margin.
							double width = size.Width + 2d;

							if ( coveredRange != null )
							{
								// A covered range that extends past the resized range is skipped.
								// Otherwise the loop jumps to its right column, so its other
								// columns are not visited again in this row.
								if ( coveredRange.Right > range.Right )
									continue;
								col = coveredRange.Right;
							}

							if ( width > cols[col - range.Left] )
								cols[col - range.Left] = width;
						}

						if ( includeHeaderRow )
						{
							includeHeaderRow = false;
							row = range.Top - 1;
						}
					}

					// This compares the measured array with the copy taken before measuring, to
					// avoid needless writes.
					bool unchanged = true;
					for (int i = 0; i < cols.Length; i++)
						unchanged &= cols[i] == oldcols[i];

					if ( !unchanged )
					{
						// The inserter wraps the whole range update.
						using ( ColumnWidths.CreateInserter() )
						{
							LineSizeUtil.SetRange( ColumnWidths, range.Left, range.Right, cols );
						}
					}
				}
				catch { }
				RefreshViews();
				return true;
			}
        }

		/// <summary>
		/// Mirrors ResizeColumnsToFit with rows and columns swapped. It always measures the
		/// composed style and has no hidden-cell option.
		/// </summary>
		public bool ResizeRowsToFit(GridRangeInfo range, GridResizeToFitOptions options)
		{
			if (range.IsEmpty)
				return false;

			bool includeCoveredRangeIfAnyCellIncluded = (options & GridResizeToFitOptions.IncludeCellsWithinCoveredRange) != 0;
			bool resizeCoveredCells = (options & GridResizeToFitOptions.ResizeCoveredCells) != 0 || includeCoveredRangeIfAnyCellIncluded;
			bool noShrinkSize = (options & GridResizeToFitOptions.NoShrinkSize) != 0;
			bool includeHeaderSize = (options & GridResizeToFitOptions.IncludeHeaders) != 0;

			// truncate unbound range
			range = range.Clone(0, 0, RowCount, ColumnCount);
			using (new FormulaEngineBase())
			{
				try
				{
					double[] rows = LineSizeUtil.GetArray(RowHeights, range.Top, range.Bottom);
					double[] oldrows = (double[])rows.Clone();

					if (!noShrinkSize)
					{
						for (int i = 0; i < rows.Length; i++)
							rows[i] = -1d;
					}

					// The header column 0 is visited first, and col is then reset to Left - 1 so
					// the normal pass starts at Left.
					bool includeHeaderColumn = includeHeaderSize && range.Left > 0;
					for (int col = range.Left; col <= range.Right; col++)
					{
						if (includeHeaderColumn)
							col = 0;

						for (int row = range.Top; row <= range.Bottom; row++)
						{
							CoveredCellInfo coveredRange = CoveredCells.Find(row, col);
							bool include = false;
							if (coveredRange == null || includeCoveredRangeIfAnyCellIncluded)
								include = ColumnWidths[col] > 0d;
							else if (resizeCoveredCells || coveredRange.Height == 1)
								include = row == coveredRange.Top && col == coveredRange.Right
									&& range.Left <= coveredRange.Left && range.Bottom >= coveredRange.Bottom;

							if (!include)
								continue;

							Size size;
							if (coveredRange != null)
							{
								GridStyleInfo style = this[coveredRange.Top, coveredRange.Left];
								size = style.CellModel.SetRange(coveredRange.Top, coveredRange.Left, style, GridQueryBounds.Height);
								// The heights of the covered rows above this one are subtracted,
								// so the remaining height lands on this row.
								if (row > coveredRange.Top)
									size.Height -= (int)LineSizeUtil.GetTotalSize(RowHeights, coveredRange.Top, row - 1);
							}
							else
							{
								GridStyleInfo style = this[row, col];
								size = style.CellModel.SetRange(row, col, style, GridQueryBounds.Height);
							}
							// The height is rounded before the 2 units of padding are added.
							double height = Math.Round(size.Height) + 2d;

							if (coveredRange != null)
							{
								// When the covered range ends inside the range, the loop jumps to
								// its bottom row.
								if (coveredRange.Bottom > range.Bottom)
									continue;
								row = coveredRange.Bottom;
							}

							if (height > rows[row - range.Top] || includeHeaderSize)
								rows[row - range.Top] = height;
						}

						if (includeHeaderColumn)
						{
							includeHeaderColumn = false;
							col = range.Left - 1;
						}
					}

					bool unchanged = true;
					for (int i = 0; i < rows.Length; i++)
						unchanged &= rows[i] == oldrows[i];

					if (!unchanged)
					{
						using (RowHeights.CreateInserter())
						{
							LineSizeUtil.SetRange(RowHeights, range.Top, range.Bottom, rows);
						}
					}
				}
				catch { }
				RefreshViews();
				return true;
			}
		}
		#endregion

        public virtual void SaveToFile(string fileName)
        {
            try
            {
                // This serializes the entire GridModel through XmlSerializer, so only its public
                // serializable members are written.
                XmlSerializer serializer = new XmlSerializer(typeof(GridModel));
                using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Default))
                {
                    // The serializer writes into the file stream underlying the XmlTextWriter.
                    serializer.Serialize( writer.BaseStream, this);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //# save the grid data to a serialized file
        public virtual void SaveToWriter(TextWriter textWriter)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GridModel));
                // Closing the XmlTextWriter at the end of the using block also closes the caller's
                // TextWriter.
                using (XmlTextWriter writer = new XmlTextWriter(textWriter))
                {
                    serializer.Serialize(writer, this);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
