internal partial class StreamChannel : ResourceBase
{
	/// <summary>
	/// Handler passed unchanged into every Parser that CreateProcessor builds.
	/// </summary>
	protected ValueChangedHandler Options2;
	/// <summary>
	/// Source handed to Attach. It is held while Attach returns cko in its place, and Detach gives
	/// it back once.
	/// </summary>
	protected SourceNode PendingStream;
	protected bool Buffered;
	protected Parser Processor;
	private Writer writer;
	protected WordMarkupConverter Encoder;
	/// <summary>
	/// Attach sets this to true when it hands out the host text and to false when it hands out the
	/// userName text. Detach and HasMore read it to tell which part was pending.
	/// </summary>
	protected bool Completed;

	/// <summary>
	/// Only stores the texts, the mode and the flags. Nothing is parsed until a write or attach
	/// method runs.
	/// </summary>
	internal StreamChannel(string hostText, string userNameText, ToggleMode mode, bool buffered, ValueChangedHandler handler)
	{
		host = hostText;
		userName = userNameText;
		options = mode;
		Buffered = buffered;
		Options2 = handler;
	}

	/// <summary>
	/// The first call builds writer from output, passing host to ith and userName to itg when each
	/// is present. Later calls skip that setup and only call itg().
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(EncodingStreamWriter2 output)
	{
		if (writer == null)
		{
			if (host != null)
			{
				writer = new Writer(output);
				writer.ith(host);
			}
			if (userName != null)
			{
				if (writer == null)
				{
					writer = new Writer(output);
				}
				writer.itg(userName);
			}
		}
		writer.itg();
	}

	private void CreateProcessor(string text, DecoderContext context)
	{
		// The marker mode is passed on to the reader so it can treat the text in that mode. ToggleMode is the header/footer
		// text format of the named twin HeaderFooterNote (IO/HeaderFooterNote.cs): Value0 = Text, Value1 = Html (the twin
		// HeaderFooterWriter tests Note == Text and Note == Html at these same steps).
		BufferedReader reader = new BufferedReader(new CharBuilder(text), false, options == ToggleMode.Value0, 64, 8);
		SourceNode obj = reader;
		// In Value1 mode the reader is wrapped in a Tokenizer with size 4096. Otherwise the Parser
		// reads the reader directly.
		if (options == ToggleMode.Value1)
		{
			obj = new Tokenizer(reader, null, false, 4096);
		}
		Processor = new Parser(obj, context, true, false, Buffered, Options2, true, false, true, 0, -1, false);
	}

	/// <summary>
	/// Releases Processor, Encoder and cko in turn and nulls each one, so a repeated call skips
	/// them. It then resets the base state before the base dispose.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(bool disposing)
	{
		if (Processor != null)
		{
			Processor.Dispose();
			Processor = null;
		}
		if (Encoder != null)
		{
			((System.IDisposable)Encoder).Dispose();
			Encoder = null;
		}
		if (cko != null)
		{
			((System.IDisposable)cko).Dispose();
			cko = null;
		}
		base.Reset();
		base.__n5feceb66ffc86f38d952786c(disposing);
	}

	/// <summary>
	/// Runs in two phases. The opening call emits the host text and the closing call emits the
	/// userName text. isOpen and isDisposing record which part is done, so each part is emitted at
	/// most once.
	/// </summary>
	internal void WriteWrapper(bool opening, DecoderContext context)
	{
		if (opening)
		{
			if (host == null || isOpen)
			{
				return;
			}
			// In Value0 mode the parsed text is wrapped in two start tags, and the matching end
			// tags close in reverse order.
			if (options == ToggleMode.Value0)
			{
				context.WriteStartTag((ContentType2)(byte)190);
				context.WriteStartTag((ContentType2)(byte)132);
				context.CloseStartTag();
			}
			CreateProcessor(host, context);
			while (!Processor.IsComplete())
			{
			}
			isOpen = true;
			// Processor is kept only when a userName part will follow. The closing call can then
			// feed it the new text through fxw instead of building a new parser.
			if (userName == null)
			{
				Processor.Dispose();
				Processor = null;
			}
			if (options == ToggleMode.Value0)
			{
				context.WriteEndTag((ContentType2)(byte)132);
				context.WriteEndTag((ContentType2)(byte)190);
			}
			return;
		}
		// A closing call made while host was never emitted still marks host as done, so a later
		// opening call will not emit it after userName.
		if (host != null && !isOpen)
		{
			isOpen = true;
		}
		if (userName == null || isDisposing)
		{
			return;
		}
		if (options == ToggleMode.Value0)
		{
			context.WriteStartTag((ContentType2)(byte)190);
			context.WriteStartTag((ContentType2)(byte)132);
			context.CloseStartTag();
		}
		if (Processor == null)
		{
			CreateProcessor(userName, context);
		}
		else
		{
			Processor.fxw(userName, options == ToggleMode.Value0);
		}
		while (!Processor.IsComplete())
		{
		}
		Processor.Dispose();
		Processor = null;
		isDisposing = true;
		if (options == ToggleMode.Value0)
		{
			context.WriteEndTag((ContentType2)(byte)132);
			context.WriteEndTag((ContentType2)(byte)190);
		}
	}

