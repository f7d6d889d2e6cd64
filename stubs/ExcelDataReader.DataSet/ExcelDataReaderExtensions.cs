// Stand-in for the ExcelDataReader.DataSet package (not served): reads every sheet of an IExcelDataReader into a DataSet.
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        /// <summary>When false every column holds object; when true a column takes the type of its first value.</summary>
        public bool UseColumnDataType { get; set; } = true;
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>One table per sheet, named like the sheet, columns Column0.., every row kept (no header row).</summary>
        public static DataSet AsDataSet(this IExcelDataReader reader, ExcelDataSetConfiguration configuration = null)
        {
            configuration ??= new ExcelDataSetConfiguration();
            var dataSet = new DataSet();
            do
            {
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (var i = 0; i < values.Length; i++)
                    {
                        values[i] = reader.GetValue(i);
                    }
                    rows.Add(values);
                }
                var table = new DataTable(reader.Name);
                var columnCount = rows.Count == 0 ? reader.FieldCount : rows.Max(row => row.Length);
                for (var i = 0; i < columnCount; i++)
                {
                    var type = configuration.UseColumnDataType
                        ? rows.Select(row => i < row.Length ? row[i] : null).FirstOrDefault(value => value is not null and not DBNull)?.GetType() ?? typeof(object)
                        : typeof(object);
                    table.Columns.Add("Column" + i, type);
                }
                foreach (var row in rows)
                {
                    table.Rows.Add(row.Select(value => value ?? DBNull.Value).ToArray());
                }
                dataSet.Tables.Add(table);
            }
            while (reader.NextResult());
            return dataSet;
        }
    }
}
