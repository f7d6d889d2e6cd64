/// <summary>
/// Holds composite format strings for OLE DB connection strings, an optional database-password
/// suffix, and CREATE TABLE and INSERT statements with bracketed table names, filled through
/// string.Format, plus a default sheet name.
/// </summary>
internal abstract class OleDbConnectionStrings
{
    public const string OleDbJetConnectionFormat = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}";
    public const string AceConnectionFormat = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}";
    public const string JetPasswordSuffix = ";Jet OLEDB:Database Password={0}";
    public const string CreateTableFormat = "create table [{0}] ({1})";
    public const string InsertRowFormat = "insert into [{0}]({1}) values({2})";
    public const string DefaultSheetName = "ExportResult";

    protected OleDbConnectionStrings()
    {
    }
}
