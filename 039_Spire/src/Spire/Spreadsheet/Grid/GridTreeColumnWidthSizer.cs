/*
 * Keeps grid columns that carry a percent width filling the width of the first view's parent
 * ContentControl. It recomputes when column widths change, when the parent resizes and when the
 * vertical scroll bar appears or disappears. Items of the enumerable are paired by position with
 * column indexes starting at _firstColumn; a column whose width is zero, or that reports an actual
 * start index, uses up an item but is skipped. Columns whose item has UnsetPercent count as fixed
 * width, and the space left over is split among the other columns in proportion to their percents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using Spire.Spreadsheet.Scroll;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
	internal class GridTreeColumnWidthSizer
	{
		GridModel _model;
		IEnumerable _enumerable;
		ContentControl _zoomScrollViewer;

		#region Member
		Visibility _vScrollVisibility = Visibility.Hidden;
		double _vScrollBarWidth = 17, _margin = 8;
		bool _sizeFirstTime = true;
		internal bool sizingInProgress = false;
		GridPercentColumnSizingBehavior _SizingBehavior;
		int _firstColumn = 1;
		/// <summary>
		/// Sentinel for an item with no percent, whose column keeps its current width.
		/// </summary>
		public static readonly double UnsetPercent = double.MinValue;
		#endregion
		public GridTreeColumnWidthSizer(GridModel model, IEnumerable enumerable)
		{
			_model = model;
			_model.ColumnWidths.RangeChanged += new RangeChangedEventHandler(RowHeights_RangeChanged);
			model.Views.First().ResizingColumns += new GridResizingColumnsEventHandler(Body_ResizingColumns);

			_enumerable = enumerable;
			_zoomScrollViewer = ((GridControlBase)model.Views.First()).Parent
				  as System.Windows.Controls.ContentControl;		 
			if (_zoomScrollViewer != null)
			{
				_zoomScrollViewer.SizeChanged += new System.Windows.SizeChangedEventHandler(_zoomScrollViewer_SizeChanged);
				if (_zoomScrollViewer is ScrollViewer)
					((ScrollViewer)_zoomScrollViewer).ScrollChanged += new ScrollChangedEventHandler(borderView_ScrollChanged);
			}
		}

		#region Handle EventArgs
		/// <summary>
		/// During a mouse drag under SizeUntouchedColumns, the dragged width is written straight to
		/// the column. This raises RangeChanged, so that column loses its percent and stays fixed.
		/// </summary>
		void Body_ResizingColumns(object sender, GridResizingColumnsEventArgs args)
		{
			if (sizingInProgress)
				return;
			if (args.Reason != GridResizeCellsReason.MouseMove)
				return;
			if (SizingBehavior != GridPercentColumnSizingBehavior.SizeUntouchedColumns)
				return;

			((IEditableLineSizeHost)_model.ColumnWidths)[args.Columns.Left] = args.Width;
		}

		void borderView_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			AdjustMainScroll();
		}
		/// <summary>
		/// Recalculates only when the vertical scroll bar visibility differs from the value stored
		/// by the last recalculation, because showing or hiding the bar changes the usable width.
		/// </summary>
		private void AdjustMainScroll()
		{
			if (!_sizeFirstTime)
				return;
			if (sizingInProgress)
				return;
			if (_zoomScrollViewer == null)
				return;
			if (!(_zoomScrollViewer is ScrollViewer))
				return;
			if (((ScrollViewer)_zoomScrollViewer).ComputedVerticalScrollBarVisibility == _vScrollVisibility)
				return;

			RecalculatePercentWidths();
		}
		private void RowHeights_RangeChanged(object sender, RangeChangedEventArgs e)
		{
			if (sizingInProgress)
				return;

			switch (SizingBehavior)
			{
				case GridPercentColumnSizingBehavior.SizeAlwaysPercent:
					EnableSizing();
					RecalculatePercentWidths();
					break;
				case GridPercentColumnSizingBehavior.SizeUntouchedColumns:
					int curIndex = _firstColumn;
					int dummy;
					foreach (IPercentWidth cur in _enumerable)
					{
						if (curIndex > _model.ColumnWidths.LineCount)
							break;
						if (_model.ColumnWidths[curIndex] == 0 || _model.ColumnWidths.TryGetActualStartIndex(curIndex, out dummy))
						{
							curIndex++;
							continue;
						}
						// Only columns inside the changed From..To range lose their percent; the
						// others keep theirs.
						if (curIndex >= e.From && curIndex <= e.To && cur.PercentWidth != UnsetPercent)
							cur.PercentWidth = UnsetPercent;
						curIndex++;
					}
					RecalculatePercentWidths();
					break;
				case GridPercentColumnSizingBehavior.NoSizingIfAnyTouched:
					// Once any width changes, _sizeFirstTime stays false, so this recalculation
					// and every later one return early until EnableSizing or the SizingBehavior
					// setter runs.
					_sizeFirstTime = false;
					RecalculatePercentWidths();
					break;
				default:
					RecalculatePercentWidths();
					break;
			}
		}
		private void _zoomScrollViewer_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			RecalculatePercentWidths();
		}
		public void EnableSizing()
		{
			_sizeFirstTime = true;
		}
		#endregion

		internal GridPercentColumnSizingBehavior SizingBehavior
		{
			get { return _SizingBehavior; }
			set
			{
				_SizingBehavior = value;
				IMouseController resizeColumnsMouseController = _model.Views.First().MouseControllerDispatcher.Find(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 12));
				// Under SizeAlwaysPercent any resize mouse controller found is removed; under
				// other behaviors a new one is added only if none was found.
				if (value == GridPercentColumnSizingBehavior.SizeAlwaysPercent)
				{
					if (resizeColumnsMouseController != null)
						_model.Views.First().MouseControllerDispatcher.Remove(resizeColumnsMouseController);
				}
				else if (resizeColumnsMouseController == null)
				{
					_model.Views.First().MouseControllerDispatcher.Add(new GridResizeColumnsMouseController(_model.Views.First()));
				}

				EnableSizing();
				RecalculatePercentWidths();
			}
		}

		public void RecalculatePercentWidths()
		{
			if (SizingBehavior == GridPercentColumnSizingBehavior.None)
				return;
			if (_model == null)
				return;
			if (_model.Views == null)
				return;
			if (_model.Views.First() == null)
				return;
			if (_model.Views.First().ColumnWidths.LineCount <= 1)
				return;
			if (_zoomScrollViewer == null)
				return;
			if (_zoomScrollViewer.ActualWidth == 0)
				return;
			if (!_sizeFirstTime)
				return;

			if (_zoomScrollViewer is ScrollViewer)
				_vScrollVisibility = ((ScrollViewer)_zoomScrollViewer).ComputedVerticalScrollBarVisibility;

			// Set before widths are written, so the RangeChanged and ResizingColumns handlers
			// ignore the writes made below.
			sizingInProgress = true;
			// provideWidth collects fixed widths: the columns before _firstColumn, plus every
			// counted column without a percent.
			double provideWidth = 0.0;
			for (int i = 0; i < _firstColumn; i++)
				provideWidth = provideWidth + _model.ColumnWidths[i];

			double percentWidthSum = 0.0;
			int curIndex = _firstColumn;
			int dummy;
			foreach (IPercentWidth cur in _enumerable)
			{
				if (curIndex > _model.ColumnWidths.LineCount)
					break;
				if (_model.ColumnWidths[curIndex] == 0 || _model.ColumnWidths.TryGetActualStartIndex(curIndex, out dummy))
				{
					curIndex++;
					continue;
				}
				if (cur.PercentWidth != UnsetPercent)
					percentWidthSum += cur.PercentWidth;
				else
					provideWidth = provideWidth + _model.ColumnWidths[curIndex];
				curIndex++;
			}

			// Adds _vScrollBarWidth unless the parent is a ScrollViewer whose vertical scroll bar
			// is visible.
			double _borderWidth = _zoomScrollViewer.ActualWidth +
				((_zoomScrollViewer != null
				&& _zoomScrollViewer is ScrollViewer
				&& ((ScrollViewer)_zoomScrollViewer).ComputedVerticalScrollBarVisibility == Visibility.Visible) ? 0 : _vScrollBarWidth);

			if (provideWidth < _borderWidth)
			{
				curIndex = _firstColumn;
				// Two margins and 2 more pixels are reserved: with a 500-wide parent, a hidden
				// scroll bar and 99 fixed pixels, 517 - 16 - 2 - 99 leaves 400.
				double remainingWidth = _borderWidth - 2 * _margin - 2 - provideWidth;
				if (remainingWidth > 0)
				{
					foreach (IPercentWidth cur in _enumerable)
					{
						if (curIndex > _model.ColumnWidths.LineCount)
							break;
						if (_model.ColumnWidths[curIndex] == 0 || _model.ColumnWidths.TryGetActualStartIndex(curIndex, out dummy))
						{
							curIndex++;
							continue;
						}
						if (cur.PercentWidth == UnsetPercent)
						{
							curIndex++;
							continue;
						}

						// Each share is remainingWidth times its percent divided by
						// percentWidthSum: percents 30 and 70 with 400 remaining give 120 and 280.
						// Only items with a percent get here, so percentWidthSum includes this
						// one.
						cur.Width = remainingWidth / percentWidthSum * cur.PercentWidth;
						((IEditableLineSizeHost)_model.ColumnWidths)[curIndex] = cur.Width;
						curIndex++;
					}
				}
				// Views refresh whenever provideWidth is below the border width, even if no column
				// was resized.
				_model.RefreshViews();
			}
			sizingInProgress = false;
		}
	}
}
