/*
 * Fills a parsed mail template with named values and turns the rendered text back into mail
 * messages, either one per Render call or one per data row. Each constructor loads the template
 * text, from an ASCII file or from a saved message, and parses it once with xkf; every render
 * reuses the result of parser.xke(). All values live in one shared TemplateContext: SetValue,
 * HasValue and RemoveValue work on its vot() collection, while the render methods call vov() with
 * no arguments, add values with vov(name, value) and write output through vou. The reader-based
 * methods first copy the reader into a DataTable and then take the table paths.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

internal sealed class MailTemplate
{
    private string templateText;
    private TemplateParser parser;
    private Hashtable values;
    /// <summary>
    /// One context shared by every method, so values given through SetValue and values added while
    /// rendering sit in the same place.
    /// </summary>
    private TemplateContext context;

    public MailTemplate(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName can not be empty.");
        }
        // FileMode.Open makes a missing file throw instead of creating one; the stream is disposed
        // right after ReadToEnd.
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            // Encoding.ASCII turns any byte above 127 into '?', so non-ASCII characters in the
            // template file do not survive loading.
            StreamReader streamReader = new StreamReader(fileStream, Encoding.ASCII);
            this.templateText = streamReader.ReadToEnd();
        }
        this.context = new TemplateContext();
        this.parser = TemplateParser.xkf("MessageTextTemplate", this.templateText, false);
    }

    public MailTemplate(MailMessage2 templateMessage)
    {
        if (templateMessage != null)
        {
            // A MessageException from saving the message is rethrown as UnsupportedFormatException
            // with the same message text and the original as inner exception.
            try
            {
                using (BufferStream buffer = new BufferStream())
                {
                    // The template is the message's whole saved form as text, read back from the
                    // in-memory buffer.
                    templateMessage.SaveTo(buffer);
                    this.templateText = buffer.ToString();
                }
                this.parser = TemplateParser.xkf("MessageTextTemplate", this.templateText, false);
                this.context = new TemplateContext();
                return;
            }
            catch (MessageException ex) { throw new UnsupportedFormatException(ex.Message, ex); }
        }
        // Reached only when templateMessage is null.
        throw new ArgumentNullException("templateMessageImpl");
    }

    public void SetValue(string name, TemplateValue value)
    {
        if (name != null)
        {
            if (name.Length <= 0)
            {
                throw new ArgumentException("name should not be empty.");
            }
            // The Contains check chooses between replacing and adding, so setting a name that is
            // already present overwrites its value instead of calling Add for an existing key.
            if (this.context.vot().Contains(name))
            {
                this.context.vot()[name] = value;
                return;
            }
            this.context.vot().Add(name, value);
            return;
        }
        throw new ArgumentNullException("name");
    }

    public bool HasValue(string name)
    {
        if (name != null)
        {
            if (name.Length > 0)
            {
                return this.context.vot().Contains(name);
            }
            throw new ArgumentException("name should not be empty.");
        }
        throw new ArgumentNullException("name");
    }

    public void RemoveValue(string name)
    {
        if (name != null)
        {
            if (name.Length > 0)
            {
                // Removing a name that is not present does nothing.
                if (this.context.vot().Contains(name))
                {
                    this.context.vot().Remove(name);
                }
                return;
            }
            throw new ArgumentException("name should not be empty.");
        }
        throw new ArgumentNullException("name");
    }

    private void AddMessageFields(MailMessage2 message)
    {
        // Adds nine values from the source message under fixed names that the template can refer
        // to.
        this.context.vov("Subject", message.Comments());
        this.context.vov("ReplyTo", message.To());
        this.context.vov("Bcc", message.Bcc());
        this.context.vov("Cc", message.__nef2d127de37b942baad06145());
        this.context.vov("To", message.Cc());
        this.context.vov("From", message.From());
        this.context.vov("Sender", message.ReplyTo());
        this.context.vov("TextBody", message.Body());
        this.context.vov("HtmlBody", message.HtmlBody());
    }

    public MailMessage2 Render(MailMessage2 source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        // Uses the same no-argument vov call as ResetContext before the message fields are added.
        this.context.vov();
        this.AddMessageFields(source);
        // 1024 is only a starting capacity; the builder grows as far as the rendered text needs.
        StringBuilder stringBuilder = new StringBuilder(1024);
        using (StringWriter stringWriter = new StringWriter(stringBuilder))
        {
            // Disposing the StringWriter leaves the StringBuilder's text in place, so the rendered
            // output can still be read afterwards.
            this.context.vou(stringWriter, this.parser.xke());
        }
        // The rendered text is read back as a new message through a StringBuilderStream over the
        // builder.
        return MailMessage2.__nef2d127de37b942baad06145(new StringBuilderStream(stringBuilder));
    }

    public void ResetContext()
    {
        this.context.vov();
    }

    /// <summary>
    /// Renders one message per row, in row order, with only the mapped columns visible: each
    /// mapping reads SourceColumn from the row and stores it under DataSetColumn, so a mapping from
    /// source "email" to "To" lets the template see that row's email value as To.
    /// </summary>
    public MessageCollection RenderTableMapped(DataTable table, DataColumnMappingCollection mappings)
    {
        if (table == null)
        {
            throw new ArgumentNullException("table");
        }
        // An empty table is rejected before the mappings are checked.
        if (table.Rows.Count <= 0)
        {
            throw new ArgumentException("table should not be empty.");
        }
        if (mappings == null)
        {
            throw new ArgumentNullException("mappings");
        }
        if (mappings.Count <= 0)
        {
            throw new ArgumentException("mappings should not be empty.");
        }
        // Only MessageException is translated; argument and data errors pass through unchanged,
        // and a failure on any row means no messages are returned.
        try
        {
            MessageCollection messages = new MessageCollection();
            StringBuilder stringBuilder = new StringBuilder(1024);
            foreach (DataRow dataRow in table.Rows)
            {
                // Resetting Length reuses one buffer; without it each message would also contain
                // the text of every earlier row.
                stringBuilder.Length = 0;
                // Each row starts with the same no-argument vov call that ResetContext makes,
                // before that row's values are added.
                this.context.vov();
                foreach (DataColumnMapping dataColumnMapping in mappings)
                {
                    this.context.vov(dataColumnMapping.DataSetColumn, dataRow[dataColumnMapping.SourceColumn]);
                }
                using (StringWriter stringWriter = new StringWriter(stringBuilder))
                {
                    this.context.vou(stringWriter, this.parser.xke());
                }
                messages.Add(MailMessage2.__nef2d127de37b942baad06145(new StringBuilderStream(stringBuilder)));
            }
            return messages;
        }
        catch (MessageException ex) { throw new UnsupportedFormatException(ex.Message, ex); }
    }

    /// <summary>
    /// Like RenderTableMapped, but every column is passed under its own ColumnName, with values
    /// read by ordinal.
    /// </summary>
    public MessageCollection RenderTable(DataTable table)
    {
        if (table == null)
        {
            throw new ArgumentNullException("table");
        }
        if (table.Rows.Count <= 0)
        {
            throw new ArgumentException("table should not be empty.");
        }
        try
        {
            MessageCollection messages = new MessageCollection();
            StringBuilder stringBuilder = new StringBuilder(1024);
            foreach (DataRow dataRow in table.Rows)
            {
                stringBuilder.Length = 0;
                this.context.vov();
                foreach (DataColumn dataColumn in table.Columns)
                {
                    this.context.vov(dataColumn.ColumnName, dataRow[dataColumn.Ordinal]);
                }
                using (StringWriter stringWriter = new StringWriter(stringBuilder))
                {
                    this.context.vou(stringWriter, this.parser.xke());
                }
                messages.Add(MailMessage2.__nef2d127de37b942baad06145(new StringBuilderStream(stringBuilder)));
            }
            return messages;
        }
        catch (MessageException ex) { throw new UnsupportedFormatException(ex.Message, ex); }
    }

    /// <summary>
    /// Same steps as RenderTableMapped, applied to a row collection that need not be a whole table.
    /// </summary>
    public MessageCollection RenderRowsMapped(DataRowCollection rows, DataColumnMappingCollection mappings)
    {
        if (rows == null)
        {
            throw new ArgumentNullException("rows");
        }
        if (rows.Count <= 0)
        {
            throw new ArgumentException("rows should not be empty.");
        }
        if (mappings == null)
        {
            throw new ArgumentNullException("mappings");
        }
        if (mappings.Count <= 0)
        {
            throw new ArgumentException("mappings should not be empty.");
        }
        try
        {
            MessageCollection messages = new MessageCollection();
            StringBuilder stringBuilder = new StringBuilder(1024);
            foreach (DataRow dataRow in rows)
            {
                stringBuilder.Length = 0;
                this.context.vov();
                foreach (DataColumnMapping dataColumnMapping in mappings)
                {
                    this.context.vov(dataColumnMapping.DataSetColumn, dataRow[dataColumnMapping.SourceColumn]);
                }
                using (StringWriter stringWriter = new StringWriter(stringBuilder))
                {
                    this.context.vou(stringWriter, this.parser.xke());
                }
                messages.Add(MailMessage2.__nef2d127de37b942baad06145(new StringBuilderStream(stringBuilder)));
            }
            return messages;
        }
        catch (MessageException ex) { throw new UnsupportedFormatException(ex.Message, ex); }
    }

    /// <summary>
    /// Column names come from each row's own Table, so rows taken from different tables can be
    /// rendered in one call.
    /// </summary>
    public MessageCollection RenderRows(DataRowCollection rows)
    {
        if (rows == null)
        {
            throw new ArgumentNullException("rows");
        }
        if (rows.Count <= 0)
        {
            throw new ArgumentException("rows should not be empty.");
        }
        try
        {
            MessageCollection messages = new MessageCollection();
            StringBuilder stringBuilder = new StringBuilder(1024);
            foreach (DataRow dataRow in rows)
            {
                stringBuilder.Length = 0;
                // A row without a parent table throws ArgumentException, which the
                // MessageException handler does not catch, and messages already built for earlier
                // rows are not returned.
                if (dataRow.Table != null)
                {
                    this.context.vov();
                    foreach (DataColumn dataColumn in dataRow.Table.Columns)
                    {
                        this.context.vov(dataColumn.ColumnName, dataRow[dataColumn.Ordinal]);
                    }
                    using (StringWriter stringWriter = new StringWriter(stringBuilder))
                    {
                        this.context.vou(stringWriter, this.parser.xke());
                    }
                    messages.Add(MailMessage2.__nef2d127de37b942baad06145(new StringBuilderStream(stringBuilder)));
                    continue;
                }
                throw new ArgumentException("datarow should have parent table");
            }
            return messages;
        }
        catch (MessageException ex) { throw new UnsupportedFormatException(ex.Message, ex); }
    }

    /// <summary>
    /// The reader is read to its end first; if it yields no rows, RenderTable throws "table should
    /// not be empty."
    /// </summary>
    public MessageCollection RenderReader(IDataReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        return this.RenderTable(this.ToDataTable(reader));
    }

    /// <summary>
    /// Mappings are checked before anything is read, so bad mappings leave the reader untouched.
    /// </summary>
    internal MessageCollection RenderReaderMapped(IDataReader reader, DataColumnMappingCollection mappings)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (mappings == null)
        {
            throw new ArgumentNullException("mappings");
        }
        if (mappings.Count <= 0)
        {
            throw new ArgumentException("mappings should not be empty.");
        }
        return this.RenderTableMapped(this.ToDataTable(reader), mappings);
    }

    /// <summary>
    /// Builds one column for each distinct ColumnName in the reader's schema and copies every row
    /// into it; for schema names Id, Email, Id the table gets columns Id and Email, and the second
    /// Id is skipped.
    /// </summary>
    private DataTable ToDataTable(IDataReader reader)
    {
        DataTable schemaTable = reader.GetSchemaTable();
        DataTable dataTable = new DataTable();
        // Holds the kept column names in schema order, and is later used to copy values by name.
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < schemaTable.Rows.Count; i++)
        {
            DataColumn dataColumn = new DataColumn();
            if (dataTable.Columns.Contains(schemaTable.Rows[i]["ColumnName"].ToString()))
            {
                continue;
            }
            dataColumn.ColumnName = schemaTable.Rows[i]["ColumnName"].ToString();
            // With Unique or AllowDBNull false taken from the schema, Rows.Add throws if the
            // reader returns a duplicate value or DBNull in such a column.
            dataColumn.Unique = Convert.ToBoolean(schemaTable.Rows[i]["IsUnique"]);
            dataColumn.AllowDBNull = Convert.ToBoolean(schemaTable.Rows[i]["AllowDBNull"]);
            dataColumn.ReadOnly = Convert.ToBoolean(schemaTable.Rows[i]["IsReadOnly"]);
            arrayList.Add(dataColumn.ColumnName);
            dataTable.Columns.Add(dataColumn);
        }
        // Reads until Read returns false, leaving the reader consumed but not closed.
        while (reader.Read())
        {
            DataRow dataRow = dataTable.NewRow();
            for (int j = 0; j < arrayList.Count; j++)
            {
                // Values are copied by column name, not by position.
                dataRow[(string)arrayList[j]] = reader[(string)arrayList[j]];
            }
            dataTable.Rows.Add(dataRow);
        }
        return dataTable;
    }
}
