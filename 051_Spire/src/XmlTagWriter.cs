/// <summary>
/// Writes XML tag text through the base writer, building each piece in one reused StringBuilder
/// whose Length is reset to zero first. WriteStartElement with closeTag false leaves the tag open
/// for WriteCloseTag to finish with '&gt;' or '/&gt;'. The AndFlush variants follow the tag with
/// the base WriteBlankLine.
/// </summary>
internal class XmlTagWriter : TextExportWriter
{
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public XmlTagWriter(Spire.DataExport.Common.ExportBase export, System.IO.Stream stream, System.IO.TextWriter writer) : base(export, stream, writer) { }

    public void WriteStartElement(string tagName, string attributes, bool closeTag)
    {
        builder.Length = 0;
        builder.Append('<');
        builder.Append(tagName);
        // The attributes go after a space only when non-empty, so a null or empty string gives
        // just '<name'.
        if (attributes != null && attributes.Length > 0)
        {
            builder.Append(' ');
            builder.Append(attributes);
        }
        if (closeTag)
        {
            builder.Append('>');
        }
        Write(builder.ToString());
    }

    public void WriteOpenTag(string tagName, string attributes)
    {
        WriteStartElement(tagName, attributes, true);
    }

    /// <summary>
    /// hasContent false gives '/&gt;', true gives '&gt;'; '&lt;row a="1"' followed by false becomes
    /// '&lt;row a="1"/&gt;'.
    /// </summary>
    public void WriteCloseTag(bool hasContent)
    {
        builder.Length = 0;
        if (!hasContent)
        {
            builder.Append('/');
        }
        builder.Append('>');
        Write(builder.ToString());
    }

    public void WriteClosingTag(string tagName)
    {
        builder.Length = 0;
        builder.Append('<');
        builder.Append('/');
        builder.Append(tagName);
        builder.Append('>');
        Write(builder.ToString());
    }

    public void WriteEmptyElement(string tagName, string attributes)
    {
        builder.Length = 0;
        builder.Append('<');
        builder.Append(tagName);
        // The space is written even when attributes are empty, so ("br", "") gives '<br />'.
        builder.Append(' ');
        builder.Append(attributes);
        builder.Append('/');
        builder.Append('>');
        Write(builder.ToString());
    }

    public void WriteElementAndFlush(string tagName, string attributes)
    {
        WriteOpenTag(tagName, attributes);
        WriteBlankLine();
    }

    public void WriteClosingTagAndFlush(string tagName)
    {
        WriteClosingTag(tagName);
        WriteBlankLine();
    }

    public void WriteEmptyElementAndFlush(string tagName, string attributes)
    {
        WriteEmptyElement(tagName, attributes);
        WriteBlankLine();
    }
}
