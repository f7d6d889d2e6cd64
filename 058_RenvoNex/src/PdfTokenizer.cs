/// <summary>
/// Reads PDF-style tokens from a sequence of byte segments held in a SegmentedBuffer, one segment
/// at a time. The fields buffer, start, end and position describe the segment now being read, and
/// every read method advances position within it, calling NextSegment to load the next segment once
/// position reaches end. Methods given a collect flag or an output buffer pass spans of the
/// consumed bytes to output.RemoveSegment, so one logical token may be delivered as several spans
/// when it crosses a segment boundary. A segment must be loaded before any method indexes buffer;
/// the single-argument constructor does this itself, but the parameterless one leaves buffer null.
/// </summary>
internal class PdfTokenizer
{
	// Fields
	private static readonly TokenSpan Space;
	private SegmentedBuffer segments;
	/// <summary>
	/// Index of the next segment to load, so the current segment is at segmentIndex - 1.
	/// </summary>
	private int segmentIndex;
	private byte[] buffer;
	/// <summary>
	/// start and end bound the current segment's bytes in buffer (end exclusive), and position
	/// stays between them.
	/// </summary>
	private int start;
	private int end;
	private int position;

	// Methods
	static PdfTokenizer()
	{
		Space = new TokenSpan(" ");
	}

	internal PdfTokenizer()
	{
		segments = new SegmentedBuffer();
	}

	internal PdfTokenizer(SegmentedBuffer source)
	{
		segments = source.Copy(false);
		segmentIndex = 0;
		buffer = null;
		start = 0;
		end = 0;
		position = 0;
		NextSegment();
	}

	internal PdfTokenizer(SegmentedBuffer source, PdfTokenizer state)
	{
		segments = source.Copy(false);
		segmentIndex = state.segmentIndex;
		if (segmentIndex > 0 && segmentIndex <= segments.Count())
		{
			StreamSegment segment = new StreamSegment();
			buffer = segments.SegmentAt(segmentIndex - 1).GetBytes(segment);
			start = state.start;
			position = state.position;
			end = state.end;
			return;
		}
		buffer = null;
		start = 0;
		end = 0;
		position = 0;
	}

	internal static bool IsWhitespaceByte(byte value)
	{
		return CharScanner.IsWhitespace(value);
	}

	internal static bool IsDelimiterByte(byte value)
	{
		return CharScanner.IsDelimiter(value);
	}

	internal static bool IsRegularByte(byte value)
	{
		return CharScanner.IsRegular(value);
	}

	internal static bool IsEolByte(byte value)
	{
		return CharScanner.IsEol(value);
	}

	public static PdfTokenizer CloneState(PdfTokenizer source)
	{
		PdfTokenizer copy = new PdfTokenizer();
		copy.segments = source.segments.Copy(false);
		copy.segmentIndex = source.segmentIndex;
		copy.buffer = source.buffer;
		copy.start = source.start;
		copy.end = source.end;
		copy.position = source.position;
		return copy;
	}

	public PdfTokenizer Duplicate()
	{
		return CloneState(this);
	}

	internal bool ReadLiteralString(bool includeCurrent, bool separate, SegmentedBuffer output)
	{
		bool found = false;
		int count = includeCurrent ? 1 : 0;
		for (;;)
		{
			count += CharScanner.CountToken(CharScanner.Token.Content, buffer, position + count, end - position - count);
			if (count != 0)
			{
				found = true;
				if (output.Length() != 0 && separate)
				{
					if (position != start && buffer[position - 1] == 32)
					{
						position--;
						count++;
					}
					else
					{
						output.RemoveSegment(Space);
					}
					separate = false;
				}
				output.RemoveSegment(new TokenSpan(buffer, position, count));
				position += count;
			}
			if (position != end || !NextSegment())
			{
				return found;
			}
			count = 0;
		}
	}

	internal byte ReadByte()
	{
		if (position == end && !NextSegment())
		{
			return 0;
		}
		return buffer[position++];
	}

	internal void Rewind()
	{
		position--;
	}

