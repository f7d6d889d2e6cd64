/*
 * Writes export data into an Access database file over OLE DB. EnsureDatabase produces the file,
 * either by copying an embedded template resource or by creating it through a COM object, and
 * falls back to the template if creation fails. PrepareCommand then opens a connection owned by
 * the shared insertCommand and prepares its parameters, so it must run before SetParameter and
 * before Command is executed. CreateTableIfMissing and ExecuteCommands each open and close their
 * own connection. Version chooses between paired resource and format strings, and the Password of
 * the AccessExport is appended to the connection string when set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Reflection;
using Spire.DataExport.Common;
using Spire.DataExport.Access;
using Spire.DataExport.CollectionEditors;

internal class AccessDatabaseWriter : spra6
{
    // Fields
    private ExportBase export;
    private AccessVersion version;
    /// <summary>
    /// Created once and reused for the writer's life; PrepareCommand gives it its connection, text
    /// and parameters.
    /// </summary>
    private OleDbCommand insertCommand = new OleDbCommand();
    private string extraText = string.Empty;

    // Methods
    public AccessDatabaseWriter(ExportBase export, Stream stream) : base(export, stream)
    {
        this.export = export;
    }

    public void CreateTableIfMissing(string connectionString, string tableName, string createSql)
    {
        using (OleDbConnection connection = new OleDbConnection())
        {
            connection.ConnectionString = connectionString;
            try
            {
                connection.Open();
                bool flag = false;
                // The Tables schema lists views and system tables as well, so each row's
                // TABLE_TYPE is checked before its name is compared.
                DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                using (DataTable table = schema)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (string.Compare(row["TABLE_TYPE"].ToString(), "TABLE") == 0)
                        {
                            // The type must equal "TABLE" exactly, but the name match ignores
                            // case, so "Orders" finds "ORDERS". The loop stops at the first match,
                            // so flag ends true only when the table exists.
                            flag = string.Compare(row["TABLE_NAME"].ToString(), tableName, true) == 0;
                            if (flag)
                            {
                                break;
                            }
                        }
                    }
                }
                // The create statement runs only when no row matched.
                if (!flag)
                {
                    using (OleDbCommand command = new OleDbCommand(createSql, connection))
                    {
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (Exception exception)
                        {
                            throw new Exception(exception.Message + HyperlinksCollectionEditor.b("", 10));
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

    public void PrepareCommand(string fileName, string commandText, ParameterData[] parameters)
    {
        // The connection string is a format string; its placeholder is later filled with fileName.
        string text = this.Version == default(AccessVersion)
            ? HyperlinksCollectionEditor.b("", 3)
            : HyperlinksCollectionEditor.b("", 3);
        if (!string.IsNullOrEmpty(((AccessExport)this.export).Password))
        {
            text += string.Format(HyperlinksCollectionEditor.b("", 3), ((AccessExport)this.export).Password);
        }
        // The connection is opened here and stays open on insertCommand after this method returns.
        this.insertCommand.Connection = new OleDbConnection(string.Format(text, fileName));
        this.insertCommand.Connection.Open();
        this.insertCommand.CommandText = commandText;
        ParameterData[] array = parameters;
        for (int i = 0; i < array.Length; i++)
        {
            ParameterData parameterData = array[i];
            // Parameters are added in array order, so the index passed to SetParameter is the
            // position in parameters. Each is marked nullable so that DBNull values can be bound.
            this.insertCommand.Parameters.Add(new OleDbParameter(parameterData.Name, parameterData.Type, parameterData.Size, parameterData.ColumnName)).IsNullable = true;
        }
        // Prepare runs only after the connection is open and every parameter has a type and size.
        this.insertCommand.Prepare();
    }

    internal void ExecuteCommands(string fileName, IEnumerable<string> commands)
    {
        string text = this.Version == default(AccessVersion)
            ? HyperlinksCollectionEditor.b("", 13)
            : HyperlinksCollectionEditor.b("", 13);
        if (!string.IsNullOrEmpty(((AccessExport)this.export).Password))
        {
            text += string.Format(HyperlinksCollectionEditor.b("", 13), ((AccessExport)this.export).Password);
        }
        // This connection is separate from insertCommand's and is closed when the commands finish.
        using (OleDbConnection connection = new OleDbConnection(string.Format(text, fileName)))
        {
            connection.Open();
            using (OleDbCommand command = new OleDbCommand())
            {
                command.Connection = connection;
                // Commands run in sequence on one command object; an exception stops the remaining
                // ones and leaves earlier ones already applied.
                foreach (string text2 in commands)
                {
                    command.CommandText = text2;
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    public void ExtractTemplate(string fileName)
    {
        Stream manifestResourceStream = this.version == default(AccessVersion)
            ? Assembly.GetExecutingAssembly().GetManifestResourceStream(HyperlinksCollectionEditor.b("", 16))
            : Assembly.GetExecutingAssembly().GetManifestResourceStream(HyperlinksCollectionEditor.b("", 16));
        using (Stream stream = manifestResourceStream)
        {
            // With an empty fileName nothing is written, but the resource stream is still
            // disposed.
            if (!(fileName == string.Empty))
            {
                FileStream stream2 = File.Create(fileName);
                byte[] buffer = new byte[2048];
                int num;
                // Copies in 2048-byte chunks until Read returns 0; the last chunk writes only num
                // bytes.
                while ((num = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream2.Write(buffer, 0, num);
                }
                stream2.Close();
            }
        }
    }

    /// <summary>
    /// Late-bound COM use: the ProgID's object is created, a method is called with the formatted
    /// file name, a property is read from the object, and a method is called on that result. Any
    /// exception, or a null instance, yields false instead of propagating.
    /// </summary>
    public bool CreateDatabase(string fileName)
    {
        object obj = null;
        Type type = null;
        try
        {
            type = Type.GetTypeFromProgID(HyperlinksCollectionEditor.b("", 19));
            obj = Activator.CreateInstance(type);
            string format = this.Version == default(AccessVersion)
                ? HyperlinksCollectionEditor.b("", 19)
                : HyperlinksCollectionEditor.b("", 19);
            if (obj == null)
            {
                return false;
            }
            object[] args = new object[]
            {
                string.Format(format, fileName)
            };
            type.InvokeMember(HyperlinksCollectionEditor.b("", 19), BindingFlags.InvokeMethod, null, obj, args);
            object target = type.InvokeMember(HyperlinksCollectionEditor.b("", 19), BindingFlags.GetProperty, null, obj, null);
            type.InvokeMember(HyperlinksCollectionEditor.b("", 19), BindingFlags.InvokeMethod, null, target, null);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    public void EnsureDatabase(string fileName, bool overwrite)
    {
        // An existing file is kept unless overwrite is true.
        if (!overwrite && File.Exists(fileName))
        {
            return;
        }
        try
        {
            // When sprhx.a() is true the template is copied directly; otherwise COM creation is
            // tried first and the template is used only if it returns false.
            if (sprhx.a())
            {
                this.ExtractTemplate(fileName);
            }
            else if (!this.CreateDatabase(fileName))
            {
                this.ExtractTemplate(fileName);
            }
        }
        catch (Exception exception)
        {
            // The rethrown exception carries the original message with extra text appended.
            throw new Exception(exception.Message + HyperlinksCollectionEditor.b("", 16));
        }
    }

    public void SetParameter(int index, string value)
    {
        // An empty string is stored as DBNull, so "" becomes a database NULL rather than an empty
        // text value.
        if (value.Length == 0)
        {
            this.insertCommand.Parameters[index].Value = DBNull.Value;
        }
        else
        {
            this.insertCommand.Parameters[index].Value = value;
        }
    }

    internal void SetParameter(int index, byte[] value)
    {
        // Only null maps to DBNull; a zero-length array is bound as it is.
        if (value == null)
        {
            this.insertCommand.Parameters[index].Value = DBNull.Value;
            return;
        }
        this.insertCommand.Parameters[index].Value = value;
    }

    // Properties
    public OleDbCommand Command
    {
        get
        {
            return this.insertCommand;
        }
    }

    internal AccessVersion Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }
}
