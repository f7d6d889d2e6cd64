/*
 * Turns a stream of uuencoded text into raw bytes across repeated Transform calls, and keeps the
 * name from a "begin <mode> <name>" line for GetDecodedText. Transform collects input up to each
 * line feed in lineBuffer. ParseLine then checks that line and sets lineRemaining, linePosition
 * and state, and Transform turns each four-character group into three bytes. When output space
 * runs out mid-group, the unsent bytes wait in outputBuffer and are written first on the next
 * call. Initialise resets state and clears the name, and finishing the last input also resets
 * state to Initial.
 */
using System;
using System.Text;

// Decodes uuencoded data, including the file name given on the "begin" line
internal class UuencodeDecoder : TransformBase {
	private enum DecodeState {
		Initial,
		SeekingBegin,
		Body,
		Finished
	}

	private byte[] outputBuffer;
	private int outputPosition;
	private int outputCount;
	private byte[] lineBuffer;
	private int lineRemaining;
	private int linePosition;
	private int lineLength;
	private byte[] fileName;
	private bool lineReady;
	private DecodeState state;
	private static byte[] EndMarker, BeginMarker;

	/// <summary>
	/// Copies both buffers and the name so a clone and its source never share array contents.
	/// </summary>
	internal sealed override TransformBase Clone() {
		UuencodeDecoder w = MemberwiseClone() as UuencodeDecoder;
		w.outputBuffer = outputBuffer.Clone() as byte[];
		w.lineBuffer = lineBuffer.Clone() as byte[];
		if (fileName != null)
			w.fileName = fileName.Clone() as byte[];
		return w;
	}