	internal void ReadHexOrName(bool collect, SegmentedBuffer output, bool allowEncoded)
	{
		bool flag = false;
		if (collect)
		{
			output.RemoveSegment(new TokenSpan(buffer, position, 1, 268435456u));
		}
		position++;
		for (;;)
		{
			int count = CharScanner.CountQuoted(buffer, position, end - position, allowEncoded, ref flag);
			if (count != 0)
			{
				if (collect)
				{
					output.RemoveSegment(new TokenSpan(buffer, position, count));
				}
				position += count;
			}
			if (position != end)
			{
				byte b = buffer[position];
				if (b == 14 || b == 27)
				{
					int escapeLength = CharScanner.CountEscape(buffer, position, end - position);
					if (collect)
					{
						output.RemoveSegment(new TokenSpan(buffer, position, escapeLength, 536870912u));
					}
					position += escapeLength;
				}
				else
				{
					if (collect)
					{
						output.RemoveSegment(new TokenSpan(buffer, position, 1, 268435456u));
					}
					position++;
					if (buffer[position - 1] == 34)
					{
						return;
					}
					// Any single byte other than the closing 34 sets the flag passed back into
					// CountQuoted.
					flag = true;
				}
			}
			if (position == end && !NextSegment())
			{
				break;
			}
		}
		if (collect)
		{
			output.RemoveSegment(new TokenSpan(TokenSpan.DefaultBytes, 0, TokenSpan.DefaultBytes.Length, 268435456u));
		}
	}

	internal void ReadTokenInto(bool collect, SegmentedBuffer output, bool keepOpening)
	{
		bool flag = true;
		int trim = 0;
		if (collect && !keepOpening)
		{
			output.RemoveSegment(new TokenSpan(buffer, position, 1));
		}
		position++;
		for (;;)
		{
			int count = CharScanner.CountQuoted(buffer, position, end - position, true, ref flag);
			if (count != 0)
			{
				if (collect)
				{
					if (!flag && keepOpening)
					{
						trim = 1;
					}
					output.RemoveSegment(new TokenSpan(buffer, position, count - trim));
				}
				position += count;
				if (!flag)
				{
					return;
				}
			}
			if (position == end)
			{
				if (!NextSegment())
				{
					return;
				}
			}
			else if (buffer[position] == 14 || buffer[position] == 27)
			{
				int escapeLength = CharScanner.CountEscape(buffer, position, end - position);
				if (collect)
				{
					output.RemoveSegment(new TokenSpan(buffer, position, escapeLength, 536870912u));
				}
				position += escapeLength;
			}
		}
	}

	internal bool NextSegment()
	{
		StreamSegment segment = new StreamSegment();
		if (segmentIndex >= segments.Count())
		{
			buffer = null;
			start = 0;
			position = 0;
			end = 0;
			return false;
		}
		buffer = segments.SegmentAt(segmentIndex).GetBytes(segment);
		start = segment.GetOffset();
		position = start;
		end = start + segment.GetLength();
		segmentIndex++;
		return true;
	}

	internal void ReadNumber(bool collect, SegmentedBuffer output)
	{
		for (;;)
		{
			int count = CharScanner.CountRun(buffer, position, end - position);
			if (collect && count != 0)
			{
				output.RemoveSegment(new TokenSpan(buffer, position, count));
			}
			position += count;
			if (position != end || !NextSegment())
			{
				return;
			}
		}
	}

	internal void ReadStringSection(bool collect, SegmentedBuffer output)
	{
		for (;;)
		{
			int count = CharScanner.CountRun(buffer, position, end - position);
			if (collect && count != 0)
			{
				output.RemoveSegment(new TokenSpan(buffer, position, count));
			}
			position += count;
			if (position == end)
			{
				if (!NextSegment())
				{
					return;
				}
			}
			else if (buffer[position] == 40)
			{
				ReadTokenInto(collect, output, false);
			}
			else
			{
				return;
			}
		}
	}

