/// <summary>
/// Compresses the bytes of each Write call with run-length coding onto the wrapped stream. A header
/// byte of length-1 (0 to 127) precedes a literal copy of up to 128 bytes. A header of 257-length
/// (129 to 255) precedes one byte that is repeated up to 128 times, and a byte 128 ends each call's
/// output. State is local to Write, so runs never span calls.
/// </summary>
internal class RleEncodingStream : ForwardingStream
{
	private enum RleState
	{
		Undefined,
		DetectRunType,
		LiteralCopy,
		RepeatByte
	}

	private const byte MaxLiteralLength = 128;

	private const byte MaxRepeatLength = 128;

	internal RleEncodingStream(System.IO.Stream stream)
		: base(stream)
	{
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		byte[] literal = new byte[128];
		byte length = 0;
		byte current = 0;
		byte previous = 0;
		RleState rleState = RleState.Undefined;
		for (int i = 0; i < count; i++)
		{
			int index = offset + i;
			// current and previous are loaded only after the first byte, since index - 1 would
			// fall before offset on the first pass.
			if (rleState != RleState.Undefined)
			{
				current = buffer[index];
				previous = buffer[index - 1];
			}
			switch (rleState)
			{
			case RleState.Undefined:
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
					length = (byte)(length + 1);
					if (length == 128)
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
					length = (byte)(length + 1);
					if (length == 128)
					{
						WriteRepeat(current, length);
						rleState = RleState.Undefined;
					}
				}
				else
				{
					WriteRepeat(previous, length);
					rleState = RleState.DetectRunType;
				}
				break;
			default:
				throw new System.InvalidOperationException("Unknown RLE state");
			}
		}
		// Bytes still pending when the loop ends are flushed here; for input A A A B the loop
		// emits 254 A, this switch emits 0 B, and the end marker follows.
		switch (rleState)
		{
		case RleState.LiteralCopy:
			literal[length] = current;
			WriteLiteral(literal, length + 1);
			break;
		case RleState.RepeatByte:
			WriteRepeat(current, length);
			break;
		case RleState.DetectRunType:
			literal[0] = buffer[offset + count - 1];
			WriteLiteral(literal, 1);
			break;
		case RleState.Undefined:
			break;
		default:
			throw new System.InvalidOperationException("Unknown RLE state");
		}
		innerStream.WriteByte(128);
	}

	private void WriteLiteral(byte[] data, int length)
	{
		innerStream.WriteByte((byte)(length - 1));
		innerStream.Write(data, 0, length);
	}

	private void WriteRepeat(byte value, int length)
	{
		// A run of 2 gives header 255, and a run of 128 gives 129.
		innerStream.WriteByte((byte)(257 - length));
		innerStream.WriteByte(value);
	}
}
