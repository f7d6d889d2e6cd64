/*
 * Splits a growing byte buffer of RTF input into one token per ReadNext call: runs of text,
 * control words, control symbols, group braces, line breaks, binary data and end-of-input. Callers
 * obtain free space with CompactBuffer, write bytes into Buffer(), then call ExtendBuffer, which
 * writes a zero sentinel after the data so the scanning loops stop without bounds checks. When a
 * token might be cut off at the data end and more input is coming, the read methods return false
 * and leave readPosition unchanged, so the same call succeeds after a refill. The shared counters
 * pendingSkip, binaryBytesRemaining and IsDelimited carry state from one token to the next.
 */
using System;

internal class RtfTokenizer
{
	/// <summary>
	/// Bytes still owed to a binary run started by keyword 46; while nonzero, ReadNext emits raw
	/// chunks instead of parsing.
	/// </summary>
	private int binaryBytesRemaining;

	protected byte UnicodeSkipCount;

	private int pendingSkip;

	protected byte LastChar;

	protected ushort CurrentControlWord;

	protected BodyFormat CurrentMode;

	protected ushort CodePage;

	private bool isLastBlock;

	private bool groupStarted;

	/// <summary>
	/// Set after a byte flagged by HasByteFlagMask for the current codePageCharSize, so the next
	/// byte is kept with it even if it is a brace or tab.
	/// </summary>
	protected bool IsDelimited;

	private byte codePageCharSize;

	/// <summary>
	/// Holds one byte more than the usable capacity so ExtendBuffer always has room for the zero
	/// sentinel at buffer[dataLength].
	/// </summary>
	private byte[] buffer;

	private int dataLength;

	private int readPosition;

	private int markPosition;

	protected EntryMode Output;

	protected static readonly short DefaultValue;

	internal RtfTokenizer(int capacity)
	{
		// The array is capped at 32768 bytes: capacity plus the sentinel slot.
		buffer = new byte[checked(1 + Math.Min(32767, capacity))];
		Reset();
	}

	internal RtfTokenizer(int capacity, RtfTokenizer source)
	{
		int num = checked(1 + Math.Min(32767, capacity));
		// Reuses the source's array when it is large enough; otherwise copies its unread data. In
		// both cases the data length and last-block flag carry over, while Reset clears the read
		// and mark positions.
		if (source.Buffer().Length >= num)
		{
			buffer = source.Buffer();
		}
		else
		{
			buffer = new byte[checked(1 + Math.Min(32767, capacity))];
			System.Buffer.BlockCopy(source.Buffer(), 0, buffer, 0, source.DataLength());
		}
		dataLength = source.DataLength();
		isLastBlock = source.IsLastBlock();
		Reset();
	}

	/// <summary>
	/// Text and escaped bytes need a code page; when none is set yet, CodePage is used, or 1252 if
	/// that is zero.
	/// </summary>
	private void EnsureCodePage()
	{
		if (CurrentControlWord == 0)
		{
			SetCurrentControl(CodePage == 0 ? (ushort)1252 : CodePage, default(BodyFormat));
		}
	}

	/// <summary>
	/// Moves the bytes from markPosition onward to the front when asked and when either fewer than
	/// 128 bytes follow the mark or fewer than 128 free bytes remain. For example, with a
	/// 32768-byte array, mark 32000, read 32650 and data 32700, 700 bytes move, read becomes 650,
	/// and the method returns 32067 free bytes at offset 700.
	/// </summary>
	internal int CompactBuffer(bool compact, out int offset)
	{
		if (compact && markPosition != 0 && (dataLength - markPosition < 128 || dataLength + 128 > buffer.Length - 1))
		{
			if (dataLength != markPosition)
			{
				System.Buffer.BlockCopy(buffer, markPosition, buffer, 0, dataLength - markPosition);
			}
			readPosition -= markPosition;
			dataLength -= markPosition;
			markPosition = 0;
		}
		offset = dataLength;
		return buffer.Length - 1 - dataLength;
	}

	protected void Reset()
	{
		markPosition = 0;
		readPosition = 0;
		UnicodeSkipCount = 1;
		groupStarted = false;
		pendingSkip = 0;
		binaryBytesRemaining = 0;
		CodePage = 0;
		CurrentControlWord = 0;
		CurrentMode = default(BodyFormat);
		codePageCharSize = 0;
		IsDelimited = false;
		LastChar = 9;
		Output.Clear();
	}

