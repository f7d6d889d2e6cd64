/// <summary>
/// Wraps a ContentStreamWriter so that output can be built by chaining calls. Each Write method
/// appends to the wrapped writer and returns this same FluentWriter. Most of them frame their value
/// with strings from PdfNamedAction.b: WriteObject, WriteNumber, WriteName, WriteString and
/// WriteRaw put the same string before and after the value. Finish appends one last string and
/// returns the wrapped writer, which ends the chain.
/// </summary>
internal class FluentWriter {
    private ContentStreamWriter writer;
	public FluentWriter(ContentStreamWriter contentWriter)
	{
		writer = contentWriter;
	}
	public FluentWriter Write(string text)
	{
        writer.Append(text);
        return this;
    }
    public FluentWriter WriteFormat(string format, params object[] args)
    {
		writer.AppendFormat(format, args);
		return this;
    }
    public FluentWriter EndLine()
    {
        int num = 1;
        // The separator goes out before the line-ending string, so a line ends with the separator
        // followed by the string for key 1.
        writer.AppendSeparator(true);
        Write(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public ContentStreamWriter Finish()
    {
        // The returned writer is the same instance this wrapper keeps appending to, so calls made
        // on the FluentWriter after Finish still go into that output.
        int num = 17;
        Write(LanvoDex.Actions.PdfNamedAction.b("", num));
        return writer;
    }
    public FluentWriter WriteObject(ArgbColor color)
    {
        int num = 11;
        // The color goes out through AppendVector, so its component layout is decided by
        // ContentStreamWriter, not here.
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).AppendVector(color).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public FluentWriter WriteObjectLine(ArgbColor color)
    {
        int num = 16;
        // The key 16 used here is the same key WriteName uses, so both methods frame their values
        // with the same string.
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).AppendVector(color).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
	public FluentWriter WriteMarker(string text)
	{
        int num = 9;
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public FluentWriter WriteNumber(float value)
    {
        int num = 7;
        // AppendNumber decides how the float is formatted; this method only adds the framing
        // string on each side.
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).AppendNumber(value).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public FluentWriter WriteName(string text)
    {
        int num = 16;
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(text).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public FluentWriter WriteString(string text)
    {
        int num = 8;
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(text).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
    public FluentWriter WriteRaw(string text)
    {
        int num = 12;
        writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num)).Append(text).Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        return this;
    }
}
