/*
 * Contract for locating values in a spreadsheet DataTable: building a column map from several
 * header rows, reading cells by column name, tracking the current section, and filling an object's
 * properties through PropertyInfo.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    public interface IExcelReportHelper
    {
        Dictionary<string, int> BuildColumnMap(DataTable table, int[] headerRowIndices, string separator = "|");

        void CalculateProperties(DataTable dataRow, int currentRow, object obj, int columnOffset = 0);

        string GetColumnValue(DataRow row, Dictionary<string, int> columnMap, string columnName);

        string GetCurrentSection(DataTable dataRow, int currentRow, string currentSection, ICollection<SectionMapping> sectionMappings);

        /// <summary>
        /// Takes the map from BuildColumnMap and uses the same default separator, so maps built
        /// with the default can be grouped with the default.
        /// </summary>
        Dictionary<string, List<(string key, int colIndex)>> GroupByFirstHeader(Dictionary<string, int> columnMap, string separator = "|");

        void ReadColumn(PropertyInfo propertyInfo, object obj, DataTable dataRow, int currentRow, int columnOffset = 0);
    }
}