	/// <summary>
	/// Looks up the first table slot for the hash in ebi, then compares the letters against each
	/// following ebj entry whose eog equals the hash; 0 means no match.
	/// </summary>
	private short FindKeyword(short hash, int start, int length)
	{
		short index = CodePageTable.ebi[hash];
		if (index == 0)
		{
			return 0;
		}
		// Slot 263 first checks entry 332 before the normal scan.
		if (index == 263 && CodePageTable.ebj[332].eol.Length == length && CodePageTable.ebj[332].eol[0] == buffer[start])
		{
			int i = 1;
			while (i < length && CodePageTable.ebj[332].eol[i] == buffer[start + i])
			{
				i++;
			}
			if (i == length)
			{
				return 332;
			}
		}
		bool found = false;
		while (true)
		{
			if (CodePageTable.ebj[index].eol.Length == length && CodePageTable.ebj[index].eol[0] == buffer[start])
			{
				int j = 1;
				while (j < length && CodePageTable.ebj[index].eol[j] == buffer[start + j])
				{
					j++;
				}
				if (j == length)
				{
					found = true;
					break;
				}
			}
			index++;
			if (index >= CodePageTable.ebj.Length || CodePageTable.ebj[index].eog != hash)
			{
				break;
			}
		}
		if (found)
		{
			return index;
		}
		return 0;
	}

	/// <summary>
	/// Parses letters, an optional '-' and digits after the backslash. The zero sentinel stops each
	/// loop because it is neither a letter nor a digit.
	/// </summary>
	private bool ReadControlWord(byte current)
	{
		int position = readPosition + 1;
		short hash = 0;
		do
		{
			hash = CodePageTable.ebk(hash, current);
			current = buffer[++position];
		}
		while ((current >= 65 && current <= 90) || (current >= 97 && current <= 122));
		int length = position - (readPosition + 1);
		bool hasParameter = false;
		bool negative = false;
		int parameter = 0;
		if (current == 45)
		{
			hasParameter = true;
			negative = true;
			current = buffer[++position];
		}
		if (current >= 48 && current <= 57)
		{
			hasParameter = true;
			do
			{
				parameter = parameter * 10 + (current - 48);
				current = buffer[++position];
			}
			while (current >= 48 && current <= 57);
			if (negative)
			{
				parameter = -parameter;
			}
		}
		// A control word longer than 127 bytes after the backslash is cut there and its parameter
		// dropped.
		if (position > readPosition + 127)
		{
			position = readPosition + 127;
			current = buffer[position];
			parameter = 0;
			length = Math.Min(length, position - (readPosition + 1));
		}
		// A single trailing space is the delimiter and belongs to the token.
		if (current == 32)
		{
			position++;
		}
		else if (current == 0 && position == dataLength && !isLastBlock)
		{
			return false;
		}
		int skip = 0;
		if (length == 1 && (buffer[readPosition + 1] == 85 || buffer[readPosition + 1] == 117))
		{
			skip = UnicodeSkipCount;
			if (parameter < 0)
			{
				parameter &= 65535;
			}
			else if (parameter > 1114111)
			{
				parameter = 63;
			}
			if (LastChar == 10 && parameter >= 61440 && parameter <= 61695)
			{
				parameter -= 61440;
			}
			if (parameter == 0)
			{
				parameter = 32;
			}
		}
		else
		{
			short keyword = FindKeyword(hash, readPosition + 1, length);
			if (CodePageTable.ebj[keyword].eoi == 0)
			{
				if (!hasParameter)
				{
					parameter = CodePageTable.ebj[keyword].eoj;
				}
				if (keyword == 46)
				{
					// Negative or zero \bin lengths start no binary run.
					binaryBytesRemaining = parameter > 0 ? parameter : 0;
				}
				bool skipped;
				if (keyword == 46 && binaryBytesRemaining != 0)
				{
					skipped = false;
				}
				else
				{
					skipped = ConsumeSkip(1);
				}
				Output.AssignFromShort(keyword, parameter, position - readPosition, skipped, groupStarted);
				readPosition = position;
				return true;
			}
			parameter = CodePageTable.ebj[keyword].eoi;
		}
		Output.AssignWithFlags(36864, position - readPosition, parameter, ConsumeSkip(1), CharClassifier.IsHighSurrogate((char)parameter));
		readPosition = position;
		pendingSkip += skip;
		return true;
	}

