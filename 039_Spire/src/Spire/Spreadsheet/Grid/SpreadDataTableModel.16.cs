/*
 * Serializes the table's properties to XML and loads them back from a file path, a TextReader or a
 * string. Each loader hands the deserialized SpreadDataTableProperties to ApplyLoadedProperties,
 * which suspends the model, applies the properties, keeps custom summary aggregates, refreshes
 * view, columns and caches, then resumes. The rest builds context menu item lists for column
 * headers, records and group headers. Each menu item gets a ContextMenuActions command with
 * tableProperties as its parameter. Header and group header items are enabled or checked from the
 * current sort, group and column settings read through contextMenuInfo.
 */
using Spire.Spreadsheet.Cells;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using Spire.Windows.Data;
using System;
namespace Spire.Spreadsheet.Grid
{
internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
{

    public override String GetTableXml()
    {
        try
        {
#pragma warning disable

            String xml = String.Empty;
            // The inner using disposes the XmlTextWriter before ToString is read, so everything it
            // buffered has been flushed into the StringWriter by then.
            XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                    serializer.Serialize(xmlWriter, TableProperties);

                xml = stringWriter.ToString();
            }
            return xml;
        }
        catch (Exception exception)
        {
            throw exception;
        }
#pragma warning restore
    }

    public override void LoadTableFromFile(String path)
    {
        try
        {
#pragma warning disable
            XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));

            using (XmlTextReader xmlReader = new XmlTextReader(path))
            {
                // With DTD processing prohibited, a document that contains a DTD makes the reader
                // throw an XmlException instead of processing it.
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                SpreadDataTableProperties properties = serializer.Deserialize(xmlReader)
                    as SpreadDataTableProperties;
                ApplyLoadedProperties(this, properties);
            }
        }
        catch (Exception exception)
        {
            throw exception;
        }
#pragma warning restore
    }

    public override void LoadTableFromReader(TextReader reader)
    {
        try
        {
#pragma warning disable
            XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));

            using (XmlTextReader xmlReader = new XmlTextReader(reader))
            {
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                SpreadDataTableProperties properties = serializer.Deserialize(xmlReader)
                    as SpreadDataTableProperties;
                ApplyLoadedProperties(this, properties);
            }
        }
        catch (Exception exception)
        {
            throw exception;
        }
