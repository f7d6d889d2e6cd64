/*
 * Attribute that tells ExcelReportHelper.ReadColumn where a property's value sits. The cell at
 * ColumnLocation in the current row is matched against ColumnName, exactly or as a substring
 * ignoring case. On a match, the value is taken from column ValueLocation, ValueRowOffset rows
 * down, with the caller's columnOffset added to both columns. A RowLocation of -1 accepts any row;
 * any other value accepts only that row index.
 */
namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string columnName, int columnLocation = 1, int valueLocation = 5, int valueRowOffset = 0, StringComparingMode stringComparingMode = Brinotro.Service.CalriRiaor.Domain.Excels.StringComparingMode.Contains, int rowLocation = -1)
        {
            ColumnName = columnName;
            ColumnLocation = columnLocation;
            ValueLocation = valueLocation;
            ValueRowOffset = valueRowOffset;
            StringComparingMode = stringComparingMode;
            RowLocation = rowLocation;
        }
        public string ColumnName { get; set; }
        public int ColumnLocation { get; set; }
        public int ValueLocation { get; set; }
        public int ValueRowOffset { get; set; }
        public StringComparingMode StringComparingMode { get; set; }
        public int RowLocation { get; set; }
    }
}
