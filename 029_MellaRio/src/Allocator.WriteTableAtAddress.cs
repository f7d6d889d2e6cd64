using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

internal partial class Allocator : IEnumerable
{
	public int WriteTableAtAddress(DataTable dataTable, bool insertHeaders, string firstCell)
	{
		int row = 0, column = 0;
		FormatDetector.ParseCellAddress(firstCell, out row, out column);
		return WriteTable(dataTable, insertHeaders, row, column);
	}

	public int WriteTableRange(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat, bool replaceStrings)
	{
		return WriteTableFormattedFull(dataTable, insertHeaders, firstRow, firstColumn, 
			dataTable.Rows.Count, dataTable.Columns.Count, preserveFormat, null,
			replaceStrings);
	}

	public int WriteTable(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn)
	{
		return WriteTableSizedNoFormat(dataTable, insertHeaders, firstRow, firstColumn, 
			dataTable.Rows.Count, dataTable.Columns.Count, true);
	}

	public int WriteTableWithOptions(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat)
	{
		return WriteTableSizedNoFormat(dataTable, insertHeaders, firstRow, firstColumn, 
			dataTable.Rows.Count, dataTable.Columns.Count, preserveFormat);
	}

	public int WriteTableSized(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, int maxRows, int maxCols)
	{
		return WriteTableSizedNoFormat(dataTable, insertHeaders, firstRow, firstColumn, 
			maxRows, maxCols, true);
	}

	public int WriteSqlReader(SqlDataReader sqlDataReader, int firstRow, int firstColumn, 
		bool insertHeaders)
	{
		return WriteSqlReaderWithHeaders(sqlDataReader, false, firstRow, firstColumn, insertHeaders);
	}

	public int WriteSqlReaderNoHeader(SqlDataReader sqlDataReader, int firstRow, int firstColumn, 
		bool insertHeaders)
	{
		return WriteSqlReaderOptions(sqlDataReader, false, firstRow, firstColumn, insertHeaders);
	}

	public int WriteSqlReaderWithHeaders(SqlDataReader sqlDataReader,  bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat)
	{
		return WriteSqlReaderOptions(sqlDataReader, insertHeaders, firstRow, firstColumn, preserveFormat);
	}

	public int WriteSqlReaderOptions(SqlDataReader sqlDataReader, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat)
	{
		return WriteSqlReaderFull(sqlDataReader, insertHeaders, firstRow, firstColumn,
			preserveFormat, null, false);
	}

	public int WriteSqlReaderFormatted(SqlDataReader sqlDataReader,  bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat,
		string languageId, bool useNumberFormats)
	{
		return WriteSqlReaderFull(sqlDataReader, insertHeaders, firstRow, firstColumn,
			preserveFormat, languageId, useNumberFormats);
	}

	public int WriteSqlReaderFull(SqlDataReader sqlDataReader, bool insertHeaders, int firstRow, 
		int firstColumn, bool preserveFormat, string languageId, 
		bool useNumberFormats)
	{
		return WriteDataReader(sqlDataReader, insertHeaders, firstRow, firstColumn,
			preserveFormat, languageId, useNumberFormats);
	}

	public int WriteOleDbReaderFormatted(OleDbDataReader oleDbDataReader, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat, 
		string languageId, bool useNumberFormats)
	{
		return WriteOleDbReaderFull(oleDbDataReader, insertHeaders, firstRow, firstColumn, 
			preserveFormat, languageId, useNumberFormats);
	}

	public int WriteOleDbReaderFull(OleDbDataReader oleDbDataReader, bool insertHeaders, int firstRow, 
		int firstColumn, bool preserveFormat, string languageId, 
		bool useNumberFormats)
	{
		return WriteDataReader(oleDbDataReader, insertHeaders, firstRow, firstColumn,
			preserveFormat, languageId, useNumberFormats);
	}

	public int WriteOleDbReaderWithHeaders(OleDbDataReader oleDbDataReader, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat)
	{
		return WriteOleDbReaderOptions(oleDbDataReader, insertHeaders, firstRow, firstColumn, 
			preserveFormat);
	}

	public int WriteOleDbReaderOptions(OleDbDataReader oleDbDataReader, bool insertHeaders, int firstRow, 
		int firstColumn, bool preserveFormat)
	{
		return WriteDataReader(oleDbDataReader, insertHeaders, firstRow, firstColumn,
			preserveFormat, null, false);
	}

	public int WriteOleDbReader(OleDbDataReader oleDbDataReader, int firstRow, int firstColumn, bool insertHeaders)
	{
		return WriteOleDbReaderWithHeaders(oleDbDataReader, false, firstRow, firstColumn, insertHeaders);
	}

