using System;

/// <summary>
/// The base64 encoder TextDecoding.CreateStreamDecoder hands out for base64 (and Q) content lines (ContentLine/VCardProperty
/// encode a value with it): 76-character lines with CRLF, '=' padding on flush. Declared in no copy under this name; the
/// body is the twin Base64Encoder2.cs (the TransformBase rendering, not compiled) on this rendering's EncoderBase
/// (progress Width/Height/Visible = the twin's input read / output written / done; alphabet EncoderBase.ap.fqv).
/// </summary>
internal class StreamPassThroughDecoder : EncoderBase
{
	private long bitBuffer;
	private int byteCount;
	private int groupsPerLine;
	private int groupsInLine;
	private bool lineBreakPending;
	private byte[] pending;
	private int pendingIndex;
	private int pendingCount;

	public StreamPassThroughDecoder() : this(76)
	{
	}

	public StreamPassThroughDecoder(int encodedLineLength)
	{
		this.pending = new byte[4];
		LineLength = encodedLineLength;
	}

	public int LineLength
	{
		get
		{
			return groupsPerLine * 4;
		}
		set
		{
			// Only 76-character lines or no wrapping (0) are accepted, so groupsPerLine is either
			// 19 or 0.
			if (value == 76 || value == 0)
			{
				groupsPerLine = value / 4;
				return;
			}
			throw new ArgumentOutOfRangeException("value");
		}
	}

