using System;

/// <summary>
/// The HTML -> HTML converter of ParserOptions.ParseStream (the HTML source read back as HTML) and of StreamChannel (its
/// header/footer text written into the document being produced). No copy holds it (the twin HeaderFooterWriter's
/// HtmlTokenizer neither); written from its callers in the plainest form: the tokens of the
/// source (BufferedReader, or the Tokenizer over it) are passed through to the HTML writer DecoderContext - start tags with
/// their attributes, end tags, text. Tags and attributes without a known name (DecoderContext can only write named ids)
/// are left out, their text is kept. The argument after the source and writer says the text goes into a document another
/// writer finishes (StreamChannel: true); otherwise the writer is finished at the end of the input. The other settings
/// (partial output, strict mode, callback, raw text, footer, whitespace, line limits, errors) are not used by this form.
/// </summary>
internal class Parser : ParseResult, IDisposable
{
	private SourceNode source;

	private readonly DecoderContext context;

	private readonly bool embedded;

	private bool finished;

	private readonly char[] buffer = new char[1024];

	internal Parser(SourceNode source, DecoderContext context, bool embedded, bool fragment, bool strict, ValueChangedHandler callback, bool keepRawText, bool hasFooter, bool trimWhitespace, bool normalizeSpacing, int maxLines, bool ignoreErrors)
	{
		this.source = source;
		this.context = context;
		this.embedded = embedded;
	}

	internal Parser(SourceNode source, DecoderContext context, bool embedded, bool fragment, bool strict, ValueChangedHandler callback, bool keepRawText, bool hasFooter, bool trimWhitespace, int spacing, int maxLines, bool ignoreErrors)
		: this(source, context, embedded, fragment, strict, callback, keepRawText, hasFooter, trimWhitespace, spacing != 0, maxLines, ignoreErrors)
	{
	}

	public override bool IsComplete()
	{
		if (!finished)
		{
			Process();
		}
		return finished;
	}

	public override void Process()
	{
		if (finished || source == null)
		{
			return;
		}
		SyncState state = source.ReadResult();
		if (state == SyncState.None)
		{
			return;
		}
		Codec codec = source.Flush();
		switch (state)
		{
			case SyncState.End:
				if (embedded)
				{
					context.CloseStartTag();
				}
				else
				{
					context.Finish();
				}
				finished = true;
				return;
			case SyncState.Text:
				TextNodeReader.TextCursorReader reader = codec.Reader;
				int count;
				while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
				{
					context.WriteText(buffer, 0, count);
				}
				return;
			case SyncState.Tag:
				WriteTag(codec);
				return;
		}
	}

	private void WriteTag(Codec codec)
	{
		ContentType2 name = codec.GetNameIndex();
		if (!codec.IsRecognized() || !HasName(name))
		{
			return;
		}
		if (codec.IsEndTag())
		{
			if (codec.IsFirstPart())
			{
				context.WriteEndTag(name);
			}
			return;
		}
		if (codec.IsFirstPart())
		{
			context.WriteStartTag(name);
		}
		Codec.NodeHandle attributes = codec.Attributes().Children();
		while (attributes.MoveNext())
		{
			AttrCursor attribute = attributes.Current();
			ContentType2 attributeName = attribute.Payload();
			if (attribute.HasName() && HasName(attributeName))
			{
				context.WriteAttribute(attributeName, attribute.HasData() ? attribute.Parts().ReadString(int.MaxValue) : string.Empty);
			}
		}
		if (codec.IsLastPart())
		{
			context.CloseStartTag();
		}
	}

	/// <summary>The ids DecoderContext can write: a member name that is not a ValueN placeholder or a bare number.</summary>
	private static bool HasName(ContentType2 id)
	{
		string name = id.ToString();
		return name.Length != 0 && !char.IsDigit(name[0]) && !(name.StartsWith("Value") && name.Length > 5 && char.IsDigit(name[5]));
	}

	/// <summary>StreamChannel's reuse for the trailing text: the reader gets the new text and the walk starts again.</summary>
	internal void fxw(string text, bool plainText)
	{
		Tokenizer tokenizer = source as Tokenizer;
		if (tokenizer != null)
		{
			tokenizer.WriteText(text, plainText);
		}
		else
		{
			((BufferedReader)source).Load(text, plainText);
		}
		finished = false;
	}

	public void Dispose()
	{
		IDisposable disposable = source as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		source = null;
	}
}
