using System.Text;
using WelriTec;

/// <summary>
/// Writes the mail merge data source settings and its recipient records.
/// </summary>
internal class MailMergeWriter : MailMergeWriterBase
{
    /// <summary>
    /// The writer that receives the mail merge elements.
    /// </summary>
    private ElementWriter writer;

    /// <summary>
    /// Prepares the writer for the given settings and document state.
    /// </summary>
    /// <param name="settings">The mail merge settings to write.</param>
    /// <param name="state">The document state that supplies the element writer.</param>
    internal void Initialize(OdsoSettings settings, DocumentState state)
    {
        writer = state.GetWriter();

        base.Initialize(settings, state);
    }
    #region manipulators

    protected override void WriteAuthor(string value)
    {
        writer.WriteStringElement(OdsoColumn.Address, value);
    }
    #endregion

    #region Accessors

    protected override void WriteBody(string value)
    {
        writer.WriteStringElement(OdsoColumn.DataType, value);
    }

    protected override void WriteTitle(string value)
    {
        writer.WriteStringElement(OdsoColumn.Name, value);
    }
    #endregion
    protected override void WriteRecipients(MergeSource source)
    {
        writer.WriteStringElement(OdsoColumn.Formatting, MailMergeEnumConverter.DataSourceTypeToText(source.GetDataSourceType(), false));
        if (source.HasHeaderRow())
        {
            writer.WriteIntElement(OdsoColumn.DefaultFormatting, 1);
        }
    }
    protected override void WriteMergeRecords(MergeSource source)
    {
        var recipients = source.GetRecipients();

        foreach (OdsoRecipientData recipient in recipients)
        {
            writer.WriteStartElement(OdsoColumn.Next);
            if (!recipient.Active)
            {
                writer.WriteIntElement(OdsoColumn.Start, 0);
            }
            writer.WriteIntElement(OdsoColumn.Value, recipient.Column, 0);
            writer.WriteIntElement(OdsoColumn.Value, recipient.Hash, 0);

            var value = recipient.UniqueTag;
            if (value != null)
            {
                writer.WriteStringElement(OdsoColumn.Value, Encoding.Unicode.GetString(value, 0, value.Length));
            }

            writer.WriteEndElement();
        }
    }
}
