namespace WelriTec.Reporting
{
	/// <summary>
	/// A mail merge data source read row by row: the rows of a data table, data view, data reader or object list.
	/// Before the first NextRow the current row index is -1.
	/// </summary>
	internal interface IRowsEnumerator
	{
		int CurrentRowIndex { get; }

		int RowsCount { get; }

		string TableName { get; }

		bool IsEnd { get; }

		bool IsLast { get; }

		string[] ColumnNames { get; }

		void Reset();

		bool NextRow();

		object GetCellValue(string columnName);
	}
}
