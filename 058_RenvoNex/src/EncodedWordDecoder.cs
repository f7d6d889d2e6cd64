/*
 * Decodes header bytes that may contain RFC 2047 encoded words into raw bytes, and copies
 * everything else through unchanged. Convert is a resumable state machine: DecodePhase records
 * where the parser is across calls, and DecodeState drives one pass through the loop. Bytes of a
 * possible encoded word are collected in inputBuffer; if the syntax fails, they are written out
 * verbatim. A complete word's payload is decoded as B or Q into the output. Whitespace after a
 * decoded word is held back and dropped if another encoded word follows it directly. The first
 * word's charset can be read afterwards through GetCharsetName.
 */
using System;
using System.Text;

#nullable disable

/// <summary>
/// Decodes header text that contains encoded words (=?charset?B?...?= or =?charset?Q?...?=).
/// </summary>
internal class EncodedWordDecoder : EncoderBase
{
	/// <summary>
	/// Steps inside a single Convert call; only Dispatch and Finish are entered from outside the
	/// inner switch flow, and Exit ends the call.
	/// </summary>
	internal enum DecodeState
	{
		Dispatch,
		DecodeQuotedChar,
		NextQuotedChar,
		PayloadDone,
		ReadInput,
		CheckBuffer,
		WordComplete,
		Finish,
		Exit
	}

	/// <summary>
	/// Parser position kept between Convert calls; Reset makes the next Convert reinitialise the
	/// buffers.
	/// </summary>
	internal enum DecodePhase
	{
		Reset,
		PlainText,
		EqualsSign,
		Charset,
		EncodingName,
		EncodedText,
		QuestionMark,
		Decoding,
		Whitespace
	}

	internal enum EncodingKind
	{
		None,
		Base64,
		QuotedPrintable
	}

	/// <summary>
	/// Charset of the first decoded word since the last reset; later words do not overwrite it.
	/// </summary>
	private byte[] charsetBytes;
	/// <summary>
	/// Index in inputBuffer just past the '?' that ends the charset, i.e. where the one-letter
	/// encoding name sits.
	/// </summary>
	private int charsetEnd;
	/// <summary>
	/// Up to three decoded Base64 bytes not yet written because the output was full.
	/// </summary>
	private byte[] tripletBuffer;
	private int tripletIndex;
	private int tripletCount;
	/// <summary>
	/// Whitespace held after a decoded word; it starts at 16 bytes and can grow once to 128.
	/// </summary>
	private byte[] decodedBuffer;
	private int decodedIndex;
	private int decodedCount;
	/// <summary>
	/// Raw bytes of the encoded word being collected, from the leading '=' onward; pendingIndex and
	/// pendingCount mark the part not yet consumed or written.
	/// </summary>
	private byte[] inputBuffer;
	private int pendingIndex;
	private int pendingCount;
	private int bufferLimit;
	private EncodingKind encoding;
	private DecodePhase phase;

	#region Methods and Constructors

	internal EncodedWordDecoder()
	{
		// The limit caps how far inputBuffer may grow, so an encoded word longer than it is
		// emitted as plain text; it is never below the initial 80.
		this.bufferLimit = SettingsSource.GetCurrent().GetMaxEncodedWordLength();
		if (this.bufferLimit < 80)
			this.bufferLimit = 80;
		this.inputBuffer = new byte[80];
		this.decodedBuffer = new byte[16];
		this.tripletBuffer = new byte[3];
	}

