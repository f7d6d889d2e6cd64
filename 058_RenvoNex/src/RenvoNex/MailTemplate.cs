/*
 * Fills a text template with named field values to produce mail messages. The template text comes
 * from a file or from an existing message written to a buffer, and is parsed once into a section
 * whose items drive every render. Each build method clears the shared field bag and fills it from
 * a source message, a data row or an IDataReader. It then renders the section items through a
 * StringWriter into a StringBuilder and loads the result back with MailMessage2.DetectAndLoad.
 * Reader input is first copied into a DataTable so it takes the same per-row path as table input.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Collections;

namespace RenvoNex
{
    /// <summary>
    /// Holds one parsed template and one field bag, both reused across every build call on the
    /// instance.
    /// </summary>
    internal sealed class MailTemplate
    {
        #region Fields (3)

        /// <summary>
        /// Raw template text; after construction only the parsed section is read by the build
        /// methods.
        /// </summary>
        private string templateText;
        /// <summary>
        /// Parsed form of templateText; its Items are what every Render call walks.
        /// </summary>
        private ConfigSection section;
        /// <summary>
        /// Single name-to-value store shared by SetField, ContainsField, RemoveField and all build
        /// methods; each build clears it, so during rendering it holds only the values for the
        /// message or row being built.
        /// </summary>
        private FieldBag fields;

        #endregion Fields

        #region Constructors (2)

        //得到文件内容
        public MailTemplate(string fileName)
        {
            // Null and empty paths are both rejected with ArgumentException before FileStream is
            // reached.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName can not be empty.");
            }

            // Opens read-only while letting other readers share the file; open failures such as a
            // missing file propagate unchanged.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The file bytes are decoded as ASCII.
                StreamReader streamReader = new StreamReader(fileStream, Encoding.ASCII);
                templateText = streamReader.ReadToEnd();
            }
           
            fields = new FieldBag();
            // Parse failures on this path propagate as thrown by ParseStrict, with no translation.
            section = ConfigSection.ParseStrict("MessageTextTemplate", templateText, false);
        }

        /// <summary>
        /// Uses an existing message as the template by writing it into a buffer and parsing that
        /// text.
        /// </summary>
        public MailTemplate(MailMessage2 templateMessage)
        {
            if (templateMessage == null)
                throw new ArgumentNullException("templateMessageImpl");
            // Only TemplateException is translated into UnsupportedFormatException; other failures
            // from writing or parsing pass through.
            try
            {
                using (StringBuffer stream = new StringBuffer())
                {
                    templateMessage.WriteStream(stream);
                    templateText = stream.ToString();
                }
                section = ConfigSection.ParseStrict("MessageTextTemplate", templateText, false);
                fields = new FieldBag();
            }
            catch (TemplateException ex)
            {
                throw new UnsupportedFormatException(ex.Message, ex);
            }
        }
        #endregion Constructors

        #region Methods (13)

        /// <summary>
        /// Copies a fixed set of parts of the message into the bag under the key names shown;
        /// BuildMessage calls it right after clearing the bag.
        /// </summary>
        private void LoadMessageFields(MailMessage2 message)
        {
            fields.SetValue("Subject", message.GetTasks());
            fields.SetValue("ReplyTo", message.CcAddresses());
            fields.SetValue("Bcc", message.ToAddresses());
            fields.SetValue("Cc", message.Cc());
            fields.SetValue("To", message.BccAddresses());
            fields.SetValue("From", message.From());
            fields.SetValue("Sender", message.To());
            fields.SetValue("TextBody", message.GetSession());
            fields.SetValue("HtmlBody", message.HtmlBody());
        }

        /// <summary>
        /// Adds or overwrites one value; BuildMessage and the table, row and reader builds clear
        /// the bag before filling it, so values stored here do not reach their output.
        /// </summary>
        public void SetField(string name, ServiceCallback value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            else if (name.Length <= 0)
                throw new ArgumentException(
                    "name should not be empty.");

            // The Contains check means an existing name is overwritten through the indexer instead
            // of being added a second time.
            if (!fields.GetValues().Contains(name))
            {
                fields.GetValues().Add(name, value);
            }
            else
            {
                fields.GetValues()[name] = value;
            }
        }

        /// <summary>
        /// Applies the same null and empty checks as SetField before the lookup.
        /// </summary>
        public bool ContainsField(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            else if (name.Length <= 0)
                throw new ArgumentException(
                    "name should not be empty.");

            return fields.GetValues().Contains(name);
        }

        /// <summary>
        /// Removing a name that is not present does nothing because of the Contains guard.
        /// </summary>
        public void RemoveField(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            else if (name.Length <= 0)
                throw new ArgumentException(
                    "name should not be empty.");

            if (fields.GetValues().Contains(name))
                fields.GetValues().Remove(name);
        }

        /// <summary>
        /// Builds one message whose fields come from the source message, rendered through the
        /// parsed template.
        /// </summary>
        public MailMessage2 BuildMessage(MailMessage2 source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // Clearing first keeps values from an earlier build or from SetField out of this
            // message.
            fields.Clear();
            LoadMessageFields(source);

            // 1024 is only the starting capacity; the builder grows as needed.
            StringBuilder stringBuilder = new StringBuilder(1024);
            using (StringWriter writer = new StringWriter(stringBuilder))
            {
                // The writer is disposed before the builder is wrapped, so rendering has finished
                // when DetectAndLoad reads it.
                fields.Render(writer, section.Items);
            }

            // A TemplateException from rendering or loading is not translated here, unlike the
            // table and row builders.
            return MailMessage2.DetectAndLoad(new StringBuilderStream(stringBuilder));
        }

        public void ResetFields()
        {
            fields.Clear();
        }

        #region ApplyTemplate: DataTable
        /// <summary>
        /// Produces one message per table row, in row order; each mapping takes row[SourceColumn]
        /// and stores it under DataSetColumn, so a mapping with SourceColumn "mail" and
        /// DataSetColumn "To" puts that row's mail value in field "To".
        /// </summary>
        public LockedCollection BuildFromTableWithMappings(DataTable table, DataColumnMappingCollection mappings)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // An empty table is rejected instead of yielding an empty collection.
            if (table.Rows.Count <= 0)
            {
                throw new ArgumentException(
                    "table should not be empty.");
            }

            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }
            else if (mappings.Count <= 0)
            {
                throw new ArgumentException(
                    "mappings should not be empty.");
            }

            LockedCollection messages = new LockedCollection();
            try
            {
                StringBuilder stringBuilder = new StringBuilder(1024);
                foreach (DataRow dataRow in table.Rows)
                {
                    // Resetting the length reuses one builder, so each row's render starts from
                    // empty text.
                    stringBuilder.Length = 0;
                    // Cleared per row so a field set by one row cannot show up in the next row's
                    // message.
                    fields.Clear();

                    // Walks the mappings with an explicit enumerator and disposes it in finally if
                    // it is disposable, as foreach would.
                    IEnumerator enumerator = mappings.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DataColumnMapping dataColumnMapping
                                = (DataColumnMapping)enumerator.Current;

                            // The DataRow string indexer throws ArgumentException for an unknown
                            // SourceColumn; that is outside the TemplateException catch and
                            // propagates as is.
                            fields.SetValue(
                                dataColumnMapping.DataSetColumn,
                                dataRow[dataColumnMapping.SourceColumn]);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        fields.Render(writer, section.Items);
                    }

                    messages.Add(
                        MailMessage2.DetectAndLoad(new StringBuilderStream(stringBuilder)));
                }
            }
            catch (TemplateException ex)
            {
                // Template errors from any row abort the whole batch; messages built for earlier
                // rows are not returned.
                throw new UnsupportedFormatException(ex.Message, ex);
            }
            return messages;
        }

        //DataTable
        public LockedCollection BuildFromTable(DataTable table)
        {
            // Maps every column one to one: the field name is the ColumnName and the value is read
            // by ordinal, so columns To and Subject become fields To and Subject.
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (table.Rows.Count <= 0)
            {
                throw new ArgumentException(
                    "table should not be empty.");
            }

            LockedCollection messages = new LockedCollection();
            try
            {
                StringBuilder stringBuilder = new StringBuilder(1024);
                foreach (DataRow dataRow in table.Rows)
                {
                    stringBuilder.Length = 0;
                    fields.Clear();

                    // Column order from table.Columns decides the order of SetValue calls for each
                    // row.
                    IEnumerator enumerator = table.Columns.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DataColumn dataColumn = (DataColumn)enumerator.Current;

                            fields.SetValue(
                                dataColumn.ColumnName,
                                dataRow[dataColumn.Ordinal]);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        fields.Render(writer, section.Items);
                    }

                    messages.Add(
                        MailMessage2.DetectAndLoad(new StringBuilderStream(stringBuilder)));
                }
            }
            catch (TemplateException ex)
            {
                throw new UnsupportedFormatException(ex.Message, ex);
            }
            return messages;
        }

        #endregion ApplyTemplate

        #region ApplyTemplate: DataRowCollection
        /// <summary>
        /// Same per-row mapping logic as the table overload, applied to a row collection directly.
        /// </summary>
        public LockedCollection BuildFromRowsWithMappings(DataRowCollection rows, DataColumnMappingCollection mappings)
        {
            if (rows == null)
            {
                throw new ArgumentNullException("rows");
            }

            if (rows.Count <= 0)
            {
                throw new ArgumentException(
                    "rows should not be empty.");
            }

            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }
            else if (mappings.Count <= 0)
            {
                throw new ArgumentException(
                    "mappings should not be empty.");
            }

            LockedCollection messages = new LockedCollection();
            try
            {
                StringBuilder stringBuilder = new StringBuilder(1024);
                // Rows are rendered in collection order, giving one message per row.
                foreach (DataRow dataRow in rows)
                {
                    stringBuilder.Length = 0;
                    fields.Clear();

                    IEnumerator enumerator = mappings.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DataColumnMapping dataColumnMapping
                                = (DataColumnMapping)enumerator.Current;

                            fields.SetValue(
                                dataColumnMapping.DataSetColumn,
                                dataRow[dataColumnMapping.SourceColumn]);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        fields.Render(writer, section.Items);
                    }

                    messages.Add(
                        MailMessage2.DetectAndLoad(new StringBuilderStream(stringBuilder)));
                }
            }
            catch (TemplateException ex)
            {
                throw new UnsupportedFormatException(ex.Message, ex);
            }
            return messages;
        }

        //DataRow Collection
        public LockedCollection BuildFromRows(DataRowCollection rows)
        {
            // Each row contributes the columns of its own parent table, so every field name comes
            // from that row's table schema.
            if (rows == null)
            {
                throw new ArgumentNullException("rows");
            }

            if (rows.Count <= 0)
            {
                throw new ArgumentException(
                    "rows should not be empty.");
            }

            LockedCollection messages = new LockedCollection();
            try
            {
                StringBuilder stringBuilder = new StringBuilder(1024);
                foreach (DataRow dataRow in rows)
                {
                    stringBuilder.Length = 0;
                    // A row without a parent table has no columns to map and is rejected with
                    // ArgumentException, which is not wrapped.
                    if (dataRow.Table == null)
                        throw new ArgumentException("datarow should have parent table");
                    fields.Clear();

                    IEnumerator enumerator = dataRow.Table.Columns.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DataColumn dataColumn = (DataColumn)enumerator.Current;

                            fields.SetValue(
                                dataColumn.ColumnName,
                                dataRow[dataColumn.Ordinal]);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        fields.Render(writer, section.Items);
                    }

                    messages.Add(
                        MailMessage2.DetectAndLoad(new StringBuilderStream(stringBuilder)));
                }
            }
            catch (TemplateException ex)
            {
                throw new UnsupportedFormatException(ex.Message, ex);
            }
            return messages;
        }

        #endregion ApplyTemplate

        #region ApplyTemplate: IDataReader
        /// <summary>
        /// The reader is read to the end into a DataTable first; a reader with no rows ends in the
        /// "table should not be empty" ArgumentException from BuildFromTable.
        /// </summary>
        public LockedCollection BuildFromReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            return BuildFromTable(ReadToTable(reader));
        }

        /// <summary>
        /// Mappings are checked before ReadToTable runs, so invalid mappings throw without the
        /// reader being advanced.
        /// </summary>
        internal LockedCollection BuildFromReaderWithMappings(IDataReader reader, DataColumnMappingCollection mappings)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }
            else if (mappings.Count <= 0)
            {
                throw new ArgumentException(
                    "mappings should not be empty.");
            }
            return BuildFromTableWithMappings(ReadToTable(reader), mappings);
        }
        #endregion ApplyTemplate

        /// <summary>
        /// Copies a reader's schema and all remaining rows into a new DataTable, using the schema
        /// table's ColumnName, IsUnique, AllowDBNull and IsReadOnly values.
        /// </summary>
        private DataTable ReadToTable(IDataReader reader)
        {
            DataTable dataTable1 = reader.GetSchemaTable();
            DataTable dataTable2 = new DataTable();
            ArrayList arrayList = new ArrayList();
            // The schema table has one row per result column, in result order.
            for (int index = 0; index < dataTable1.Rows.Count; ++index)
            {
                DataColumn dataColumn = new DataColumn();
                // A repeated column name is skipped, so only its first occurrence becomes a table
                // column; the DataColumn created above is then left unused.
                if (dataTable2.Columns.Contains(dataTable1.Rows[index]["ColumnName"].ToString()))
                    continue;
                dataColumn.ColumnName = dataTable1.Rows[index]["ColumnName"].ToString();
                // With Unique set from IsUnique, a repeated value in such a column makes Rows.Add
                // throw a ConstraintException while copying.
                dataColumn.Unique = Convert.ToBoolean(dataTable1.Rows[index]["IsUnique"]);
                dataColumn.AllowDBNull = Convert.ToBoolean(dataTable1.Rows[index]["AllowDBNull"]);
                dataColumn.ReadOnly = Convert.ToBoolean(dataTable1.Rows[index]["IsReadOnly"]);
                // The list keeps the kept column names in order, so the copy loop touches exactly
                // the columns added to the table.
                arrayList.Add((object)dataColumn.ColumnName);
                dataTable2.Columns.Add(dataColumn);
            }
            // Reads until the reader is exhausted, copying each value by column name into a new
            // row.
            while (reader.Read())
            {
                DataRow dataRow = dataTable2.NewRow();
                for (int index = 0; index < arrayList.Count; ++index)
                    dataRow[(string)arrayList[index]] = reader[(string)arrayList[index]];
                dataTable2.Rows.Add(dataRow);
            }
            // If the reader had no rows, the table has columns but no rows.
            return dataTable2;
        }
        #endregion Methods
    }
}
