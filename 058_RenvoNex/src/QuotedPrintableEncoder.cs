/*
 * Decodes quoted-printable data chunk by chunk. The state, high and low fields carry an escape
 * that was split across calls. Each call first finishes that pending escape. It then copies plain
 * runs and decodes "=XX" pairs. Finally it reports the bytes consumed and produced, and whether
 * decoding is complete, through the progress object.
 */
using System;

/// <summary>
/// Decodes quoted-printable content: "=XX" hex pairs become bytes and "=\r\n" soft line breaks are dropped.
/// </summary>
internal class QuotedPrintableEncoder : EncoderBase
{
	private byte high;
	private byte low;
	private ConversationAction state;

	internal sealed override EncoderBase Clone()
	{
		QuotedPrintableEncoder copy = this.MemberwiseClone() as QuotedPrintableEncoder;
		copy.high = this.high;
		copy.low = this.low;
		copy.state = this.state;
		return copy;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputSpace, bool flush, WindowSettings progress)
	{
		EncoderBase.fqt(input, inputIndex, inputCount, output, outputIndex, outputSpace);
		// These store the starting offsets, which are turned into counts at the end.
		progress.SetHeight(outputIndex);
		progress.SetWidth(inputIndex);
		int end = inputIndex + inputCount;
		bool scan = true;

		if (input != null)
		{
			switch (this.state)
			{
				// The previous chunk ended right after '=', so this byte is the first digit.
				case ConversationAction.EqualSign:
					this.high = input[inputIndex++];
					if (inputIndex >= end)
					{
						this.state = ConversationAction.FirstDigit;
						// Only one byte was available, so scanning is skipped and the second digit
						// is awaited in the next call.
						scan = false;
					}
					else
					{
						this.low = input[inputIndex++];
						if (this.TryDecodeByte(out output[outputIndex]))
						{
							outputIndex++;
							outputSpace--;
						}
					}
					break;
				case ConversationAction.FirstDigit:
					this.low = input[inputIndex++];
					if (this.TryDecodeByte(out output[outputIndex]))
					{
						outputIndex++;
						outputSpace--;
					}
					break;
				// Consumes one input byte without producing output.
				case ConversationAction.SkipByte:
					inputIndex++;
					break;
				// An earlier flush had no output room, so the owed '=' is written now.
				case ConversationAction.PendingEqualSign:
					output[outputIndex++] = 61;
					outputSpace--;
					break;
			}
		}

		int runStart = inputIndex;
		if (scan)
		{
			this.state = ConversationAction.Text;
			// Stops once the uncopied run would exceed the remaining output space.
			while (inputIndex < end && inputIndex - runStart < outputSpace)
			{
				if (input[inputIndex] != 61)
				{
					inputIndex++;
					continue;
				}

				if (runStart < inputIndex)
				{
					int count = inputIndex - runStart;
					System.Array.Copy((System.Array) input, runStart, (System.Array) output, outputIndex, count);
					outputIndex += count;
					outputSpace -= count;
				}
				inputIndex++;

				// Fewer than two bytes follow the '=' in this chunk, so they are kept in state and
				// the scan stops.
				if (inputIndex + 1 >= end)
				{
					if (inputIndex == end)
					{
						this.state = ConversationAction.EqualSign;
					}
					else
					{
						this.high = input[inputIndex++];
						// A lone byte that is not CR and maps above 15 cannot start an escape, so
						// '=' is written literally.
						if (this.high != 13 && EncoderBase.ap.fqx[this.high] > 15)
						{
							output[outputIndex++] = 61;
							this.state = ConversationAction.SkipByte;
						}
						else
						{
							this.state = ConversationAction.FirstDigit;
						}
					}
					break;
				}

				this.high = input[inputIndex++];
				this.low = input[inputIndex++];
				runStart = inputIndex;
				if (this.TryDecodeByte(out output[outputIndex]))
				{
					outputIndex++;
					outputSpace--;
				}
			}
		}

		if (this.state == ConversationAction.Text)
		{
			if (runStart < inputIndex)
			{
				int remaining = inputIndex - runStart;
				System.Array.Copy((System.Array) input, runStart, (System.Array) output, outputIndex, remaining);
				outputIndex += remaining;
			}
		}
		else if (flush)
		{
			if (this.state == ConversationAction.SkipByte)
			{
				this.state = ConversationAction.Text;
			}
			else if (outputSpace <= 0)
			{
				this.state = ConversationAction.PendingEqualSign;
			}
			else
			{
				output[outputIndex++] = 61;
				this.state = ConversationAction.Text;
			}
		}

		// For example, a start offset of 10 and a final offset of 25 give a count of 15.
		progress.SetWidth(inputIndex - progress.Width);
		progress.SetHeight(outputIndex - progress.Height);
		progress.SetVisible(inputIndex == end && this.state == ConversationAction.Text);
	}

	internal sealed override int __n5feceb66ffc86f38d952786c(int length)
	{
		return length;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c()
	{
		this.state = ConversationAction.Text;
	}

	/// <summary>
	/// A CR LF pair is a soft break and yields no byte. Otherwise, mapped values of 4 and 1 give
	/// (4&lt;&lt;4)|1 = 0x41. A mapped value above 15 yields '='.
	/// </summary>
	private bool TryDecodeByte(out byte value)
	{
		if ((int) this.high == 13 && (int) this.low == 10)
		{
			value = 0;
			return false;
		}

		this.high = EncoderBase.ap.fqx[this.high];
		this.low = EncoderBase.ap.fqx[this.low];
		if ((int) this.high > 15 || (int) this.low > 15)
		{
			value = 61;
			return true;
		}

		value = (byte) ((int) this.high << 4 | (int) this.low);
		return true;
	}
}