	internal sealed override EncoderBase Clone()
	{
		var mimei11 = MemberwiseClone() as StreamPassThroughDecoder;
		// The pending buffer is copied so the clone and the original do not share unwritten
		// output.
		mimei11.pending = pending.Clone() as byte[];
		mimei11.bitBuffer = bitBuffer;
		mimei11.byteCount = byteCount;
		mimei11.pendingIndex = pendingIndex;
		mimei11.pendingCount = pendingCount;
		return mimei11;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c(
		byte[] input, int inputOffset, int inputCount,
		byte[] output, int outputOffset, int outputCount,
		bool flush,
		WindowSettings options)
	{
		EncoderBase.fqt(input, inputOffset, inputCount, output, outputOffset, outputCount);
		options.SetWidth(inputOffset);
		options.SetHeight(outputOffset);

		// A group encoded on an earlier call that did not fit is drained before any new input is
		// read, keeping output in order.
		if (pendingCount > 0)
		{
			int count = Math.Min(pendingCount, outputCount);
			for (int i = 0; i < count; i++)
			{
				output[outputOffset++] = pending[pendingIndex++];
			}
			outputCount -= count;
			pendingCount -= count;
			if (pendingCount > 0)
			{
				options.SetWidth(0);
				options.SetHeight(count);
				options.SetVisible(false);
				return;
			}
			groupsInLine++;
		}
		else if (byteCount > 0)
		{
			// Fills a group left short by an earlier call; below 3 bytes it is padded only when
			// flushing.
			while (byteCount < 3 && inputCount > 0)
			{
				bitBuffer = bitBuffer << 8 | input[inputOffset++];
				byteCount++;
				inputCount--;
			}
			if (byteCount < 3 && !flush)
			{
				options.SetWidth(inputOffset - options.Width);
				options.SetHeight(0);
				options.SetVisible(false);
				return;
			}
			EncodePending();
			pendingIndex = 0;
			while (outputCount > 0 && pendingCount > 0)
			{
				output[outputOffset++] = pending[pendingIndex++];
				pendingCount--;
				outputCount--;
			}
			if (pendingCount > 0)
			{
				options.SetWidth(inputOffset - options.Width);
				options.SetHeight(outputOffset - options.Height);
				options.SetVisible(false);
				return;
			}
			groupsInLine++;
		}

		// A line break owed from an earlier call, or a full line, is written before the next group
		// so no line exceeds LineLength.
		if (lineBreakPending || (groupsPerLine > 0 && groupsInLine >= groupsPerLine))
		{
			if (!WriteLineBreak(output, ref outputOffset, ref outputCount))
			{
				options.SetWidth(inputOffset - options.Width);
				options.SetHeight(outputOffset - options.Height);
				options.SetVisible(false);
				return;
			}
		}

		while (true)
		{
			int groups = Math.Min(inputCount / 3, outputCount / 4);
			if (groupsPerLine > 0)
			{
				// Caps the batch at the end of the current line so the CRLF lands exactly after
				// groupsPerLine groups.
				groups = Math.Min(groups, groupsPerLine - groupsInLine);
			}
			if (groups < 1)
			{
				break;
			}
			for (int i = 0; i < groups; i++)
			{
				bitBuffer = input[inputOffset++] << 16;
				bitBuffer |= input[inputOffset++] << 8;
				bitBuffer |= input[inputOffset++];
				output[outputOffset++] = EncoderBase.ap.fqv[bitBuffer >> 18];
				output[outputOffset++] = EncoderBase.ap.fqv[bitBuffer >> 12 & 63L];
				output[outputOffset++] = EncoderBase.ap.fqv[bitBuffer >> 6 & 63L];
				output[outputOffset++] = EncoderBase.ap.fqv[bitBuffer & 63L];
			}
			inputCount -= groups * 3;
			outputCount -= groups * 4;
			if (groupsPerLine <= 0)
			{
				continue;
			}
			groupsInLine += groups;
			if (groupsInLine < groupsPerLine)
			{
				continue;
			}
			// CRLF needs two bytes; with fewer, it is deferred through lineBreakPending.
			if (outputCount <= 1)
			{
				lineBreakPending = true;
				options.SetWidth(inputOffset - options.Width);
				options.SetHeight(outputOffset - options.Height);
				options.SetVisible(false);
				return;
			}
			output[outputOffset++] = 13;
			output[outputOffset++] = 10;
			outputCount -= 2;
			groupsInLine = 0;
		}

		if (outputCount > 0 && inputCount > 0)
		{
			bitBuffer = 0L;
			byteCount = 0;
			while (byteCount < 3 && inputCount > 0)
			{
				bitBuffer = bitBuffer << 8 | input[inputOffset++];
				byteCount++;
				inputCount--;
			}
			if (byteCount == 3 || flush)
			{
				EncodePending();
				pendingIndex = 0;
				while (outputCount > 0 && pendingCount > 0)
				{
					output[outputOffset++] = pending[pendingIndex++];
					pendingCount--;
					outputCount--;
				}
			}
		}

		// Flushing ends with CRLF after a partial line, or always when wrapping is off.
		if (flush && (groupsInLine > 0 || groupsPerLine == 0))
		{
			WriteLineBreak(output, ref outputOffset, ref outputCount);
		}

		options.SetHeight(outputOffset - options.Height);
		options.SetWidth(inputOffset - options.Width);
		// Closed only when all input is used and no partial group, buffered characters or line
		// break remain.
		options.SetVisible(inputCount == 0 && pendingCount == 0 && byteCount <= 0 && !lineBreakPending);
	}

	internal sealed override int __n5feceb66ffc86f38d952786c(int length)
	{
		// Worst-case size for length input bytes: one extra group is always allowed, e.g. length 3
		// gives (3+3)/3*4 = 8, not 4.
		int encoded = (length + 3) / 3 * 4;
		int total = encoded;
		if (groupsPerLine != 0)
		{
			// Line count is rounded up with one spare line, so a CRLF pair is budgeted for every
			// line including a trailing partial one.
			int lines = (encoded + groupsPerLine) / groupsPerLine;
			total += lines * 2;
		}
		return total;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c()
	{
		pendingCount = 0;
		pendingIndex = 0;
		groupsInLine = 0;
		byteCount = 0;
		bitBuffer = 0L;
		lineBreakPending = false;
	}

	private void EncodePending()
	{
		if (byteCount < 3)
		{
			// Left-aligns a short group so its bits sit at the top of the 24-bit value, e.g. 1
			// byte is shifted by 16.
			bitBuffer <<= 8 * (3 - byteCount);
		}
		pendingCount = 0;
		// Emits byteCount+1 characters: 1 byte gives 2 characters, 2 bytes give 3, 3 bytes give 4;
		// the rest are filled with '=' padding below.
		while (byteCount >= 0)
		{
			pending[pendingCount] = EncoderBase.ap.fqv[bitBuffer >> 6 * (3 - pendingCount) & 63L];
			byteCount--;
			pendingCount++;
		}
		while (pendingCount < 4)
		{
			pending[pendingCount++] = 61;
		}
	}

	private bool WriteLineBreak(byte[] output, ref int offset, ref int count)
	{
		if (count > 1)
		{
			output[offset++] = 13;
			output[offset++] = 10;
			groupsInLine = 0;
			count = count - 2;
			lineBreakPending = false;
			return true;
		}
		lineBreakPending = true;
		return false;
	}
}
