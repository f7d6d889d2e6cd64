internal partial class Base64Decoder : TransformBase {
	/// <summary>
	/// Raises the configured cap on the work buffer to at least 80, the starting size of that
	/// buffer, so it never has to shrink; the whitespace buffer starts at 16 bytes and the decoded
	/// buffer holds one Base64 group of 3 bytes.
	/// </summary>
	internal Base64Decoder() {
		maxWorkSize = LimitSettings.Instance.MaxCacheEntries;
		if(maxWorkSize < 80) {
			maxWorkSize = 80;
		}
		workBuffer = new byte[80];
		pendingBuffer = new byte[16];
		decodedBuffer = new byte[3];
	}
	/// <summary>
	/// Scans input for encoded words of the form =?charset?B-or-Q?text?= and writes decoded bytes
	/// in their place, copying all other bytes unchanged; when output is null it only counts.
	/// Progress lives in fields, so a word split across calls resumes where it stopped.
	/// </summary>
	internal sealed override void Convert(byte[] input, int inputIndex, int inputSize, byte[] output, int outputIndex, int outputSize, bool flush, ParseOptions options) {
		byte value;
		byte inputByte;
		DecodeStep step;
		byte[] quad;
		int quadCount, count;
		byte high, low;
		byte encoding;
		int charsetLength, starIndex;
		byte[] grown;

	if (inputSize != 0) {
		if (inputIndex < 0) {
			throw new System.IndexOutOfRangeException();
		}
		if (inputSize < 0) {
			throw new System.IndexOutOfRangeException();
		}
		if (input.Length - inputIndex < inputSize) {
			throw new System.ArgumentOutOfRangeException("sizeIn");
		}
	}
	if (output == null) {
		outputIndex = 0;
		outputSize = int.MaxValue;
	}
	else if (outputIndex < 0) {
		throw new System.IndexOutOfRangeException();
	}
	else if (outputSize < 0) {
		throw new System.IndexOutOfRangeException();
	}
	else if (output.Length - outputIndex < outputSize) {
		throw new System.ArgumentOutOfRangeException("sizeOut");
	}
	// These hold the starting indexes until Finish turns them into counts; for example, inputIndex
	// 10 advancing to 25 reports 15 bytes consumed.
	options.StartOffset = inputIndex;
	options.EndOffset = outputIndex;
	// Start is set by Reset and by a completed flush, so a new stream begins with empty buffers
	// and no charset.
	if (state == ParseState.Start) {
		state = ParseState.PassThrough;
		charsetBytes = null;
		workCount = 0;
		workOffset = 0;
		pendingCount = 0;
	}
	inputByte = 0;
	step = DecodeStep.Decode;
	while (step != DecodeStep.Done) {
		switch (step) {
		case DecodeStep.Decode:
			if (state != ParseState.Decoding) {
				step = DecodeStep.ReadInput;
				break;
			}
			if (segmentKind != SegmentKind.Base64) {
				step = DecodeStep.CheckQuoted;
				break;
			}
			// Sextets accumulate in quad until four are present or the segment runs out; already
			// decoded bytes are emitted before more are read, so a full output leaves the
			// remainder for the next call.
			quad = new byte[4];
			quadCount = 0;
			while (true) {
				count = System.Math.Min(decodedCount, outputSize);
				if (output != null) {
					System.Buffer.BlockCopy(decodedBuffer, decodedOffset, output, outputIndex, count);
					outputSize -= count;
				}
				outputIndex += count;
				decodedCount -= count;
				if (decodedCount != 0) {
					decodedOffset += count;
					step = DecodeStep.EndSegment;
					break;
				}
				decodedOffset = 0;
				if (workCount == 0) {
					step = DecodeStep.EndSegment;
					break;
				}
				// The map is indexed from the space character, so 32 is subtracted first; map
				// values of 64 or more, such as padding, are skipped.
				value = (byte)(workBuffer[workOffset++] - 32);
				workCount--;
				if (value < TransformBase.Base64Tables.Base64Map.Length) {
					value = TransformBase.Base64Tables.Base64Map[value];
					if (value < 64) {
						quad[quadCount++] = value;
					}
				}
				// A trailing partial group is decoded too: for "QUI=", the sextets 16, 20 and 8
				// give (16<<2|20>>4)=65 and (20<<4|8>>2)&255=66, which is "AB".
				if (quadCount != 4 && (workCount != 0 || quadCount == 0)) {
					continue;
				}
				decodedOffset = 0;
				decodedCount = 0;
				if (quadCount > 1) {
					decodedBuffer[decodedCount++] = (byte)(quad[0] << 2 | quad[1] >> 4);
				}
				if (quadCount > 2) {
					decodedBuffer[decodedCount++] = (byte)(quad[1] << 4 | quad[2] >> 2);
				}
				if (quadCount > 3) {
					decodedBuffer[decodedCount++] = (byte)(quad[2] << 6 | quad[3]);
				}
				quadCount = 0;
			}
			break;
		case DecodeStep.DecodeQuoted:
			// In Q text, "=" followed by two hex digits becomes one byte and "_" becomes a space;
			// if either digit is not hex, a literal "=" is written.
			value = workBuffer[workOffset++];
			workCount--;
			if (value == 61 && workCount >= 2) {
				high = TransformBase.Base64Tables.HexMap[workBuffer[workOffset++]];
				low = TransformBase.Base64Tables.HexMap[workBuffer[workOffset++]];
				workCount -= 2;
				if (high == 255 || low == 255) {
					value = 61;
				}
				else {
					value = (byte)(high << 4 | low);
				}
			}
			else if (value == 95) {
				value = 32;
			}
			if (output != null) {
				output[outputIndex] = value;
				outputSize--;
			}
			outputIndex++;
			step = DecodeStep.CheckQuoted;
			break;
		case DecodeStep.CheckQuoted:
			if (workCount == 0
				|| outputSize == 0) {
				step = DecodeStep.EndSegment;
			}
			else {
				step = DecodeStep.DecodeQuoted;
			}
			break;
		// If anything is still buffered, the output filled up and the state stays Decoding for the
		// next call; otherwise whitespace after the word is collected so it can be dropped before
		// an adjacent encoded word.
		case DecodeStep.EndSegment:
			if (workCount != 0
				|| (segmentKind == SegmentKind.Base64 && decodedCount != 0)) {
				step = DecodeStep.Finish;
				break;
			}
			pendingCount = 0;
			state = ParseState.Whitespace;
			step = DecodeStep.ReadInput;
			break;
		case DecodeStep.ReadInput:
			// Flushing with no input left makes any partly collected word be written out as raw
			// bytes.
			if (inputSize == 0 && flush) {
				state = ParseState.PassThrough;
			}
			// In pass-through, held whitespace is written before the work buffer so raw bytes keep
			// their input order.
			if (state == ParseState.PassThrough) {
				if (pendingCount != 0) {
					count = System.Math.Min(pendingCount, outputSize);
					if (output != null) {
						System.Buffer.BlockCopy(pendingBuffer, pendingOffset, output, outputIndex, count);
						outputSize -= count;
					}
					outputIndex += count;
					pendingCount -= count;
					if (pendingCount != 0) {
						pendingOffset += count;
						step = DecodeStep.Finish;
						break;
					}
					pendingOffset = 0;
				}
				if (workCount != 0) {
					count = System.Math.Min(workCount, outputSize);
					if (output != null) {
						System.Buffer.BlockCopy(workBuffer, workOffset, output, outputIndex, count);
						outputSize -= count;
					}
					outputIndex += count;
					workCount -= count;
					if (workCount != 0) {
						workOffset += count;
						step = DecodeStep.Finish;
						break;
					}
					workOffset = 0;
				}
				if (outputSize == 0) {
					step = DecodeStep.Finish;
					break;
				}
			}
			if (inputSize == 0) {
				step = DecodeStep.Finish;
				break;
			}
			inputByte = input[inputIndex++];
			inputSize--;
			switch (state) {
			case ParseState.PassThrough:
				// An "=" may open an encoded word, so it is held in the work buffer rather than
				// written.
				if (inputByte == 61) {
					workCount = 0;
					workOffset = 0;
					workBuffer[workCount++] = inputByte;
					state = ParseState.OpenEquals;
				}
				else {
					if (outputSize == 0) {
						throw new System.InvalidOperationException();
					}
					if (output != null) {
						output[outputIndex] = inputByte;
						outputSize--;
					}
					outputIndex++;
				}
				step = DecodeStep.Decode;
				break;
			case ParseState.OpenEquals:
				workBuffer[workCount++] = inputByte;
				if (inputByte != 63) {
					state = ParseState.PassThrough;
				}
				else {
					state = ParseState.Charset;
				}
				step = DecodeStep.Decode;
				break;
			// The charset token is capped at 47 bytes; it ends at a "?", and any other non-token
			// byte abandons the word. markerIndex then points at the encoding letter.
			case ParseState.Charset:
				workBuffer[workCount++] = inputByte;
				if (workCount - 2 > 47) {
					state = ParseState.PassThrough;
				}
				else if (!IsTokenChar(inputByte)) {
					if (inputByte == 63) {
						markerIndex = workCount;
						state = ParseState.EncodingName;
					}
					else {
						state = ParseState.PassThrough;
					}
				}
				step = DecodeStep.Decode;
				break;
			case ParseState.EncodingName:
				workBuffer[workCount++] = inputByte;
				// Only a single encoding byte followed by "?" is accepted.
				if (workCount - markerIndex > 2) {
					state = ParseState.PassThrough;
				}
				else if (!IsTokenChar(inputByte)) {
					if (inputByte == 63) {
						state = ParseState.EncodedText;
					}
					else {
						state = ParseState.PassThrough;
					}
				}
				step = DecodeStep.Decode;
				break;
			case ParseState.EncodedText:
				workBuffer[workCount++] = inputByte;
				step = DecodeStep.CollectText;
				break;
			// A "?" followed by "=" closes the word; the encoding letter chooses B or Q,
			// case-insensitively. In Q text a "?" not followed by "=" is kept as text, while in B
			// text it abandons the word.
			case ParseState.CloseMarker:
				workBuffer[workCount++] = inputByte;
				encoding = workBuffer[markerIndex];
				if (inputByte == 61) {
					if (workBuffer[markerIndex + 1] != 63) {
						encoding = 0;
					}
					if (encoding == 66 || encoding == 98) {
						segmentKind = SegmentKind.Base64;
						decodedOffset = 0;
						decodedCount = 0;
						step = DecodeStep.BeginText;
					}
					else if (encoding == 81 || encoding == 113) {
						segmentKind = SegmentKind.QuotedPrintable;
						step = DecodeStep.BeginText;
					}
					else {
						segmentKind = SegmentKind.None;
						state = ParseState.PassThrough;
						step = DecodeStep.Decode;
					}
				}
				else if (encoding == 81 || encoding == 113) {
					state = ParseState.EncodedText;
					step = DecodeStep.CollectText;
				}
				else {
					state = ParseState.PassThrough;
					step = DecodeStep.Decode;
				}
				break;
			// Whitespace between encoded words is held; if another word follows and decodes,
			// EndSegment drops it. Any other byte is pushed back and read again in pass-through,
			// which writes the held whitespace first. The buffer grows once from 16 to 128 bytes,
			// and when that is full the word attempt stops.
			case ParseState.Whitespace:
				if (TransformBase.IsWhiteSpace(inputByte)) {
					if (pendingBuffer.Length == pendingCount && pendingBuffer.Length == 128) {
						inputIndex--;
						inputSize++;
						state = ParseState.PassThrough;
					}
					else {
						if (pendingBuffer.Length == pendingCount) {
							grown = new byte[128];
							System.Buffer.BlockCopy(pendingBuffer, 0, grown, 0, pendingCount);
							pendingBuffer = grown;
						}
						pendingBuffer[pendingCount++] = inputByte;
					}
				}
				else if (inputByte == 61) {
					workCount = 0;
					workOffset = 0;
					workBuffer[workCount++] = inputByte;
					state = ParseState.OpenEquals;
				}
				else {
					inputIndex--;
					inputSize++;
					state = ParseState.PassThrough;
				}
				step = DecodeStep.Decode;
				break;
			default:
				throw new System.InvalidOperationException();
			}
			break;
		// The work buffer doubles while one slot remains, up to maxWorkSize; a word longer than
		// that is written out raw.
		case DecodeStep.CollectText:
			if (workCount == workBuffer.Length - 1) {
				if (workBuffer.Length >= maxWorkSize) {
					state = ParseState.PassThrough;
					step = DecodeStep.Decode;
					break;
				}
				grown = new byte[System.Math.Min(workBuffer.Length * 2, maxWorkSize)];
				System.Buffer.BlockCopy(workBuffer, 0, grown, 0, workCount);
				workBuffer = grown;
			}
			if (inputByte == 63) {
				state = ParseState.CloseMarker;
			}
			step = DecodeStep.Decode;
			break;
		// The charset is taken from the first decoded word only, cut at a "*" if one is present.
		// For "=?cs?B?xy?=", markerIndex is 5, giving charset "cs", workOffset 7 and workCount
		// 11-9=2 covering "xy".
		case DecodeStep.BeginText:
			if (charsetBytes == null || charsetBytes.Length == 0) {
				charsetLength = markerIndex - 1 - 2;
				starIndex = System.Array.IndexOf<byte>(workBuffer, (byte)42, 2, charsetLength);
				if (starIndex != -1) {
					charsetLength = starIndex - 2;
				}
				charsetBytes = new byte[charsetLength];
				System.Buffer.BlockCopy(workBuffer, 2, charsetBytes, 0, charsetLength);
			}
			workOffset = markerIndex + 2;
			workCount -= 2 + workOffset;
			state = ParseState.Decoding;
			step = DecodeStep.Decode;
			break;
		case DecodeStep.Finish:
			options.StartOffset = inputIndex - options.StartOffset;
			options.EndOffset = outputIndex - options.EndOffset;
			// IsClosed is true once all input is read and, when flushing, nothing remains in
			// either buffer; a closed flush returns the decoder to Start.
			options.IsClosed = inputSize == 0
				&& (!flush
					|| (state == ParseState.PassThrough
						&& pendingCount == 0
						&& workCount == 0));
			if (flush && options.IsClosed) {
				state = ParseState.Start;
			}
			step = DecodeStep.Done;
			break;
		}
	}
	}
	protected override void Dispose(bool disposing) {
		base.Dispose(disposing);
	}
	/// <summary>
	/// Only ASCII bytes can be token characters, using bit 64 of the shared flag table.
	/// </summary>
	private static bool IsTokenChar(byte value) {
		if (value < 128) {
			return 0 != (TransformBase.Base64Tables.CharFlags[value] & 64);
		}
		return false;
	}
	/// <summary>
	/// Buffers are not cleared here; the next Convert clears them when it sees Start.
	/// </summary>
	internal sealed override void Reset() {
		state = ParseState.Start;
	}
	/// <summary>
	/// Returns the charset of the first decoded word as ASCII text, or null if no word has been
	/// decoded since the last restart.
	/// </summary>
	internal string GetExtraString() {
		if (charsetBytes != null) {
			return System.Text.Encoding.ASCII.GetString(charsetBytes);
		}
		return null;
	}
}
