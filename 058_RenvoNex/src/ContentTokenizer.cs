/*
 * Walks a SegmentList as a chain of byte buffers, one loaded at a time, and reads tokens out of
 * it. Each reader scans with ByteScanner and appends ByteSegment ranges of the current buffer to a
 * caller's SegmentList. Every reader follows one pattern: it scans within
 * buffer[position..bufferEnd), and when position reaches bufferEnd it calls AdvanceBuffer to load
 * the next segment, so a token that crosses a buffer boundary comes out as several pieces. The
 * state is the segment list plus five cursor fields. AdvanceBuffer is the only method that moves
 * between buffers, and a false result from it is how each reader detects end of input.
 */
using System.Runtime.CompilerServices;

class ContentTokenizer
{
	internal ContentTokenizer()
	{
		segments = new SegmentList();
	}

	/// <summary>
	/// Loads the first segment at once, so reads start at its first byte; with an empty list the
	/// cursor is left at end of input.
	/// </summary>
	internal ContentTokenizer(SegmentList source)
	{
		segments = source.she(false);
		segmentIndex = 0;
		buffer = null;
		bufferStart = 0;
		bufferEnd = 0;
		position = 0;
		this.AdvanceBuffer();
	}

	/// <summary>
	/// Resumes other's place over source: segmentIndex counts buffers already loaded, so index
	/// segmentIndex - 1 is the one other was reading. Its array is fetched from source while the
	/// offsets are taken from other. Otherwise position and bufferEnd are both 0, so the first read
	/// calls AdvanceBuffer starting at segment segmentIndex.
	/// </summary>
	internal ContentTokenizer(SegmentList source, ContentTokenizer other)
	{
		segments = source.she(false);
		segmentIndex = other.segmentIndex;
		if (segmentIndex > 0 && segmentIndex <= segments.shf())
		{
			ByteCursor cursor = new ByteCursor();
			buffer = segments.she(segmentIndex - 1).xlx(cursor);
			bufferStart = cursor.bdg();
			bufferStart = other.bufferStart;
			position = other.position;
			bufferEnd = other.bufferEnd;
			return;
		}
		buffer = null;
		bufferStart = 0;
		bufferEnd = 0;
		position = 0;
	}

	internal static bool IsWhitespaceByte(byte value)
	{
		return ByteScanner.IsUpperByte(value);
	}

	internal static bool IsDelimiterByte(byte value)
	{
		return ByteScanner.IsNewlineByte(value);
	}

	internal static bool IsRegularByte(byte value)
	{
		return ByteScanner.IsControlOrSpaceByte(value);
	}

	internal static bool IsNameByte(byte value)
	{
		return ByteScanner.IsBracketByte(value);
	}

	/// <summary>
	/// The copy holds the same buffer array reference and the same counters, so both readers can
	/// then advance on their own from the same spot.
	/// </summary>
	public static ContentTokenizer CloneReader(ContentTokenizer source)
	{
		ContentTokenizer copy = new ContentTokenizer();
		copy.segments = source.segments.she(false);
		copy.segmentIndex = source.segmentIndex;
		copy.buffer = source.buffer;
		copy.bufferStart = source.bufferStart;
		copy.bufferEnd = source.bufferEnd;
		copy.position = source.position;
		return copy;
	}

	public ContentTokenizer Copy()
	{
		return ContentTokenizer.CloneReader(this);
	}

	/// <summary>
	/// Collects the run of flag-16 bytes starting at position, or one byte later when includeFirst
	/// counts the current byte, and returns whether any byte was taken. With joinWithSpace set and
	/// output.shg() nonzero, the first piece gets a space in front of it: the space byte just
	/// before position is reused when there is one, otherwise SpaceSegment is added. For example,
	/// with buffer "a b", position 2 and bufferStart 0, byte 1 is 32, so position drops to 1 and
	/// the segment " b" of length 2 is added.
	/// </summary>
	internal bool ReadLiteral(bool includeFirst, bool joinWithSpace, SegmentList output)
	{
		bool found = false;
		int length = includeFirst ? 1 : 0;
		while (true)
		{
			length += ByteScanner.ScanForwardWithFlag((ByteScanner.CharFlags)16, this.buffer, this.position + length, this.bufferEnd - this.position - length);
			if (length != 0)
			{
				found = true;
				if (output.shg() != 0 && joinWithSpace)
				{
					if (this.position != this.bufferStart && this.buffer[this.position - 1] == 32)
					{
						this.position--;
						length++;
					}
					else
					{
						output.shh(SpaceSegment);
					}
					joinWithSpace = false;
				}
				output.shh(new ByteSegment(this.buffer, this.position, length));
				this.position += length;
			}
			// Only a run that ends exactly at bufferEnd goes on into the next buffer, and length
			// is reset there so no byte is counted twice.
			if (this.position != this.bufferEnd || !this.AdvanceBuffer())
			{
				return found;
			}
			length = 0;
		}
	}