	internal sealed override void Convert(
	   byte[] input,
	   int inputOffset,
	   int inputCount,
	   byte[] output,
	   int outputOffset,
	   int outputCount,
	   bool flush,
	   WindowSettings progress)
	{
		if (inputCount != 0)
		{
			if (inputOffset < 0)
				throw new IndexOutOfRangeException();
			if (inputCount < 0)
				throw new IndexOutOfRangeException();
			if (input.Length - inputOffset < inputCount)
				throw new ArgumentOutOfRangeException("sizeIn");
		}
		if (output == null)
		{
			//this is when callers are querying for buffer size
			outputOffset = 0;
			outputCount = int.MaxValue;
		}
		else
		{
			if (outputOffset < 0)
				throw new IndexOutOfRangeException();
			if (outputCount < 0)
				throw new IndexOutOfRangeException();
			if (output.Length - outputOffset < outputCount)
				throw new ArgumentOutOfRangeException("sizeOut");
		}

		// The starting offsets are stored so Finish can turn them into bytes consumed and
		// produced.
		progress.SetWidth(inputOffset);
		progress.SetHeight(outputOffset);

		// Reset is only a flag; the buffers are actually cleared here on the next call.
		if (this.phase == DecodePhase.Reset)
		{
			this.phase = DecodePhase.PlainText;
			this.charsetBytes = null;
			this.pendingCount = 0;
			this.pendingIndex = 0;
			this.decodedCount = 0;
		}

		byte current = 0;
		DecodeState state = DecodeState.Dispatch;
		while (state != DecodeState.Exit)
		{
			switch (state)
			{
				case DecodeState.Dispatch:
					if (this.phase != DecodePhase.Decoding)
					{
						state = DecodeState.ReadInput;
					}
					else if (this.encoding != EncodingKind.Base64)
					{
						state = DecodeState.NextQuotedChar;
					}
					else
					{
						// Decodes base64 characters from the pending payload four at a time,
						// writing leftovers to tripletBuffer when the output fills. quad can be
						// local because the loop only exits with quadCount at zero. Worked
						// example: sextets 19,22,5,46 give (76|1)=77, (96|1)=97 and (64|46)=110.
						byte[] quad = new byte[4];
						int quadCount = 0;
						while (true)
						{
							//hand out what is left of the last decoded group
							int copied = Math.Min(this.tripletCount, outputCount);
							if (output != null)
							{
								Buffer.BlockCopy(this.tripletBuffer, this.tripletIndex, output, outputOffset, copied);
								outputCount -= copied;
							}
							outputOffset += copied;
							this.tripletCount -= copied;
							if (this.tripletCount != 0)
							{
								this.tripletIndex += copied;
								state = DecodeState.PayloadDone;
								break;
							}
							this.tripletIndex = 0;
							if (this.pendingCount == 0)
							{
								state = DecodeState.PayloadDone;
								break;
							}

							// Subtracting 32 makes control bytes wrap to large values, which fail
							// the length check and are skipped along with any map value of 64 or
							// more.
							byte value = (byte)(this.inputBuffer[this.pendingIndex++] - 32);
							this.pendingCount--;
							if (value < EncoderBase.CharTables.Base64Map.Length)
							{
								value = EncoderBase.CharTables.Base64Map[value];
								if (value < 64)
									quad[quadCount++] = value;
							}

							// A final partial group yields fewer bytes: two characters give one
							// byte, three give two, and a lone character gives none.
							if (quadCount == 4 || (this.pendingCount == 0 && quadCount != 0))
							{
								this.tripletIndex = this.tripletCount = 0;
								if (quadCount > 1)
									this.tripletBuffer[this.tripletCount++] = (byte)(quad[0] << 2 | quad[1] >> 4);
								if (quadCount > 2)
									this.tripletBuffer[this.tripletCount++] = (byte)(quad[1] << 4 | quad[2] >> 2);
								if (quadCount > 3)
									this.tripletBuffer[this.tripletCount++] = (byte)(quad[2] << 6 | quad[3]);
								quadCount = 0;
							}
						}
					}
					break;

				case DecodeState.DecodeQuotedChar:
					{
						byte value = this.inputBuffer[this.pendingIndex++];
						this.pendingCount--;
						// '=' needs two more bytes to form a hex escape. If either byte is not
						// hex, a literal '=' is written and both bytes are left to be decoded next.
						if (value == (byte)'=' && this.pendingCount >= 2)
						{
							byte high = EncoderBase.CharTables.HexMap[this.inputBuffer[this.pendingIndex]];
							byte low = EncoderBase.CharTables.HexMap[this.inputBuffer[this.pendingIndex + 1]];
							if (high == 255 || low == 255)
								value = (byte)'=';
							else
							{
								value = (byte)(high << 4 | low);
								this.pendingIndex += 2;
								this.pendingCount -= 2;
							}
						}
						else if (value == (byte)'_')
						{
							value = (byte)' ';
						}

						if (output != null)
						{
							output[outputOffset] = value;
							outputCount--;
						}
						outputOffset++;
						state = DecodeState.NextQuotedChar;
					}
					break;

				case DecodeState.NextQuotedChar:
					// Stopping when output is full leaves the rest pending; the phase stays
					// Decoding, so the next call resumes here.
					if (this.pendingCount == 0 || outputCount == 0)
						state = DecodeState.PayloadDone;
					else
						state = DecodeState.DecodeQuotedChar;
					break;

				case DecodeState.PayloadDone:
					// Output filled before the payload was done, so the call ends and decoding
					// continues next time.
					if (this.pendingCount != 0)
					{
						state = DecodeState.Finish;
					}
					else if (this.encoding == EncodingKind.Base64 && this.tripletCount != 0)
					{
						state = DecodeState.Finish;
					}
					else
					{
						//whitespace after an encoded word is held back until we know what follows
						this.decodedCount = 0;
						this.phase = DecodePhase.Whitespace;
						state = DecodeState.ReadInput;
					}
					break;

				case DecodeState.ReadInput:
					// At end of input with flush, a half-collected word and held whitespace are
					// given up and written verbatim below.
					if (inputCount == 0 && flush)
						this.phase = DecodePhase.PlainText;

					// Held whitespace is written before the collected word bytes, which keeps the
					// original order when an attempted word falls back to plain text.
					if (this.phase == DecodePhase.PlainText)
					{
						if (this.decodedCount != 0)
						{
							int copied = Math.Min(this.decodedCount, outputCount);
							if (output != null)
							{
								Buffer.BlockCopy(this.decodedBuffer, this.decodedIndex, output, outputOffset, copied);
								outputCount -= copied;
							}
							outputOffset += copied;
							this.decodedCount -= copied;
							if (this.decodedCount != 0)
							{
								this.decodedIndex += copied;
								state = DecodeState.Finish;
								break;
							}
							this.decodedIndex = 0;
						}

						if (this.pendingCount != 0)
						{
							int copied = Math.Min(this.pendingCount, outputCount);
							if (output != null)
							{
								Buffer.BlockCopy(this.inputBuffer, this.pendingIndex, output, outputOffset, copied);
								outputCount -= copied;
							}
							outputOffset += copied;
							this.pendingCount -= copied;
							if (this.pendingCount != 0)
							{
								this.pendingIndex += copied;
								state = DecodeState.Finish;
								break;
							}
							this.pendingIndex = 0;
						}

						if (outputCount == 0)
						{
							state = DecodeState.Finish;
							break;
						}
					}

					if (inputCount == 0)
					{
						state = DecodeState.Finish;
						break;
					}

					current = input[inputOffset++];
					inputCount--;

					switch (this.phase)
					{
						case DecodePhase.PlainText:
							if (current == (byte)'=')
							{
								this.pendingIndex = this.pendingCount = 0;
								this.inputBuffer[this.pendingCount++] = current;
								this.phase = DecodePhase.EqualsSign;
							}
							else
							{
								if (outputCount == 0)
									throw new InvalidOperationException();
								if (output != null)
								{
									output[outputOffset] = current;
									outputCount--;
								}
								outputOffset++;
							}
							state = DecodeState.Dispatch;
							break;

						case DecodePhase.EqualsSign:
							this.inputBuffer[this.pendingCount++] = current;
							if (current == (byte)'?')
								this.phase = DecodePhase.Charset;
							else
								this.phase = DecodePhase.PlainText;
							state = DecodeState.Dispatch;
							break;

						case DecodePhase.Charset:
							this.inputBuffer[this.pendingCount++] = current;
							// A charset is at most 47 bytes; the next byte that is not '?'
							// abandons the word.
							if (this.pendingCount - 2 > 47 && current != (byte)'?')
							{
								this.phase = DecodePhase.PlainText;
							}
							else if (!IsTokenChar(current))
							{
								if (current == (byte)'?')
								{
									this.charsetEnd = this.pendingCount;
									this.phase = DecodePhase.EncodingName;
								}
								else
								{
									this.phase = DecodePhase.PlainText;
								}
							}
							state = DecodeState.Dispatch;
							break;

						case DecodePhase.EncodingName:
							this.inputBuffer[this.pendingCount++] = current;
							// Only one byte may sit between the charset '?' and the next '?'; a
							// third byte sends the collected bytes out as plain text.
							if (this.pendingCount - this.charsetEnd > 2)
							{
								this.phase = DecodePhase.PlainText;
							}
							else if (!IsTokenChar(current))
							{
								if (current == (byte)'?')
									this.phase = DecodePhase.EncodedText;
								else
									this.phase = DecodePhase.PlainText;
							}
							state = DecodeState.Dispatch;
							break;

						case DecodePhase.EncodedText:
							this.inputBuffer[this.pendingCount++] = current;
							state = DecodeState.CheckBuffer;
							break;

						// A '?' inside the payload was seen; '=' now closes the word, while for Q
						// a '?' followed by anything else is kept as payload.
						case DecodePhase.QuestionMark:
							{
								this.inputBuffer[this.pendingCount++] = current;
								byte kind = this.inputBuffer[this.charsetEnd];
								if (current == (byte)'=')
								{
									//the encoding name must be a single letter
									if (this.inputBuffer[this.charsetEnd + 1] != (byte)'?')
										kind = 0;
									switch (kind)
									{
										case (byte)'B':
										case (byte)'b':
											this.encoding = EncodingKind.Base64;
											this.tripletIndex = this.tripletCount = 0;
											state = DecodeState.WordComplete;
											break;
										case (byte)'Q':
										case (byte)'q':
											this.encoding = EncodingKind.QuotedPrintable;
											state = DecodeState.WordComplete;
											break;
										default:
											this.encoding = EncodingKind.None;
											this.phase = DecodePhase.PlainText;
											state = DecodeState.Dispatch;
											break;
									}
								}
								else if (kind == (byte)'Q' || kind == (byte)'q')
								{
									this.phase = DecodePhase.EncodedText;
									state = DecodeState.CheckBuffer;
								}
								else
								{
									this.phase = DecodePhase.PlainText;
									state = DecodeState.Dispatch;
								}
							}
							break;

						case DecodePhase.Whitespace:
							if (EncoderBase.IsWhitespace(current))
							{
								// Whitespace is held up to 128 bytes; one more is pushed back into
								// the input so that, as plain text, the held run is written first
								// and the byte is then re-read.
								if (this.decodedBuffer.Length == this.decodedCount && this.decodedBuffer.Length == 128)
								{
									//too much whitespace, treat it as plain text
									inputOffset--;
									inputCount++;
									this.phase = DecodePhase.PlainText;
								}
								else
								{
									if (this.decodedBuffer.Length == this.decodedCount)
									{
										byte[] larger = new byte[128];
										Buffer.BlockCopy(this.decodedBuffer, 0, larger, 0, this.decodedCount);
										this.decodedBuffer = larger;
									}
									this.decodedBuffer[this.decodedCount++] = current;
								}
							}
							else if (current == (byte)'=')
							{
								this.pendingIndex = this.pendingCount = 0;
								this.inputBuffer[this.pendingCount++] = current;
								this.phase = DecodePhase.EqualsSign;
							}
							else
							{
								// Any other byte is pushed back and re-read as plain text after
								// the held whitespace has been written.
								inputOffset--;
								inputCount++;
								this.phase = DecodePhase.PlainText;
							}
							state = DecodeState.Dispatch;
							break;

						default:
							throw new InvalidOperationException();
					}
					break;

				case DecodeState.CheckBuffer:
					// One slot is always kept free; the buffer doubles, e.g. 80 to 160, but never
					// past bufferLimit, and a word that would exceed it is written out raw.
					if (this.pendingCount == this.inputBuffer.Length - 1)
					{
						if (this.inputBuffer.Length < this.bufferLimit)
						{
							byte[] larger = new byte[Math.Min(this.inputBuffer.Length * 2, this.bufferLimit)];
							Buffer.BlockCopy(this.inputBuffer, 0, larger, 0, this.pendingCount);
							this.inputBuffer = larger;
						}
						else
						{
							//encoded word is too long, give up on it
							this.phase = DecodePhase.PlainText;
							state = DecodeState.Dispatch;
							break;
						}
					}
					if (current == (byte)'?')
						this.phase = DecodePhase.QuestionMark;
					state = DecodeState.Dispatch;
					break;

				case DecodeState.WordComplete:
					if (this.charsetBytes == null || this.charsetBytes.Length == 0)
					{
						// For "=?utf-8?B?abc?=" charsetEnd is 8, so length is 5; a '*' cuts off a
						// language suffix such as "utf-8*en".
						int length = this.charsetEnd - 1 - 2;
						int star = Array.IndexOf<byte>(this.inputBuffer, (byte)'*', 2, length);
						if (star != -1)
							length = star - 2;
						this.charsetBytes = new byte[length];
						Buffer.BlockCopy(this.inputBuffer, 2, this.charsetBytes, 0, length);
					}
					// The payload starts after the encoding letter and its '?'; for the example
					// above pendingIndex is 10 and pendingCount 15-12=3, which leaves off the
					// closing "?=".
					this.pendingIndex = this.charsetEnd + 2;
					this.pendingCount -= 2 + this.pendingIndex;
					this.phase = DecodePhase.Decoding;
					state = DecodeState.Dispatch;
					break;

				case DecodeState.Finish:
					// Width and height become the bytes consumed and produced by this call.
					progress.SetWidth(inputOffset - progress.Width);
					progress.SetHeight(outputOffset - progress.Height);
					// The call counts as complete only if all input was read and, when flushing,
					// nothing is left pending or held; a completed flush resets the decoder.
					progress.SetVisible(inputCount == 0 && (!flush || (this.phase == DecodePhase.PlainText && this.decodedCount == 0 && this.pendingCount == 0)));
					if (flush && progress.Visible)
						this.phase = DecodePhase.Reset;
					state = DecodeState.Exit;
					break;
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	/// <summary>
	/// Bytes of 128 and above never count as token characters; ASCII bytes are tested against flag
	/// 64 of CharFlags.
	/// </summary>
	private static bool IsTokenChar(byte value)
	{
		if (value < 128)
			return (EncoderBase.CharTables.CharFlags[value] & 64) != 0;
		return false;
	}

	/// <summary>
	/// Only marks the state; Convert clears the buffers when it next starts.
	/// </summary>
	internal sealed override void Reset()
	{
		this.phase = DecodePhase.Reset;
	}

	/// <summary>
	/// Returns null until a word has been decoded since the last reset.
	/// </summary>
	internal string GetCharsetName()
	{
		if (this.charsetBytes != null)
			return Encoding.ASCII.GetString(this.charsetBytes);
		return null;
	}

	#endregion
}
