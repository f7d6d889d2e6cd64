/*
 * Encodes each Write call's bytes in the PDF RunLengthDecode format. A length byte of 0 to 127 is
 * followed by that many plus one literal bytes, a length byte of 129 to 255 repeats the next byte
 * 257 minus that many times, and 128 marks the end of data. A state machine compares each byte
 * with the one before it, building either a literal run or a repeat run and flushing it at 128
 * bytes or when the pattern changes. Every Write call encodes its buffer on its own and ends with
 * its own end marker.
 */
using System;
using System.IO;
using LanvoDex.Actions;


class RleEncodingStream : DelegatingStream
{
	#region 成员常量

	/// <summary>
	/// 128 is the largest run either header byte can express: a literal header of 127, or a repeat
	/// header of 129.
	/// </summary>
	private const byte MaxRunLength = 128;

	private const byte EndOfData = 128;

	#endregion

	#region 构造方法

	internal RleEncodingStream(Stream stream)
		: base(stream)
	{
	}

	#endregion

	public override void Write(byte[] buffer, int offset, int count)
	{
		// Holds the pending literal bytes; runLength counts either those bytes or the repeats of
		// one byte, depending on state.
		byte[] literal = new byte[MaxRunLength];
		byte runLength = 0;
		byte current = 0;
		byte previous = 0;
		RleState state = RleState.Undefined;

		for (int dataSrcIdx = 0; dataSrcIdx < count; dataSrcIdx++)
		{
			// The first iteration reads nothing, so every comparison uses two bytes inside the
			// caller's range, at index and index minus 1.
			if (state != RleState.Undefined)
			{
				int index = offset + dataSrcIdx;
				current = buffer[index];
				previous = buffer[index - 1];
			}

			switch (state)
			{
				case RleState.Undefined:
					state = RleState.DetectRunType;
					break;

				case RleState.DetectRunType:
					if (current != previous)
					{
						// Only previous is stored; current is compared again on the next step.
						state = RleState.LiteralCopy;
						literal[0] = previous;
						runLength = 1;
					}
					else
					{
						state = RleState.RepeatByte;
						runLength = 2;
					}
					break;

				case RleState.LiteralCopy:
					if (current != previous)
					{
						literal[runLength] = previous;
						runLength++;

						if (runLength == MaxRunLength)
						{
							WriteLiteral(literal, runLength);
							state = RleState.DetectRunType;
						}
					}
					else
					{
						// previous matches current, so it starts the repeat rather than ending the
						// literal, which is why the repeat starts at 2.
						WriteLiteral(literal, runLength);
						state = RleState.RepeatByte;
						runLength = 2;
					}
					break;

				case RleState.RepeatByte:
					if (current == previous)
					{
						runLength++;

						if (runLength == MaxRunLength)
						{
							WriteRepeat(current, runLength);
							state = RleState.DetectRunType;
						}
					}
					else
					{
						WriteRepeat(previous, runLength);
						state = RleState.DetectRunType;
					}
					break;

				default:
					throw new InvalidOperationException(PdfNamedAction.b("", 8));
			}
		}

		// In LiteralCopy the last byte has not been stored yet, while in RepeatByte it is already
		// counted. Example: A B C ends as a literal of 3, giving 2, A, B, C; A A A ends as a
		// repeat of 3, giving 254, A.
		switch (state)
		{
			case RleState.LiteralCopy:
				literal[runLength] = current;
				WriteLiteral(literal, runLength + 1);
				break;

			case RleState.RepeatByte:
				WriteRepeat(current, runLength);
				break;

			default:
				// Ending in Undefined or DetectRunType, as with a count of 0 or 1, reaches this
				// throw.
				throw new InvalidOperationException(PdfNamedAction.b("", 8));
		}

		InnerStream.WriteByte(EndOfData);
	}

	private void WriteLiteral(byte[] data, int length)
	{
		// The header is length minus 1, so 1 to 128 bytes map to 0 to 127.
		InnerStream.WriteByte((byte)(length - 1));
		InnerStream.Write(data, 0, length);
	}

	private void WriteRepeat(byte value, int repeatCount)
	{
		// Example: 2 repeats give 255 and 128 repeats give 129.
		InnerStream.WriteByte((byte)(257 - repeatCount));
		InnerStream.WriteByte(value);
	}

	private enum RleState
	{
		/// <summary>
		/// Undefined RLE State. Programming error.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Detect Run Type (dump or encode)
		/// </summary>
		DetectRunType = 1,

		/// <summary>
		/// Dump context
		/// </summary>
		LiteralCopy = 2,

		/// <summary>
		/// Encode context
		/// </summary>
		RepeatByte = 3
	}

}