	/// <summary>
	/// Returns 0 once no buffer is left; otherwise returns the byte at position and steps past it.
	/// </summary>
	internal byte NextByte()
	{
		if (this.position == this.bufferEnd && !this.AdvanceBuffer())
		{
			return 0;
		}
		return this.buffer[this.position++];
	}

	/// <summary>
	/// Steps back within the current buffer only, so it must follow a NextByte that returned a
	/// byte, which always leaves at least one byte of the current buffer consumed.
	/// </summary>
	internal void Unread()
	{
		this.position--;
	}

	/// <summary>
	/// Expects position on the opening byte, which is emitted with flag 268435456u and skipped.
	/// Body runs come from ScanStringBody, and its resumed flag carries over between calls. A byte
	/// 14 or 27 starts a run of ScanQuotedLength bytes flagged 536870912u. Any other stop byte is
	/// emitted alone and ends the text only when it is '"' (34). If input runs out first,
	/// ByteSegment.xlb is appended with flag 268435456u in place of a closing byte.
	/// </summary>
	internal void ReadQuotedText(bool collect, SegmentList output, bool option)
	{
		bool resumed = false;
		if (collect)
		{
			output.shh(new ByteSegment(this.buffer, this.position, 1, 268435456u));
		}
		this.position++;
		while (true)
		{
			int length = ByteScanner.ScanStringBody(this.buffer, this.position, this.bufferEnd - this.position, option, ref resumed);
			if (length != 0)
			{
				if (collect)
				{
					output.shh(new ByteSegment(this.buffer, this.position, length));
				}
				this.position += length;
			}
			if (this.position != this.bufferEnd)
			{
				if (this.buffer[this.position] == 14 || this.buffer[this.position] == 27)
				{
					length = ByteScanner.ScanQuotedLength(this.buffer, this.position, this.bufferEnd - this.position);
					if (collect)
					{
						output.shh(new ByteSegment(this.buffer, this.position, length, 536870912u));
					}
					this.position += length;
				}
				else
				{
					if (collect)
					{
						output.shh(new ByteSegment(this.buffer, this.position, 1, 268435456u));
					}
					this.position++;
					if (this.buffer[this.position - 1] == 34)
					{
						return;
					}
					resumed = true;
				}
			}
			if (this.position == this.bufferEnd && !this.AdvanceBuffer())
			{
				if (collect)
				{
					output.shh(new ByteSegment(ByteSegment.xlb, 0, ByteSegment.xlb.Length, 268435456u));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Expects position on the '(' byte for which ReadBracketed and ReadContent call it; that
	/// opening byte is emitted unless dropDelimiters is set. ScanEscapedSegment updates state,
	/// which starts at 1, and a state of 0 marks the last run; with dropDelimiters that run loses
	/// its final byte through trim. Bytes 14 and 27 are handled as in ReadQuotedText, and end of
	/// input returns without a closing byte.
	/// </summary>
	internal void ReadHexData(bool collect, SegmentList output, bool dropDelimiters)
	{
		int state = 1;
		int trim = 0;
		if (collect && !dropDelimiters)
		{
			output.shh(new ByteSegment(this.buffer, this.position, 1));
		}
		this.position++;
		while (true)
		{
			int length = ByteScanner.ScanEscapedSegment(this.buffer, this.position, this.bufferEnd - this.position, true, ref state);
			if (length != 0)
			{
				if (collect)
				{
					if (state == 0 && dropDelimiters)
					{
						trim = 1;
					}
					output.shh(new ByteSegment(this.buffer, this.position, length - trim));
				}
				this.position += length;
				if (state == 0)
				{
					return;
				}
			}
			if (this.position == this.bufferEnd)
			{
				if (!this.AdvanceBuffer())
				{
					return;
				}
			}
			else if (this.buffer[this.position] == 14 || this.buffer[this.position] == 27)
			{
				length = ByteScanner.ScanQuotedLength(this.buffer, this.position, this.bufferEnd - this.position);
				if (collect)
				{
					output.shh(new ByteSegment(this.buffer, this.position, length, 536870912u));
				}
				this.position += length;
			}
		}
	}

	/// <summary>
	/// Loads segment segmentIndex: the array comes from xlx, the start from cursor.bdg() and the
	/// length from cursor.bdh(), and position resets to the start. segmentIndex is bumped
	/// afterwards, so it counts loaded buffers. Past the last segment the cursor fields are zeroed
	/// and buffer is set to null, which keeps position == bufferEnd so later reads return at once.
	/// </summary>
	internal bool AdvanceBuffer()
	{
		ByteCursor cursor = new ByteCursor();
		if (this.segmentIndex >= this.segments.shf())
		{
			this.buffer = null;
			this.bufferStart = 0;
			this.bufferEnd = 0;
			this.position = 0;
			return false;
		}
		this.buffer = this.segments.she(this.segmentIndex).xlx(cursor);
		this.bufferStart = cursor.bdg();
		this.position = this.bufferStart;
		this.bufferEnd = this.bufferStart + cursor.bdh();
		this.segmentIndex++;
		return true;
	}

	/// <summary>
	/// Repeats ScanSegment across buffers until a run stops before bufferEnd or input ends,
	/// appending runs only when collect is set.
	/// </summary>
	internal void ReadNumberToken(bool collect, SegmentList output)
	{
		while (true)
		{
			int length = ByteScanner.ScanSegment(this.buffer, this.position, this.bufferEnd - this.position);
			if (collect && length != 0)
			{
				output.shh(new ByteSegment(this.buffer, this.position, length));
			}
			this.position += length;
			if (this.position != this.bufferEnd || !this.AdvanceBuffer())
			{
				break;
			}
		}
	}

	/// <summary>
	/// Works like ReadNumberToken, except that a stop on '(' (40) hands that group to ReadHexData
	/// and scanning resumes after it; any other stop byte ends the read.
	/// </summary>
	internal void ReadBracketed(bool collect, SegmentList output)
	{
		while (true)
		{
			int length = ByteScanner.ScanSegment(this.buffer, this.position, this.bufferEnd - this.position);
			if (collect && length != 0)
			{
				output.shh(new ByteSegment(this.buffer, this.position, length));
			}
			this.position += length;
			if (this.position == this.bufferEnd)
			{
				if (!this.AdvanceBuffer())
				{
					break;
				}
				continue;
			}
			if (this.buffer[this.position] != 40)
			{
				break;
			}
			this.ReadHexData(collect, output, false);
		}
	}

	/// <summary>
	/// Skips input up to, but not past, the first terminator byte, or to end of input. Quoted text
	/// and '(' groups are read through whole, so a terminator inside them does not end the skip.
	/// Any other byte is consumed, followed by ReadBracketed and a flag-16 run in the current
	/// buffer. The list skipped only fills the reader parameters, since collect is false.
	/// </summary>
	internal void ReadContent(byte terminator)
	{
		SegmentList skipped = new SegmentList();
		while (true)
		{
			if (this.position == this.bufferEnd)
			{
				if (this.AdvanceBuffer())
				{
					continue;
				}
				break;
			}
			byte current = this.buffer[this.position];
			if (current == terminator)
			{
				break;
			}
			if (current == 34)
			{
				this.ReadQuotedText(false, skipped, true);
			}
			else if (current == 40)
			{
				this.ReadHexData(false, skipped, false);
			}
			else
			{
				this.position++;
				this.ReadBracketed(false, skipped);
				this.position += ByteScanner.ScanForwardWithFlag((ByteScanner.CharFlags)16, this.buffer, this.position, this.bufferEnd - this.position);
			}
		}
	}

	/// <summary>
	/// Returns the flag-8 run at position within the current buffer only. It returns an empty
	/// ByteSegment at end of input or when the scan finds no run, so a run split across buffers
	/// comes back over successive calls.
	/// </summary>
	internal ByteSegment ReadWord()
	{
		while (true)
		{
			if (this.position == this.bufferEnd && !this.AdvanceBuffer())
			{
				return new ByteSegment();
			}
			int length = ByteScanner.ScanForwardWithFlag((ByteScanner.CharFlags)8, this.buffer, this.position, this.bufferEnd - this.position);
			if (length == 0)
			{
				break;
			}
			int start = this.position;
			this.position += length;
			return new ByteSegment(this.buffer, start, length);
		}
		return new ByteSegment();
	}

	/// <summary>
	/// Works as ReadWord does, but scans with flag 1024.
	/// </summary>
	internal ByteSegment ReadLine()
	{
		while (true)
		{
			if (this.position == this.bufferEnd && !this.AdvanceBuffer())
			{
				return new ByteSegment();
			}
			int length = ByteScanner.ScanForwardWithFlag((ByteScanner.CharFlags)1024, this.buffer, this.position, this.bufferEnd - this.position);
			if (length == 0)
			{
				break;
			}
			int start = this.position;
			this.position += length;
			return new ByteSegment(this.buffer, start, length);
		}
		return new ByteSegment();
	}

	/// <summary>
	/// Reads up to a ';' (59), end of input or a quoted string, without consuming the ';'. Runs of
	/// other bytes go to output, each preceded by output.she(pending), where pending holds the
	/// ReadBracketed pieces read for '(' and IsSymbolByte bytes. A '"' calls shj() on both lists
	/// and ends with the quoted text. The result stays true only while every byte of those runs
	/// passes IsMarkerByte.
	/// </summary>
	internal bool ReadValue(SegmentList output, bool option)
	{
		SegmentList pending = new SegmentList();
		bool plain = true;
		while (true)
		{
			if (this.position == this.bufferEnd && !this.AdvanceBuffer())
			{
				return plain;
			}
			byte current = this.buffer[this.position];
			if (current == 34)
			{
				output.shj();
				pending.shj();
				this.ReadQuotedText(true, output, option);
				return plain;
			}
			if (current == 40 || ByteScanner.IsSymbolByte(current))
			{
				this.ReadBracketed(true, pending);
				continue;
			}
			if (current == 59)
			{
				return plain;
			}
			int start = this.position;
			while (true)
			{
				if (!ByteScanner.IsMarkerByte(current))
				{
					plain = false;
				}
				this.position++;
				// A run also stops at bufferEnd; the outer loop then advances the buffer and
				// starts a new run.
				if (this.position == this.bufferEnd)
				{
					break;
				}
				current = this.buffer[this.position];
				if (current == 59 || current == 40 || ByteScanner.IsSymbolByte(current))
				{
					break;
				}
			}
			output.she(pending);
			output.shh(new ByteSegment(this.buffer, start, this.position - start));
		}
	}

	/// <summary>
	/// Reads from the opening byte at position through the first ']' (93) not preceded by a
	/// backslash (92), keeping both ends. For "[a\]b]" the ']' at index 3 is escaped, so the
	/// segment covers all 6 bytes. At each buffer end the piece read so far is emitted and start
	/// moves into the new buffer.
	/// </summary>
	internal void ReadSegments(bool collect, SegmentList output)
	{
		bool escaped = false;
		int start = this.position;
		this.position++;
		while (true)
		{
			if (this.position == this.bufferEnd)
			{
				if (start != this.position && collect)
				{
					output.shh(new ByteSegment(this.buffer, start, this.position - start));
				}
				if (!this.AdvanceBuffer())
				{
					return;
				}
				start = this.position;
			}
			byte current = this.buffer[this.position++];
			if (escaped)
			{
				escaped = false;
			}
			else if (current == 92)
			{
				escaped = true;
			}
			else if (current == 93)
			{
				if (start != this.position && collect)
				{
					output.shh(new ByteSegment(this.buffer, start, this.position - start));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Appends the unread rest of the current buffer, then every later buffer whole, leaving the
	/// reader at end of input.
	/// </summary>
	internal void CopyRemainder(SegmentList output)
	{
		if (this.position != this.bufferEnd)
		{
			output.shh(new ByteSegment(this.buffer, this.position, this.bufferEnd - this.position));
		}
		while (this.AdvanceBuffer())
		{
			output.shh(new ByteSegment(this.buffer, this.bufferStart, this.bufferEnd - this.bufferStart));
		}
	}

	/// <summary>
	/// Requires position &gt; bufferStart, and emits the byte most recently consumed.
	/// </summary>
	internal void WriteLastByte(SegmentList output)
	{
		output.shh(new ByteSegment(this.buffer, this.position - 1, 1));
	}

	/// <summary>
	/// Makes the same space choice as the join step in ReadLiteral, but does not move position.
	/// </summary>
	internal void WriteTrimmed(SegmentList output)
	{
		if (this.position != this.bufferStart && this.buffer[this.position - 1] == 32)
		{
			output.shh(new ByteSegment(this.buffer, this.position - 1, 1));
		}
		else
		{
			output.shh(SpaceSegment);
		}
	}

	/// <summary>
	/// Delegates to ByteScanner.ScanBackwardWithFlag with flag 8 on text, starting from index.
	/// </summary>
	internal static int ParseInt(string text, int index)
	{
		return ByteScanner.ScanBackwardWithFlag((ByteScanner.CharFlags)8, text, index);
	}

	/// <summary>
	/// SpaceSegment ends up built from the one-space string.
	/// </summary>
	static ContentTokenizer()
	{
		ContentTokenizer.SpaceSegment = new ByteSegment();
		ContentTokenizer.SpaceSegment = new ByteSegment(" ");
	}

	private static readonly ByteSegment SpaceSegment;

	private SegmentList segments;

	/// <summary>
	/// One past the index of the loaded segment; 0 means none has been loaded yet.
	/// </summary>
	private int segmentIndex;

	private byte[] buffer;

	/// <summary>
	/// bufferStart and bufferEnd bound the valid bytes of buffer, and position stays between them.
	/// </summary>
	private int bufferStart;

	private int bufferEnd;

	private int position;
}
