/*
 * Turns an Excel workbook stream into a DataSet with one DataTable per worksheet, using either of
 * two interchangeable IExcelReader implementations. The first hands all the work to
 * ExcelDataReader. The second walks each ClosedXML worksheet itself, naming columns from the first
 * used row and converting each cell to a plain CLR value. Both work synchronously and wrap the
 * result in an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using ClosedXML.Excel;
using ExcelDataReader;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Excels;

public class ExcelReader : IExcelReader
{
    /// <summary>
    /// UseColumnDataType is false, so every column is typed as object. No ConfigureDataTable is
    /// given, so the first sheet row stays a data row and columns keep the library's default names.
    /// </summary>
    public Task<DataSet> ReadAsync(Stream stream)
    {
        DataSet dataSet;
        using (var reader = ExcelReaderFactory.CreateReader(stream))
        {
            dataSet = reader.AsDataSet(new ExcelDataSetConfiguration()
            {
                UseColumnDataType = false
            });
        }
        return Task.FromResult(dataSet);
    }
}

public class ExcelReaderClosedXML : IExcelReader
{
    public Task<DataSet> ReadAsync(Stream stream)
    {
        var dataSet = new DataSet();

        using (var workbook = new XLWorkbook(stream))
        {
            foreach (var worksheet in workbook.Worksheets)
            {
                var dataTable = CreateDataTableFromWorksheet(worksheet);
                dataSet.Tables.Add(dataTable);
            }
        }

        return Task.FromResult(dataSet);
    }

    private DataTable CreateDataTableFromWorksheet(IXLWorksheet worksheet)
    {
        var dataTable = new DataTable(worksheet.Name);
        var range = worksheet.RangeUsed();

        // A sheet with no used cells yields a table that has the sheet's name but no columns and
        // no rows.
        if (range == null)
        {
            return dataTable;
        }

        foreach (var cell in range.Cells())
        {
            // Blank cells inside the used range are cleared before reading, so they reach the
            // DBNull branch of GetCellValue and blank header cells are named ColumnN.
            if (cell.Value.ToString() == "")
            {
                cell.Clear(XLClearOptions.Contents);
            }
        }

        var headerRow = range.FirstRow();
        var headerColumnCount = headerRow.Cells().Count();
        var columnNames = new List<string>();

        foreach (var cell in headerRow.Cells())
        {
            var cellValue = cell.Value.ToString();
            columnNames.Add(cellValue);
        }

        var addedColumnNames = new Dictionary<string, int>();

        for (var i = 0; i < columnNames.Count; i++)
        {
            // A blank header takes its 1-based position as its name, and a repeated name gets the
            // first free _N suffix. For example, headers A, A, blank, A become A, A_1, Column3,
            // A_2, and each Caption keeps the unsuffixed name.
            var columnName = string.IsNullOrEmpty(columnNames[i]) ? $"Column{i + 1}" : columnNames[i];
            var uniqueColumnName = columnName;

            if (addedColumnNames.ContainsKey(columnName))
            {
                var suffix = 1;
                while (addedColumnNames.ContainsKey(uniqueColumnName))
                {
                    uniqueColumnName = $"{columnName}_{suffix}";
                    suffix++;
                }
            }

            addedColumnNames.Add(uniqueColumnName, 1);

            var dataColumn = new DataColumn(uniqueColumnName, typeof(object))
            {
                Caption = columnName
            };
            dataTable.Columns.Add(dataColumn);
        }

        // RowsUsed also returns the header row, so the first DataRow repeats the column names.
        // Cells beyond the header's width are dropped by the break below.
        foreach (var row in range.RowsUsed())
        {
            var dataRow = dataTable.NewRow();

            var cellIndex = 0;
            foreach (var cell in row.Cells())
            {
                if (cellIndex >= dataTable.Columns.Count)
                {
                    break;
                }

                dataRow[cellIndex] = GetCellValue(cell);
                cellIndex++;
            }

            dataTable.Rows.Add(dataRow);
        }

        return dataTable;
    }

    /// <summary>
    /// Maps ClosedXML types to plain values: numbers come back as double, dates as DateTime and
    /// booleans as bool. Any type not listed falls through as the raw cell value.
    /// </summary>
    private object GetCellValue(IXLCell cell)
    {
        if (cell.IsEmpty())
        {
            return DBNull.Value;
        }
        else if (cell.DataType == XLDataType.DateTime)
        {
            return cell.GetDateTime();
        }
        else if (cell.DataType == XLDataType.Boolean)
        {
            return cell.GetBoolean();
        }
        else if (cell.DataType == XLDataType.Number)
        {
            return cell.GetDouble();
        }
        else if (cell.DataType == XLDataType.Text)
        {
            return cell.GetString();
        }
        else
        {
            return cell.Value;
        }
    }
}
