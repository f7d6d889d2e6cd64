/*
 * Provides the top-level group for a grid bound to a spreadsheet data table, taking relation
 * counts, visible columns and record settings from the table model. Grid row invalidations are
 * mapped back to table rows and passed to the model's views. ExpandGroup and CollapseGroup share
 * the recursive CountRows to report how many rows appear or disappear, and both set ResetCache.
 * Group captions and values rebuild date columns with the column's date editor pattern before
 * formatting.
 */
using Spire.Windows.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataTopLevelGroup : TopLevelGroup
	{
		private SpreadDataTableModel tableModel;

		public SpreadDataTableModel TableModel
		{
			get
			{
				return tableModel;
			}
			private set
			{
				tableModel = value;
			}
		}

		public SpreadDataTableProperties TableProperties => TableModel.TableProperties;

		public SpreadDataTable Table => TableModel.Table;

		public override int RelationsCount
		{
			get { return TableProperties.Relations.Count; }
			set { base.RelationsCount = value; }
		}

		public SpreadDataTopLevelGroup(SpreadDataTableModel tableModel, CollectionViewBase collectionView)
			: base(collectionView)
		{
		    TableModel = tableModel;
		}

		public override void InvalidateRows(int startIndex, int count)
		{
			// Each grid row is mapped to its table row on its own, so one row range is invalidated
			// per row rather than one range for the whole span.
			for (int offset = 0; offset < count; offset++)
			{
				int tableRowIndex = SpreadDataTableModelHelper.GetTableRowIndexFromRkRowIndex(TableModel, startIndex + offset);
				TableModel.InvalidateViewsForRange(GridRangeInfo.Row(tableRowIndex));
			}
		}

		public void CountRows(Group group, ref int rowCount)
		{
			// A collapsed group adds nothing, which is why ExpandGroup sets IsExpanded before
			// counting and CollapseGroup counts before clearing it.
			if (!group.IsExpanded)
			{
				return;
			}
			if (!group.IsBottomLevel)
			{
				// An inner level adds its caption rows and then the rows of each child group.
				rowCount += group.GetCaptionRowCount();
				foreach (Group childGroup in group.Groups)
				{
					CountRows(childGroup, ref rowCount);
				}
				return;
			}
			// Detail rows count only when the record plus/minus is shown; for example 3 records
			// with 2 details each and 1 summary record give 3 * (2 + 1) + 1 = 10 rows.
			int visibleDetailsCount = TableProperties.ShowRecordPlusMinus ? group.GetRecordDetailsCount() : 0;
			GroupRecordsEntry details = (GroupRecordsEntry)(object)group.Details;
			rowCount += group.Records.Count * (visibleDetailsCount + 1) + details.SummaryRecords().Count;
		}

		public virtual int ExpandGroup(Group group)
		{
			ResetCache = true;
			int visibleRows = 0;
			if (!group.IsExpanded)
			{
				group.IsExpanded = true;
				CountRows(group, ref visibleRows);
			}
			return visibleRows;
		}

		public virtual int CollapseGroup(Group group)
		{
			ResetCache = true;
			int visibleRows = 0;
			if (group.IsExpanded)
			{
				CountRows(group, ref visibleRows);
				group.IsExpanded = false;
			}
			return visibleRows;
		}

		public override string GetGroupCaption(Group group, string name, string headerText)
		{
			KeyValuePair<string, List<string>> valuesForColumns = GetValuesForColumns(group, name, headerText);
			// The column is found by header text, and the first match wins; a missing column or
			// one without a date editor falls back to plain formatting.
			SpreadDataVisibleColumn column = TableProperties.VisibleColumns.Where((SpreadDataVisibleColumn visibleColumn) => visibleColumn.HeaderText == headerText).FirstOrDefault();
			if (column == null || column.ColumnStyle == null || !column.ColumnStyle.HasDateTimeEdit)
			{
				// The pair's key is a format string whose placeholders take the column values in
				// order.
				return string.Format(valuesForColumns.Key, valuesForColumns.Value.ToArray());
			}
			string[] values = new string[valuesForColumns.Value.Count];
			int index = 0;
			foreach (string value in valuesForColumns.Value)
			{
				DateTime dateTime;
				// Values that fail to parse as dates in the column culture are kept as they are.
				if (DateTime.TryParse(value, column.ColumnStyle.CultureInfo, DateTimeStyles.None, out dateTime))
				{
					// Formatting falls back to the current culture when the column sets none.
					CultureInfo cultureInfo = column.ColumnStyle.CultureInfo ?? CultureInfo.CurrentCulture;
					values[index] = SpreadCellDateTimeEditCellModel.FormatDateTime(dateTime, column.ColumnStyle.SprDateEditor, column.ColumnStyle.SprDateEditor.DateTimePattern, cultureInfo);
				}
				else
				{
					values[index] = value;
				}
				index++;
			}
			return string.Format(valuesForColumns.Key, values);
		}

		public string FormatGroupValue(Group group, string name, string headerText, System.Windows.Data.IValueConverter converter)
		{
			KeyValuePair<string, List<string>> valuesForColumns = GetValuesForColumns(group, name, headerText);
			SpreadDataVisibleColumn column = TableProperties.VisibleColumns.Where((SpreadDataVisibleColumn visibleColumn) => visibleColumn.HeaderText == headerText).FirstOrDefault();
			if (column != null && column.ColumnStyle != null && column.ColumnStyle.HasDateTimeEdit)
			{
				// The list is changed in place, so the pair passed to the converter below carries
				// the reformatted dates.
				List<string> values = valuesForColumns.Value;
				for (int index = 0; index < values.Count; index++)
				{
					string value = values[index];
					DateTime dateTime;
					if (DateTime.TryParse(value, column.ColumnStyle.CultureInfo, DateTimeStyles.None, out dateTime))
					{
						CultureInfo cultureInfo = column.ColumnStyle.CultureInfo ?? CultureInfo.CurrentCulture;
						values[index] = SpreadCellDateTimeEditCellModel.FormatDateTime(dateTime, column.ColumnStyle.SprDateEditor, column.ColumnStyle.SprDateEditor.DateTimePattern, cultureInfo);
					}
					else
					{
						values[index] = value;
					}
				}
			}
			// The whole key and value pair goes to the converter, with the header text as its
			// parameter.
			return converter.Convert(valuesForColumns, typeof(object), headerText, CultureInfo.CurrentCulture).ToString();
		}
	}
}
