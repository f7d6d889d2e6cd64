/*
 * Decodes MIME encoded words of the form =?charset?B?text?= or =?charset?Q?text?= found in a byte
 * stream, and copies all other bytes through unchanged. Convert is a resumable state machine. It
 * reads input one byte at a time and holds a candidate word in lineBuffer. On the closing ?= it
 * decodes the payload as base64 or quoted-printable, and a candidate that breaks the pattern is
 * flushed as plain text. Whitespace that follows a decoded word is held in textBuffer and is
 * dropped if another word follows it directly. State, buffers and read positions persist between
 * calls, so output that does not fit is delivered later.
 */
using System;
using System.Text;

internal partial class QuotedPrintableDecoder2 : Base64Transform
    {
	internal QuotedPrintableDecoder2()
	{
		// lineLimit caps how far lineBuffer may grow, and it is never below 80. The buffer starts
		// at 80 bytes, so it can grow only when the configured value is larger.
		this.lineLimit = SizeLimits2.Instance().MaxNameLength();
		if (this.lineLimit < 80)
		{
			this.lineLimit = 80;
		}
		this.lineBuffer = new byte[80];
		// textBuffer holds whitespace that follows a decoded word. It starts at 16 bytes and is
		// replaced once by a 128-byte array if that fills.
		this.textBuffer = new byte[16];
		// tripletBuffer holds up to three bytes decoded from one base64 quartet that did not yet
		// fit in the output.
		this.tripletBuffer = new byte[3];
	}

	internal sealed override void Convert(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ValidationOptions result)
	{
		if (inputCount != 0)
		{
			if (inputOffset < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (inputCount < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (input.Length - inputOffset < inputCount)
			{
				throw new ArgumentOutOfRangeException("sizeIn");
			}
		}
		// A null output runs the decoder in counting mode: outputCount is unbounded and only
		// outputOffset advances, so the result reports how many bytes would be written.
		if (output == null)
		{
			outputOffset = 0;
			outputCount = int.MaxValue;
		}
		else
		{
			if (outputOffset < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (outputCount < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (output.Length - outputOffset < outputCount)
			{
				throw new ArgumentOutOfRangeException("sizeOut");
			}
		}
		// The starting offsets are stored here and replaced at the end by the counts consumed and
		// produced.
		result.SetDepth(inputOffset);
		result.SetLimit(outputOffset);
		if (this.state == QuotedPrintableDecoder2.State.Starting)
		{
			this.state = QuotedPrintableDecoder2.State.Direct;
			this.charsetBytes = null;
			this.lineCount = 0;
			this.lineReadPos = 0;
			this.textCount = 0;
		}
		byte b = 0;
		// Each ConvertLabel names a step, and the loop jumps between steps until END is reached.
		QuotedPrintableDecoder2.ConvertLabel c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
		while (c != QuotedPrintableDecoder2.ConvertLabel.END)
		{
			switch (c)
			{
			case QuotedPrintableDecoder2.ConvertLabel.Label_00B6:
				// Decode means a complete word is buffered and its payload, between lineReadPos
				// and lineReadPos + lineCount, is still being written out.
				if (this.state == QuotedPrintableDecoder2.State.Decode)
				{
					if (QuotedPrintableDecoder2.TransferType.Base64Encoded == this.transferType)
					{
						byte[] array = new byte[4];
						int num = 0;
						// Any triplet bytes still pending are emitted first. If the output fills,
						// the loop leaves with tripletCount nonzero so the next call resumes
						// there.
						for (;;)
						{
							int num2 = Math.Min(this.tripletCount, outputCount);
							if (output != null)
							{
								Buffer.BlockCopy(this.tripletBuffer, this.tripletPos, output, outputOffset, num2);
								outputCount -= num2;
							}
							outputOffset += num2;
							this.tripletCount -= num2;
							if (this.tripletCount != 0)
							{
								this.tripletPos += num2;
								c = QuotedPrintableDecoder2.ConvertLabel.Label_031B;
								break;
							}
							this.tripletPos = 0;
							if (this.lineCount == 0)
							{
								c = QuotedPrintableDecoder2.ConvertLabel.Label_031B;
								break;
							}
							do
							{
								// Each payload byte is shifted down by 32 and looked up. Entries
								// under 64 are kept as six-bit values, and other bytes are
								// skipped.
								byte ge = (byte)(this.lineBuffer[this.lineReadPos++] - 32);
								this.lineCount--;
								if (ge < Base64Transform.Tables.Base64Values.Length)
								{
									ge = Base64Transform.Tables.Base64Values[(int)ge];
									if (ge < 64)
									{
										array[num++] = ge;
									}
								}
							}
							while (num != 4 && this.lineCount != 0);
							if (num == 0)
							{
								continue;
							}
							this.tripletPos = (this.tripletCount = 0);
							// A quartet of n values yields n - 1 bytes. For example, "QQ" gives
							// one byte, and a lone value gives none.
							if (num > 1)
							{
								this.tripletBuffer[this.tripletCount++] = (byte)(array[0] << 2 | array[1] >> 4);
							}
							if (num > 2)
							{
								this.tripletBuffer[this.tripletCount++] = (byte)(array[1] << 4 | array[2] >> 2);
							}
							if (num > 3)
							{
								this.tripletBuffer[this.tripletCount++] = (byte)(array[2] << 6 | array[3]);
							}
							num = 0;
						}
					}
					else
					{
						c = QuotedPrintableDecoder2.ConvertLabel.Label_030C;
					}
				}
				else
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_0348;
				}
				break;
			case QuotedPrintableDecoder2.ConvertLabel.Label_023C:
			{
				// Quoted-printable step. "=41" becomes the byte 0x41 and consumes the two hex
				// digits. An '=' not followed by two valid hex digits is emitted as a literal '='.
				// An underscore becomes a space.
				byte b2 = this.lineBuffer[this.lineReadPos++];
				this.lineCount--;
				if (b2 == 61 && this.lineCount >= 2)
				{
					byte b3 = Base64Transform.Tables.HexValues[(int)this.lineBuffer[this.lineReadPos]];
					byte b4 = Base64Transform.Tables.HexValues[(int)this.lineBuffer[this.lineReadPos + 1]];
					if (b3 == 255)
					{
						b2 = 61;
					}
					else if (b4 == 255)
					{
						b2 = 61;
					}
					else
					{
						b2 = (byte)(b3 << 4 | b4);
						this.lineReadPos += 2;
						this.lineCount -= 2;
					}
				}
				else if (b2 == 95)
				{
					b2 = 32;
				}
				if (output != null)
				{
					output[outputOffset] = b2;
					outputCount--;
				}
				outputOffset++;
				c = QuotedPrintableDecoder2.ConvertLabel.Label_030C;
				break;
			}
			case QuotedPrintableDecoder2.ConvertLabel.Label_030C:
				// Bytes are decoded one at a time until the payload is used up or the output is
				// full.
				if (this.lineCount == 0 || outputCount == 0)
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_031B;
				}
				else
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_023C;
				}
				break;
			case QuotedPrintableDecoder2.ConvertLabel.Label_031B:
				// Decoded bytes are still left because the output is full, so the call ends and
				// the word resumes on the next call.
				if (this.lineCount != 0)
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
				}
				else if (QuotedPrintableDecoder2.TransferType.Base64Encoded == this.transferType && this.tripletCount != 0)
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
				}
				else
				{
					// The word is finished. Whitespace buffered before it is discarded, and WSp
					// starts collecting whitespace that follows it.
					this.textCount = 0;
					this.state = QuotedPrintableDecoder2.State.WSp;
					c = QuotedPrintableDecoder2.ConvertLabel.Label_0348;
				}
				break;
			case QuotedPrintableDecoder2.ConvertLabel.Label_0348:
			{
				// When flushing at the end of input, switching to Direct makes any partial
				// candidate word and any held whitespace go out as plain text.
				if (inputCount == 0 && flush)
				{
					this.state = QuotedPrintableDecoder2.State.Direct;
				}
				if (this.state == QuotedPrintableDecoder2.State.Direct)
				{
					// In Direct, held whitespace and then held line bytes are written out before
					// more input is read. textReadPos and lineReadPos let a partial copy resume
					// when the output fills.
					if (this.textCount != 0)
					{
						int num3 = Math.Min(this.textCount, outputCount);
						if (output != null)
						{
							Buffer.BlockCopy(this.textBuffer, this.textReadPos, output, outputOffset, num3);
							outputCount -= num3;
						}
						outputOffset += num3;
						this.textCount -= num3;
						if (this.textCount != 0)
						{
							this.textReadPos += num3;
							c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
							break;
						}
						this.textReadPos = 0;
					}
					if (this.lineCount != 0)
					{
						int num4 = Math.Min(this.lineCount, outputCount);
						if (output != null)
						{
							Buffer.BlockCopy(this.lineBuffer, this.lineReadPos, output, outputOffset, num4);
							outputCount -= num4;
						}
						outputOffset += num4;
						this.lineCount -= num4;
						if (this.lineCount != 0)
						{
							this.lineReadPos += num4;
							c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
							break;
						}
						this.lineReadPos = 0;
					}
					if (outputCount == 0)
					{
						c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
						break;
					}
				}
				if (inputCount == 0)
				{
					c = QuotedPrintableDecoder2.ConvertLabel.Label_08E1;
					break;
				}
				b = input[inputOffset++];
				inputCount--;
				switch (this.state)
				{
				case QuotedPrintableDecoder2.State.Direct:
					// An '=' may start a word. It is buffered, and Begin expects the '?' that must
					// follow it.
					if (61 == b)
					{
						this.lineReadPos = (this.lineCount = 0);
						this.lineBuffer[this.lineCount++] = b;
						this.state = QuotedPrintableDecoder2.State.Begin;
					}
					else
					{
						if (outputCount == 0)
						{
							throw new InvalidOperationException();
						}
						if (output != null)
						{
							output[outputOffset] = b;
							outputCount--;
						}
						outputOffset++;
					}
					c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					break;
				case QuotedPrintableDecoder2.State.Begin:
					this.lineBuffer[this.lineCount++] = b;
					if (63 == b)
					{
						this.state = QuotedPrintableDecoder2.State.Charset;
					}
					else
					{
						this.state = QuotedPrintableDecoder2.State.Direct;
					}
					c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					break;
				case QuotedPrintableDecoder2.State.Charset:
					this.lineBuffer[this.lineCount++] = b;
					// A charset name longer than 47 bytes ends the match; the buffered bytes go
					// out as plain text.
					if (this.lineCount - 2 <= 47 || b == 63)
					{
						// The charset runs until the first byte that is not a token char. A '?'
						// there moves on to the encoding letter, and headerStart marks that
						// letter's index.
						if (!QuotedPrintableDecoder2.IsTokenChar(b))
						{
							if (b == 63)
							{
								this.headerStart = this.lineCount;
								this.state = QuotedPrintableDecoder2.State.Encoding;
							}
							else
							{
								this.state = QuotedPrintableDecoder2.State.Direct;
							}
						}
					}
					else
					{
						this.state = QuotedPrintableDecoder2.State.Direct;
					}
					c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					break;
				case QuotedPrintableDecoder2.State.Encoding:
					this.lineBuffer[this.lineCount++] = b;
					// The encoding field allows one token byte and then '?'. For example, "Q?"
					// passes, while a longer field ends the match.
					if (this.lineCount - this.headerStart <= 2)
					{
						if (!QuotedPrintableDecoder2.IsTokenChar(b))
						{
							if (b == 63)
							{
								this.state = QuotedPrintableDecoder2.State.Data;
							}
							else
							{
								this.state = QuotedPrintableDecoder2.State.Direct;
							}
						}
					}
					else
					{
						this.state = QuotedPrintableDecoder2.State.Direct;
					}
					c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					break;
				case QuotedPrintableDecoder2.State.Data:
					this.lineBuffer[this.lineCount++] = b;
					c = QuotedPrintableDecoder2.ConvertLabel.Label_0703;
					break;
				case QuotedPrintableDecoder2.State.End:
				{
					this.lineBuffer[this.lineCount++] = b;
					// b5 is the encoding letter. A '?' inside Q data that is not followed by '='
					// is treated as data and scanning continues. Under B, such a '?' ends the
					// match.
					byte b5 = this.lineBuffer[this.headerStart];
					if (b != 61)
					{
						if (b5 == 81 || b5 == 113)
						{
							this.state = QuotedPrintableDecoder2.State.Data;
							c = QuotedPrintableDecoder2.ConvertLabel.Label_0703;
						}
						else
						{
							this.state = QuotedPrintableDecoder2.State.Direct;
							c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
						}
						break;
					}
					// The byte after the letter must be '?'. Otherwise b5 is cleared so the word
					// falls through to the Binary case and is passed through as text.
					if (this.lineBuffer[this.headerStart + 1] != 63)
					{
						b5 = 0;
					}
					if (b5 == 66 || b5 == 98)
					{
						this.transferType = QuotedPrintableDecoder2.TransferType.Base64Encoded;
						this.tripletPos = (this.tripletCount = 0);
						c = QuotedPrintableDecoder2.ConvertLabel.Label_083D;
					}
					else if (b5 == 81 || b5 == 113)
					{
						this.transferType = QuotedPrintableDecoder2.TransferType.QPEncoded;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_083D;
					}
					else
					{
						this.transferType = QuotedPrintableDecoder2.TransferType.Binary;
						this.state = QuotedPrintableDecoder2.State.Direct;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					}
					break;
				}
				case QuotedPrintableDecoder2.State.WSp:
					if (Base64Transform.IsWhitespace(b))
					{
						// Whitespace is held up to 128 bytes. If more arrives, the byte is pushed
						// back and everything held goes out as plain text.
						if (this.textBuffer.Length == this.textCount)
						{
							if (this.textBuffer.Length == 128)
							{
								inputOffset--;
								inputCount++;
								this.state = QuotedPrintableDecoder2.State.Direct;
								c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
								break;
							}
							byte[] array2 = new byte[128];
							Buffer.BlockCopy(this.textBuffer, 0, array2, 0, this.textCount);
							this.textBuffer = array2;
						}
						this.textBuffer[this.textCount++] = b;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					}
					else if (b == 61)
					{
						this.lineReadPos = (this.lineCount = 0);
						this.lineBuffer[this.lineCount++] = b;
						this.state = QuotedPrintableDecoder2.State.Begin;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					}
					else
					{
						// Any byte other than whitespace or '=' is pushed back, so the held
						// whitespace is written before it in Direct.
						inputOffset--;
						inputCount++;
						this.state = QuotedPrintableDecoder2.State.Direct;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
					}
					break;
				default:
					throw new InvalidOperationException();
				}
				break;
			}
			case QuotedPrintableDecoder2.ConvertLabel.Label_0703:
				// One slot is kept free. The buffer doubles up to lineLimit, and a word that would
				// exceed the limit is given up and flushed as text.
				if (this.lineCount == this.lineBuffer.Length - 1)
				{
					if (this.lineBuffer.Length >= this.lineLimit)
					{
						this.state = QuotedPrintableDecoder2.State.Direct;
						c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
						break;
					}
					byte[] array3 = new byte[Math.Min(this.lineBuffer.Length * 2, this.lineLimit)];
					Buffer.BlockCopy(this.lineBuffer, 0, array3, 0, this.lineCount);
					this.lineBuffer = array3;
				}
				if (b == 63)
				{
					this.state = QuotedPrintableDecoder2.State.End;
				}
				c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
				break;
			case QuotedPrintableDecoder2.ConvertLabel.Label_083D:
				// Only the first word's charset is kept until the state returns to Starting. A '*'
				// in the charset cuts the name there.
				if (this.charsetBytes == null || this.charsetBytes.Length == 0)
				{
					int num5 = this.headerStart - 1 - 2;
					int num6 = Array.IndexOf<byte>(this.lineBuffer, (byte)42, 2, num5);
					if (num6 != this.lineBuffer.GetLowerBound(0) - 1)
					{
						num5 = num6 - 2;
					}
					this.charsetBytes = new byte[num5];
					Buffer.BlockCopy(this.lineBuffer, 2, this.charsetBytes, 0, num5);
				}
				// For example, with "=?utf-8?Q?abc?=" headerStart is 8 and lineCount is 15. This
				// gives lineReadPos = 10 and lineCount = 15 - 12 = 3, which covers "abc" and
				// leaves out the closing "?=".
				this.lineReadPos = this.headerStart + 2;
				this.lineCount -= 2 + this.lineReadPos;
				this.state = QuotedPrintableDecoder2.State.Decode;
				c = QuotedPrintableDecoder2.ConvertLabel.Label_00B6;
				break;
			case QuotedPrintableDecoder2.ConvertLabel.Label_08E1:
				result.SetDepth(inputOffset - result.GetDepth());
				result.SetLimit(outputOffset - result.GetLimit());
				// Strict is set when all input was consumed and, if flushing, nothing is left
				// held. A flush that completes this way makes the next call start fresh.
				result.SetStrict(inputCount == 0 && (!flush || (this.state == QuotedPrintableDecoder2.State.Direct && this.textCount == 0 && 0 == this.lineCount)));
				if (flush && result.GetStrict())
				{
					this.state = QuotedPrintableDecoder2.State.Starting;
				}
				c = QuotedPrintableDecoder2.ConvertLabel.END;
				break;
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	private static bool IsTokenChar(byte value)
	{
		// Only ASCII bytes can be token chars. The test is bit 64 of that byte's CharFlags entry.
		if (value < 128)
		{
			return 0 != ((int)Base64Transform.Tables.CharFlags[(int)value] & 64);
		}
		return false;
	}

	internal sealed override void Reset()
	{
		// The next Convert call clears the buffered counts and the stored charset.
		this.state = QuotedPrintableDecoder2.State.Starting;
	}

	internal string CharsetName()
	{
		// Gives the charset of the first encoded word decoded since the last start, or null if no
		// word has set one.
		if (this.charsetBytes != null)
		{
			return Encoding.ASCII.GetString(this.charsetBytes);
		}
		return null;
	}
}
