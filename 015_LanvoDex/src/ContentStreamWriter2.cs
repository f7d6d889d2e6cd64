/*
 * Wraps an sprᵻ builder in a chainable writer: each Write method appends to the builder and
 * returns this, so calls can be strung together. Finish appends closing text and returns the
 * builder rather than the writer, so it ends the chain.
 */
using LanvoDex.Actions;

internal class ContentStreamWriter2
{
	private sprᵻ builder;

	public ContentStreamWriter2(sprᵻ builder)
	{
		this.builder = builder;
	}

	/// <summary>
	/// Write and WriteFormat pass straight through to the builder; most other methods wrap their
	/// value in fixed text.
	/// </summary>
	public ContentStreamWriter2 Write(string text)
	{
		builder.Append(text);
		return this;
	}

	public ContentStreamWriter2 WriteFormat(string format, params object[] args)
	{
		builder.AppendFormat(format, args);
		return this;
	}

	public ContentStreamWriter2 WriteLine()
	{
		int key = 12;
		// The builder's wrapped flag is set before the line text is appended.
		builder.SetWrapped(true);
		Write(PdfNamedAction.b("", key));
		return this;
	}

	public sprᵻ Finish()
	{
		int key = 13;
		Write(PdfNamedAction.b("", key));
		return builder;
	}

	public ContentStreamWriter2 WriteObject(Color2 color)
	{
		int key = 11;
		// The colour sits between a prefix and a suffix, both taken from PdfNamedAction.b with the
		// same key, and its rendering is left to the builder's AppendColor.
		builder.Append(PdfNamedAction.b("", key)).AppendColor(color).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteObjectLine(Color2 color)
	{
		int key = 13;
		builder.Append(PdfNamedAction.b("", key)).AppendColor(color).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteEntry(string text)
	{
		int key = 16;
		builder.Append(PdfNamedAction.b("", key)).Append(PdfNamedAction.b("", key)).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteNumber(float value)
	{
		int key = 15;
		// The float goes through AppendNumber, so how it is formatted is up to sprᵻ.
		builder.Append(PdfNamedAction.b("", key)).AppendNumber(value).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteName(string text)
	{
		int key = 13;
		// The text is appended as given, with no escaping by this writer.
		builder.Append(PdfNamedAction.b("", key)).Append(text).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteText(string text)
	{
		int key = 11;
		builder.Append(PdfNamedAction.b("", key)).Append(text).Append(PdfNamedAction.b("", key));
		return this;
	}

	public ContentStreamWriter2 WriteLiteral(string text)
	{
		int key = 13;
		builder.Append(PdfNamedAction.b("", key)).Append(text).Append(PdfNamedAction.b("", key));
		return this;
	}
}
