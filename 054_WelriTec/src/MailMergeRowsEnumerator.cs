/*
 * Presents a DataTable, a single DataRow or the enumerator of a MailMergeDataTable as a row cursor
 * with named cells. NextRow moves an index that starts at -1, and GetCurrentItem maps that index
 * back to a row or object. Column names come from the table's columns or from the public
 * properties of the first enumerated item's type.
 */
using WelriTec.Reporting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
class MailMergeRowsEnumerator : IRowsEnumerator
{
	DataTable Table;
	DataRow Row;
	string[] columns;
	string tableName;
	IEnumerator Enumerator;
	Type EType;
	int enumeratorCount;
	protected object GetCurrentItem()
	{
		// Past the last row there is no item, so GetCellValue returns null.
		if (this.currentRow >= ((IRowsEnumerator)this).RowsCount) return null;
		if (Enumerator != null)
		{
			// IEnumerator has no indexed access, so each lookup replays from the start; for
			// currentRow 2, MoveNext runs three times.
			Enumerator.Reset();
			int index = 0;
			while (index <= this.currentRow)
			{
				Enumerator.MoveNext();
				index++;
			}
			return Enumerator.Current;
		}
		if (Table != null) return Table.Rows[this.currentRow];
		// A DataRow source counts as one row, so index 0 yields that row.
		return Row;
	}
	int currentRow = -1;
	public MailMergeRowsEnumerator(DataTable table)
	{
		
		this.Table = table;
		SetTableInfo(Table);
	}
	public MailMergeRowsEnumerator(DataRow row)
	{
		
		this.Row = row;
		SetTableInfo(row.Table);
	}
	public void Reset()
	{
		this.currentRow = -1;
	}
	public bool NextRow()
	{
		// The index stops at RowsCount, so further calls keep IsEnd true instead of growing the
		// index.
		if (this.currentRow < ((IRowsEnumerator)this).RowsCount)
			this.currentRow += 1;
			
		return !((IRowsEnumerator)this).IsEnd;
	}
	public object GetCellValue(string name)
	{
		if (GetCurrentItem() is DataRow)
		{
			return (GetCurrentItem() as DataRow)[name];
		}
		else if (GetCurrentItem() != null)
		{
			PropertyInfo[] properties = EType.GetProperties();
			for (int i=0; i< properties.Length; i++)
			{
				PropertyInfo propertyInfo = properties[i];
				// Names match exactly and case-sensitively; a name with no matching property
				// returns null.
				if (propertyInfo.Name==name)
				{
					return propertyInfo.GetValue(GetCurrentItem(), null);
				}
			}
		}
		return null;
	}
	private void SetTableInfo(DataTable table)
	{
		columns = new string[table.Columns.Count];
		for (int i = 0; i < columns.Length; i++)
			columns[i] = table.Columns[i].ColumnName;
	}
	public MailMergeRowsEnumerator(WelriTec.Reporting.MailMergeDataTable table)
	{
		
		this.tableName = table.GroupName;
		table.SourceData.Reset();
		table.SourceData.MoveNext();
		Enumerator = table.SourceData;
		try
		{
			// If the source is empty or its first item is null, the exception is caught and both
			// EType and columns stay null.
			EType = Enumerator.Current.GetType();
			SetTableInfo(Enumerator);
		}
		catch
		{
			EType = null;
			columns = null;
		}
		Count();
	}
	private void SetTableInfo(IEnumerator table)
	{
		List<string> cols = new List<string>();
		PropertyInfo[] propertyInfos = EType.GetProperties();
		for (int i = 0; i < propertyInfos.Length; i++)
		{
			cols.Add(propertyInfos[i].Name);
		}
		columns = cols.ToArray();
	}
	private void Count()
	{
		// One full pass counts the items, then Reset puts the enumerator back before the first
		// item.
		this.Enumerator.Reset();
		while (this.Enumerator.MoveNext())
			this.enumeratorCount++;
			
		this.Enumerator.Reset();
	}
	int IRowsEnumerator.CurrentRowIndex
	{
		get {
			return this.currentRow;
		}
	}
	int IRowsEnumerator.RowsCount
	{
		get {
			if (this.Table != null)
				return this.Table.Rows.Count;
			// A DataRow source never sets enumeratorCount, so a row with at least one value
			// reports 1.
			if (this.enumeratorCount == 0 && this.Row != null && this.Row.ItemArray != null && this.Row.ItemArray.Length > 0)
				return 1;
			return this.enumeratorCount;
		}
	}
	string IRowsEnumerator.TableName
	{
		get {
			if (this.Table != null)
				return this.Table.TableName;
			else
				return this.tableName;
		}
	}
	bool IRowsEnumerator.IsEnd
	{
		get {
			return this.currentRow >= ((IRowsEnumerator)this).RowsCount;
		}
	}
	bool IRowsEnumerator.IsLast
	{
		get {
			// With 3 rows this is true from index 2 on.
			return this.currentRow >= (((IRowsEnumerator)this).RowsCount -1) ;
		}
	}
	string[] IRowsEnumerator.ColumnNames
	{
		get {
			return this.columns;
		}
	}
}