	/// <summary>
	/// Uses the same two-phase scheme as WriteWrapper, but drives a WordMarkupConverter over
	/// connectionOptions. The converter is kept between phases only when userName exists, and is
	/// then reused through SetInput.
	/// </summary>
	internal override void WriteTo(bool opening, ConnectionOptions2 connectionOptions)
	{
		if (opening)
		{
			if (host == null || isOpen)
			{
				return;
			}
			BufferedReader stream = new BufferedReader(new CharBuilder(host), false, options == ToggleMode.Value0, 64, 8);
			Encoder = new WordMarkupConverter(stream, connectionOptions, null, true, options == ToggleMode.Value0, false);
			while (!Encoder.IsComplete())
			{
			}
			isOpen = true;
			if (userName == null)
			{
				((System.IDisposable)Encoder).Dispose();
				Encoder = null;
			}
			return;
		}
		if (host != null && !isOpen)
		{
			isOpen = true;
		}
		if (userName == null || isDisposing)
		{
			return;
		}
		if (Encoder != null)
		{
			Encoder.SetInput(userName, options == ToggleMode.Value0);
		}
		else
		{
			BufferedReader stream2 = new BufferedReader(new CharBuilder(userName), false, options == ToggleMode.Value0, 64, 8);
			Encoder = new WordMarkupConverter(stream2, connectionOptions, null, true, options == ToggleMode.Value0, false);
		}
		while (!Encoder.IsComplete())
		{
		}
		((System.IDisposable)Encoder).Dispose();
		Encoder = null;
		isDisposing = true;
	}

	/// <summary>
	/// Writer-based version of the two phases. Opening calls ith() once for host. Closing first
	/// catches up host if it was skipped, then passes value to ith once for userName.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(bool opening, bool value)
	{
		if (opening)
		{
			if (host != null && !isOpen)
			{
				writer.ith();
				isOpen = true;
			}
			return;
		}
		if (host != null && !isOpen)
		{
			writer.ith();
			isOpen = true;
		}
		if (userName != null && !isDisposing)
		{
			writer.ith(value);
			isDisposing = true;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(int value)
	{
		if (writer != null)
		{
			writer.itg(value);
		}
	}

	internal override void SetLength(int limit)
	{
		if (writer != null)
		{
			writer.ith(limit);
		}
	}

	/// <summary>
	/// Ends an Attach. If the host part was pending, host is marked done and cko is kept only when
	/// userName follows. Otherwise userName is marked done and cko is dropped. The stored source is
	/// returned and cleared, so IsAttached becomes false.
	/// </summary>
	internal SourceNode Detach()
	{
		if (Completed)
		{
			isOpen = true;
			if (userName == null)
			{
				((System.IDisposable)cko).Dispose();
				cko = null;
			}
		}
		else
		{
			isDisposing = true;
			((System.IDisposable)cko).Dispose();
			cko = null;
		}
		SourceNode result = PendingStream;
		PendingStream = null;
		return result;
	}

	/// <summary>
	/// Returns a reader over the part that is due, in place of source, and keeps source in
	/// PendingStream. When nothing is due, source comes back unchanged. Example: host "A", userName
	/// null, opening: the call returns a reader over "A" with Completed true, and Detach then
	/// disposes that reader.
	/// </summary>
	internal SourceNode Attach(bool opening, SourceNode source)
	{
		if (opening)
		{
			if (host == null || isOpen)
			{
				return source;
			}
			PendingStream = source;
			if (cko == null)
			{
				cko = new BufferedReader(new CharBuilder(host), false, options == ToggleMode.Value0, 64, 8);
			}
			else
			{
				// Reloads the existing reader with the new text instead of allocating another one.
				cko.Load(host, options == ToggleMode.Value0);
			}
			Completed = true;
			return cko;
		}
		if (host != null && !isOpen)
		{
			isOpen = true;
		}
		if (userName == null || isDisposing)
		{
			return source;
		}
		PendingStream = source;
		if (cko == null)
		{
			cko = new BufferedReader(new CharBuilder(userName), false, options == ToggleMode.Value0, 64, 8);
		}
		else
		{
			cko.Load(userName, options == ToggleMode.Value0);
		}
		Completed = false;
		return cko;
	}

	internal bool IsAttached()
	{
		return PendingStream != null;
	}

	/// <summary>
	/// True from an opening Attach that handed out host until a closing Attach hands out userName.
	/// </summary>
	internal bool HasMore()
	{
		return Completed;
	}
}
