/*
 * Encodes bytes with the run-length scheme of PDF's RunLengthDecode filter. A length byte from 0
 * to 127 comes before that many plus one literal bytes. A byte equal to 257 minus n comes before
 * one value repeated n times. The byte 128 ends the data.
 */
using System;
using System.IO;
using LanvoDex.Actions;


internal class RunLengthStream : EncodingStream
{
	internal RunLengthStream(Stream stream) : base(stream)
	{
	}


	/// <summary>
	/// Compares each byte with the one before it, so the output lags by one byte and the last byte
	/// is flushed after the loop. Each call ends with EndOfData, making it one complete encoding.
	/// For example, A A A B gives 254 A for the run, 0 B for the flush, then 128.
	/// </summary>
	public override void Write(byte[] buffer, int offset, int count)
	{
		int index = 0;
		byte[] literal = new byte[MaxLength];
		byte length = 0;
		byte current = 0;
		byte previous = 0;
		RleState rleState = RleState.Undefined;
		for (int i = 0; i < count; i++)
		{
			index = offset + i;
			if (rleState != RleState.Undefined)
			{
				current = buffer[index];
				previous = buffer[index - 1];
			}
			switch (rleState)
			{
			case RleState.Undefined:
				// The first byte is only consumed here; it is compared when the next byte arrives.
				rleState = RleState.DetectRunType;
				break;
			case RleState.DetectRunType:
				if (current != previous)
				{
					rleState = RleState.LiteralCopy;
					literal[0] = previous;
					length = 1;
				}
				else
				{
					rleState = RleState.RepeatByte;
					length = 2;
				}
				break;
			case RleState.LiteralCopy:
				if (current != previous)
				{
					literal[length] = previous;
					if (++length == MaxLength)
					{
						WriteLiteral(literal, length);
						rleState = RleState.DetectRunType;
					}
				}
				else
				{
					WriteLiteral(literal, length);
					rleState = RleState.RepeatByte;
					length = 2;
				}
				break;
			case RleState.RepeatByte:
				if (current == previous)
				{
					if (++length == MaxLength)
					{
						WriteRun(current, length);
						// After a full 128-byte run the state returns to Undefined, so the next
						// byte starts fresh instead of being compared with the run.
						rleState = RleState.Undefined;
					}
				}
				else
				{
					WriteRun(previous, length);
					rleState = RleState.DetectRunType;
				}
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
			}
		}
		switch (rleState)
		{
		case RleState.LiteralCopy:
			literal[length] = current;
			WriteLiteral(literal, length + 1);
			break;
		case RleState.RepeatByte:
			WriteRun(current, length);
			break;
		case RleState.DetectRunType:
			literal[0] = buffer[offset + count - 1];
			WriteLiteral(literal, 1);
			break;
		case RleState.Undefined:
			break;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}
		output.WriteByte(EndOfData);
	}

	private void WriteLiteral(byte[] data, int length)
	{
		output.WriteByte((byte)(length - 1));
		output.Write(data, 0, length);
	}

	private void WriteRun(byte value, int length)
	{
		// A run length n from 2 to 128 gives a length byte from 255 down to 129.
		output.WriteByte((byte)(257 - length));
		output.WriteByte(value);
	}

	private const byte MaxLength = 128;

	private const byte EndOfData = 128;

	private enum RleState
	{
		Undefined,
		DetectRunType,
		LiteralCopy,
		RepeatByte
	}
}
