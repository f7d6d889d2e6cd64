/*
 * Converts a byte stream into escaped text whose lines stay within 76 bytes, one call at a time
 * over input and output windows the caller supplies. The main conversion method copies plain bytes
 * as they are and escapes the rest as three-byte sequences taken from the tail of fixed tables. It
 * adds a soft break once the column reaches 75. If output runs out partway through a sequence, the
 * unwritten bytes wait in wpb from index wpc and go out first on the next call. If input runs out
 * during a CR or whitespace lookahead, wpe records where to resume.
 */
using System;

internal partial class StreamCopyDecoder : EncoderBase
{
	public StreamCopyDecoder()
	{
		// Each table is written either whole or by a tail slice. For the six- and nine-byte
		// tables, the extra leading bytes are the three-byte break that starts a new line.
		this.wot = new byte[]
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
		this.wou = new byte[]
		{
			61,
			50,
			48,
			13,
			10
		};
		this.wov = new byte[]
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
		this.wow = new byte[]
		{
			61,
			48,
			57,
			13,
			10
		};
		this.wox = new byte[]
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
		// Only woy is changed after construction: its last two slots receive an escape's digits,
		// and its last slot can also hold a deferred line feed.
		this.woy = new byte[]
		{
			61,
			13,
			10,
			61,
			0,
			0
		};
		this.woz = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			68
		};
		this.wpa = new byte[]
		{
			61,
			13,
			10
		};
	}

	/// <summary>
	/// Builds the same tables as the parameterless constructor and then records the given final
	/// flag.
	/// </summary>
	public StreamCopyDecoder(bool isFinal)
	{
		this.wot = new byte[]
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
		this.wou = new byte[]
		{
			61,
			50,
			48,
			13,
			10
		};
		this.wov = new byte[]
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
		this.wow = new byte[]
		{
			61,
			48,
			57,
			13,
			10
		};
		this.wox = new byte[]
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
		this.woy = new byte[]
		{
			61,
			13,
			10,
			61,
			0,
			0
		};
		this.woz = new byte[]
		{
			61,
			13,
			10,
			61,
			48,
			68
		};
		this.wpa = new byte[]
		{
			61,
			13,
			10
		};
		this.SetIsFinal(isFinal);
	}

	/// <summary>
	/// Returns the running output column. It is negative while bytes of a split sequence are still
	/// waiting in wpb.
	/// </summary>
	public int GetColumn()
	{
		return this.wos;
	}

	public void SetColumn(int value)
	{
		this.wos = value;
	}

	public bool GetIsFinal()
	{
		return this.wpd;
	}

	public void SetIsFinal(bool value)
	{
		this.wpd = value;
	}

	/// <summary>
	/// MemberwiseClone would leave the copy sharing woy with this instance, so woy gets a copy of
	/// its own.
	/// </summary>
	internal sealed override EncoderBase CreateCopy()
	{
		StreamCopyDecoder copy = this.MemberwiseClone() as StreamCopyDecoder;
		copy.woy = this.woy.Clone() as byte[];
		if (this.wpb != null)
		{
			// wpb may point at woy, which later escapes mutate. The clone gets its own arrays so
			// the pending bytes stay intact.
			copy.wpb = this.wpb.Clone() as byte[];
			copy.wpc = this.wpc;
		}
		copy.wpe = this.wpe;
		return copy;
	}

	/// <summary>
	/// Width and Height are first set to the starting offsets and end as the number of bytes
	/// consumed and the number written. Visible ends true only when all input is consumed, nothing
	/// is pending and the state is Normal.
	/// </summary>
	internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, WindowSettings result)
	{
		EncoderBase.fqt(input, inputOffset, inputCount, output, outputOffset, outputCount);
		result.SetWidth(inputOffset);
		result.SetHeight(outputOffset);
		int inputEnd = inputCount + inputOffset;
		int outputEnd = outputOffset + outputCount;
		// Leftover bytes from a split sequence must go out before any new input. Adding count to
		// wos moves a negative column back to the position the whole sequence would have reached.
		if (this.wpb != null)
		{
			if (this.wpc < this.wpb.Length)
			{
				int count = Math.Min(this.wpb.Length - this.wpc, outputCount);
				for (int i = 0; i < count; i++)
				{
					output[outputOffset++] = this.wpb[this.wpc++];
				}
				this.wos += count;
				if (this.wpc < this.wpb.Length)
				{
					// No input is consumed while a pending sequence still fills the whole output
					// window.
					result.SetWidth(0);
					result.SetHeight(outputOffset - result.Height);
					result.SetVisible(false);
					return;
				}
				this.wpc = 0;
			}
			this.wpb = null;
		}
		// Finishes the lookahead left open by the previous call, now that there may be a following
		// byte to inspect.
		if (this.wpe != SevenStateKind.Normal)
		{
			bool resumed;
			switch (this.wpe)
			{
			case SevenStateKind.CarriageReturn:
				resumed = this.EncodeCarriageReturn(input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Space:
				resumed = this.EncodeWhitespace(32, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SpaceCarriageReturn:
				resumed = this.EncodeWhitespaceBeforeCarriageReturn(32, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Tab:
				resumed = this.EncodeWhitespace(9, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.TabCarriageReturn:
				resumed = this.EncodeWhitespaceBeforeCarriageReturn(9, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SoftBreak:
				resumed = this.WriteSoftLineBreak(output, ref outputOffset, outputEnd);
				break;
			default:
				resumed = true;
				break;
			}
			// An unfinished resume ends the call, unless this is a flush with all input consumed
			// and nothing pending. In that case the flush block below writes out the held state.
			if (!resumed && (!flush || inputOffset < inputEnd || this.wpb != null))
			{
				result.SetWidth(inputOffset - result.Width);
				result.SetHeight(outputOffset - result.Height);
				result.SetVisible(false);
				return;
			}
			if (resumed)
			{
				this.wpe = SevenStateKind.Normal;
			}
		}
		while (inputOffset < inputEnd && outputOffset < outputEnd)
		{
			byte value = input[inputOffset++];
			// Control bytes, space, bytes 127 and above, and byte values 61 and 46 need special
			// handling. Every other byte is copied literally.
			if (value <= 32 || value >= 127 || value == 61 || value == 46)
			{
				if (value == 10)
				{
					// A bare line feed becomes the 6-byte tail of wot, or all 9 bytes when the
					// escape would pass column 75. For example, wos 73 gives 76, so the 9-byte
					// form starts a new line first.
					int length = (this.wos + 3 > 75) ? 9 : 6;
					if (outputOffset + length > outputEnd)
					{
						this.wpb = this.wot;
						this.wpc = this.wpb.Length - length;
						while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
						{
							output[outputOffset++] = this.wpb[this.wpc++];
						}
						// Example: if 4 of 6 bytes fit, wpc goes from 3 to 7, so wos is 7 - 9 =
						// -2, and writing the last 2 bytes later brings it to 0.
						this.wos = this.wpc - this.wpb.Length;
						break;
					}
					Array.Copy(this.wot, this.wot.Length - length, output, outputOffset, length);
					outputOffset += length;
					this.wos = 0;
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
					// Any other special byte becomes a three-byte escape. The fqs entries for its
					// high and low nibbles go into woy's last two slots.
					int length = (this.wos + 3 > 75) ? 6 : 3;
					this.woy[4] = EncoderBase.fqs[value >> 4];
					this.woy[5] = EncoderBase.fqs[value & 15];
					if (outputOffset + length > outputEnd)
					{
						this.wpb = this.woy;
						this.wpc = this.wpb.Length - length;
						while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
						{
							output[outputOffset++] = this.wpb[this.wpc++];
						}
						if (length != 6)
						{
							// Adds only the bytes written now. The rest is added when the pending
							// tail is flushed, so the total gain is 3.
							this.wos += this.wpc - this.wpb.Length + length;
						}
						else
						{
							// Starting from 3 minus the unwritten count, the column lands at 3
							// once the rest of the 6-byte form is written.
							this.wos = this.wpc - this.wpb.Length + 3;
						}
						break;
					}
					Array.Copy(this.woy, this.woy.Length - length, output, outputOffset, length);
					outputOffset += length;
					if (length != 6)
					{
						this.wos += 3;
					}
					else
					{
						this.wos = 3;
					}
				}
			}
			else
			{
				output[outputOffset++] = value;
				this.wos++;
			}
			// After a literal byte or an escape, a soft break is forced at column 75, so no encoded
			// line exceeds 76 bytes including the break.
			if (this.wos >= 75)
			{
				// With no room for the whole break, the part that fits is written and wos goes
				// negative by the missing bytes.
				if (outputOffset + 3 > outputEnd)
				{
					this.wpb = this.wpa;
					this.wpc = 0;
					while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
					{
						output[outputOffset++] = this.wpb[this.wpc++];
					}
					this.wos = this.wpc - this.wpb.Length;
					break;
				}
				Array.Copy(this.wpa, 0, output, outputOffset, this.wpa.Length);
				outputOffset += this.wpa.Length;
				this.wos = 0;
			}
		}
		// Input ended inside a lookahead, so the held CR or whitespace is resolved by calling its
		// helper once more with woy's first byte as the next byte. The position and limit of 1
		// keep the read to that single byte.
		if (flush && inputOffset == inputEnd)
		{
			int position = 0;
			switch (this.wpe)
			{
			case SevenStateKind.CarriageReturn:
				this.EncodeCarriageReturn(this.woy, ref position, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Space:
				this.EncodeWhitespace(32, this.woy, ref position, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.SpaceCarriageReturn:
				this.EncodeWhitespaceBeforeCarriageReturn(32, this.woy, ref position, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.Tab:
				this.EncodeWhitespace(9, this.woy, ref position, 1, output, ref outputOffset, outputEnd);
				break;
			case SevenStateKind.TabCarriageReturn:
				this.EncodeWhitespaceBeforeCarriageReturn(9, this.woy, ref position, 1, output, ref outputOffset, outputEnd);
				break;
			}
			this.wpe = SevenStateKind.Normal;
			// A final soft break is added if anything sits on the current line, counting bytes
			// still pending. If the output is full, the SoftBreak state defers it to the next
			// call.
			if (this.wos > 0 || (this.wpb != null && this.wos + this.wpb.Length - this.wpc > 0))
			{
				if (outputOffset != outputEnd)
				{
					this.WriteSoftLineBreak(output, ref outputOffset, outputEnd);
				}
				else
				{
					this.wpe = SevenStateKind.SoftBreak;
				}
			}
		}
		result.SetHeight(outputOffset - result.Height);
		result.SetWidth(inputOffset - result.Width);
		if (inputOffset != inputEnd || (this.wpb != null && this.wpc < this.wpb.Length))
		{
			result.SetVisible(false);
		}
		else
		{
			result.SetVisible(this.wpe == SevenStateKind.Normal);
		}
	}

	internal sealed override int __n5feceb66ffc86f38d952786c(int count)
	{
		int length = count * 9;
		// Worst case: every byte taken as a 9-byte line feed escape, plus a 3-byte soft break per
		// started 76-byte line. For example, count 10 gives 90 + (166 / 76) * 3 = 96.
		return length + (length + 76) / 76 * 3;
	}

	/// <summary>
	/// Clears the pending sequence, the column and the resume state. The escape tables stay as
	/// built.
	/// </summary>
	internal sealed override void __n5feceb66ffc86f38d952786c()
	{
		this.wpc = 0;
		this.wpb = null;
		this.wos = 0;
		this.wpe = SevenStateKind.Normal;
	}

	/// <summary>
	/// The caller has already consumed the CR. If an LF follows, both are written as a literal line
	/// end; otherwise the CR is escaped with a woz tail.
	/// </summary>
	private bool EncodeCarriageReturn(byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.wpe = SevenStateKind.CarriageReturn;
			return false;
		}
		if (input[inputOffset] == 10)
		{
			inputOffset++;
			output[outputOffset++] = 13;
			// If the output fills between CR and LF, the LF is parked in woy's last slot. Setting
			// wos to -1 lets the later write bring the column to 0.
			if (outputOffset >= outputEnd)
			{
				this.wpb = this.woy;
				this.wpc = this.wpb.Length - 1;
				this.wpb[this.wpc] = 10;
				this.wos = -1;
				return false;
			}
			output[outputOffset++] = 10;
			this.wos = 0;
			return true;
		}
		int length = (this.wos + 3 > 75) ? 6 : 3;
		if (outputOffset + length > outputEnd)
		{
			this.wpb = this.woz;
			this.wpc = this.wpb.Length - length;
			while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.wpb[this.wpc++];
			}
			if (length != 6)
			{
				this.wos += this.wpc - this.wpb.Length + length;
			}
			else
			{
				this.wos = this.wpc - this.wpb.Length + 3;
			}
			return false;
		}
		Array.Copy(this.woz, this.woz.Length - length, output, outputOffset, length);
		outputOffset += length;
		if (length != 6)
		{
			this.wos += 3;
		}
		else
		{
			this.wos = 3;
		}
		return true;
	}

	/// <summary>
	/// A space or tab is written literally unless a CR follows, since whitespace at a line end must
	/// be escaped. Room for the literal byte comes from the caller's loop condition.
	/// </summary>
	private bool EncodeWhitespace(byte whitespace, byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.wpe = (whitespace == 32) ? SevenStateKind.Space : SevenStateKind.Tab;
			return false;
		}
		if (input[inputOffset] == 13)
		{
			inputOffset++;
			return this.EncodeWhitespaceBeforeCarriageReturn(whitespace, input, ref inputOffset, inputEnd, output, ref outputOffset, outputEnd);
		}
		output[outputOffset++] = whitespace;
		this.wos++;
		return true;
	}

	/// <summary>
	/// The whitespace and the CR have both been consumed. If an LF follows, one table writes the
	/// escaped whitespace together with the line end.
	/// </summary>
	private bool EncodeWhitespaceBeforeCarriageReturn(byte whitespace, byte[] input, ref int inputOffset, int inputEnd, byte[] output, ref int outputOffset, int outputEnd)
	{
		if (inputOffset >= inputEnd)
		{
			this.wpe = (whitespace == 32) ? SevenStateKind.SpaceCarriageReturn : SevenStateKind.TabCarriageReturn;
			return false;
		}
		if (input[inputOffset] == 10)
		{
			inputOffset++;
			// Trailing whitespace before CR LF must be escaped. The short table fits on the
			// current line. The long one breaks first and puts the escape on a line of its own.
			if (this.wos + 3 <= 75)
			{
				this.wpb = (whitespace == 32) ? this.wou : this.wow;
			}
			else
			{
				this.wpb = (whitespace == 32) ? this.wov : this.wox;
			}
			if (outputOffset + this.wpb.Length > outputEnd)
			{
				this.wpc = 0;
				while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
				{
					output[outputOffset++] = this.wpb[this.wpc++];
				}
				this.wos = this.wpc - this.wpb.Length;
				return false;
			}
			Array.Copy(this.wpb, 0, output, outputOffset, this.wpb.Length);
			outputOffset += this.wpb.Length;
			this.wos = 0;
			this.wpb = null;
			return true;
		}
		// A lone CR leaves the whitespace literal and escapes the CR. The limit uses wos + 4
		// because the whitespace byte adds one column before the escape.
		output[outputOffset++] = whitespace;
		int length = (this.wos + 4 > 75) ? 6 : 3;
		if (outputOffset + length > outputEnd)
		{
			this.wpb = this.woz;
			this.wpc = this.wpb.Length - length;
			while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.wpb[this.wpc++];
			}
			if (length != 6)
			{
				this.wos += this.wpc - this.wpb.Length + 4;
			}
			else
			{
				this.wos = this.wpc - this.wpb.Length + 3;
			}
			return false;
		}
		Array.Copy(this.woz, this.woz.Length - length, output, outputOffset, length);
		outputOffset += length;
		if (length != 6)
		{
			this.wos += 4;
		}
		else
		{
			this.wos = 3;
		}
		return true;
	}

	/// <summary>
	/// Writes the three-byte soft break, or starts it and keeps the rest pending in wpb. Returns
	/// whether all of it fit.
	/// </summary>
	private bool WriteSoftLineBreak(byte[] output, ref int outputOffset, int outputEnd)
	{
		if (outputOffset + 3 > outputEnd)
		{
			this.wpb = this.wpa;
			this.wpc = 0;
			while (this.wpc < this.wpb.Length && outputOffset < outputEnd)
			{
				output[outputOffset++] = this.wpb[this.wpc++];
			}
			this.wos = this.wpc - this.wpb.Length;
			return false;
		}
		Array.Copy(this.wpa, 0, output, outputOffset, this.wpa.Length);
		outputOffset += this.wpa.Length;
		this.wos = 0;
		return true;
	}
}