	internal void ReadEscapedString(byte terminator)
	{
		SegmentedBuffer scratch = new SegmentedBuffer();
		for (;;)
		{
			if (position == end)
			{
				if (!NextSegment())
				{
					return;
				}
				continue;
			}
			byte b = buffer[position];
			if (b == terminator)
			{
				return;
			}
			if (b == 34)
			{
				ReadHexOrName(false, scratch, true);
			}
			else if (b == 40)
			{
				ReadTokenInto(false, scratch, false);
			}
			else
			{
				position++;
				ReadStringSection(false, scratch);
				position += CharScanner.CountToken(CharScanner.Token.Content, buffer, position, end - position);
			}
		}
	}

	internal TokenSpan ReadLeadingToken()
	{
		if (position == end && !NextSegment())
		{
			return new TokenSpan();
		}
		int count = CharScanner.CountToken(CharScanner.Token.Space, buffer, position, end - position);
		if (count == 0)
		{
			return new TokenSpan();
		}
		int offset = position;
		position += count;
		return new TokenSpan(buffer, offset, count);
	}

	internal TokenSpan ReadDelimitedToken()
	{
		if (position == end && !NextSegment())
		{
			return new TokenSpan();
		}
		int count = CharScanner.CountToken(CharScanner.Token.Delim, buffer, position, end - position);
		if (count == 0)
		{
			return new TokenSpan();
		}
		int offset = position;
		position += count;
		return new TokenSpan(buffer, offset, count);
	}

	internal bool ReadValue(SegmentedBuffer output, bool allowEncoded)
	{
		SegmentedBuffer pending = new SegmentedBuffer();
		bool plain = true;
		for (;;)
		{
			if (position == end && !NextSegment())
			{
				return plain;
			}
			byte b = buffer[position];
			if (b == 34)
			{
				output.Clear();
				pending.Clear();
				ReadHexOrName(true, output, allowEncoded);
				return plain;
			}
			if (b == 40 || CharScanner.IsSpecial(b))
			{
				ReadStringSection(true, pending);
				continue;
			}
			if (b == 59)
			{
				return plain;
			}
			int tokenStart = position;
			for (;;)
			{
				if (!CharScanner.IsTokenByte(b))
				{
					plain = false;
				}
				position++;
				if (position == end)
				{
					break;
				}
				b = buffer[position];
				if (b == 59 || b == 40 || CharScanner.IsSpecial(b))
				{
					break;
				}
			}
			output.CopyFrom(pending);
			output.RemoveSegment(new TokenSpan(buffer, tokenStart, position - tokenStart));
		}
	}

	internal void ReadCompoundToken(bool collect, SegmentedBuffer output)
	{
		bool escaped = false;
		int tokenStart = position;
		position++;
		for (;;)
		{
			if (position == end)
			{
				if (collect && tokenStart != position)
				{
					output.RemoveSegment(new TokenSpan(buffer, tokenStart, position - tokenStart));
				}
				if (!NextSegment())
				{
					return;
				}
				tokenStart = position;
			}
			byte b = buffer[position++];
			if (escaped)
			{
				escaped = false;
			}
			else if (b == 92)
			{
				escaped = true;
			}
			else if (b == 93)
			{
				if (collect && tokenStart != position)
				{
					output.RemoveSegment(new TokenSpan(buffer, tokenStart, position - tokenStart));
				}
				return;
			}
		}
	}

	internal void ReadRemainder(SegmentedBuffer output)
	{
		if (position != end)
		{
			output.RemoveSegment(new TokenSpan(buffer, position, end - position));
		}
		while (NextSegment())
		{
			output.RemoveSegment(new TokenSpan(buffer, start, end - start));
		}
	}

	internal void EmitCurrentByte(SegmentedBuffer output)
	{
		output.RemoveSegment(new TokenSpan(buffer, position - 1, 1));
	}

	internal void ReadTrailingSpace(SegmentedBuffer output)
	{
		if (position != start && buffer[position - 1] == 32)
		{
			output.RemoveSegment(new TokenSpan(buffer, position - 1, 1));
			return;
		}
		output.RemoveSegment(Space);
	}

	internal static int ScanFrom(string text, int index)
	{
		return CharScanner.CountToken(CharScanner.Token.Space, text, index);
	}
}
