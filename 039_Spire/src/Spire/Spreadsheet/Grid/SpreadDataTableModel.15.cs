/*
 * Keeps the grid in step with its bound collection view and its data items. A current-item change
 * in the view moves the grid's current cell unless one of several grid states blocks it. A
 * property change on an item is marshalled to the grid's dispatcher, then RefreshSummaryRows
 * invalidates the item's group captions, summary rows, cells and table summaries.
 * RefreshSummaryRows calls ApplyRowBackground once per matching column and stops when it returns
 * -1. Table properties can also be reapplied, wrapped in BeginInit/EndInit guarded by initPending,
 * or serialized to XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using System.Xml.Serialization;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.Data;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
	internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
	{
		/// <summary>
		/// When a grid exists, the move is skipped in any of the listed states, including
		/// AutoFocusCurrentItem being off. The case where both the view position and the grid's
		/// current row are -1 means neither side has a current row.
		/// </summary>
		private void HandleCurrencyUpdate(object sender, EventArgs e)
		{
			if (this.Grid != null)
			{
				if (this.InCurrencyManager)
				{
					return;
				}
				if (this.IsAddNewRowSelected)
				{
					return;
				}
				if (this.CurrencyManager.IsInAddNewRow)
				{
					return;
				}
				if (this.IsInFilter)
				{
					return;
				}
				if (this.View.CurrentPosition == -1 && this.CurrencyManager.CurrentCell.RowIndex == -1)
				{
					return;
				}
				if (this.CurrencyManager.IsInDelete)
				{
					return;
				}
				if (this.CurrencyManager.IsInDeactivate)
				{
					return;
				}
				if (!this.TableProperties.AutoFocusCurrentItem)
				{
					return;
				}
				if (base.IsInSuspend)
				{
					return;
				}
				if (this.Grid.CurrentCell.IsInDeactivated)
				{
					return;
				}
			}
			// Commits a pending edit or a pending new item before the current cell leaves that
			// row.
			IEditableCollectionView collectionView = this.View;
			if (collectionView != null)
			{
				if (collectionView.IsEditingItem)
				{
					collectionView.CommitEdit();
				}
				else if (collectionView.IsAddingNew)
				{
					collectionView.CommitNew();
				}
			}
			// This flag is true only while the current cell is being moved below.
			this.InCollectionViewCurrency = true;
			if (!this.CurrencyManager.CurrentCell.IsInDropDownFilterCell)
			{
				// A valid view position moves the grid's current cell to that position. With no
				// view position but the grid on row 0, the cell is only scrolled into view.
				if (this.View.CurrentPosition >= 0)
				{
					this.CurrencyManager.MoveCurrentCellTo(this.View.CurrentPosition);
				}
				else if (this.View.CurrentPosition == -1 && this.CurrencyManager.CurrentCell.RowIndex == 0)
				{
					this.Grid.ScrollInView(this.CurrencyManager.CurrentCell.RowIndex, this.CurrencyManager.CurrentCell.ColumnIndex, GridScrollCurrentCellReason.Click);
				}
			}
			this.InCollectionViewCurrency = false;
		}

		/// <summary>
		/// Passing true reloads the data after RefreshSourceList; passing false only invalidates
		/// the table's display and its model.
		/// </summary>
		public void ApplyTableState(bool refreshData)
		{
			this.RefreshSourceList();
			if (refreshData)
			{
				this.BeginInit2();
				this.Load();
			}
			else
			{
				this.Table.InvalidateAll();
				this.Table.InvalidateModel();
			}
		}

		/// <summary>
		/// Repeated calls are ignored while initPending is set.
		/// </summary>
		public void BeginInit()
		{
			if (this.initPending)
			{
				return;
			}
			this.TableProperties.BeginInit();
			if (this.View != null)
			{
				this.View.BeginInit();
			}
			this.initPending = true;
		}

		/// <summary>
		/// Forwards to the table properties and the view only when BeginInit has set initPending.
		/// </summary>
		public void EndInit()
		{
			if (!this.initPending)
			{
				return;
			}
			this.TableProperties.EndInit();
			if (this.View != null)
			{
				this.View.EndInit();
			}
		}

		/// <summary>
		/// Depth-first search that returns the bottom-level group whose records hold data (compared
		/// with ==), or null. For example, an item stored under top, then group A, then leaf A1
		/// yields A1.
		/// </summary>
		private Group FindGroupForItem(Group parentGroup, object data)
		{
			Group resultGroup = null;
			if (parentGroup.IsBottomLevel)
			{
				foreach (RecordEntry rec in parentGroup.Records)
				{
					if (rec.Data == data)
					{
						resultGroup = parentGroup;
						break;
					}
				}
				return resultGroup;
			}
			foreach (Group grp in parentGroup.Groups)
			{
				resultGroup = this.FindGroupForItem(grp, data);
				if (resultGroup != null)
				{
					break;
				}
			}
			return resultGroup;
		}

		/// <summary>
		/// Notifications from other threads are re-invoked synchronously on the grid's dispatcher.
		/// They are then ignored while the model is suspended.
		/// </summary>
		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!this.Grid.CheckAccess())
			{
				this.Grid.Dispatcher.Invoke(new PropertyChangedEventHandler(this.HandlePropertyChanged), new object[]
				{
					sender,
					e
				});
				return;
			}
			if (base.IsInSuspend)
			{
				return;
			}
			object data = sender;
			this.RefreshSummaryRows(e.PropertyName, data);
		}

		/// <summary>
		/// Backed by isAttached. When true, ApplyRowBackground invalidates and refreshes the item's
		/// whole row instead of a single cell.
		/// </summary>
		public bool RefreshWholeRow
		{
			get
			{
				return this.isAttached;
			}
			set
			{
				this.isAttached = value;
			}
		}

		/// <summary>
		/// Works in three steps: in grouped tables it invalidates the item's group summary and
		/// caption rows, then it invalidates the item's cells for columns matching propertyName,
		/// then it invalidates the table summary rows.
		/// </summary>
		private void RefreshSummaryRows(string propertyName, object data)
		{
			GroupFilter filter = new GroupFilter();
			filter.PropertyName = propertyName;
			if (this.Table.HasGroups && !base.IsInSuspend)
			{
				TopLevelGroup topGrp = this.View.TopLevelGroup;
				Group grp = this.FindGroupForItem(topGrp, data);
				if (grp != null)
				{
					int displayIndex = topGrp.DisplayElements.IndexOf(grp);
					if (grp.IsExpanded)
					{
						GroupRecordsEntry details = grp.Details as GroupRecordsEntry;
						if (details.SummaryRecords().Count > 0)
						{
							// Summary rows come after the group's displayed elements. For example,
							// a group at display index 4 with GetDisplayCount 6 gives summaryIndex
							// 11.
							int summaryIndex = displayIndex + grp.GetDisplayCount() + 1;
							topGrp.InvalidateDisplayElements(summaryIndex, details.SummaryRecords().Count);
						}
					}
					if (this.TableProperties.CaptionSummaryRow != null)
					{
						if (displayIndex > -1)
						{
							topGrp.InvalidateDisplayElements(displayIndex, 1);
						}
						// Invalidates each ancestor group's caption row as well, skipping any
						// ancestor not found in DisplayElements.
						for (Group parentGroup = grp.Parent; parentGroup != null; parentGroup = parentGroup.Parent)
						{
							int parentIndex = topGrp.DisplayElements.IndexOf(parentGroup);
							if (parentIndex > -1)
							{
								topGrp.InvalidateDisplayElements(parentIndex, 1);
							}
						}
					}
				}
			}
			int recordIndex = this.View.Records.IndexOfData(data);
			// A lazy query using GroupFilter.Matches on the changed property name. It is
			// enumerated both by the loop and by Count.
			IEnumerable<SpreadDataVisibleColumn> columns = this.TableProperties.VisibleColumns.Where(new Func<SpreadDataVisibleColumn, bool>(filter.Matches));
			if (recordIndex > -1)
			{
				// Reactivates the current cell only when the left mouse button is released,
				// AutoFocusCurrentItem is on, the current cell is out of view and no filters
				// apply.
				if (Mouse.LeftButton == MouseButtonState.Released && this.TableProperties.AutoFocusCurrentItem && this.Grid != null && !this.Grid.IsCellVisible(this.Grid.CurrentCell.CellRowColumnIndex) && !this.Table.HasFilters)
				{
					this.Grid.CurrentCell.Activate();
				}
				int sortedRow;
				// Record indexes map to grid rows differently when the table is grouped.
				if (this.Table.HasGroups)
				{
					sortedRow = SpreadDataTableModelHelper.GetRowIndexForGroupedRecord(this, recordIndex);
				}
				else
				{
					sortedRow = SpreadDataTableModelHelper.GetRowIndexForRecord(this, recordIndex);
				}
				foreach (SpreadDataVisibleColumn column in columns)
				{
					int columnIndex = SpreadDataTableModelHelper.GetColumnIndex(this, this.TableProperties.VisibleColumns.IndexOf(column));
					// A return of -1 means the whole row, or more, has already been invalidated,
					// so the remaining columns are skipped.
					if (this.ApplyRowBackground(sortedRow, columnIndex, this.RefreshWholeRow) == -1)
					{
						break;
					}
				}
				// With no matching column, the row is refreshed whole, starting from column 0.
				if (columns.Count() <= 0)
				{
					this.ApplyRowBackground(sortedRow, 0, true);
				}
			}
			if (!this.Table.HasTableSummaries)
			{
				return;
			}
			// Table summaries sit in the footer rows unless they are placed at the top. At the top
			// they span rows from HeaderRows to FrozenRows.
			if (this.TableProperties.TableSummaryPosition != TableSummaryRowPosition.Top)
			{
				base.InvalidateViewsForRange(GridRangeInfo.Rows(base.RowCount - base.FooterRows, base.RowCount));
			}
			else
			{
				base.InvalidateViewsForRange(GridRangeInfo.Rows(this.TableProperties.Model.HeaderRows, this.TableProperties.FrozenRows));
			}
		}

		/// <summary>
		/// Returns -1 when the row or a larger area was invalidated, which tells callers to stop
		/// per-column work. Returns 1 when only the single cell was handled.
		/// </summary>
		private int ApplyRowBackground(int index, int column, bool refreshWholeRow)
		{
			GridRangeInfo range = GridRangeInfo.CellsRowColumn(index, column);
			// With conditional formats, expression columns or filters, invalidation is done per
			// row: cell (index, 0) in each view, then the whole row.
			if (this.Table.HasConditionalFormats || this.Table.HasExpressionColumns || this.Table.HasFilters)
			{
				foreach (GridControlBase view in this.Views)
				{
					view.InvalidateCell(index, 0);
				}
				if (index > -1)
				{
					base.InvalidateViewsForRange(GridRangeInfo.Row(index));
				}
				if (!this.Table.HasFilters || this.TableProperties.RowBackground == null)
				{
					if (this.TableProperties.AlternatingRowBackground == null)
					{
						return -1;
					}
					if (this.Table.HasGroups)
					{
						return -1;
					}
				}
				// Invalidates each visible line at or after index, leaving out FooterRows lines at
				// the end. For example, 20 lines showing rows 5 to 24 with 2 footer rows and index
				// 10 invalidates rows 10 to 22.
				VisibleLinesCollection lines = this.Grid.ScrollRows.GetVisibleLines();
				for (int i = 0; i < lines.Count - base.FooterRows; i++)
				{
					if (lines[i].LineIndex >= index)
					{
						base.InvalidateViewsForRange(GridRangeInfo.Row(lines[i].LineIndex));
					}
				}
				return -1;
			}
			if (refreshWholeRow)
			{
				if (index > -1)
				{
					base.InvalidateViewsForRange(GridRangeInfo.Row(index));
					this.RefreshViews();
				}
				return -1;
			}
			if (range.RangeType != GridRangeType.Empty)
			{
				base.InvalidateViewsForRange(range);
			}
			if (!this.TableStyle.IsBackGroundAnimationEnabled)
			{
				return 1;
			}
			if (refreshWholeRow)
			{
				return 1;
			}
			// Flashes the cell in two ways. The brush color animates between the style's From and
			// To colors and reverts when done (FillBehavior.Stop). Separately, a storyboard fades
			// the named brush's opacity from 0.5 to 0 and holds it there.
			SolidColorBrush animatedBrush = new SolidColorBrush();
			ColorAnimation colorAnimation = new ColorAnimation();
			colorAnimation.From = this.TableStyle.BackgroundAnimationFromColor;
			colorAnimation.To = this.TableStyle.BackgroundAnimationToColor;
			colorAnimation.AutoReverse = this.TableStyle.IsAutoReverseEnabled;
			colorAnimation.Duration = this.TableStyle.AnimationDuration;
			colorAnimation.FillBehavior = FillBehavior.Stop;
			animatedBrush.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
			this.Table.Model[range.Top, range.Left].Background = animatedBrush;
			// Sets a new NameScope on the grid, replacing any existing one, so the brush can be
			// registered by name as the storyboard's target.
			NameScope.SetNameScope(this.Grid, new NameScope());
			this.Table.Model[range.Top, range.Left].Background = animatedBrush;
			this.Grid.RegisterName(GeneratedInternalTypeHelper.DecryptString("", 13), animatedBrush);
			DoubleAnimation opacityAnimation = new DoubleAnimation();
			opacityAnimation.From = 0.5;
			opacityAnimation.To = 0.0;
			opacityAnimation.Duration = this.TableStyle.AnimationDuration;
			opacityAnimation.AutoReverse = false;
			opacityAnimation.FillBehavior = FillBehavior.HoldEnd;
			Storyboard.SetTargetName(opacityAnimation, GeneratedInternalTypeHelper.DecryptString("", 13));
			Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(Brush.OpacityProperty));
			Storyboard storyboard = new Storyboard();
			storyboard.Children.Add(opacityAnimation);
			storyboard.Begin(this.Grid);
			return 1;
		}

		/// <summary>
		/// Writes the table properties as XML to fileName, creating or overwriting the file.
		/// </summary>
		public override void SaveToFile(string fileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Default))
			{
				serializer.Serialize(writer.BaseStream, this.TableProperties);
			}
		}

		/// <summary>
		/// Produces the same XML through the caller's TextWriter. Disposing the XmlTextWriter also
		/// closes that TextWriter.
		/// </summary>
		public override void SaveToWriter(TextWriter textWriter)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));
			using (XmlTextWriter writer = new XmlTextWriter(textWriter))
			{
				serializer.Serialize(writer, this.TableProperties);
			}
		}
	}
}
