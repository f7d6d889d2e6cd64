/*
 * Sizes the cells control against the pixel extents of its scroll axes, keeps the covered-cell and
 * overlapping-cell span layouts in step with invalidation, and, in the arrange pass, merges
 * neighbouring visible cells that share a background into rectangular blocks. The merge works over
 * a stamp grid (borderIndexGroups) indexed by visible row and visible column, together with a
 * generation counter, activeSpanIndex. A cell whose stamp equals the current counter already
 * belongs to a block. RebuildStampGrid must run before each scan because it sizes the grid and
 * bumps the counter. The blocks found are collected in combinedCellBackgrounds, which is cleared
 * at the start of every pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Spire.Spreadsheet.Scroll;
using System.Windows.Media;
using System.Windows;
using System.Windows.Markup;

namespace Spire.Spreadsheet.Cells
{
	internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
	{
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
		{
			// When the owner scrolls by content, an auto-sized axis is only capped at its total
			// extent plus one pixel. Otherwise the constraint is replaced by that extent, so it
			// can exceed the available space. Axes that are not PixelScrollAxis, or have an
			// explicit Width or Height, leave the constraint untouched.
			if (this.ScrollOwner != null && this.ScrollOwner.CanContentScroll)
			{
				if (!this.IsDimensionSet(FrameworkElement.HeightProperty) && ScrollRows is PixelScrollAxis)
				{
					constraint.Height = Math.Min(constraint.Height, ((PixelScrollAxis)this.ScrollRows).TotalExtent + 1d);
				}
				if (!this.IsDimensionSet(FrameworkElement.WidthProperty) && ScrollColumns is PixelScrollAxis)
				{
					constraint.Width = Math.Min(constraint.Width, ((PixelScrollAxis)this.ScrollColumns).TotalExtent + 1d);
				}
			}
			else
			{
				if (!this.IsDimensionSet(FrameworkElement.HeightProperty) && ScrollRows is PixelScrollAxis)
				{
					constraint.Height = ((PixelScrollAxis)this.ScrollRows).TotalExtent + 1d;
				}
				if (!this.IsDimensionSet(FrameworkElement.WidthProperty) && ScrollColumns is PixelScrollAxis)
				{
					constraint.Width = ((PixelScrollAxis)this.ScrollColumns).TotalExtent + 1d;
				}
			}
			return base.MeasureOverride(constraint);
		}
		private bool IsDimensionSet(DependencyProperty property)
		{
			object value = this.GetValue(property);
			// An unset value or NaN (Auto) counts as not set. The && stops the double cast from
			// running on UnsetValue.
			return value != DependencyProperty.UnsetValue && !double.IsNaN((double)value);
		}
		protected override void ClearSpanLayouts()
		{
			if (this.coveredCellSpanLayout != null)
			{
				this.coveredCellSpanLayout.Invalidate();
			}
			if (this.overlappingCellSpanLayout != null)
			{
				this.overlappingCellSpanLayout.Invalidate();
			}
			base.ClearSpanLayouts();
		}
		protected override void InvalidateCellSpans(bool invalidateLayout)
		{
			// MarkLayoutDirty also invalidates the overlapping layout, so in that case it is
			// invalidated twice, which is harmless. Without the flag, only the overlapping layout
			// is invalidated.
			if (invalidateLayout)
			{
				this.MarkLayoutDirty();
			}
			if (this.overlappingCellSpanLayout != null)
			{
				this.overlappingCellSpanLayout.Invalidate();
			}
			base.InvalidateCellSpans(invalidateLayout);
		}
		protected void MarkLayoutDirty()
		{
			this.isCoveredCellsDirty = true;
			this.bordersReady = true;
			if (this.coveredCellSpanLayout != null)
			{
				this.coveredCellSpanLayout.Invalidate();
			}
			if (this.overlappingCellSpanLayout != null)
			{
				this.overlappingCellSpanLayout.Invalidate();
			}
		}
		/// <summary>
		/// The base arrangement runs first, and its result is returned unchanged. The visual
		/// children are then arranged against the same constraint.
		/// </summary>
		protected override System.Windows.Size ArrangeCells(System.Windows.Size constraint, ref bool flag)
		{
			System.Windows.Size result = base.ArrangeCells(constraint, ref flag);
			this.ArrangeVisualChildren(constraint, this.cellVisualContainer.Children);
			return result;
		}
		protected override void ArrangeCellLayers(System.Windows.Size finalSize)
		{
			// The two span layouts are refreshed before the steps that arrange and render cells,
			// and backgrounds are merged last.
			this.UpdateCoveredCellLayout(finalSize);
			this.UpdateOverlappingCellLayout(finalSize);
			this.ArrangeCellSpanBackgrounds(finalSize);
			this.ArrangeCellsCore(finalSize);
			this.BuildBorderRanges(finalSize);
			this.RenderBackgrounds(finalSize);
		}
		private void RebuildStampGrid()
		{
			// The grid only grows: rows and columns beyond the visible counts are kept from
			// earlier passes. New slots are filled with 0.
			VisibleLinesCollection visibleRows = base.ScrollRows.GetVisibleLines();
			VisibleLinesCollection visibleColumns = base.ScrollColumns.GetVisibleLines();
			int num = visibleColumns.Count;
			int i = visibleRows.Count;
			int k = 0;
			while (k < this.borderIndexGroups.Count)
			{
				this.PadStampRow(this.borderIndexGroups[k], num);
				k++;
			}
			while (this.borderIndexGroups.Count < i)
			{
				List<int> list = new List<int>();
				this.PadStampRow(list, num);
				this.borderIndexGroups.Add(list);
			}
			// Bumping the counter invalidates every old stamp at once without clearing the grid.
			// For example, with a counter of 4 going to 5, cells stamped 4 in the last pass now
			// read as free.
			this.activeSpanIndex++;
		}
		private void PadStampRow(List<int> values, int count)
		{
			while (values.Count < count)
			{
				values.Add(0);
			}
		}
		protected virtual void RenderBackgrounds(System.Windows.Size size)
		{
			this.isCoveredCellsDirty = false;
			this.backgroundDirty = true;
			this.RebuildStampGrid();
			this.combinedCellBackgrounds.Clear();
			VisibleLinesCollection visibleRows = base.ScrollRows.GetVisibleLines();
			VisibleLinesCollection visibleColumns = base.ScrollColumns.GetVisibleLines();
			// Rows and columns are each scanned in the three visible sections that the axis
			// reports, so a block never crosses a section boundary.
			for (int i = 0; i < 3; i++)
			{
				int firstRow;
				int lastRow;
				base.ScrollRows.GetVisibleSection(i, out firstRow, out lastRow);
				for (int j = firstRow; j <= lastRow; j++)
				{
					VisibleLineInfo visibleRow = visibleRows[j];
					for (int k = 0; k < 3; k++)
					{
						VirtualizingCellsControl.VisibleCombinedCellBackgroundInfo visibleCombinedCellBackgroundInfo = null;
						IRenderCellInfo renderCellInfo = null;
						int firstColumn;
						int lastColumn;
						base.ScrollColumns.GetVisibleSection(k, out firstColumn, out lastColumn);
						for (int num = firstColumn; num <= lastColumn; num++)
						{
							// A stamped cell was already covered by a block grown down from an
							// earlier row.
							bool stamped = this.borderIndexGroups[j][num] == this.activeSpanIndex;
							if (visibleCombinedCellBackgroundInfo == null && stamped)
							{
								continue;
							}
							VisibleLineInfo visibleColumn = visibleColumns[num];
							IRenderCellInfo renderCellInfo2 = this.CreateRenderCellInfo(visibleRow, visibleColumn);
							if (visibleCombinedCellBackgroundInfo != null)
							{
								// The open run keeps growing to the right while cells are
								// unstamped and match the first cell's background, either by the
								// same instance or by HasSameBackground.
								if (!stamped && (object.ReferenceEquals(renderCellInfo, renderCellInfo2) || renderCellInfo.HasSameBackground(renderCellInfo2)))
								{
									visibleCombinedCellBackgroundInfo.LastColumn = num;
									continue;
								}
								// A stamped or differing cell closes the run. ArrangeSpanRow then
								// tries to extend the finished run downward.
								this.ArrangeSpanRow(j, lastRow, visibleCombinedCellBackgroundInfo, renderCellInfo);
								if (stamped)
								{
									visibleCombinedCellBackgroundInfo = null;
									continue;
								}
							}
							Brush brush = this.CreateBackgroundBrush(renderCellInfo2, true);
							// A cell whose background yields no brush starts no block, but it
							// still becomes the reference cell for the next comparison.
							if (brush == null)
							{
								visibleCombinedCellBackgroundInfo = null;
							}
							else
							{
								visibleCombinedCellBackgroundInfo = new VirtualizingCellsControl.VisibleCombinedCellBackgroundInfo(j, num, brush);
							}
							renderCellInfo = renderCellInfo2;
						}
						// A run still open at the end of the section reaches its last column and
						// is closed here. Example: in columns 0 to 4 with backgrounds A A B B B,
						// this gives run A over 0 to 1 and run B over 2 to 4.
						if (visibleCombinedCellBackgroundInfo != null)
						{
							visibleCombinedCellBackgroundInfo.LastColumn = lastColumn;
							this.ArrangeSpanRow(j, lastRow, visibleCombinedCellBackgroundInfo, renderCellInfo);
						}
					}
				}
			}
		}
		private void ArrangeSpanRow(int rowIndex, int lastRow, VirtualizingCellsControl.VisibleCombinedCellBackgroundInfo info, IRenderCellInfo cellInfo)
		{
			VisibleLinesCollection visibleRows = base.ScrollRows.GetVisibleLines();
			VisibleLinesCollection visibleColumns = base.ScrollColumns.GetVisibleLines();
			bool flag = true;
			int num = rowIndex + 1;
			// Rows below are added one at a time until a row fails the check or the section's last
			// row is reached. Example: a run over columns 2 to 3 in row 5, with lastRow 8, where
			// row 8 differs in column 3, ends with LastRow 7.
			while (num <= lastRow)
			{
				VisibleLineInfo visibleLineInfo = visibleRows[num];
				for (int num2 = info.FirstColumn; num2 <= info.LastColumn; num2++)
				{
					VisibleLineInfo visibleLineInfo2 = visibleColumns[num2];
					if (this.borderIndexGroups[rowIndex][num2] == this.activeSpanIndex)
					{
						flag = false;
						break;
					}
					IRenderCellInfo renderCellInfo = this.CreateRenderCellInfo(visibleLineInfo, visibleLineInfo2);
					if (!object.ReferenceEquals(cellInfo, renderCellInfo) && !cellInfo.HasSameBackground(renderCellInfo))
					{
						flag = false;
						break;
					}
				}
				if (!flag)
				{
					info.LastRow = num - 1;
					break;
				}
				num++;
			}
			if (flag)
			{
				info.LastRow = lastRow;
			}
			// A block with no width and no height is neither stamped nor kept.
			if (info.Right <= info.Left && info.Bottom <= info.Top)
			{
				return;
			}
			// Stamping every cell of the block makes later rows skip these cells instead of
			// starting overlapping blocks.
			for (int a = info.FirstRow; a <= info.LastRow; a++)
			{
				for (int b = info.FirstColumn; b <= info.LastColumn; b++)
				{
					this.borderIndexGroups[a][b] = this.activeSpanIndex;
				}
			}
			this.combinedCellBackgrounds.Add(info);
		}
		internal virtual Brush CreateBackgroundBrush(IRenderCellInfo cellInfo, bool combined)
		{
			// A background that is not a Brush gives null, and the caller then starts no block.
			return cellInfo.GetBackground() as Brush;
		}
		public CoveredCellInfo GetCoveredCell(int row, int column)
		{
			// With no provider, no cell is covered.
			if (this.coveredCellsProvider == null)
			{
				return null;
			}
			return this.coveredCellsProvider.GetCoveredCell(row, column);
		}
		public CoveredCellInfo GetCoveredCell(RowColumnIndex index)
		{
			return this.GetCoveredCell(index.RowIndex, index.ColumnIndex);
		}
		protected virtual void UpdateCoveredCellLayout(System.Windows.Size size)
		{
			// The layout object is created lazily on first use and then reused. It is updated even
			// when the provider is empty, with IsEmpty passed along.
			if (this.coveredCellsProvider != null)
			{
				if (this.coveredCellSpanLayout == null)
				{
					this.coveredCellSpanLayout = new VirtualizingCellsControl.VisibleCellSpanLayout<VisibleCoveredCellInfo>(this, new VirtualizingCellsControl.GetCellSpanDelegate(this.GetCoveredCell));
				}
				this.coveredCellSpanLayout.UpdateLayout(size, this.coveredCellsProvider.IsEmpty);
			}
		}
		protected VisibleCoveredCellInfo GetCoveredCellInfo(VisibleLineInfo row, VisibleLineInfo column)
		{
			// Returns null when there is no provider, the provider is empty, or the layout has not
			// been created by an arrange pass yet.
			if (this.coveredCellsProvider != null && !this.coveredCellsProvider.IsEmpty && this.coveredCellSpanLayout != null)
			{
				return this.coveredCellSpanLayout.GetSpanInfo(row, column);
			}
			return null;
		}
		private CoveredCellInfo FindCoveredCell(VisibleLineInfo row, VisibleLineInfo column)
		{
			VisibleCoveredCellInfo visibleCoveredCellInfo = this.GetCoveredCellInfo(row, column);
			if (visibleCoveredCellInfo != null)
			{
				return visibleCoveredCellInfo.CoveredCell;
			}
			return null;
		}
		public OverlappingCellInfo GetOverlappingCell(int row, int column)
		{
			if (this.overlappingCellProvider == null)
			{
				return null;
			}
			return this.overlappingCellProvider.GetOverlappingCell(row, column);
		}
		public OverlappingCellInfo GetOverlappingCell(RowColumnIndex index)
		{
			return this.GetOverlappingCell(index.RowIndex, index.ColumnIndex);
		}
		protected virtual void UpdateOverlappingCellLayout(System.Windows.Size size)
		{
			// Unlike the covered layout, nothing is created or updated while the provider is
			// empty.
			if (this.overlappingCellProvider != null && !this.overlappingCellProvider.IsEmpty)
			{
				if (this.overlappingCellSpanLayout == null)
				{
					this.overlappingCellSpanLayout = new VirtualizingCellsControl.VisibleCellSpanLayout<VisibleOverlappingCellInfo>(this, new VirtualizingCellsControl.GetCellSpanDelegate(this.GetOverlappingCell));
				}
				this.overlappingCellSpanLayout.UpdateLayout(size, this.overlappingCellProvider.IsEmpty);
			}
		}
		protected VisibleOverlappingCellInfo GetOverlappingCellInfo(VisibleLineInfo row, VisibleLineInfo column)
		{
			if (this.overlappingCellProvider != null && !this.overlappingCellProvider.IsEmpty && this.overlappingCellSpanLayout != null)
			{
				return this.overlappingCellSpanLayout.GetSpanInfo(row, column);
			}
			return null;
		}
		private OverlappingCellInfo FindOverlappingCell(VisibleLineInfo row, VisibleLineInfo column)
		{
			VisibleOverlappingCellInfo visibleOverlappingCellInfo = this.GetOverlappingCellInfo(row, column);
			if (visibleOverlappingCellInfo != null)
			{
				return visibleOverlappingCellInfo.OverlappingCell;
			}
			return null;
		}
		public List<CellSpanBackgroundInfo> GetCellSpanBackgrounds(int row, int column)
		{
			// With no provider, this returns null rather than an empty list.
			if (this.cellSpanBackgroundsProvider == null)
			{
				return null;
			}
			return this.cellSpanBackgroundsProvider.GetCellSpanBackgrounds(row, column);
		}
		public List<CellSpanBackgroundInfo> GetCellSpanBackgrounds(RowColumnIndex index)
		{
			return this.GetCellSpanBackgrounds(index.RowIndex, index.ColumnIndex);
		}
	}
}
