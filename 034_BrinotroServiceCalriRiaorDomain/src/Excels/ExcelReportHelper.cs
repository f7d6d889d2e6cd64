/*
 * Pulls values out of a DataTable holding spreadsheet rows in two ways. CalculateProperties hands
 * each public property of an object to ReadColumn, which fills those carrying ColumnAttribute from
 * the current row. BuildColumnMap turns one or more header rows into joined keys mapped to column
 * indexes, which GetColumnValue looks up per row and GroupByFirstHeader splits by top header.
 * GetCurrentSection lets a caller walking rows track which section heading the row falls under.
 * The helper holds no state; row index and current section come from the caller.
 */
using System.Data;
using System.Reflection;

namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    public class ExcelReportHelper : IExcelReportHelper
    {
        public void ReadColumn(PropertyInfo propertyInfo, object obj, DataTable dataTable, int currentRow, int columnOffset = 0)
        {
            var columnAttribute = propertyInfo.GetCustomAttribute<ColumnAttribute>();
            if (columnAttribute is not null)
            {
                // An empty ColumnName counts as found, but the header cell is still read below, so
                // ColumnLocation plus columnOffset must be a valid column index.
                bool isColumnFound = columnAttribute.ColumnName == string.Empty;
                if (columnAttribute.StringComparingMode == StringComparingMode.Equals)
                {
                    // Equals mode trims the cell and compares the whole text ignoring case, so "
                    // Status " matches "status".
                    if (dataTable.Rows[currentRow][columnAttribute.ColumnLocation + columnOffset].ToString().Trim().Equals(columnAttribute.ColumnName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isColumnFound = true;
                    }
                }
                else
                {
                    // Any mode other than Equals uses a case-insensitive substring test, so "Total
                    // Status" matches "Status".
                    if (dataTable.Rows[currentRow][columnAttribute.ColumnLocation + columnOffset].ToString().Trim().Contains(columnAttribute.ColumnName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isColumnFound = true;
                    }
                }

                if (isColumnFound is true)
                {
                    if (columnAttribute.RowLocation == -1
                        || columnAttribute.RowLocation == currentRow)
                    {
                        // Example: ColumnLocation 1, ValueLocation 5, ValueRowOffset 0 and
                        // columnOffset 2 check column 3 and copy column 7. The value is stored
                        // through ToString, so the property must accept a string.
                        propertyInfo.SetValue(obj, dataTable.Rows[currentRow + columnAttribute.ValueRowOffset][columnAttribute.ValueLocation + columnOffset].ToString());
                    }
                }
            }
        }

        public void CalculateProperties(DataTable dataTable, int currentRow, object obj, int columnOffset = 0)
        {
            // GetProperties returns inherited public properties too, so derived row types get
            // their base columns filled.
            foreach (var property in obj.GetType().GetProperties())
            {
                ReadColumn(property, obj, dataTable, currentRow, columnOffset);
            }
        }

        public string GetCurrentSection(DataTable dataTable, int currentRow, string currentSection, ICollection<SectionMapping> sectionMappings)
        {
            // Mappings are tried in collection order and the first match wins.
            foreach (var columnMapping in sectionMappings)
            {
                string val = dataTable.Rows[currentRow][columnMapping.SectionLocation].ToString().Trim();
                // A mapping is ignored while the current section is listed in its
                // IfNotCurrentSections. Only Equals and Contains can match here, unlike
                // ReadColumn, which treats any non-Equals mode as Contains.
                if ((columnMapping.IfNotCurrentSections is null
                    || columnMapping.IfNotCurrentSections.Contains(currentSection) == false)
                    && ((columnMapping.StringComparingMode == StringComparingMode.Equals && val.Equals(columnMapping.Section, StringComparison.InvariantCultureIgnoreCase))
                    || (columnMapping.StringComparingMode == StringComparingMode.Contains && val.Contains(columnMapping.Section, StringComparison.InvariantCultureIgnoreCase))))
                {
                    // With UseOriginalSection, a cell "Gas Export A" matched by Section "Gas
                    // Export" returns "Gas Export A"; otherwise it returns "Gas Export".
                    return columnMapping.UseOriginalSection is true ? val : columnMapping.Section;
                }
            }

            return currentSection;
        }

        /// <summary>
        /// Builds a map from combined header names to column indexes.
        /// Each key joins the values of the given header rows with the separator;
        /// an empty header cell takes the last non-empty value of its row (merged cells).
        /// The first column wins when a key repeats.
        /// </summary>
        public Dictionary<string, int> BuildColumnMap(DataTable table, int[] headerRowIndices, string separator = "|")
        {
            var result = new Dictionary<string, int>();
            // Holds, per header level, the last non-empty text seen so far; it carries across
            // columns, which is how merged cells spread to the right.
            string[] lastHeaders = new string[headerRowIndices.Length];

            // Example: header rows ["Gas", "", "Oil"] and ["HL", "LY", "HL"] give "Gas|HL" as 0,
            // "Gas|LY" as 1 and "Oil|HL" as 2.
            for (int col = 0; col < table.Columns.Count; col++)
            {
                var parts = new List<string>();

                for (int level = 0; level < headerRowIndices.Length; level++)
                {
                    string headerVal = table.Rows[headerRowIndices[level]][col]?.ToString()?.Trim();

                    if (!string.IsNullOrEmpty(headerVal))
                        lastHeaders[level] = headerVal;

                    // Before any text appears at a level, null is added, and string.Join writes it
                    // as empty, so [null, "Rate"] becomes "|Rate".
                    parts.Add(lastHeaders[level]);
                }

                if (parts.Any(p => !string.IsNullOrEmpty(p)))
                {
                    string key = string.Join(separator, parts);

                    if (!result.ContainsKey(key))
                        result[key] = col;
                }
            }

            return result;
        }

        public string GetColumnValue(DataRow row, Dictionary<string, int> columnMap, string columnName)
        {
            if (!columnMap.TryGetValue(columnName, out int columnIndex))
                return null;

            return row[columnIndex].ToString();
        }

        /// <summary>
        /// Groups a column map by its first header; each entry keeps the remaining header path and the column index.
        /// Keys with a single header are skipped.
        /// </summary>
        public Dictionary<string, List<(string, int)>> GroupByFirstHeader(Dictionary<string, int> columnMap, string separator = "|")
        {
            var result = new Dictionary<string, List<(string, int)>>();

            foreach (var entry in columnMap)
            {
                // Header text that itself contains the separator is split at that point too,
                // shifting the path.
                string[] headers = entry.Key.Split(separator, StringSplitOptions.None);

                if (headers.Length < 2)
                    continue;

                string firstHeader = headers[0];
                // Example: "Gas|HL|Rate" at column 4 adds ("HL|Rate", 4) under "Gas".
                string remainingHeaders = string.Join(separator, headers.Skip(1));

                if (!result.ContainsKey(firstHeader))
                    result[firstHeader] = new List<(string, int)>();

                result[firstHeader].Add((remainingHeaders, entry.Value));
            }

            return result;
        }
    }
}
