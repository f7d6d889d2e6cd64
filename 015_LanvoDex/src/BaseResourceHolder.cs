/*
 * Gives each instance its own ResourceTable, built in the constructor and returned by the explicit
 * ResourceProvider.ᜀ implementation.
 */
using System.Data.Sql;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;

internal abstract class BaseResourceHolder : ResourceProvider
{
private ResourceTable resourceTable;

ResourceTable ResourceProvider.ᜀ()
{
return this.resourceTable ;
}

public BaseResourceHolder()
{
this.resourceTable = new ResourceTable();
}
}