	public int WriteOleDbReaderNoHeader(OleDbDataReader oleDbDataReader, int firstRow, int firstColumn, bool insertHeaders)
	{
		return WriteOleDbReaderOptions(oleDbDataReader, false, firstRow, firstColumn, insertHeaders);
	}

	/// <summary>
	/// This method will fill the cells with the data in the dataReader.
	/// </summary>
	public int WriteDataReader(IDataReader dbDataReader, bool insertHeaders, 
		int firstRow, int firstColumn, bool preserveFormat, string languageId, 
		bool useNumberFormats)
	{
		Context().rgl().aday();
		SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);

		if(firstRow >= GetOffset(0))
			preserveFormat = false;

		int rowIndex = firstRow;
		CellRunList runs = null;
		if(preserveFormat)
			runs = new CellRunList(this, RowHeight, 16);

		Track track = null;
		if(insertHeaders)
		{
			if(preserveFormat)
			{
				track = runs.AppendNewBlock(rowIndex, dbDataReader.FieldCount);
				for(int c = 0; c < dbDataReader.FieldCount; ++c)
				{
					Cell ce = track.AddNewEvent(firstColumn + c);
					ce.ParseAndSetText(dbDataReader.GetName(c));
				}
				runs.CellTotal += track.Count();
			}
			else
			{
				for(int c = 0; c < dbDataReader.FieldCount; ++c)
					GetCellFlagged(rowIndex, firstColumn + c, false).ParseAndSetText(dbDataReader.GetName(c));
			}
			rowIndex++;
		}

		while(dbDataReader.Read())
		{
			if(rowIndex > 1048575)
				break;

			object value;
			bool isDateValue;
			if(preserveFormat)
			{
				track = runs.AppendNewBlock(rowIndex, dbDataReader.FieldCount);
				for(int i = 0; i < dbDataReader.FieldCount; ++i)
				{
					value = dbDataReader[i];
					if(value == null)
						continue;
					Cell cell = track.AddNewEvent(firstColumn + i);
					isDateValue = Type.GetTypeCode(dbDataReader.GetFieldType(i)) == TypeCode.DateTime;
					SpreadsheetUtilities.WriteCellValue(cell, value, isDateValue, languageId, useNumberFormats);
				}
				runs.CellTotal += track.Count();
			}
			else
			{
				for(int i = 0; i < dbDataReader.FieldCount; ++i)
				{
					value = dbDataReader[i];
					if(value == null)
						continue;
					isDateValue = Type.GetTypeCode(dbDataReader.GetFieldType(i)) == TypeCode.DateTime;
					SpreadsheetUtilities.WriteCellValue(GetCellFlagged(rowIndex, firstColumn + i, false), 
						value, isDateValue, languageId, useNumberFormats);
				}
			}
			rowIndex++;
		}//while

		if(preserveFormat && runs.Count > 0)
			Cells().ReplaceRunsFrom(-1, -1, 0, runs);

		return rowIndex - firstRow;
	}

#if MELLARIO_RANGEWRITER_UNUSED // called by no file; they import through WriteTo (Allocator.BuildSubTable.cs, under #if) and SheetRangeWriter (out)
	public int WriteDataView(DataView dataView, bool insertHeaders, 
		int firstRow, int firstColumn, int columnIndex, bool preserveFormat)
	{
		ParameterSet options = new ParameterSet();
		options.IsLocked = insertHeaders;
		int[] attrFilter = new int[1];
		attrFilter[0] = columnIndex;
		options.Codes = attrFilter;
		options.IsVisible = preserveFormat;
		return WriteTo(dataView, firstRow, firstColumn, options);
	}

	public int WriteTableColumnByName(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, string sign, bool preserveFormat)
	{
		Context().rgl().aday();
		int columnIndex;
		columnIndex = dataTable.Columns.IndexOf(sign);
		if (columnIndex != -1)
		{
			int[] attrFilter;

			ParameterSet options = new ParameterSet();
			options.IsLocked = insertHeaders;

			attrFilter = new int[1];
			attrFilter[0] = columnIndex;
			options.Codes = attrFilter;
			options.IsVisible = preserveFormat;
			return WriteTo(dataTable, firstRow, firstColumn, options);
		}
		else
			throw new CriteriaException(
				StatusCode.RecordTableEnumerationInvalidDataTableName, sign + " is not a column of the table.");
	}

	public int WriteTableColumnByIndex(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, int columnIndex, bool preserveFormat)
	{
		ParameterSet options = new ParameterSet();
		options.IsLocked = insertHeaders;
		int[] columnFilter = new int[1];
		columnFilter[0] = columnIndex;
		options.Codes = columnFilter;
		options.IsVisible = preserveFormat;
		return WriteTo(dataTable, firstRow, firstColumn, options);
	}

	public int WriteTableValue(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, int columnIndex, bool preserveFormat, object colunmName)
	{
		ParameterSet options = new ParameterSet();
		options.IsLocked = insertHeaders;
		int[] columnFilter = new int[1];
		columnFilter[0] = columnIndex;
		options.Codes = columnFilter;
		options.IsVisible = preserveFormat;
		if(colunmName != null)
			options.Values = new object[] {colunmName};
		
		return WriteTo(dataTable, firstRow, firstColumn, options);
	}
