/*
 * StreamPump copies characters from a TokenReaderBase to a MarkupWriterBase, moving at most one
 * chunk per Pump call until the source reports end of input. Before the first non-empty write, it
 * may set the target's encoding. Once the input ends, it flushes the target. Dispose disposes both
 * ends.
 */
using System;
using System.Text;

internal class StreamPump : ParseResult, IDisposable
{
	protected bool IsClosed;

	protected bool IsFaulted;

	protected TokenReaderBase Source;

	protected MarkupWriterBase Target;

	public StreamPump(TokenReaderBase source, MarkupWriterBase target)
	{
		Source = source;
		Target = target;
	}

	/// <summary>
	/// Each call runs at most one Pump, so a caller polls this until it returns true.
	/// </summary>
	public override bool IsCompleted()
	{
		if (!IsClosed)
		{
			Pump();
		}
		return IsClosed;
	}

	public override void Pump()
	{
		if (IsClosed)
		{
			return;
		}
		char[] buffer = null;
		int start = 0;
		int mark = 0;
		int end = 0;
		// When the read reports false, nothing changes and IsClosed stays false. IsCompleted then
		// returns false and the caller retries.
		if (!Source.__n5feceb66ffc86f38d952786c(ref buffer, ref start, ref mark, ref end))
		{
			return;
		}
		if (Source.EndOfInput())
		{
			IsClosed = true;
		}
		// IsFaulted marks that the encoding step has run. The step therefore happens once, before
		// the first chunk that holds characters.
		if (end - start != 0)
		{
			if (!IsFaulted)
			{
				EncodingStreamWriter writer = Target as EncodingStreamWriter;
				// The encoding is set only for an EncodingStreamWriter whose AutoFlush() is true.
				// It comes from a StreamTextReader source, and UTF-8 is used for any other source.
				if (writer != null && writer.AutoFlush())
				{
					StreamTextReader reader = Source as StreamTextReader;
					if (reader != null)
					{
						writer.Encoding(reader.CurrentEncoding());
					}
					else
					{
						writer.Encoding(Encoding.UTF8);
					}
				}
				IsFaulted = true;
			}
			Target.WriteRaw(buffer, start, end - start);
			Source.__n5feceb66ffc86f38d952786c(end - start);
		}
		// The flush runs on the same call that saw end of input, after the last chunk is written.
		if (IsClosed)
		{
			Target.FlushBuffer();
		}
	}

	void IDisposable.Dispose()
	{
		if (Source != null)
		{
			((IDisposable)Source).Dispose();
		}
		if (Target != null)
		{
			((IDisposable)Target).Dispose();
		}
		Source = null;
		Target = null;
		GC.SuppressFinalize(this);
	}
}