	internal sealed override void Transform(byte[] rawInput, int rawInOffset, int rawInLength, byte[] encodeOutput, int encodeOutOffset, int encodeOutLength, bool lastOfFile, ParseOptions status) {
		TransformBase.frn(rawInput, rawInOffset, rawInLength, encodeOutput, encodeOutOffset, encodeOutLength);

		// Initial marks a fresh stream, so line and carry-over state are cleared here, while
		// fileName is left for Initialise to clear.
		if (state == DecodeState.Initial) {
			lineReady = false;
			lineLength = 0;
			lineRemaining = 0;
			outputCount = 0;
			state = DecodeState.SeekingBegin;
		}

		int end = rawInOffset + rawInLength;
		// These hold the starting offsets and are later turned into the counts of bytes read and
		// written.
		status.StartOffset = rawInOffset;
		status.EndOffset = encodeOutOffset;

		// Flush what is left over from the previous call
		if (outputCount != 0) {
			int count = Math.Min(encodeOutLength, outputCount);
			// count is 1 to 3 here, so bit 2 copies two bytes and bit 1 copies one; count 3 copies
			// two and then one.
			if ((count & 2) != 0) {
				encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
				encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
			}
			if ((count & 1) != 0) {
				encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
			}
			encodeOutLength -= count;
			outputCount -= count;
			// Output space ran out before the carry-over was sent, so the call reports no input
			// read, count bytes written, and stays open.
			if (outputCount != 0) {
				status.StartOffset = 0;
				status.EndOffset = count;
				status.IsClosed = false;
				return;
			}
			outputPosition = 0;
		}

		byte[] vals = new byte[4];
		while (true) {
			if (lineReady) {
				// Only whole groups that fit both the free output and the line's remaining bytes
				// are written directly; with 10 bytes left and 8 free this gives 2 groups, or 6
				// bytes.
				int done = Math.Min(encodeOutLength / 3, lineRemaining / 3);
				for (int len = 0; len < done; len++) {
					vals[0] = DecodeChar(lineBuffer[linePosition]);
					vals[1] = DecodeChar(lineBuffer[linePosition + 1]);
					vals[2] = DecodeChar(lineBuffer[linePosition + 2]);
					vals[3] = DecodeChar(lineBuffer[linePosition + 3]);
					encodeOutput[encodeOutOffset] = (byte)((vals[0] << 2) | (vals[1] >> 4));
					encodeOutput[encodeOutOffset + 1] = (byte)((vals[1] << 4) | (vals[2] >> 2));
					encodeOutput[encodeOutOffset + 2] = (byte)((vals[2] << 6) | vals[3]);
					linePosition += 4;
					encodeOutOffset += 3;
				}
				lineRemaining -= 3 * done;
				encodeOutLength -= 3 * done;
				outputCount = 0;

				// One more group is decoded into outputBuffer, and outputCount caps it at the
				// bytes still owed, so padding characters yield nothing. Continuing the example, 4
				// left and 2 free decodes 3 bytes, writes 2 and carries 1 to the next call.
				if (encodeOutLength > 0 && lineRemaining > 0) {
					vals[0] = DecodeChar(lineBuffer[linePosition]);
					vals[1] = DecodeChar(lineBuffer[linePosition + 1]);
					vals[2] = DecodeChar(lineBuffer[linePosition + 2]);
					vals[3] = DecodeChar(lineBuffer[linePosition + 3]);
					outputCount = Math.Min(lineRemaining, 3);
					outputPosition = 0;
					outputBuffer[0] = (byte)((vals[0] << 2) | (vals[1] >> 4));
					outputBuffer[1] = (byte)((vals[1] << 4) | (vals[2] >> 2));
					outputBuffer[2] = (byte)((vals[2] << 6) | vals[3]);
					lineRemaining -= outputCount;
					linePosition += 4;

					int count = Math.Min(encodeOutLength, outputCount);
					if ((count & 2) != 0) {
						encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
						encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
					}
					if ((count & 1) != 0) {
						encodeOutput[encodeOutOffset++] = outputBuffer[outputPosition++];
					}
					encodeOutLength -= count;
					outputCount -= count;
				}

				if (lineRemaining == 0) {
					linePosition = 0;
					lineLength = 0;
					lineReady = false;
				}

				if (encodeOutLength == 0)
					break;
			}

			// Read in until an end of line
			while (!lineReady) {
				// Stops when input is used up, unless this is the last input and a partial line is
				// buffered; that line gets a synthetic line feed (10) so it is still parsed.
				if (rawInOffset == end && (!lastOfFile || lineLength == 0))
					break;

				byte ch = rawInOffset != end ? rawInput[rawInOffset++] : (byte)10;
				if (10 == ch) {
					// A line ParseLine rejects throws, and a line with nothing to decode (begin,
					// end, blank, or after the end) is dropped.
					if (!ParseLine())
						throw new BinHexException("Invalid data");
					if (lineRemaining == 0)
						lineLength = 0;
					else
						lineReady = true;
				} else {
					// A line longer than the 130-byte buffer throws rather than overrunning it.
					if (lineLength == lineBuffer.Length)
						throw new BinHexException("Invalid data");
					lineBuffer[lineLength++] = ch;
				}
			}

			if (!lineReady)
				break;
		}

		status.StartOffset = rawInOffset - status.StartOffset;
		status.EndOffset = encodeOutOffset - status.EndOffset;

		bool closed;
		// Closed when all input was read and, on the last input, no carried bytes or undecoded
		// line remain.
		if (rawInOffset != end)
			closed = false;
		else if (!lastOfFile)
			closed = true;
		else if (outputCount != 0)
			closed = false;
		else
			closed = !lineReady;
		status.IsClosed = closed;

		// A finished last input resets state so the next Transform starts a new stream.
		if (lastOfFile && status.IsClosed)
			state = DecodeState.Initial;
	}

	protected override void Down(bool lastOfFile) {
		base.Down(lastOfFile);
	}

	internal sealed override int Encode(int input_size) {
		// Estimates the output size by taking 3 off per 63 input bytes, then giving 3 for every 4
		// left, rounded up; 126 becomes 120 and then 93.
		int overhead = input_size / 63;
		input_size -= (overhead * 3);
		return ((input_size + 4) / 4) * 3;
	}

	internal sealed override void Initialise() {
		state = DecodeState.Initial;
		fileName = null;
	}

