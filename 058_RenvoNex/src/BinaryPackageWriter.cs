/*
 * Writes a head text (Description) and a tail text (Message) into one of several output kinds: a
 * CharStreamDecoder, an ElementWriter, a ValueEncoder, or a substitute BaseSource. Each Inject
 * overload writes the head when head is true and the tail when it is false. OpenFlag and LockFlag
 * make sure each part is written at most once. A tail call that comes before any head call marks
 * the head as done. Converters that are left open after the head are reused for the tail and then
 * disposed.
 */
using System;

internal class BinaryPackageWriter : ResourceBase
{
	protected ErrorHandler options;
	/// <summary>
	/// The source that Inject(bool, BaseSource) replaced with its own reader; TakeBuffer hands it
	/// back.
	/// </summary>
	protected BaseSource pendingBuffer;
	protected bool isBuffered;
	protected ElementSource writer;
	private ValueEncoder encoder;
	protected MsoHtmlReader entryWriter;
	/// <summary>
	/// True while the active reader carries Description, false while it carries Message; TakeBuffer
	/// reads it to decide which flag to set.
	/// </summary>
	protected bool finished;

	internal BinaryPackageWriter(string description, string message, BooleanToggle context, bool isBuffered, ErrorHandler options)
	{
		Description = description;
		Message = message;
		Context = context;
		this.isBuffered = isBuffered;
		this.options = options;
	}

	internal bool HasBuffer
	{
		get { return pendingBuffer != null; }
	}

	internal bool IsFinished
	{
		get { return finished; }
	}

	/// <summary>
	/// Creates the encoder only if Description or Message is non-null, and feeds them only on the
	/// first call. Every call that finds an encoder then calls Append().
	/// </summary>
	internal override void Begin(TextEncodingWriter output)
	{
		if (encoder == null)
		{
			if (Description != null)
			{
				encoder = new ValueEncoder(output);
				encoder.Emit(Description);
			}
			if (Message != null)
			{
				if (encoder == null)
				{
					encoder = new ValueEncoder(output);
				}
				encoder.Append(Message);
			}
		}
		if (encoder != null)
		{
			encoder.Append();
		}
	}

	private void OpenWriter(string text, CharStreamDecoder decoder)
	{
		// When Context is On, the chunk reader is wrapped in TemplateParser2 before ElementSource
		// consumes it.
		ChunkReader chunkReader = new ChunkReader(new ChunkStore(text), false, Context == BooleanToggle.Off, 64, 8);
		BaseSource source = chunkReader;
		if (Context == BooleanToggle.On)
		{
			source = new TemplateParser2(chunkReader, null, false, 4096);
		}
		writer = new ElementSource(source, decoder, true, false, isBuffered, options, true, false, true, 0, -1, false);
	}

