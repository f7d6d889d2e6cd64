/*
 * Pulls results from a BufferState source and writes them through a writer, with a header written
 * once before the first result. Each Drain reads one print mode and Run handles it: mode 1 writes
 * the final output and marks the encoder finished, mode 2 walks body characters, and mode 3 writes
 * a value derived from the output depth. Nested encoders skip the header's first write and the
 * target output, and they do not dispose the writer.
 */
using System;

internal class StreamEncoder : ParseResult, IDisposable
{
	public override bool TryFinish()
	{
		if (!IsFinished)
		{
			Drain();
		}
		return (IsFinished);
	}
	public void Restart(string text)
	{
		// Clears the progress fields, including headerWritten, so the next Run writes the header
		// again.
		Source.Reset(text);
		IsFinished = false;
		Position = 0;
		Depth = 0;
		Index = 0;
		Length = 0;
		IsDirty = false;
		headerWritten = false;
	}
	private void WriteBody(MethodBody body)
	{
		TextNodeReader.CharEnumerator characters = body.Characters();
		TextNodeReader.CharEnumerator enumerator = characters.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TextCursor cursor = enumerator.View();
			// Only two cursor codes are handled, and any other code is skipped without output.
			switch (cursor.Code())
			{
				case 16777216:
					{
						FlagMask mask = cursor.Payload();
						// Payload values not listed here produce no output.
						switch ((uint)mask)
						{
							case 134217728:
							case 536870912:
								{
									Writer.xnq(cursor.ComputeLength());
									break;
								}
							case 268435456:
								{
									Writer.xnp();
									break;
								}
							case 402653184:
								{
									Writer.__n4b227777d4dd1fc61c6f884f(cursor.ComputeLength());
									break;
								}
							case 671088640:
								{
									// This payload writes through xnq in strict mode and through
									// xno otherwise, with the cursor's computed length in both
									// cases.
									if (IsStrict)
									{
										Writer.xnq(cursor.ComputeLength());
									}
									else
									{
										Writer.xno(cursor.ComputeLength());
									}
									break;
								}
							case 805306368:
								{
									Writer.xno(cursor.Buffer(), cursor.Offset(), cursor.Length(), default(BodyFormat));
									break;
								}
						}
						break;
					}
				case 167772160:
					{
						// The raw length is cut to its low 16 bits before it is widened, so 70000
						// becomes 4464.
						Writer.xnl((int)((ushort)cursor.RawLength()));
						break;
					}
			}
		}
	}
	protected void Run(PrintMode mode)
	{
		// Runs once per Restart, on the first Run, before the mode's own output.
		if (!headerWritten)
		{
			if (!IsNested)
			{
				Writer.xnn();
				if (Target != null && Target.HasHost())
				{
					Target.__n5feceb66ffc86f38d952786c(true, Writer);
				}
			}
			Writer.__nef2d127de37b942baad06145(0);
			headerWritten = true;
		}
		switch ((int)mode)
		{
			case 1:
				{
					if (IsNested)
					{
						Writer.xnj();
					}
					else
					{
						if (Target != null && Target.HasUserName())
						{
							// xnp is written first only when xnr returns false.
							if (!Writer.xnr())
							{
								Writer.xnp();
							}
							Target.__n5feceb66ffc86f38d952786c(false, Writer);
						}
						Writer.xnk();
					}
					IsFinished = true;
					break;
				}
			case 2:
				{
					WriteBody(Source.Output());
					break;
				}
			case 3:
				{
					if (!IsNested && Writer.xnq())
					{
						int depth = Source.Output().Depth();
						Writer.xnm(CharsetResolver.wni(depth));
					}
					break;
				}
		}
	}
	public override void Drain()
	{
		if (IsFinished)
		{
			return;
		}
		// A default mode writes nothing and leaves the encoder unfinished, so TryFinish reports
		// false until a mode 1 arrives.
		PrintMode mode = Source.ReadResult();
		if (mode != default(PrintMode))
		{
			Run(mode);
		}
	}
	void IDisposable.Dispose()
	{
		if (Source != null)
		{
			((IDisposable)Source).Dispose();
		}
		// Only a non-nested encoder disposes the writer, but both references are cleared either
		// way.
		if (!IsNested && Writer != null)
		{
			((IDisposable)Writer).Dispose();
		}
		Source = null;
		Writer = null;
		GC.SuppressFinalize(this);
	}
	public StreamEncoder(BufferState source, ConnectionOptions2 writer, ResourceBase target, bool isNested, bool isStrict)
	{
		IsStrict = isStrict;
		IsNested = isNested;
		Writer = writer;
		Source = source;
		// Target stays null for nested encoders, and Run only reads it on the non-nested paths.
		if (!IsNested)
		{
			Target = target;
		}
	}
	protected bool IsNested;
	protected bool IsFinished;
	protected ResourceBase Target;
	protected int Position;
	protected int Length;
	protected int Depth;
	protected ConnectionOptions2 Writer;
	protected bool IsDirty;
	protected BufferState Source;
	protected int Index;
	private bool headerWritten;
	protected bool IsStrict;
}
