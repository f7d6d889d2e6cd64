/*
 * Computes and applies column widths for a grid table model. Auto, size-to-cells and
 * size-to-header columns are measured from the preferred widths of their cells, and star columns
 * split whatever width is left in the hosting element. The sizer listens for size changes of the
 * host element and for changes in the visibility of the vertical scroll bar. For a child table it
 * listens to the parent table's host instead, and each event reruns the star distribution. Most
 * entry points return early when the control isn't loaded and the table isn't nested, when
 * IsAutoOnLoad is set, or when the sizer is None and columns are auto-populated. Each width goes
 * into the visible column's ActualWidth and then into the model's column widths, after which the
 * views are invalidated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Spire.Spreadsheet.Scroll;
using System.ComponentModel;
using Spire.Linq;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataControlColumnSizer : GridColumnAutoSizer
	{
		/// <summary>
		/// Set after the host first resizes; together with IsAutoOnLoad it stops further star
		/// recalculation.
		/// </summary>
		private bool m_autoDone;

		/// <summary>
		/// True for child table models, which lets them size columns before
		/// IsSpreadDataControlLoaded is set.
		/// </summary>
		private bool m_isnested;

		private bool m_isAutoOnLoad;

		private bool m_IsSpreadDataControlLoaded;

		private SpreadDataTableModel m_Model;

		public SpreadDataControlColumnSizer(SpreadDataTableModel model)
			: base(model)
		{
			Model = model;
			if (Model is SpreadDataChildTableModel)
			{
				m_isnested = true;
			}
		}

		internal bool IsAutoOnLoad
		{
			get
			{
				return m_isAutoOnLoad;
			}
			set
			{
				m_isAutoOnLoad = value;
			}
		}

		internal bool IsSpreadDataControlLoaded
		{
			get
			{
				return m_IsSpreadDataControlLoaded;
			}
			set
			{
				m_IsSpreadDataControlLoaded = value;
			}
		}

		/// <summary>
		/// A top-level table subscribes to SizeChanged on its first view's parent and to value
		/// changes of ComputedVerticalScrollBarVisibility on the ScrollViewer hosting the grid. A
		/// child table subscribes to its parent table's first view's parent. DetachFromGrid removes
		/// the same handlers, so the two must stay in step.
		/// </summary>
		internal void AttachSizeHandlers()
		{
			if (!(Model is SpreadDataChildTableModel))
			{
				GridControlBase control = Model.Views.First();
				if (control.Parent != null)
				{
					((FrameworkElement)control.Parent).SizeChanged += MainControlSizeChanged;
				}
				if (Parent != null)
				{
					// The descriptor keeps the handler registered on the ScrollViewer until
					// RemoveValueChanged is called, so showing or hiding the scroll bar reruns
					// sizing.
					DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty, typeof(ScrollViewer));
					dpd.AddValueChanged(Parent, Parent_SizeChanged);
				}
			}
			else
			{
				SpreadDataChildTableModel childTableModel = Model as SpreadDataChildTableModel;
				((FrameworkElement)childTableModel.ParentTable.Model.Views.First().Parent).SizeChanged += MainControlSizeChanged;
			}
		}

		/// <summary>
		/// Despite its name, this runs when the computed vertical scroll bar visibility changes,
		/// because the available width shrinks or grows by ScrollBarWidth.
		/// </summary>
		private void Parent_SizeChanged(object sender, EventArgs e)
		{
			if (IsSpreadDataControlLoaded)
			{
				if (IsAutoOnLoad)
				{
					return;
				}
				if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
				{
					return;
				}
				RecalculateAutoWidth();
			}
		}

		/// <summary>
		/// The ScrollViewer that directly hosts the grid, or null when the grid is missing or has a
		/// different parent.
		/// </summary>
		private ScrollViewer Parent
		{
			get
			{
				if (Model.Grid != null)
				{
					return Model.Grid.Parent as ScrollViewer;
				}
				return null;
			}
		}

		/// <summary>
		/// Handlers are removed only when disposing and only if the model still has views, because
		/// the lookup goes through the first view's parent.
		/// </summary>
		protected override void DetachFromGrid(bool disposing)
		{
			base.DetachFromGrid(disposing);
			if (disposing)
			{
				if (Model.Views != null && Model.Views.Count() > 0)
				{
					if (Model is SpreadDataChildTableModel)
					{
						SpreadDataChildTableModel childTableModel = Model as SpreadDataChildTableModel;
						((FrameworkElement)childTableModel.ParentTable.Model.Views.First().Parent).SizeChanged -= MainControlSizeChanged;
					}
					else
					{
						GridControlBase control = Model.Views.First();
						if (control.Parent != null)
						{
							((FrameworkElement)control.Parent).SizeChanged -= MainControlSizeChanged;
						}
						if (Parent != null)
						{
							DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty, typeof(ScrollViewer));
							dpd.RemoveValueChanged(Parent, Parent_SizeChanged);
						}
					}
				}
			}
		}

		/// <summary>
		/// Measures every auto-type column first, then redistributes the star columns, so the stars
		/// see the updated fixed widths.
		/// </summary>
		internal void RefreshColumnSizing()
		{
			if (Model.TableProperties == null)
			{
				return;
			}
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
			{
				return;
			}
			if (!IsAutoOnLoad)
			{
				LoadAutoColumns();
				RecalculateAutoWidth();
			}
		}

		/// <summary>
		/// Only grows auto-type columns. If a column is 80 wide and the range measures 60, it stays
		/// at 80; if the range measures 120, it becomes 120. Only ActualWidth is changed here, and
		/// RecalculateAutoWidth then re-splits the star columns.
		/// </summary>
		public void SizeColumnsToRange(GridRangeInfo range)
		{
			if (IsSpreadDataControlLoaded)
			{
				if (!IsAutoOnLoad)
				{
					if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
					{
						return;
					}
					foreach (SpreadDataVisibleColumn visibleColumn in Model.TableProperties.VisibleColumns)
					{
						switch (visibleColumn.Width.UnitType)
						{
						case GridControlLengthUnitType.Auto:
						case GridControlLengthUnitType.SizeToCells:
						case GridControlLengthUnitType.SizeToHeader:
							{
								double width = GetColumnSize(range, visibleColumn);
								if (width > visibleColumn.ActualWidth)
								{
									visibleColumn.ActualWidth = width;
								}
								break;
							}
						}
					}
					RecalculateAutoWidth();
				}
			}
		}

		/// <summary>
		/// Marking m_autoDone after the first resize means that, with IsAutoOnLoad, the later
		/// RecalculateAutoWidth calls return early.
		/// </summary>
		private void MainControlSizeChanged(object sender, SizeChangedEventArgs e)
		{
			RecalculateAutoWidth();
			m_autoDone = true;
		}

		/// <summary>
		/// Star columns are not measured here; they only take part in the redistribution that
		/// follows.
		/// </summary>
		internal void UpdateColumnWidth(SpreadDataVisibleColumn visibleColumn)
		{
			if (!IsSpreadDataControlLoaded && !m_isnested)
			{
				return;
			}
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
			{
				return;
			}
			if (IsAutoOnLoad)
			{
				return;
			}
			if (!visibleColumn.Width.IsStar)
			{
				AutosizeVisibleColumn(visibleColumn);
			}
			RecalculateAutoWidth();
		}

		private void LoadAutoColumns()
		{
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
			{
				return;
			}
			if (!IsSpreadDataControlLoaded && !m_isnested)
			{
				return;
			}
			if (IsAutoOnLoad)
			{
				return;
			}
			foreach (SpreadDataVisibleColumn visibleColumn in Model.TableProperties.VisibleColumns)
			{
				switch (visibleColumn.Width.UnitType)
				{
				case GridControlLengthUnitType.Auto:
				case GridControlLengthUnitType.SizeToCells:
				case GridControlLengthUnitType.SizeToHeader:
					AutosizeVisibleColumn(visibleColumn);
					break;
				}
			}
		}

		/// <summary>
		/// Columns whose width is None take their fixed Width.Value. Other columns are measured
		/// over the initial row range, and the result is also pushed into the model unless a
		/// refresh or suspend is in progress or the column is hidden.
		/// </summary>
		private void AutosizeVisibleColumn(SpreadDataVisibleColumn visibleColumn)
		{
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
			{
				return;
			}
			if (IsAutoOnLoad)
			{
				return;
			}
			if (visibleColumn.Width.IsNone)
			{
				visibleColumn.ActualWidth = visibleColumn.Width.Value;
				return;
			}
			// Cleared before ActualWidth is assigned; if it reads true afterwards, the model write
			// below is skipped.
			visibleColumn.IsAutoResized = false;
			visibleColumn.ActualWidth = GetInitialColumnWidth(visibleColumn);
			if (visibleColumn.IsAutoResized || Model == null || Model.IsInColumnRefresh)
			{
				return;
			}
			if (Model.TableProperties.VisibleColumns.IsInSuspend)
			{
				return;
			}
			if (visibleColumn.IsHidden)
			{
				return;
			}
			// The visible column's position is mapped to a model column; a negative or
			// out-of-range result skips the write.
			int columnIndex = SpreadDataTableModelHelper.GetModelCellRow(Model, Model.TableProperties.VisibleColumns.IndexOf(visibleColumn));
			if (columnIndex <= -1)
			{
				return;
			}
			if (Model.ColumnCount <= columnIndex)
			{
				return;
			}
			((IEditableLineSizeHost)(Model.ColumnWidths))[columnIndex] = visibleColumn.ActualWidth;
			Model.InvalidateViewsForRange(GridRangeInfo.Col(columnIndex));
		}

		/// <summary>
		/// When Options.MaxLength is positive, it caps the rows measured: with MaxLength 50 and
		/// RowCount 1000 the range is rows 0..50. With MaxLength 0 every row is measured.
		/// </summary>
		internal double GetInitialColumnWidth(SpreadDataVisibleColumn visibleColumn)
		{
			int rows;
			if (Model != null && Model.Options.MaxLength > 0)
			{
				rows = Model.Options.MaxLength;
				if (Model.Options.MaxLength > Model.RowCount)
				{
					rows = Model.RowCount;
				}
			}
			else
			{
				rows = Model.RowCount;
			}
			GridRangeInfo range = GridRangeInfo.Row(0, rows);
			return GetColumnSize(range, visibleColumn);
		}

		/// <summary>
		/// The range is clipped to the model first. If summary rows lie below the clipped range,
		/// they are measured as well, seeded with the width found so far. With RowCount 1000, two
		/// summary rows and a range ending at 50, top is 1000 - 2 - 1 = 997, so rows 997..1000 are
		/// added.
		/// </summary>
		private double GetColumnSize(GridRangeInfo range, SpreadDataVisibleColumn visibleColumn)
		{
			int modelColumnIndex = SpreadDataTableModelHelper.GetModelCellRow(Model, Model.TableProperties.VisibleColumns.IndexOf(visibleColumn));
			range = range.Intersect(0, 0, Model.RowCount, Model.ColumnCount);
			double colWidth = GetVisibleColumnAutosize(range, modelColumnIndex, visibleColumn, 0);
			if (Model.TableProperties.TableSummaryRows.Count > 0 && Model.RowCount > range.Bottom)
			{
				int top = Model.RowCount - Model.TableProperties.TableSummaryRows.Count - 1;
				GridRangeInfo summaryRanges = GridRangeInfo.Row(top, range.Left, Model.RowCount, range.Right);
				colWidth = GetVisibleColumnAutosize(summaryRanges, modelColumnIndex, visibleColumn, colWidth);
			}
			return colWidth;
		}

		/// <summary>
		/// Keeps a running maximum of preferred widths, starting from colWidth, over rows whose
		/// cell type counts for the column's unit type (see isAutoResize). Rows with no style are
		/// skipped.
		/// </summary>
		private double GetVisibleColumnAutosize(GridRangeInfo range, int modelColumnIndex, SpreadDataVisibleColumn visibleColumn, double colWidth)
		{
			double qcNext = 0;
			for (int row = range.Top; row <= range.Bottom; row++)
			{
				SpreadDataStyleInfo data = (SpreadDataStyleInfo)Model[row, modelColumnIndex];
				if (data == null)
				{
					continue;
				}
				var model = data.CellModel;
				var identity = data.CellIdentity;
				if (!isAutoResize(identity, visibleColumn.Width.UnitType))
				{
					continue;
				}
				var minSize = model.GetPreferredSize(row, modelColumnIndex, data, GridQueryBounds.Width);
				qcNext = minSize.Width;
				if (colWidth < qcNext)
				{
					colWidth = qcNext;
				}
			}
			// For a SizeToCells column where no cell gave a width, the top row's preferred width
			// is used as a fallback.
			if (colWidth == 0 && visibleColumn.Width.UnitType == GridControlLengthUnitType.SizeToCells)
			{
				SpreadDataStyleInfo refInfo = (SpreadDataStyleInfo)Model[range.Top, modelColumnIndex];
				var minSize = refInfo.CellModel.GetPreferredSize(range.Top, modelColumnIndex, refInfo, GridQueryBounds.Width);
				var qcTop = minSize.Width;
				if (colWidth < qcTop)
				{
					colWidth = qcTop;
				}
			}
			return colWidth;
		}

		/// <summary>
		/// Does nothing unless at least one visible column is star-sized. A child table starts from
		/// its parent grid's ActualWidth, or from the parent's total column extent when there is no
		/// grid, minus 24. A top-level table starts from its host's ActualWidth, minus
		/// ScrollBarWidth when the rows overflow the viewer or the scroll bar is visible.
		/// AutoColumnWidth is subtracted before distribution.
		/// </summary>
		internal void RecalculateAutoWidth()
		{
			if (!IsSpreadDataControlLoaded && !m_isnested)
			{
				return;
			}
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && Model.TableProperties.AutoPopulateColumns)
			{
				return;
			}
			if (IsAutoOnLoad && m_autoDone)
			{
				return;
			}
			if (Model.TableProperties.VisibleColumns.FirstOrDefault(i => i.Width.IsStar) == null)
			{
				return;
			}
			SpreadDataChildTableModel childTableModel = Model as SpreadDataChildTableModel;
			double availableWidth = 0;
			if (childTableModel != null)
			{
				if (childTableModel.ParentTable.Model.Grid == null)
				{
					availableWidth = childTableModel.ParentTable.Model.ColumnWidths.TotalExtent - 24;
				}
				else
				{
					availableWidth = childTableModel.ParentTable.Model.Grid.ActualWidth - 24;
				}
			}
			else
			{
				var control = Model.Grid.Parent as FrameworkElement;
				availableWidth = control.ActualWidth;
				if (control is ScrollViewer)
				{
					if (Model.RowHeights.TotalExtent > ((ScrollViewer)control).ActualHeight || ((ScrollViewer)control).ComputedVerticalScrollBarVisibility == Visibility.Visible)
					{
						availableWidth = availableWidth - ScrollBarWidth;
					}
				}
			}
			if (availableWidth > 0)
			{
				FitColumnsToAutoPopulate(availableWidth - AutoColumnWidth);
			}
		}

		/// <summary>
		/// A further 24 is taken off for each grouped column, once for nested tables and once for
		/// the row header. The rest, plus the width of hidden columns, minus the width of non-star
		/// columns, is shared by star weight. With 1000 available, one grouped column and a row
		/// header, 952 remains. If the non-star columns total 352, stars of weight 1 and 3 get 150
		/// and 450. Results below m_minWidth are clamped to it.
		/// </summary>
		private void FitColumnsToAutoPopulate(double availableWidth)
		{
			var lockedAndMinimumColumns = Model.TableProperties.VisibleColumns.Where(i => !i.Width.IsStar);
			var startingActualWidth = lockedAndMinimumColumns.Sum(i => i.ActualWidth);
			var totalUnitWidth = Model.TableProperties.VisibleColumns.Where(i => i.Width.IsStar).Sum(i => i.Width.Value);
			availableWidth = availableWidth - 24 * Model.TableProperties.GroupedColumns.Count;
			if (Model.Table.HasNestedTables)
			{
				availableWidth = availableWidth - 24;
			}
			if (Model.TableProperties.ShowRowHeader)
			{
				availableWidth = availableWidth - 24;
			}
			var columns = Model.TableProperties.VisibleColumns.Where(i => i.Width.IsStar);
			double availableSpace = 0;
			// Hidden columns still count in startingActualWidth when they are non-star, so their
			// width is added back here.
			Model.TableProperties.VisibleColumns.ForEach(i =>
			{
				if (i.IsHidden)
				{
					availableSpace = availableSpace + i.ActualWidth;
				}
			});
			foreach (var width in columns)
			{
				double newWidth = (availableWidth + availableSpace - startingActualWidth) / totalUnitWidth * width.Width.Value;
				width.IsAutoResized = false;
				if (newWidth < SpreadDataVisibleColumn.m_minWidth)
				{
					width.ActualWidth = SpreadDataVisibleColumn.m_minWidth;
				}
				else
				{
					width.ActualWidth = newWidth;
				}
				if (width.IsAutoResized || Model == null || Model.IsInColumnRefresh)
				{
					continue;
				}
				if (Model.TableProperties.VisibleColumns.IsInSuspend || width.IsHidden)
				{
					continue;
				}
				int modelColumnIndex = SpreadDataTableModelHelper.GetModelCellRow(Model, Model.TableProperties.VisibleColumns.IndexOf(width));
				if (modelColumnIndex <= -1 || Model.ColumnCount <= modelColumnIndex)
				{
					continue;
				}
				((IEditableLineSizeHost)(Model.ColumnWidths))[modelColumnIndex] = width.ActualWidth;
				Model.InvalidateViewsForRange(GridRangeInfo.Col(modelColumnIndex));
			}
		}

		public SpreadDataTableModel Model
		{
			get
			{
				return m_Model;
			}
			private set
			{
				m_Model = value;
			}
		}

		/// <summary>
		/// Chooses which cells count when measuring. Auto types use record, header, unbound, group
		/// caption and summary cells. SizeToCells uses only record and unbound column cells, and
		/// SizeToHeader only the header cells. Any other unit type measures nothing.
		/// </summary>
		private bool isAutoResize(SpreadDataTableStyleInfoIdentity identity, GridControlLengthUnitType sizer)
		{
			switch (sizer)
			{
			case GridControlLengthUnitType.Auto:
			case GridControlLengthUnitType.AutoWithLastColumnFill:
				if (identity.TableCellType != SpreadDataTableCellType.RecordCell && identity.TableCellType != SpreadDataTableCellType.ColumnHeaderCell && identity.TableCellType != SpreadDataTableCellType.UnboundColumnHeaderCell && identity.TableCellType != SpreadDataTableCellType.UnboundColumnCell && identity.TableCellType != SpreadDataTableCellType.GroupCaptionCell && identity.TableCellType != SpreadDataTableCellType.GroupCaptionSummaryRecordCell && identity.TableCellType != SpreadDataTableCellType.SummaryRecordCell)
				{
					return false;
				}
				return true;
			case GridControlLengthUnitType.SizeToCells:
				if (identity.TableCellType != SpreadDataTableCellType.RecordCell && identity.TableCellType != SpreadDataTableCellType.UnboundColumnCell)
				{
					return false;
				}
				return true;
			case GridControlLengthUnitType.SizeToHeader:
				if (identity.TableCellType != SpreadDataTableCellType.UnboundColumnHeaderCell && identity.TableCellType != SpreadDataTableCellType.ColumnHeaderCell)
				{
					return false;
				}
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Runs only when the sizer is None and IsAutoOnLoad is off. The given column is reserved
		/// at columnWidth, and the remaining host width is split among the other star columns by
		/// weight, with the same m_minWidth clamp. Unlike FitColumnsToAutoPopulate, no row header
		/// deduction is made, the scroll bar is subtracted only when rows overflow, and only
		/// ActualWidth is set, not the model's column widths.
		/// </summary>
		internal void SetColumnWidthFromStar(SpreadDataVisibleColumn visibleColumn, double columnWidth)
		{
			if (Model.TableProperties.ColumnSizer == GridColumnSizer.None && !IsAutoOnLoad)
			{
				var totalUnitWidth = Model.TableProperties.VisibleColumns.Where(i => i.Width.IsStar && i != visibleColumn).Sum(i => i.Width.Value);
				var lockedAndMinimumColumns = Model.TableProperties.VisibleColumns.Where(i => !i.Width.IsStar && i != visibleColumn);
				var startingActualWidth = lockedAndMinimumColumns.Sum(i => i.ActualWidth);
				FrameworkElement control = Model.Grid.Parent as FrameworkElement;
				double availableWidth = control.ActualWidth;
				if (control is ScrollViewer && Model.RowHeights.TotalExtent > ((ScrollViewer)control).ActualHeight)
				{
					availableWidth = availableWidth - ScrollBarWidth;
				}
				availableWidth = availableWidth - (columnWidth + AutoColumnWidth);
				availableWidth = availableWidth - Model.TableProperties.GroupedColumns.Count * 24;
				if (Model.Table.HasNestedTables)
				{
					availableWidth = availableWidth - 24;
				}
				Model.TableProperties.VisibleColumns.Where(i => i.Width.IsStar && i != visibleColumn).ForEach(i =>
				{
					double newWidth = (availableWidth - startingActualWidth) / totalUnitWidth * i.Width.Value;
					if (newWidth < SpreadDataVisibleColumn.m_minWidth)
					{
						i.ActualWidth = SpreadDataVisibleColumn.m_minWidth;
					}
					else
					{
						i.ActualWidth = newWidth;
					}
				});
			}
		}
	}
}