	private bool ReadControlSymbol()
	{
		// A backslash as the last byte becomes a one-byte token only when no more input will come.
		if (dataLength - readPosition == 1)
		{
			if (!isLastBlock)
			{
				return false;
			}
			Output.AssignWithFlags(28672, 1, 0, ConsumeSkip(1), false);
			readPosition++;
			return true;
		}
		byte next = buffer[readPosition + 1];
		int value;
		switch ((char)next)
		{
		case '\t':
			IsDelimited = false;
			Output.AssignFromShort(125, 0, 2, ConsumeSkip(1), groupStarted);
			readPosition += 2;
			return true;
		case '\n':
		case '\r':
			IsDelimited = false;
			Output.AssignFromShort(67, 0, 2, ConsumeSkip(1), groupStarted);
			readPosition += 2;
			return true;
		case '*':
			IsDelimited = false;
			Output.AssignFromShort(1, 0, 2, ConsumeSkip(1), groupStarted);
			readPosition += 2;
			return true;
		case ':':
			IsDelimited = false;
			Output.AssignFromShort(3, 0, 2, ConsumeSkip(1), groupStarted);
			readPosition += 2;
			return true;
		case '|':
			IsDelimited = false;
			Output.AssignFromShort(2, 0, 2, ConsumeSkip(1), groupStarted);
			readPosition += 2;
			return true;
		case '-':
		case '_':
		case '~':
			if (next == '-')
			{
				value = 173;
			}
			else if (next == '_')
			{
				value = 8209;
			}
			else
			{
				value = 160;
			}
			EnsureCodePage();
			IsDelimited = false;
			Output.AssignWithFlags(36864, 2, value, ConsumeSkip(1), false);
			readPosition += 2;
			return true;
		case '\\':
		case '{':
		case '}':
			value = next;
			break;
		case '\'':
			EnsureCodePage();
			// \'hh needs four bytes; when fewer remain in the last block, only the backslash is
			// emitted.
			if (dataLength - readPosition < 4)
			{
				if (!isLastBlock)
				{
					return false;
				}
				Output.AssignWithFlags(28672, 1, 0, ConsumeSkip(1), false);
				readPosition++;
				IsDelimited = false;
				return true;
			}
			value = CharCodes.hce(buffer[readPosition + 2], buffer[readPosition + 3]);
			// When hce yields a value above 255: after a flagged byte, only the backslash is
			// consumed; otherwise the whole escape becomes '?'.
			if (value > 255)
			{
				if (IsDelimited)
				{
					IsDelimited = false;
					Output.AssignWithFlags(28672, 1, 0, ConsumeSkip(1), false);
					readPosition++;
					return true;
				}
				value = 63;
				Output.AssignWithFlags(32768, 4, value, ConsumeSkip(1), IsDelimited);
				readPosition += 4;
				return true;
			}
			if (value == 0)
			{
				value = 32;
			}
			break;
		default:
			if (CharClassifier.HasControlFlag(CharClassifier.GetByteFlags(next)))
			{
				IsDelimited = false;
				return ReadControlWord(next);
			}
			value = next;
			if (value == 0)
			{
				value = 32;
			}
			break;
		}
		EnsureCodePage();
		// Two escaped bytes in a row alternate: a flagged byte sets IsDelimited and the next
		// escaped byte clears it.
		if (IsDelimited)
		{
			IsDelimited = false;
		}
		else
		{
			IsDelimited = CharClassifier.HasByteFlagMask((byte)value, codePageCharSize);
		}
		Output.AssignWithFlags(32768, 2, value, ConsumeSkip(1), IsDelimited);
		readPosition += 2;
		return true;
	}

	internal bool ReadNext()
	{
		// At the end of the last block, the end token is emitted without advancing, so further
		// calls repeat it.
		if (dataLength == readPosition)
		{
			if (!isLastBlock)
			{
				return false;
			}
			Output.Assign(4096, 0, 0);
			return true;
		}
		if (binaryBytesRemaining != 0)
		{
			int count = Math.Min(dataLength - readPosition, binaryBytesRemaining);
			Output.AssignWithFlags(16384, count, 0, pendingSkip != 0, false);
			binaryBytesRemaining -= count;
			readPosition += count;
			// A finished binary run counts as one skipped fallback unit.
			if (binaryBytesRemaining == 0 && pendingSkip != 0)
			{
				pendingSkip--;
			}
			return true;
		}
		int position = readPosition;
		byte current = buffer[position];
		switch (current)
		{
		case 9:
			if (IsDelimited)
			{
				break;
			}
			Output.AssignFromShort(125, 0, 1, ConsumeSkip(1), groupStarted);
			readPosition++;
			groupStarted = false;
			return true;
		case 10:
		case 13:
			// A run of CR and LF bytes becomes one token that is never flagged as skipped; the
			// sentinel ends the run.
			do
			{
				current = buffer[++position];
			}
			while (current == 13 || current == 10);
			Output.AssignWithFlags(0, position - readPosition, 0, false, false);
			readPosition = position;
			return true;
		case 92:
			if (!ReadControlSymbol())
			{
				return false;
			}
			groupStarted = false;
			return true;
		case 123:
			// After a flagged byte, braces and tabs fall through to ReadText as text.
			if (IsDelimited)
			{
				break;
			}
			Output.Assign(8192, 1, 0);
			readPosition++;
			groupStarted = true;
			pendingSkip = 0;
			return true;
		case 125:
			if (IsDelimited)
			{
				break;
			}
			Output.Assign(12288, 1, 0);
			readPosition++;
			groupStarted = false;
			pendingSkip = 0;
			return true;
		}
		EnsureCodePage();
		groupStarted = false;
		return ReadText();
	}