#endif

	/// <summary>
	/// Import data  from datatable.
	/// </summary>
	/// <param name="dataTable">DataTable object.</param>
	/// <param name="insertHeaders">Whether insert columnname as header.</param>
	/// <param name="firstRow">The first row to import data.</param>
	/// <param name="firstColumn">The first column to import data.</param>
	/// <param name="maxRows">Max rows to import</param>
	/// <param name="maxCols">Max columns to import</param>
	/// <param name="dateFormat">Number format applied to date columns</param>
	/// <returns>imported rows number</returns>
	public int WriteTableFormatted(DataTable dataTable, bool insertHeaders, int firstRow, int firstColumn, 
		int maxRows, int maxCols, bool preserveFormat, string dateFormat)
	{
		return WriteTableFormattedFull(dataTable, insertHeaders, firstRow, firstColumn, maxRows, maxCols, 
			preserveFormat, dateFormat, false);
	}

	/// <summary>
	/// Import data  from datatable.
	/// </summary>
	/// <param name="dataTable">DataTable object.</param>
	/// <param name="insertHeaders">Whether insert columnname as header.</param>
	/// <param name="firstRow">The first row to import data.</param>
	/// <param name="firstColumn">The first column to import data.</param>
	/// <param name="maxRows">Max rows to import</param>
	/// <param name="maxCols">Max columns to import</param>
	/// <param name="dateFormat">Number format applied to date columns</param>
	/// <param name="replaceStrings">Whether string values are written as text input.</param>
	/// <returns>imported rows number</returns>
	public int WriteTableFormattedFull(DataTable dataTable, bool insertHeaders, int firstRow, int firstColumn, 
				int maxRows, int maxCols, bool preserveFormat, string dateFormat, bool replaceStrings)
	{
		Context().rgl().aday();
		SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);

		if(maxCols < 0)
			throw new CriteriaException(
				StatusCode.RecordTableEnumerationInvalidDataTableName, 
				"Invalid maximum row or column count.");

		if(maxRows < 0)
			throw new CriteriaException(
				StatusCode.RecordTableEnumerationInvalidDataTableName, 
				"Invalid maximum row or column count.");

		if(dataTable.Columns.Count == 0)
			return 0;

		if(maxCols == 0)
			return 0;

		if(dataTable.Rows.Count == 0 || maxRows == 0)
		{
			if(!insertHeaders)
				return 0;
			WriteColumnCaptions(dataTable, firstRow, firstColumn, maxCols);
			return 1;
		}

		if(dataTable.Columns.Count < maxCols)
			maxCols = dataTable.Columns.Count;

		if(dataTable.Rows.Count < maxRows)
			maxRows = dataTable.Rows.Count;

		if(insertHeaders)
			maxRows++;

		if(firstRow + maxRows > 1048575)
			maxRows = 1048575 - firstRow + 1;

		if(firstColumn + maxCols > 16383)
			maxCols = 16383 - firstColumn + 1;

		if(preserveFormat && firstRow < 1048575)
		{
			RemoveRows(firstRow + 1, maxRows);
			int lastRow = firstRow + maxRows;
			if(lastRow <= 1048575)
				ShiftCellsByDefault(this, firstRow, lastRow);
			RemoveRange(firstRow, 0, firstRow, 16383);
		}

		if(insertHeaders)
		{
			WriteColumnCaptions(dataTable, firstRow, firstColumn, maxCols);
			firstRow++;
			maxRows--;
		}

		CellRunList recordText = new CellRunList(this, RowHeight, maxRows);
		Track record = null;
		int removedCells = 0;
		int index = aeca.FindRowIndex(firstRow, firstRow + maxRows - 1);
		int firstIndex = index;

		for(int i = 0; i < maxRows; i++)
		{
			DataRow row = dataTable.Rows[i];
			int r = firstRow + i;

			if(index != -1 && index < aeca.Count)
			{
				record = aeca.BlockAt(index);
				if(record.channel == r)
				{
					removedCells += record.Count();
					index++;
					record = recordText.AppendBlock(record);
				}
				else
					record = recordText.AppendNewBlock(r, maxCols);
			}
			else
				record = recordText.AppendNewBlock(r, maxCols);

			int j = 0;
			while(j < maxCols)
			{
				DataColumn column = dataTable.Columns[j];
				Cell cell = record.InsertEvent(firstColumn + j, false, false);
				if(row.IsNull(column))
				{
					cell.ParseAndSetText(null);
				}
				else if (replaceStrings && row[j] is string)
				{
					cell.SetText((string)row[j], true); 
				}
				else 
				{
					cell.SetObject(row[j]);
				}

				if(dateFormat != null && dateFormat != "" && 
					Type.GetTypeCode(column.DataType) == TypeCode.DateTime)
				{
					CellFormat7 format = cell.CreateCellRange();
					format.Name2(dateFormat);
					cell.CompareKey(format);
				}

				j++;
			}//while column
		}

		if(insertHeaders)
			maxRows++;

		if(recordText.Count > 0)
			aeca.ReplaceRunsFrom(firstIndex, index - 1, removedCells, recordText);

		return maxRows;
	}

	/// <summary>
	/// Import DataRow
	/// </summary>
	/// <param name="dataRow">DataRow to be imported</param>
	/// <param name="firstRow">The first row of the import index</param>
	/// <param name="firstColumn">The first column of the import index</param>
	public void WriteRow(DataRow dataRow, int firstRow, int firstColumn)
	{
		Context().rgl().aday();
		SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);
		object[] objs = dataRow.ItemArray ;
		int colCount = objs.Length ; 

		if((firstColumn + colCount) > 16383 )
			colCount =  16383 - firstColumn + 1;
		for(int i = 0; i < colCount; i++)
		{
			this.GetCellFlagged(firstRow, firstColumn + i, false).SetObject(dataRow[i]);
		}
	}

	public int WriteTableSizedNoFormat(DataTable dataTable, bool insertHeaders, 
		int firstRow, int firstColumn, int maxRows, int maxCols, bool preserveFormat)
	{
		return WriteTableFormatted(dataTable, insertHeaders, firstRow, firstColumn, 
			maxRows, maxCols, preserveFormat, null);
	}

	/// <summary>
	/// Import two dimensional array to worksheet.
	/// </summary>
	/// <param name="values">source array</param>
	/// <param name="firstRow">first row index</param>
	/// <param name="firstColumn">first column index</param>
	public void WriteArray(object[,] values, int firstRow, int firstColumn)
	{
		WriteArrayWithOptions(values, firstRow, firstColumn, false);
	}

	/// <summary>
	/// Import two dimensional array to worksheet.
	/// </summary>
	/// <param name="values">source array</param>
	/// <param name="firstRow">first row index</param>
	/// <param name="firstColumn">first column index</param>
	public void WriteArrayWithOptions(object[,] values, int firstRow, int firstColumn, bool preserveFormat)
	{
		WriteArrayCells(values, null, firstRow, firstColumn, preserveFormat);
	}

	/// <summary>
	/// Import two dimensional array to worksheet.
	/// </summary>
	/// <param name="values">Value array to be imported.</param>
	/// <param name="formats">Format array to be applied</param>
	/// <param name="firstRow">first row index</param>
	/// <param name="firstColumn">first column index</param>
	public void WriteArrayCells(object[,] values, object [,] formats, int firstRow, int firstColumn, 
		bool preserveFormat)
	{
		Context().rgl().aday();
		if(firstRow < 0 || firstRow > 1048575)
		{
			throw new ArgumentException("Array data out of defined range.");
		}
		if(firstColumn < 0 || firstColumn > 16383)
		{
			throw new ArgumentException("Array data out of defined range.");
		}

		int lastRowOffset = values.GetUpperBound(0);
		int lastColumnOffset = values.GetUpperBound(1);
		if(lastRowOffset + firstRow > 1048575)
			lastRowOffset = 1048575 - firstRow;
		if(lastColumnOffset + firstColumn > 16383)
			lastColumnOffset = 16383 - firstColumn;

		Track record;
		Cell cell;

		for(int r = 0; r <= lastRowOffset; r++)
		{
			record = Cells().FindOrInsertBlock(r + firstRow, false, false);

			for(int c = 0; c <= lastColumnOffset; c++)
			{
				cell = record.InsertEvent(firstColumn + c, false, true);

				if(values[r,c] is string)
				{
					string valueInner = (string)values[r,c];
					if(valueInner.StartsWith("="))
						cell.Text(valueInner);
					else
						cell.SetText(valueInner, preserveFormat);
				}
				else
					cell.SetObject(values[r,c]);

				if(formats != null)
					if(formats[r,c] != null)  
						cell.Seek((CellFormat7)formats[r,c]);
			}
		}
	}
}