	/// <summary>
	/// Releases all three converters before Reset, so none outlives this object.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (writer != null)
		{
			((IDisposable)writer).Dispose();
			writer = null;
		}
		if (entryWriter != null)
		{
			((IDisposable)entryWriter).Dispose();
			entryWriter = null;
		}
		if (reader != null)
		{
			((IDisposable)reader).Dispose();
			reader = null;
		}
		base.Reset();
		base.Dispose(disposing);
	}

	/// <summary>
	/// When Context is Off, output is wrapped in TT and Pre tags. After the head, the writer stays
	/// open if a Message follows, and the tail call continues it through WriteText.
	/// </summary>
	internal void Inject(bool head, CharStreamDecoder decoder)
	{
		if (head)
		{
			if (Description == null || OpenFlag)
			{
				return;
			}
			if (Context == BooleanToggle.Off)
			{
				decoder.WriteStartTag(TagCode.TT);
				decoder.WriteStartTag(TagCode.Pre);
				decoder.WriteTagEnd();
			}
			OpenWriter(Description, decoder);
			// Calls IsComplete repeatedly until it returns true, which drives the conversion to
			// the end.
			while (!writer.IsComplete())
			{
			}
			OpenFlag = true;
			if (Message == null)
			{
				((IDisposable)writer).Dispose();
				writer = null;
			}
			if (Context == BooleanToggle.Off)
			{
				decoder.WriteEndTag(TagCode.Pre);
				decoder.WriteEndTag(TagCode.TT);
			}
			return;
		}

		// A tail call with no earlier head call marks the head as done, so Description is never
		// written afterwards.
		if (Description != null && !OpenFlag)
		{
			OpenFlag = true;
		}
		if (Message == null || LockFlag)
		{
			return;
		}
		if (Context == BooleanToggle.Off)
		{
			decoder.WriteStartTag(TagCode.TT);
			decoder.WriteStartTag(TagCode.Pre);
			decoder.WriteTagEnd();
		}
		if (writer == null)
		{
			OpenWriter(Message, decoder);
		}
		else
		{
			writer.WriteText(Message, Context == BooleanToggle.Off);
		}
		while (!writer.IsComplete())
		{
		}
		((IDisposable)writer).Dispose();
		writer = null;
		LockFlag = true;
		if (Context == BooleanToggle.Off)
		{
			decoder.WriteEndTag(TagCode.Pre);
			decoder.WriteEndTag(TagCode.TT);
		}
	}

	/// <summary>
	/// Same head and tail sequence as the decoder overload, but through MsoHtmlReader and without
	/// the TT/Pre wrapping.
	/// </summary>
	internal override void Inject(bool head, ElementWriter output)
	{
		ChunkReader chunkReader;
		if (head)
		{
			if (Description == null || OpenFlag)
			{
				return;
			}
			chunkReader = new ChunkReader(new ChunkStore(Description), false, Context == BooleanToggle.Off, 64, 8);
			entryWriter = new MsoHtmlReader(chunkReader, output, null, true, Context == BooleanToggle.Off, false);
			while (!entryWriter.IsComplete())
			{
			}
			OpenFlag = true;
			if (Message == null)
			{
				((IDisposable)entryWriter).Dispose();
				entryWriter = null;
			}
			return;
		}

		if (Description != null && !OpenFlag)
		{
			OpenFlag = true;
		}
		if (Message == null || LockFlag)
		{
			return;
		}
		if (entryWriter == null)
		{
			chunkReader = new ChunkReader(new ChunkStore(Message), false, Context == BooleanToggle.Off, 64, 8);
			entryWriter = new MsoHtmlReader(chunkReader, output, null, true, Context == BooleanToggle.Off, false);
		}
		else
		{
			entryWriter.WriteText(Message, Context == BooleanToggle.Off);
		}
		while (!entryWriter.IsComplete())
		{
		}
		((IDisposable)entryWriter).Dispose();
		entryWriter = null;
		LockFlag = true;
	}

	/// <summary>
	/// Relies on Begin having created the encoder, which it does whenever Description or Message is
	/// non-null.
	/// </summary>
	internal override void Inject(bool head, bool flush)
	{
		if (head)
		{
			if (Description == null || OpenFlag)
			{
				return;
			}
			encoder.Emit();
			OpenFlag = true;
			return;
		}

		if (Description != null && !OpenFlag)
		{
			encoder.Emit();
			OpenFlag = true;
		}
		if (Message == null || LockFlag)
		{
			return;
		}
		encoder.Emit(flush);
		LockFlag = true;
	}

	/// <summary>
	/// Forwarded only when Begin created an encoder; otherwise ignored.
	/// </summary>
	internal override void SetColumn(int column)
	{
		if (encoder != null)
		{
			encoder.Append(column);
		}
	}

	internal override void SetLength(int length)
	{
		if (encoder != null)
		{
			encoder.Emit(length);
		}
	}

	/// <summary>
	/// If the head was substituted (finished true), this marks OpenFlag and keeps the reader when
	/// Message will reuse it. Otherwise it marks LockFlag and disposes the reader. In both cases it
	/// returns the saved source and clears it.
	/// </summary>
	internal BaseSource TakeBuffer()
	{
		if (finished)
		{
			OpenFlag = true;
			if (Message == null)
			{
				((IDisposable)reader).Dispose();
				reader = null;
			}
		}
		else
		{
			LockFlag = true;
			((IDisposable)reader).Dispose();
			reader = null;
		}
		BaseSource buffer = pendingBuffer;
		pendingBuffer = null;
		return buffer;
	}

	/// <summary>
	/// Returns a reader over the text in place of source, saving source for TakeBuffer. For
	/// example, with Description "a" and Message "b", a head call returns a reader of "a" with
	/// finished true. After TakeBuffer, the tail call reloads the same reader with "b".
	/// </summary>
	internal BaseSource Inject(bool head, BaseSource source)
	{
		if (head)
		{
			if (Description == null || OpenFlag)
			{
				return source;
			}
			pendingBuffer = source;
			if (reader == null)
			{
				reader = new ChunkReader(new ChunkStore(Description), false, Context == BooleanToggle.Off, 64, 8);
			}
			else
			{
				reader.Reload(Description, Context == BooleanToggle.Off);
			}
			finished = true;
			return reader;
		}

		if (Description != null && !OpenFlag)
		{
			OpenFlag = true;
		}
		if (Message == null || LockFlag)
		{
			return source;
		}
		pendingBuffer = source;
		if (reader == null)
		{
			reader = new ChunkReader(new ChunkStore(Message), false, Context == BooleanToggle.Off, 64, 8);
		}
		else
		{
			reader.Reload(Message, Context == BooleanToggle.Off);
		}
		finished = false;
		return reader;
	}
}
