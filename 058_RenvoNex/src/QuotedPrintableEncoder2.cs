/*
 * Encodes a byte stream in quoted-printable form, in chunks that can resume. The main transform
 * method copies plain bytes as they are, escapes other bytes as two hex digits looked up in
 * TransformBase.frm, and adds a soft line break once a line reaches 75 bytes. When the output
 * buffer fills partway through a sequence, the unwritten tail is kept in
 * pendingBytes/pendingOffset and is written first on the next call. When input ends after a
 * carriage return or whitespace, whose encoding depends on the next byte, encodingState records
 * this and the matching helper resumes on the next call. The helpers share lineLength2 with the
 * main loop and return false when they had to stop.
 */
using System;
using System.Runtime.Remoting;
using RenvoNex.Base;

internal partial class QuotedPrintableEncoder2 : TransformBase
{
	/// <summary>
	/// Each instance gets its own arrays because scratchBuffer is written to at indexes 4 and 5 and
	/// at its last slot, and pendingBytes can point at any of these arrays between calls.
	/// </summary>
	public QuotedPrintableEncoder2()
	{
		this.lfEscapeBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			65,
			61,
			13,
			10
		};
		this.spaceEscape = new byte[]
		{
			61,
			50,
			48,
			13,
			10
		};
		this.spaceLineBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			50,
			48,
			13,
			10
		};
		this.tabEscape = new byte[]
		{
			61,
			48,
			57,
			13,
			10
		};
		this.tabLineBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			57,
			13,
			10
		};
		// The last two slots are placeholders that are overwritten with the two hex digits of each
		// escaped byte.
		this.scratchBuffer = new byte[]
		{
			61,
			13,
			10,
			61,
			0,
			0
		};
		this.crEscape = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			68
		};
		this.softBreak = new byte[]
		{
			61,
			13,
			10
		};
	}

	/// <summary>
	/// Same tables as the parameterless constructor, then records whether this encoder sees the end
	/// of its input.
	/// </summary>
	public QuotedPrintableEncoder2(bool endOfInput)
	{
		this.lfEscapeBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			65,
			61,
			13,
			10
		};
		this.spaceEscape = new byte[]
		{
			61,
			50,
			48,
			13,
			10
		};
		this.spaceLineBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			50,
			48,
			13,
			10
		};
		this.tabEscape = new byte[]
		{
			61,
			48,
			57,
			13,
			10
		};
		this.tabLineBreak = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			57,
			13,
			10
		};
		this.scratchBuffer = new byte[]
		{
			61,
			13,
			10,
			61,
			0,
			0
		};
		this.crEscape = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			68
		};
		this.softBreak = new byte[]
		{
			61,
			13,
			10
		};
		this.SetEndOfInput(endOfInput);
	}

	/// <summary>
	/// lineLength2 counts the bytes on the current output line. It is negative while bytes of a
	/// line-ending sequence are still pending, so writing them later brings it back to zero.
	/// </summary>
	public int GetLineLength()
	{
		return this.lineLength2;
	}

	public void SetLineLength(int value)
	{
		this.lineLength2 = value;
	}

	public bool GetEndOfInput()
	{
		return this.endOfInput;
	}

	public void SetEndOfInput(bool value)
	{
		this.endOfInput = value;
	}

	/// <summary>
	/// MemberwiseClone would share pendingBytes and scratchBuffer with the source, so both are
	/// copied to keep the two encoders' resumable output apart.
	/// </summary>
	internal sealed override TransformBase Clone()
	{
		QuotedPrintableEncoder2 copy = base.MemberwiseClone() as QuotedPrintableEncoder2;
		copy.scratchBuffer = this.scratchBuffer.Clone() as byte[];
		if (this.pendingBytes != null)
		{
			copy.pendingBytes = this.pendingBytes.Clone() as byte[];
			copy.pendingOffset = this.pendingOffset;
		}
		copy.encodingState = this.encodingState;
		return copy;
	}

	/// <summary>
	/// StartOffset and EndOffset first hold the starting offsets, and each exit turns them into
	/// counts of bytes consumed and produced.
	/// </summary>
	internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ParseOptions result)
	{
		TransformBase.frn(input, inputOffset, inputCount, output, outputOffset, outputCount);
		result.StartOffset = inputOffset;
		result.EndOffset = outputOffset;
		int inputEnd = inputCount + inputOffset;
		int outputEnd = outputOffset + outputCount;
		if (this.pendingBytes != null)
		{
			// Pending bytes go out before any new input, so output order matches the order of
			// encoding.
			if (this.pendingOffset < this.pendingBytes.Length)
			{
				int count = Math.Min(this.pendingBytes.Length - this.pendingOffset, outputCount);
				for (int i = 0; i < count; i++)
				{
					output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
				}
				this.lineLength2 += count;
				if (this.pendingOffset < this.pendingBytes.Length)
				{
					// No input was consumed, so the consumed count is zero.
					result.StartOffset = 0;
					result.EndOffset = outputOffset - result.EndOffset;
					result.IsClosed = false;
					return;
				}
				this.pendingOffset = 0;
			}
			this.pendingBytes = null;
		}
		// Finishes a carriage return, whitespace or soft break that an earlier call had to leave
		// open when its input or output ran out.
		if (this.encodingState != SevenStateKind.Normal)
		{
			bool resumed;
			switch (this.encodingState)
			{
			case SevenStateKind.CarriageReturn:
				resumed = this.EncodeCarriageReturn(input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Space:
				resumed = this.EncodeWhitespace(32, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SpaceCarriageReturn:
				resumed = this.EncodeWhitespaceCarriageReturn(32, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Tab:
				resumed = this.EncodeWhitespace(9, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.TabCarriageReturn:
				resumed = this.EncodeWhitespaceCarriageReturn(9, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SoftBreak:
				resumed = this.WriteSoftBreak(output, ref outputOffset, outputEnd);
				break;
			default:
				resumed = true;
				break;
			}
			// Stays in the saved state unless this is a flush with no input left. In that case the
			// flush block below completes the state with a sentinel byte.
			if (!resumed && (!flush || inputOffset < inputEnd || this.pendingBytes != null))
			{
				result.StartOffset = inputOffset - result.StartOffset;
				result.EndOffset = outputOffset - result.EndOffset;
				result.IsClosed = false;
				return;
			}
			if (resumed)
			{
				this.encodingState = SevenStateKind.Normal;
			}
		}
		while (inputOffset < inputEnd && outputOffset < outputEnd)
		{
			byte value = input[inputOffset++];
			// Bytes at or below 32, at or above 127, and the values 61 and 46 take the special
			// path. All other bytes are copied as they are.
			if (value <= 32 || value >= 127 || value == 61 || value == 46)
			{
				if (value == 10)
				{
					// Uses the last 6 bytes of lfEscapeBreak, or all 9 when three more bytes would
					// push the line past 75.
					int size = (this.lineLength2 + 3 > 75) ? 9 : 6;
					if (outputOffset + size > outputEnd)
					{
						this.pendingBytes = this.lfEscapeBreak;
						// Starting partway into the array means only the chosen tail is written.
						// For example, with size 6 and 2 bytes of room, pendingOffset goes from 3
						// to 5 and lineLength2 becomes 5 - 9 = -4, which the 4 remaining bytes
						// later cancel.
						this.pendingOffset = this.pendingBytes.Length - size;
						while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
						{
							output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
						}
						this.lineLength2 = this.pendingOffset - this.pendingBytes.Length;
						break;
					}
					Array.Copy(this.lfEscapeBreak, this.lfEscapeBreak.Length - size, output, outputOffset, size);
					outputOffset += size;
					this.lineLength2 = 0;
					continue;
				}
				if (value == 13)
				{
					if (!this.EncodeCarriageReturn(input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd))
					{
						break;
					}
				}
				else if (value == 32 || value == 9)
				{
					if (!this.EncodeWhitespace(value, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd))
					{
						break;
					}
				}
				else
				{
					// The 6-byte tail of scratchBuffer also starts a new line, so the line length
					// is reset to 3 instead of being increased.
					int size = (this.lineLength2 + 3 > 75) ? 6 : 3;
					this.scratchBuffer[4] = TransformBase.frm[value >> 4];
					this.scratchBuffer[5] = TransformBase.frm[value & 15];
					if (outputOffset + size > outputEnd)
					{
						this.pendingBytes = this.scratchBuffer;
						this.pendingOffset = this.pendingBytes.Length - size;
						while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
						{
							output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
						}
						if (size != 6)
						{
							// With 1 of 3 bytes written, this adds 4 - 6 + 3 = 1, and the 2
							// pending bytes add the rest when they are flushed.
							this.lineLength2 += this.pendingOffset - this.pendingBytes.Length + size;
						}
						else
						{
							this.lineLength2 = this.pendingOffset - this.pendingBytes.Length + 3;
						}
						break;
					}
					Array.Copy(this.scratchBuffer, this.scratchBuffer.Length - size, output, outputOffset, size);
					outputOffset += size;
					if (size != 6)
					{
						this.lineLength2 += 3;
					}
					else
					{
						this.lineLength2 = 3;
					}
				}
			}
			else
			{
				output[outputOffset++] = value;
				this.lineLength2++;
			}
			// The soft break is checked after a literal byte, CR, whitespace or escape; a line feed
			// ends its line itself.
			if (this.lineLength2 >= 75)
			{
				// If the break does not fit, its remainder stays pending and the loop stops.
				if (!this.WriteSoftBreak(output, ref outputOffset, outputEnd))
				{
					break;
				}
			}
		}
		// scratchBuffer serves as one byte of sentinel input. Its first byte, 61, is neither 10
		// nor 13, so a held carriage return is escaped on its own and held whitespace is written
		// as it is.
		if (flush && inputOffset == inputEnd)
		{
			int sentinelOffset = 0;
			switch (this.encodingState)
			{
			case SevenStateKind.CarriageReturn:
				this.EncodeCarriageReturn(this.scratchBuffer, ref sentinelOffset, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Space:
				this.EncodeWhitespace(32, this.scratchBuffer, ref sentinelOffset, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SpaceCarriageReturn:
				this.EncodeWhitespaceCarriageReturn(32, this.scratchBuffer, ref sentinelOffset, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Tab:
				this.EncodeWhitespace(9, this.scratchBuffer, ref sentinelOffset, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.TabCarriageReturn:
				this.EncodeWhitespaceCarriageReturn(9, this.scratchBuffer, ref sentinelOffset, 1, output, ref outputOffset, outputEnd);
				break;
			}
			this.encodingState = SevenStateKind.Normal;
			// A final line that is not empty, including one whose bytes are still pending, is
			// closed with a soft break. If the output is full, the SoftBreak state defers the
			// break to the next call.
			if (this.lineLength2 > 0 || (this.pendingBytes != null && this.lineLength2 + this.pendingBytes.Length - this.pendingOffset > 0))
			{
				if (outputOffset != outputEnd)
				{
					this.WriteSoftBreak(output, ref outputOffset, outputEnd);
				}
				else
				{
					this.encodingState = SevenStateKind.SoftBreak;
				}
			}
		}
		result.EndOffset = outputOffset - result.EndOffset;
		result.StartOffset = inputOffset - result.StartOffset;
		// Closed only when all input is used, nothing is pending and no state is open.
		result.IsClosed = inputOffset == inputEnd && (this.pendingBytes == null || this.pendingOffset >= this.pendingBytes.Length) && this.encodingState == SevenStateKind.Normal;
	}

	internal sealed override int __n5feceb66ffc86f38d952786c(int count)
	{
		// This is a worst-case size: every byte taken as a 9-byte line feed escape plus a 3-byte
		// soft break per 76-byte line. For example, count 10 gives 90 + (166 / 76) * 3 = 96.
		int num = count * 9;
		return num + (num + 76) / 76 * 3;
	}

	/// <summary>
	/// Clears all carry-over state so the encoder can start a new stream.
	/// </summary>
	internal sealed override void __n5feceb66ffc86f38d952786c()
	{
		this.pendingOffset = 0;
		this.pendingBytes = null;
		this.lineLength2 = 0;
		this.encodingState = SevenStateKind.Normal;
	}

	/// <summary>
	/// Called after a 13 has been consumed. It needs at least one free output byte, because the CR
	/// LF path writes 13 before it checks for room.
	/// </summary>
	private bool EncodeCarriageReturn(byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.encodingState = SevenStateKind.CarriageReturn;
			return false;
		}
		// A following 10 is consumed and the pair is copied through as a hard line break.
		if (input[inputOffset] == 10)
		{
			inputOffset++;
			output[outputOffset++] = 13;
			if (outputOffset >= outputEnd)
			{
				// Keeps 10 in the last slot of scratchBuffer as a single pending byte. Setting
				// lineLength2 to -1 means writing that byte later brings it to 0.
				this.pendingBytes = this.scratchBuffer;
				this.pendingOffset = this.pendingBytes.Length - 1;
				this.pendingBytes[this.pendingOffset] = 10;
				this.lineLength2 = -1;
				return false;
			}
			output[outputOffset++] = 10;
			this.lineLength2 = 0;
			return true;
		}
		// A lone carriage return is escaped with the tail of crEscape. The 6-byte form starts a
		// new line first when 3 more bytes would pass 75.
		int size = (this.lineLength2 + 3 > 75) ? 6 : 3;
		if (outputOffset + size > outputEnd)
		{
			this.pendingBytes = this.crEscape;
			this.pendingOffset = this.pendingBytes.Length - size;
			while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
			}
			if (size != 6)
			{
				this.lineLength2 += this.pendingOffset - this.pendingBytes.Length + size;
			}
			else
			{
				this.lineLength2 = this.pendingOffset - this.pendingBytes.Length + 3;
			}
			return false;
		}
		Array.Copy(this.crEscape, this.crEscape.Length - size, output, outputOffset, size);
		outputOffset += size;
		if (size != 6)
		{
			this.lineLength2 += 3;
		}
		else
		{
			this.lineLength2 = 3;
		}
		return true;
	}

	/// <summary>
	/// The whitespace byte has already been consumed. If it is followed by a carriage return, it is
	/// handed to EncodeWhitespaceCarriageReturn. Otherwise it is written as it is, because it does
	/// not end a line.
	/// </summary>
	private bool EncodeWhitespace(byte whitespace, byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.encodingState = ((whitespace == 32) ? SevenStateKind.Space : SevenStateKind.Tab);
			return false;
		}
		if (input[inputOffset] == 13)
		{
			inputOffset++;
			return this.EncodeWhitespaceCarriageReturn(whitespace, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
		}
		output[outputOffset++] = whitespace;
		this.lineLength2++;
		return true;
	}

	/// <summary>
	/// Whitespace followed by CR LF is written in the escaped form held in spaceEscape or
	/// tabEscape, which also ends the line. The LineBreak variants are 3 bytes longer and are used
	/// when the escape would pass 75.
	/// </summary>
	private bool EncodeWhitespaceCarriageReturn(byte whitespace, byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.encodingState = ((whitespace == 32) ? SevenStateKind.SpaceCarriageReturn : SevenStateKind.TabCarriageReturn);
			return false;
		}
		if (input[inputOffset] == 10)
		{
			inputOffset++;
			if (this.lineLength2 + 3 <= 75)
			{
				this.pendingBytes = ((whitespace == 32) ? this.spaceEscape : this.tabEscape);
			}
			else
			{
				this.pendingBytes = ((whitespace == 32) ? this.spaceLineBreak : this.tabLineBreak);
			}
			if (outputOffset + this.pendingBytes.Length > outputEnd)
			{
				// The whole array is written from its start, and the negative line length counts
				// the bytes still pending.
				this.pendingOffset = 0;
				while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
				{
					output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
				}
				this.lineLength2 = this.pendingOffset - this.pendingBytes.Length;
				return false;
			}
			Array.Copy(this.pendingBytes, 0, output, outputOffset, this.pendingBytes.Length);
			outputOffset += this.pendingBytes.Length;
			this.lineLength2 = 0;
			// pendingBytes was set before the room check, so it is cleared once the full sequence
			// fits.
			this.pendingBytes = null;
			return true;
		}
		output[outputOffset++] = whitespace;
		// The whitespace was just written literally, so the room check counts 4 bytes: the
		// whitespace plus a 3-byte escape of the carriage return.
		int size = (this.lineLength2 + 4 > 75) ? 6 : 3;
		if (outputOffset + size > outputEnd)
		{
			this.pendingBytes = this.crEscape;
			this.pendingOffset = this.pendingBytes.Length - size;
			while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
			}
			if (size != 6)
			{
				this.lineLength2 += this.pendingOffset - this.pendingBytes.Length + 4;
			}
			else
			{
				this.lineLength2 = this.pendingOffset - this.pendingBytes.Length + 3;
			}
			return false;
		}
		Array.Copy(this.crEscape, this.crEscape.Length - size, output, outputOffset, size);
		outputOffset += size;
		if (size != 6)
		{
			this.lineLength2 += 4;
		}
		else
		{
			this.lineLength2 = 3;
		}
		return true;
	}

	/// <summary>
	/// Writes the 3-byte softBreak and resets the line. If fewer than 3 bytes of room remain, the
	/// remainder is kept pending and the line length goes negative by that amount.
	/// </summary>
	private bool WriteSoftBreak(byte[] output, ref int outputOffset, int outputEnd)
	{
		if (outputOffset + 3 > outputEnd)
		{
			this.pendingBytes = this.softBreak;
			this.pendingOffset = 0;
			while (this.pendingOffset < this.pendingBytes.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.pendingBytes[this.pendingOffset++];
			}
			this.lineLength2 = this.pendingOffset - this.pendingBytes.Length;
			return false;
		}
		Array.Copy(this.softBreak, 0, output, outputOffset, this.softBreak.Length);
		outputOffset += this.softBreak.Length;
		this.lineLength2 = 0;
		return true;
	}
}