#pragma warning restore
    }

    public override void LoadTableFromXmlString(String xml)
    {
        // Unlike the file and reader loaders, this one has no try/catch, so serializer and reader
        // exceptions reach the caller as thrown.
        XmlSerializer serializer = new XmlSerializer(typeof(SpreadDataTableProperties));
        using (StringReader stringReader = new StringReader(xml))
        {
            using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
            {
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                SpreadDataTableProperties properties = serializer.Deserialize(xmlReader)
                    as SpreadDataTableProperties;
                ApplyLoadedProperties(this, properties);
            }
        }
    }
	/// <summary>
	/// Shared by all three loaders, so anything loaded from a file, reader or string takes exactly
	/// the same apply and refresh path.
	/// </summary>
	private void ApplyLoadedProperties(SpreadDataTableModel model, SpreadDataTableProperties properties)
	{
		SpreadDataControl control;
		// Suspend here is paired with Resume further down; the property application and view
		// refresh in between run while the model is suspended.
		model.Suspend();
		model.TableProperties.cc();
		// control is used below without a null check, so the grid must sit inside a
		// SpreadDataControl ancestor when properties are loaded.
		control = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(model.Grid);
		// Holds the control's summary rows as they are before b is called; when the control has
		// none, it stays an empty collection.
		FreezableCollection<SpreadDataSummaryRow> previousRows = new FreezableCollection<SpreadDataSummaryRow>();
		if (control.SummaryRows.Count > 0)
		{
			previousRows = control.SummaryRows;
		}
		model.TableProperties.b(properties, true);
		// This test reads control.SummaryRows after b has run.
		if (control.SummaryRows.Count > 0)
		{
			for (int i = 0; i < control.SummaryRows.Count; i++)
			{
				SpreadDataSummaryRow summaryRow = control.SummaryRows[i];
				for (int j = 0; j < summaryRow.SummaryColumns.Count; j++)
				{
					ISummaryColumnDescriptor summaryColumn = summaryRow.SummaryColumns[j];
					if (summaryColumn.SummaryType == Spire.Windows.Data.SummaryType.Custom)
					{
						// The old aggregate is matched by position, row i and column j, not by
						// name. With Custom in row 0, column 2 after loading, the CustomAggregate
						// is taken from previousRows[0].SummaryColumns[2].
						ISummaryColumnDescriptor previousColumn = previousRows[i].SummaryColumns[j];
						summaryColumn.CustomAggregate = previousColumn.CustomAggregate;
					}
				}
			}
		}
		model.TableProperties.w();
		// The BeginInit/EndInit pair is called back to back with nothing between, after w and
		// before the table state and column widths are reapplied.
		model.View.BeginInit();
		model.View.EndInit();
		model.ApplyTableState(true);
		model.RefreshColumnWidths(true, true);
		model.Resume();
		// The group drop area and group expansion steps run only after Resume.
		if (control.GroupDropAreaGrid != null)
		{
			control.GroupDropAreaGrid.d();
		}
		// Table.w is called only when the loaded properties say groups are expanded and the table
		// actually has groups.
		if (model.TableProperties.IsGroupsExpanded && model.Table.HasGroups)
		{
			model.Table.w();
		}
		// Caches are reset last, after every state and layout step above.
		model.ResetCaches();
	}

    internal IEnumerable DefaultHeaderContextMenuItems
    {
        get
        {
            // Each read of this property builds a new list with new MenuItem instances.
            return BuildHeaderContextMenuItems();
        }
    }
    private IEnumerable BuildHeaderContextMenuItems()
    {
        SpreadDataSortColumn sortColumn;
        SpreadDataGroupColumn groupColumn;
#pragma warning disable

        List<object> items = new List<object>();
        MenuItem sortAscendingItem = new MenuItem();
        sortAscendingItem.Header = "";
        sortAscendingItem.Command = ContextMenuActions.SortAscending;
        sortAscendingItem.CommandParameter = tableProperties;

        // Each lookup below uses an as cast, so a key that is missing or not an Image leaves that
        // item's Icon null.
        ResourceDictionary images = new ResourceDictionary();
        images.Source = new Uri("", UriKind.RelativeOrAbsolute);
        Image ascendingImage = images["AscendingSortImage"] as Image;

        sortAscendingItem.Icon = ascendingImage;

        MenuItem sortDescendingItem = new MenuItem();
        sortDescendingItem.Header = "";
        sortDescendingItem.Command = ContextMenuActions.SortDescending;
        sortDescendingItem.CommandParameter = tableProperties;

        Image descendingImage = images["DescendingSortImage"] as Image;

        sortDescendingItem.Icon = descendingImage;

        MenuItem clearSortItem = new MenuItem();
        clearSortItem.Header = "";
        clearSortItem.Command = ContextMenuActions.ClearSort;
        clearSortItem.CommandParameter = tableProperties;
        // Clear sort starts disabled and is enabled only when the clicked column is found among
        // the sort columns.
        clearSortItem.IsEnabled = false;
        Image clearSortImage = images["ClearSortImage"] as Image;

        clearSortItem.Icon = clearSortImage;

        MenuItem clearFilterItem = new MenuItem();
        clearFilterItem.Header = "";
        clearFilterItem.Command = ContextMenuActions.ClearFilter;
        clearFilterItem.CommandParameter = tableProperties;
        Image clearFilterImage = images["SetClearFilterImage"] as Image;

        clearFilterItem.Icon = clearFilterImage;

        MenuItem hideColumnItem = new MenuItem();
        hideColumnItem.Header = "";
        hideColumnItem.Command = ContextMenuActions.HideColumn;
        hideColumnItem.CommandParameter = tableProperties;

        MenuItem groupByItem = new MenuItem();
        groupByItem.Header = "";
        groupByItem.Command = ContextMenuActions.GroupBy;
        groupByItem.CommandParameter = tableProperties;
        Image groupByImage = images["SetGroupByThisColumnImage"] as Image;

        groupByItem.Icon = groupByImage;
        groupByItem.IsEnabled = true;
        MenuItem groupDropAreaItem = new MenuItem();
        groupDropAreaItem.Header = "";
        groupDropAreaItem.Command = ContextMenuActions.HideGroupDropArea;
        groupDropAreaItem.CommandParameter = tableProperties;

        MenuItem bestFitItem = new MenuItem();
        bestFitItem.Header = "";
        bestFitItem.Command = ContextMenuActions.BestFit;
        bestFitItem.CommandParameter = tableProperties;
        Image bestFitImage = images["BestFit16"] as Image;

        bestFitItem.Icon = bestFitImage;
        // The column under the context menu comes from the cell identity of contextMenuInfo's
        // style; all enable and check states below depend on it.
        SpreadDataStyleInfo styleInfo = new SpreadDataStyleInfo((StyleResolverBase)contextMenuInfo.Style.CellIdentity);
        SpreadDataTableStyleInfoIdentity identity = styleInfo.CellIdentity;
        SpreadDataVisibleColumn column = identity.Column;
        // With no sort columns both sort directions are offered and AllowSort is not checked here;
        // the later AllowSort test still disables them.
        if (TableProperties.SortColumns.Count == 0)
        {
            sortAscendingItem.IsEnabled = true;
            sortDescendingItem.IsEnabled = true;
            clearSortItem.IsEnabled = false;
        }
        else
        {
            // If the column allows sorting but is not among the sort columns, the items keep their
            // defaults: both directions enabled, clear sort disabled.
            if (column.AllowSort)
            {

                IEnumerator<SpreadDataSortColumn> sortEnumerator = TableProperties.SortColumns.GetEnumerator();
                try
                {
                    while (sortEnumerator.MoveNext())
                    {

                        sortColumn = sortEnumerator.Current;
                        if (sortColumn.ColumnName == column.MappingName)
                        {
                            // Only the direction not already applied is offered. With sort columns
                            // [Price Descending], a click on Price enables ascending and clear
                            // sort and disables descending.
                            if (sortColumn.SortDirection == System.ComponentModel.ListSortDirection.Descending)
                            {
                                sortAscendingItem.IsEnabled = true;
                                sortDescendingItem.IsEnabled = false;
                                clearSortItem.IsEnabled = true;
                            }
                            else
                            {
                                sortAscendingItem.IsEnabled = false;
                                sortDescendingItem.IsEnabled = true;
                                clearSortItem.IsEnabled = true;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    sortEnumerator.Dispose();
                }
            }
            else
            {
                sortAscendingItem.IsEnabled = false;
                sortDescendingItem.IsEnabled = false;
                clearSortItem.IsEnabled = false;
            }
        }
        // The drop area item's check mark always mirrors ShowGroupDropArea.
        if (TableProperties.ShowGroupDropArea)
        {
            groupDropAreaItem.IsChecked = true;
        }
        else
        {
            groupDropAreaItem.IsChecked = false;
        }

        if (TableProperties.GroupedColumns.Count != 0)
        {

            IEnumerator<SpreadDataGroupColumn> groupEnumerator = TableProperties.GroupedColumns.GetEnumerator();
            try
            {
                while (groupEnumerator.MoveNext())
                {
                    groupColumn = groupEnumerator.Current;
                    // Group by is checked only when the clicked column's MappingName matches a
                    // grouped column; otherwise IsChecked is never set here.
                    if (groupColumn.ColumnName == column.MappingName)
                    {
                        groupByItem.IsChecked = true;
                        groupByItem.IsEnabled = true;
                        break;
                    }
                }
            }
            finally
            {
                groupEnumerator.Dispose();
            }
        }
        // This runs after the grouping loop, so a column that disallows grouping has group by
        // disabled even when the loop just enabled it.
        if (!column.AllowGroup)
        {
            groupByItem.IsEnabled = false;
        }
        // Applied last, this overrides every earlier sort state, including the no-sort-columns
        // branch that enabled both directions.
        if (!column.AllowSort)
        {
            sortAscendingItem.IsEnabled = false;
            sortDescendingItem.IsEnabled = false;
            clearSortItem.IsEnabled = false;
        }

        // The list holds eight menu items in this fixed order, split by three separators.
        items.Add(sortAscendingItem);
        items.Add(sortDescendingItem);
        items.Add(new Separator());
        items.Add(clearSortItem);
        items.Add(clearFilterItem);
        items.Add(new Separator());
        items.Add(hideColumnItem);
        items.Add(groupByItem);
        items.Add(groupDropAreaItem);
        items.Add(new Separator());
        items.Add(bestFitItem);
        return items;
#pragma warning restore
    }

    internal IEnumerable DefaultRecordContextMenuItems
    {
        get
        {
            // A new one-item list is built on every read.
            return BuildRecordContextMenuItems();
        }
    }
    private IEnumerable BuildRecordContextMenuItems()
    {
#pragma warning disable

        List<object> items = new List<object>();
        MenuItem deleteItem = new MenuItem();
        deleteItem.Header = "";
        deleteItem.Command = ContextMenuActions.Delete;
        deleteItem.CommandParameter = tableProperties;

        ResourceDictionary images = new ResourceDictionary();
        // The delete icon is looked up through an as cast, so a missing or non-Image resource
        // leaves the icon null.
        images.Source = new Uri("", UriKind.RelativeOrAbsolute);

        Image deleteImage = images["RemoveSelectedRecordsImage"] as Image;

        deleteItem.Icon = deleteImage;
        items.Add(deleteItem);
        return items;
#pragma warning restore
    }

    internal IEnumerable DefaultGroupHeaderContextMenuItems
    {
        get
        {
            // A new list with new MenuItem instances is built on every read.
            return BuildGroupHeaderContextMenuItems();
        }
    }
    private IEnumerable BuildGroupHeaderContextMenuItems()
    {
#pragma warning disable

        List<object> items = new List<object>();
        MenuItem expandItem = new MenuItem()
        {
            Header = "",
            Command = ContextMenuActions.ExpandGroup,
            CommandParameter = tableProperties
        };

        MenuItem collapseItem = new MenuItem()
        {
            Header = "",
            Command = ContextMenuActions.CollapseGroup,
            CommandParameter = tableProperties
        };

        RowColumnIndex cell = contextMenuInfo.Cell;
        // The clicked row index is passed through n, and the result is used as the index into the
        // group model's display elements.
        int displayIndex = SpreadDataTableModelHelper.n(this, cell.RowIndex);
        NodeEntry entry = Table.GroupModel.DisplayElements[displayIndex];
        // The entry is cast with as and then dereferenced, so this menu requires the clicked row
        // to be a Group.
        Group group = entry as Group;
        // Exactly one item is enabled: collapse for an expanded group, expand for a collapsed one.
        if (group.IsExpanded)
        {
            expandItem.IsEnabled = false;
            collapseItem.IsEnabled = true;
        }
        else
        {
            expandItem.IsEnabled = true;
            collapseItem.IsEnabled = false;
        }
        items.Add(expandItem);
        items.Add(collapseItem);
        return items;
#pragma warning restore
    }
}

}
