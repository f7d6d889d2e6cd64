/*
 * Format strings for a Jet OLE DB connection string and for table and insert statements. Square
 * brackets around {0} quote the table name. The password suffix is appended after the provider
 * string.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal abstract class OleDbTemplates
    {
        public const string OleDbProviderTemplate = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}";
        public const string OleDbPasswordSuffix = ";Jet OLEDB:Database Password={0}";
        public const string CreateTableTemplate = "create table [{0}] ({1})";
        public const string InsertRowTemplate = "insert into [{0}]({1}) values({2})";
        public const string DefaultSheetName = "ExportResult";
    }
}