	/// <summary>
	/// While fallback units are pending, the run is capped so one token never exceeds them; with
	/// pendingSkip 1 and text "abc", the token is one byte and the count drops to zero.
	/// </summary>
	private bool ReadText()
	{
		int position = readPosition;
		int end = dataLength;
		byte current = buffer[position];
		if (pendingSkip != 0)
		{
			end = Math.Min(end, position + pendingSkip);
		}
		if (current == 0)
		{
			IsDelimited = false;
			do
			{
				current = buffer[++position];
			}
			while (current == 0 && position != end);
			Output.AssignWithFlags(40960, position - readPosition, 0, ConsumeSkip(position - readPosition), IsDelimited);
			readPosition = position;
			return true;
		}
		if (codePageCharSize == 0)
		{
			IsDelimited = false;
			if (pendingSkip != 0)
			{
				do
				{
					current = buffer[++position];
				}
				while (position != end && !CharClassifier.HasBreakFlag(CharClassifier.GetByteFlags(current)));
			}
			else
			{
				do
				{
					current = buffer[++position];
				}
				while (!CharClassifier.HasBreakFlag(CharClassifier.GetByteFlags(current)));
			}
		}
		else
		{
			// In multi-byte code pages, a brace that follows a flagged byte stays in the run, and
			// the run stops at the cap or at the next break byte.
			while (true)
			{
				if (IsDelimited)
				{
					IsDelimited = false;
				}
				else
				{
					IsDelimited = CharClassifier.HasByteFlagMask(current, codePageCharSize);
				}
				current = buffer[++position];
				if (position == end)
				{
					break;
				}
				if (!CharClassifier.HasBreakFlag(CharClassifier.GetByteFlags(current)))
				{
					continue;
				}
				if (IsDelimited && (current == 123 || current == 125))
				{
					continue;
				}
				break;
			}
			// A run ending on a flagged byte is shortened by one when possible, so that byte
			// starts the next token; a lone flagged byte at the data end waits for more input.
			if (IsDelimited)
			{
				if (position - readPosition > 1)
				{
					position--;
					IsDelimited = false;
				}
				else if (position == end && !isLastBlock && end == dataLength)
				{
					IsDelimited = false;
					return false;
				}
			}
		}
		Output.AssignWithFlags(28672, position - readPosition, 0, ConsumeSkip(position - readPosition), IsDelimited);
		readPosition = position;
		return true;
	}

	protected void AdvanceMark(int count)
	{
		markPosition += count;
	}

	/// <summary>
	/// The caller must have written count bytes at the offset given by CompactBuffer; the sentinel
	/// lands in the reserved slot.
	/// </summary>
	internal void ExtendBuffer(int count, bool lastBlock)
	{
		dataLength += count;
		buffer[dataLength] = 0;
		isLastBlock = lastBlock;
	}

	/// <summary>
	/// codePageCharSize is recomputed only when the code page changes.
	/// </summary>
	protected void SetCurrentControl(ushort codePage, BodyFormat mode)
	{
		if (codePage != CurrentControlWord)
		{
			CurrentControlWord = codePage;
			codePageCharSize = CharClassifier.GetCodePageCharSize(codePage);
		}
		if (mode != CurrentMode)
		{
			CurrentMode = mode;
		}
	}

	private bool ConsumeSkip(int count)
	{
		if (pendingSkip != 0)
		{
			pendingSkip -= count;
			return true;
		}
		return false;
	}

	internal bool IsAtEnd()
	{
		if (isLastBlock)
		{
			return readPosition == dataLength;
		}
		return false;
	}

	internal bool IsLastBlock()
	{
		return isLastBlock;
	}

	internal short CurrentStatus()
	{
		return Output.Permissions;
	}

	internal int OutputCount()
	{
		return Output.Size;
	}

	internal byte[] Buffer()
	{
		return buffer;
	}

	/// <summary>
	/// True when fewer than 128 bytes of space beyond the data remain.
	/// </summary>
	internal bool IsBufferFull()
	{
		return dataLength + 128 >= buffer.Length;
	}

	/// <summary>
	/// True when fewer than 128 unread bytes remain, which is less than a maximum-length control
	/// word needs.
	/// </summary>
	internal bool NeedsMoreInput()
	{
		return dataLength - readPosition < 128;
	}

	internal int DataLength()
	{
		return dataLength;
	}

	internal int ReadPosition()
	{
		return readPosition;
	}

	internal int MarkPosition()
	{
		return markPosition;
	}

	internal ushort OutputOffset()
	{
		return Output.FileType;
	}

	static RtfTokenizer()
	{
		DefaultValue = 240;
	}
}
