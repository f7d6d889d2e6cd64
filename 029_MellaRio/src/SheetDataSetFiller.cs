/*
 * Builds a DataSet by running one query per requested table through an OleDb or SQL Server
 * adapter. The tables argument maps each table name to a Hashtable whose keys are that table's
 * column names. For each entry, a command text is assembled from a prefix, the comma-joined
 * columns, a separator and the table name. The command is filled into the shared DataSet, and the
 * new table is renamed after its key. Both methods follow the same steps and differ only in
 * provider types and text arguments.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;

internal class SheetDataSetFiller {
	private static DataSet FillFromOleDb(Hashtable tables, object connection) {
		OleDbDataAdapter adapter = new OleDbDataAdapter();
		adapter.SelectCommand = new OleDbCommand();
		adapter.SelectCommand.Connection = (OleDbConnection)connection;
		DataSet dataSet = new DataSet();
		foreach (string text in tables.Keys) {
			StringBuilder stringBuilder = new StringBuilder(RecordTableEnumerator.b("\u192c\u192a\u1930\u192a\u1923\u192d\u1921\u1921\u1924\u192b\u1933", 3));
			// Columns appear in Hashtable enumeration order, which need not match the order in
			// which they were added.
			foreach (string value in ((Hashtable)tables[text]).Keys) {
				stringBuilder.Append(value);
				stringBuilder.Append(',');
			}
			// Drops the comma left after the last column name.
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			stringBuilder.Append(RecordTableEnumerator.b("", 3));
			stringBuilder.Append(text);
			adapter.SelectCommand.CommandText = stringBuilder.ToString();
			adapter.Fill(dataSet);
			// Fill without a table name loads into the default-named table; renaming it at once
			// lets the next Fill create a fresh table instead of adding rows to this one.
			dataSet.Tables[dataSet.Tables.Count - 1].TableName = text;
		}
		return dataSet;
	}

	private static DataSet FillFromSql(Hashtable tables, object connection) {
		SqlDataAdapter adapter = new SqlDataAdapter();
		adapter.SelectCommand = new SqlCommand();
		adapter.SelectCommand.Connection = (SqlConnection)connection;
		DataSet dataSet = new DataSet();
		foreach (string text in tables.Keys) {
			StringBuilder stringBuilder = new StringBuilder(RecordTableEnumerator.b("\x1ab7\x1ab4\x1abb\x1ab4\x1aa7\x1ab9\x1ac9\x1ac1\x1abd\x1aba\x1acf", 18));
			foreach (string value in ((Hashtable)tables[text]).Keys) {
				stringBuilder.Append(value);
				stringBuilder.Append(',');
			}
			stringBuilder.Remove(stringBuilder.Length - 1, 1);
			stringBuilder.Append(RecordTableEnumerator.b("", 18));
			stringBuilder.Append(text);
			adapter.SelectCommand.CommandText = stringBuilder.ToString();
			adapter.Fill(dataSet);
			dataSet.Tables[dataSet.Tables.Count - 1].TableName = text;
		}
		return dataSet;
	}
}
