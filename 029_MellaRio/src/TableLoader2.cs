using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableLoader2
{
    #region Private Methiod

    /// <summary>
    ///   Gets the mdb dataset for storing the mdb metadata in memory.
    /// </summary>
    /// <param name="tableList">Hashtable.</param>
    /// <param name="mdbConnection">The database connection.</param>
    private static DataSet CreateMdbRecordTableSchema(Hashtable tableList, object mdbConnection)
    {
        //Create dataset from the adapter.
        OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
        dataAdapter.SelectCommand = new OleDbCommand();
        dataAdapter.SelectCommand.Connection = (OleDbConnection)(mdbConnection);
        DataSet tableset = new DataSet();

        //Going through all the tables one by one.
        foreach (string tableName in tableList.Keys)
        {
            StringBuilder builder = new StringBuilder(RecordTableEnumerator.b("", 14));
            Hashtable fields = (Hashtable)(tableList[tableName]);

            //Going through all the fields one by one.
            foreach (string fieldName in fields.Keys)
            {
                builder.Append(fieldName);
                builder.Append(',');
            }

            //Remove the trailing "," character.
            builder.Remove(builder.Length - 1, 1);
            builder.Append(RecordTableEnumerator.b("", 14));
            builder.Append(tableName);
            dataAdapter.SelectCommand.CommandText = builder.ToString();
            dataAdapter.Fill(tableset);

            //mark the table.
            tableset.Tables[tableset.Tables.Count - 1].TableName = tableName;
        }
        return tableset;
    }

    /// <summary>
    /// Gets the sql dataset for storing the sql metadata in memory.
    /// </summary>
    /// <param name="tableList">Hashtable.</param>
    /// <param name="sqlConnection">The database connection.</param>
    private static DataSet CreateSqlRecordTableSchema(Hashtable tableList, object sqlConnection)
    {
        //Create a table adapter.
        SqlDataAdapter dataAdapter = new SqlDataAdapter();
        dataAdapter.SelectCommand = new SqlCommand();
        dataAdapter.SelectCommand.Connection = (SqlConnection)sqlConnection;
        DataSet tableset = new DataSet();

        //Going through all the tables one by one.
        foreach (string tableName in tableList.Keys)
        {
            StringBuilder builder = new StringBuilder(RecordTableEnumerator.b("", 9));
            Hashtable fields = (Hashtable)(tableList[tableName]);

            //Going through all the fields one by one.
            foreach (string fieldName in fields.Keys)
            {
                builder.Append(fieldName);
                builder.Append(',');
            }

            //Remove the trailing "," character.
            builder.Remove(builder.Length - 1, 1);
            builder.Append(RecordTableEnumerator.b("", 9));
            builder.Append(tableName);
            dataAdapter.SelectCommand.CommandText = builder.ToString();
            dataAdapter.Fill(tableset);

            //mark the table.
            tableset.Tables[tableset.Tables.Count - 1].TableName = tableName;
        }
        return tableset;
    }
    #endregion
}