	/// <summary>
	/// Maps a character to its 6-bit value: '`' and space both give 0, and 'M' (77) gives 45.
	/// </summary>
	private static byte DecodeChar(byte A_0) {
		if (A_0 == (byte)'`')
			return 0;

		return (byte)((A_0 - 32) & 63);
	}

	private bool ParseLine() {
		// rawLength keeps the length before stripping, so trailing spaces that encode zeros can be
		// restored below.
		lineRemaining = 0;
		int rawLength = lineLength;

		// Strip trailing white space
		while (lineLength > 0 && TransformBase.frn(lineBuffer[lineLength - 1]))
			lineLength--;

		if (lineLength == 0)
			return true;

		// While seeking, a begin line only records a name and yields no data; other lines fall
		// through to the data checks.
		if (state == DecodeState.SeekingBegin) {
			if (TransformBase.frn(lineBuffer, 0, BeginMarker, lineLength)) {
				// Start of a uucoded section: "begin <mode> <name>"
				int available = lineLength - 6;
				int curpos = 6;
				while (available != 0 && TransformBase.frn(lineBuffer[curpos])) {
					curpos++;
					available--;
				}
				if (available == 0 || lineBuffer[curpos] < '0' || lineBuffer[curpos] > '7')
					return true;
				do {
					curpos++;
					available--;
				} while (available != 0 && lineBuffer[curpos] >= '0' && lineBuffer[curpos] <= '7');
				if (available == 0 || !TransformBase.frn(lineBuffer[curpos]))
					return true;
				do {
					curpos++;
					available--;
				} while (available != 0 && TransformBase.frn(lineBuffer[curpos]));
				if (available > 128)
					return true;
				fileName = new byte[available];
				TransformBase.frn(lineBuffer, curpos, fileName, 0, available);
				return true;
			}
		} else if (state == DecodeState.Finished) {
			// After the end, every line is ignored.
			return true;
		} else if (TransformBase.frn(lineBuffer, 0, BeginMarker, lineLength)) {
			return true;
		}

		// The first character gives the byte count, and expected counts that character, the full
		// groups and the characters the last partial group needs. Count 10 gives extra 2, padding
		// 2 and expected 15, while a fully padded line is 17.
		int count = DecodeChar(lineBuffer[0]);
		int padding = 0;
		int extra = count % 3;
		if (extra != 0) {
			extra++;
			padding = 4 - extra;
		}
		int expected = 4 * (count / 3) + extra + 1;

		bool matched;
		if (lineLength < expected && rawLength < expected) {
			matched = false;
		} else {
			// Trailing spaces are part of the data
			if (lineLength < expected)
				lineLength = expected;

			// Accepts the line with or without padding on the last group, and with one extra
			// trailing character, which is dropped.
			if (lineLength == expected || lineLength == expected + padding) {
				matched = true;
			} else if (lineLength == expected + 1 || lineLength == expected + padding + 1) {
				lineLength--;
				matched = true;
			} else {
				matched = false;
			}
		}

		// A line of the wrong length is valid only as the end marker, and anything else fails.
		if (!matched) {
			// Check for end of input
			if (!TransformBase.frn(lineBuffer, 0, EndMarker, lineLength))
				return false;
			state = DecodeState.Finished;
			return true;
		}

		lineRemaining = count;
		// An unpadded last group is filled with spaces, which decode to 0, so every group has four
		// characters.
		if (padding != 0 && lineLength == expected) {
			lineBuffer[expected] = 32;
			if (padding > 1)
				lineBuffer[expected + 1] = 32;
			lineLength += padding;
		}

		// Drops the count character, so decoding starts after it; a count of 0 ends the data.
		lineLength--;
		linePosition = 1;
		state = lineRemaining != 0 ? DecodeState.Body : DecodeState.Finished;
		return true;
	}

	public string GetDecodedText() {
		if (null != fileName) {
			return Encoding.ASCII.GetString(fileName);
		}

		return "";
	}

	public UuencodeDecoder() {
		outputBuffer = new byte[3];
		lineBuffer = new byte[130];
	}

	static UuencodeDecoder() {
		EndMarker = Encoding.ASCII.GetBytes("end");
		BeginMarker = Encoding.ASCII.GetBytes("begin ");
	}
}
