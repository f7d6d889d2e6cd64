using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

/// <summary>
/// A Content-Disposition header value; the two standard disposition types are named here.
/// </summary>
internal sealed partial class ContentDisposition {
    public const string Attachment = "attachment";
    public const string Inline = "inline";

    internal ContentDisposition() {
    }
}
// The mail-merge template (MailTemplate over the template engine SectionNode/NodeList/NamedNode...) is outside the build: no program and no job path uses it, and its node bases (ConfigNode, RangeBase, Element, CollectionItem) are in no copy.
#if RENVONEX_TEMPLATES
/// <summary>
/// Turns one parsed template into one message per data row. Each row's values are bound by field
/// name, rendered to text, then loaded back as a message.
/// </summary>
internal sealed class MailTemplate {
    private string templateText;
    private SectionNode root;
    private System.Collections.Hashtable values;
    private TemplateContext context;
    public MailTemplate(string fileName) {
        if (string.IsNullOrEmpty(fileName)) throw new ArgumentException("fileName can not be empty.");

        // FileMode.Open throws if the file does not exist. The text is read as ASCII, so bytes
        // above 127 do not survive unchanged.
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        using (StreamReader reader = new StreamReader(stream, Encoding.ASCII)) {
            templateText = reader.ReadToEnd();
        }

        context = new TemplateContext();
        // The template is parsed once here, and every later build renders from this same tree.
        root = SectionNode.Parse("MessageTextTemplate", templateText, false);
    }

    public MailTemplate(EmailMessage message) {
        if (message == null) throw new System.ArgumentNullException("templateMessageImpl");

        // Save and parse failures from the message layer come out as UnsupportedFormatException,
        // so callers see one exception type for a bad template.
        try {
            using (StreamBuffer buffer = new StreamBuffer()) {
                message.SaveTo(buffer);
                templateText = buffer.ToString();
            }

            root = SectionNode.Parse("MessageTextTemplate", templateText, false);
            context = new TemplateContext();
        } catch (MessageException ex) {
            throw new UnsupportedFormatException(ex.Message, ex);
        }
    }

    public void SetValue(string name, TemplateValue value) {
        if (name == null) throw new ArgumentNullException("name");
        if (name.Length <= 0) throw new System.ArgumentException("name should not be empty.");

        // Checking first means setting an existing name overwrites it. Calling Add on a key that
        // is already present would throw.
        if (context.GetValues().Contains(name)) {
            context.GetValues()[name] = value;
        } else {
            context.GetValues().Add(name, value);
        }
    }
    public bool ContainsKey(string name) {
        if (name == null) throw new System.ArgumentNullException("name");
        if (name.Length <= 0) throw new System.ArgumentException("name should not be empty.");

        return context.GetValues().Contains(name);
    }

    public void RemoveValue(string name) {
        if (name == null) throw new System.ArgumentNullException("name");
        if (name.Length <= 0) throw new System.ArgumentException("name should not be empty.");

        // Removing a name that was never set is allowed and does nothing.
        if (context.GetValues().Contains(name)) {
            context.GetValues().Remove(name);
        }
    }

    private void BindMessageFields(EmailMessage message) {
        context.SetValue("Subject", message.GetMessageId());
        context.SetValue("ReplyTo", message.GetToCollection());
        context.SetValue("Bcc", message.GetBcc());
        context.SetValue("Cc", message.GetCcField());
        context.SetValue("To", message.GetCc());
        context.SetValue("From", message.GetSender());
        context.SetValue("Sender", message.GetReplyTo());
        context.SetValue("TextBody", message.GetBody());
        context.SetValue("HtmlBody", message.GetHtmlBody());
    }
    public void StartRow() {
        context.ClearValues();
    }

    public EntryCollection BuildMappedMessagesFromTable(System.Data.DataTable table, System.Data.Common.DataColumnMappingCollection mappings)
    {
        if (table == null) throw new System.ArgumentNullException("table");
        // An empty table is rejected rather than returning an empty collection.
        if (table.Rows.Count <= 0) throw new System.ArgumentException("table should not be empty.");

        if (mappings == null) throw new System.ArgumentNullException("mappings");
        if (mappings.Count <= 0) throw new System.ArgumentException("mappings should not be empty.");

        EntryCollection retValue = new EntryCollection();

        try
        {
            // One buffer is reused for every row. Its length is reset at the top of each pass, so
            // a row's text never follows the previous row's.
            StringBuilder ttt = new StringBuilder(1024);

            foreach (DataRow row in table.Rows)
            {
                ttt.Length = 0;
                // Values are cleared before binding each row, so a field missing from this row is
                // not filled from an earlier one.
                context.ClearValues();

                foreach (DataColumnMapping col in mappings)
                {
                    // DataSetColumn names the template field and SourceColumn names the row
                    // column. A source column the row does not have makes the indexer throw.
                    context.SetValue(col.DataSetColumn, row[col.SourceColumn]);
                }

                // The writer is disposed before the text is loaded. That happens after the whole
                // row is rendered into the buffer.
                using (System.IO.StringWriter writer = new StringWriter(ttt))
                {
                    context.Render(writer, root.Entries);
                }

                // Each rendered row is parsed as a complete message. If the parse fails, the whole
                // batch stops and no partial collection is returned.
                retValue.Add(EmailMessage.Load(new StringBuilderStream(ttt)));
            }

            return retValue;
        }
        catch (MessageException ex)
        {
            throw new UnsupportedFormatException(ex.Message, ex);
        }
    }
    public EntryCollection BuildMessagesFromTable(System.Data.DataTable table)
    {
        if (table == null) throw new System.ArgumentNullException("table");
        if (table.Rows.Count <= 0) throw new System.ArgumentException("table should not be empty.");

        EntryCollection retValue = new EntryCollection();

        try
        {
            StringBuilder ttt = new StringBuilder(1024);

            foreach (DataRow row in table.Rows)
            {
                ttt.Length = 0;
                context.ClearValues();

                foreach (DataColumn col in table.Columns)
                {
                    // With no mappings, every column is bound under its own column name.
                    context.SetValue(col.ColumnName, row[col.Ordinal]);
                }

                using (System.IO.StringWriter writer = new StringWriter(ttt))
                {
                    context.Render(writer, root.Entries);
                }

                retValue.Add(EmailMessage.Load(new StringBuilderStream(ttt)));
            }

            return retValue;
        }
        catch (MessageException ex)
        {
            throw new UnsupportedFormatException(ex.Message, ex);
        }
    }

