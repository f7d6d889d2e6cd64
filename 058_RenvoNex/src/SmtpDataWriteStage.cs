using System;

/// <summary>
/// Copies characters from a buffered reader to a writer, one chunk per Pump call, until the reader
/// reports that it is closed, and then flushes the writer. Advance runs one Pump and returns true
/// once everything is done, and Dispose releases both ends.
/// </summary>
internal class SmtpDataWriteStage : MessageReader, IDisposable
{
	protected bool Finished;

	protected bool Failed;

	protected BufferedReaderBase Source;

	protected HtmlEscapingWriter Target;

	public SmtpDataWriteStage(BufferedReaderBase source, HtmlEscapingWriter target)
	{
		Source = source;
		Target = target;
	}

	public override bool Advance()
	{
		if (!Finished)
		{
			Pump();
		}
		return Finished;
	}

	public override void Pump()
	{
		if (Finished)
		{
			return;
		}
		char[] buffer = null;
		int start = 0;
		int limit = 0;
		int end = 0;
		if (!Source.__n5feceb66ffc86f38d952786c(ref buffer, ref start, ref limit, ref end))
		{
			return;
		}
		// Finished is set before the chunk is written, so the final chunk still goes out and the
		// flush below comes after it.
		if (Source.IsClosed())
		{
			Finished = true;
		}
		if (end - start != 0)
		{
			if (!Failed)
			{
				if (Target is EncodingStreamWriter)
				{
					EncodingStreamWriter writer = Target as EncodingStreamWriter;
					if (writer.WriteBom())
					{
						if (Source is DecodingTextReader)
						{
							writer.Encoding((Source as DecodingTextReader).CurrentEncoding());
						}
						else
						{
							writer.Encoding(System.Text.Encoding.UTF8);
						}
					}
				}
				// Failed becomes true after the first non-empty chunk, so the encoding setup above
				// runs at most once.
				Failed = true;
			}
			Target.WriteRawChars(buffer, start, end - start);
			// Example: start 10 and end 74 write 64 chars, and those 64 are then reported back to
			// Source as consumed.
			Source.__n5feceb66ffc86f38d952786c(end - start);
		}
		if (Finished)
		{
			Target.Flush();
		}
	}

	void System.IDisposable.Dispose()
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