    public EntryCollection BuildMappedMessagesFromRows(System.Data.DataRowCollection rows, System.Data.Common.DataColumnMappingCollection mappings)
    {
        if (rows == null) throw new System.ArgumentNullException("rows");
        if (rows.Count <= 0) throw new System.ArgumentException("rows should not be empty.");

        if (mappings == null) throw new System.ArgumentNullException("mappings");
        if (mappings.Count <= 0) throw new System.ArgumentException("mappings should not be empty.");

        EntryCollection retValue = new EntryCollection();

        try
        {
            StringBuilder ttt = new StringBuilder(1024);

            foreach (DataRow row in rows)
            {
                ttt.Length = 0;
                context.ClearValues();

                foreach (DataColumnMapping col in mappings)
                {
                    context.SetValue(col.DataSetColumn, row[col.SourceColumn]);
                }

                using (System.IO.StringWriter writer = new StringWriter(ttt))
                {
                    context.Render(writer, root.Entries);
                }

                retValue.Add(EmailMessage.Load(new StringBuilderStream(ttt)));
            }

            return retValue;
        }
        catch (MessageException ex)
        {
            throw new UnsupportedFormatException(ex.Message, ex);
        }
    }

    public EntryCollection BuildMessagesFromRows(System.Data.DataRowCollection rows)
    {
        if (rows == null) throw new System.ArgumentNullException("rows");
        if (rows.Count <= 0) throw new System.ArgumentException("rows should not be empty.");

        EntryCollection retValue = new EntryCollection();

        try
        {
            StringBuilder ttt = new StringBuilder(1024);

            foreach (DataRow row in rows)
            {
                ttt.Length = 0;
                // The rows are bound through the parent table's columns, so a detached row cannot
                // be processed.
                if (row.Table == null) throw new System.ArgumentException("datarow should have parent table");

                context.ClearValues();

                foreach (DataColumn col in row.Table.Columns)
                {
                    context.SetValue(col.ColumnName, row[col.Ordinal]);
                }

                using (System.IO.StringWriter writer = new StringWriter(ttt))
                {
                    context.Render(writer, root.Entries);
                }

                retValue.Add(EmailMessage.Load(new StringBuilderStream(ttt)));
            }

            return retValue;
        }
        catch (MessageException ex)
        {
            throw new UnsupportedFormatException(ex.Message, ex);
        }
    }

    public EntryCollection BuildMessagesFromReader(System.Data.IDataReader reader)
    {
        if (reader == null) throw new System.ArgumentNullException("reader");

        // A reader with no rows yields an empty table, which the table overload then rejects with
        // ArgumentException.
        return BuildMessagesFromTable(ReadTable(reader));
    }

    internal EntryCollection BuildMappedMessagesFromReader(System.Data.IDataReader reader, System.Data.Common.DataColumnMappingCollection mappings)
    {
        if (reader == null) throw new System.ArgumentNullException("reader");

        if (mappings == null) throw new System.ArgumentNullException("mappings");
        if (mappings.Count <= 0) throw new System.ArgumentException("mappings should not be empty.");

        return BuildMappedMessagesFromTable(ReadTable(reader), mappings);
    }

    /// <summary>
    /// Copies the whole reader into memory, building the columns from its schema table.
    /// </summary>
    private System.Data.DataTable ReadTable(System.Data.IDataReader reader)
    {
        DataTable dtSchema = reader.GetSchemaTable();

        DataTable ttt = new DataTable();
        ArrayList ggg = new ArrayList();
        DataColumn column;

        for (int i = 0; i < dtSchema.Rows.Count; i++)
        {
            column = new DataColumn();
            // When two columns share a name, only the first is kept. The later ones are skipped
            // and never copied.
            if (ttt.Columns.Contains(dtSchema.Rows[i]["ColumnName"].ToString()))
                continue;

            column.ColumnName = dtSchema.Rows[i]["ColumnName"].ToString();
            // The schema flags are carried over. A reader row that breaks a unique or non-null
            // column makes Rows.Add throw.
            column.Unique = Convert.ToBoolean(dtSchema.Rows[i]["IsUnique"]);
            column.AllowDBNull = Convert.ToBoolean(dtSchema.Rows[i]["AllowDBNull"]);
            column.ReadOnly = Convert.ToBoolean(dtSchema.Rows[i]["IsReadOnly"]);
            ggg.Add(column.ColumnName);
            ttt.Columns.Add(column);
        }

        while (reader.Read())
        {
            DataRow newRow;

            newRow = ttt.NewRow();

            for (int column_index = 0; column_index < ggg.Count; column_index++)
                newRow[(string)ggg[column_index]] = reader[(string)ggg[column_index]];

            ttt.Rows.Add(newRow);
        }

        return ttt;
    }
};
#endif
