/// <summary>
/// Packs bits, high bit first, into bytes on a ByteOutputBuffer. A completed 255 byte is held back,
/// and the byte after it carries only seven bits. Flush pads a partial byte from PadPattern.
/// FinishAndGetLength flushes, reports the byte count and resets, and PredictedLength estimates the
/// length from the current state.
/// </summary>
internal class Jpeg2000BitWriter
{
	internal const int PadPattern = 42;

	private bool predictableTermination;

	/// <summary>
	/// True while a 255 byte is pending; it is written just before the next byte, whose top bit
	/// stays zero because BitsLeft restarts at 6.
	/// </summary>
	internal bool AfterFFByte;

	internal LanvoDex.General.Render.Decode.Jpeg2000.j2k.entropy.encoder.ByteOutputBuffer Output;

	internal int CurrentByte;

	internal int BytesWritten;

	internal virtual void SetPredictableTermination(bool value)
	{
		predictableTermination = value;
	}

	internal int BitsLeft = 7;

	internal Jpeg2000BitWriter(LanvoDex.General.Render.Decode.Jpeg2000.j2k.entropy.encoder.ByteOutputBuffer output)
	{
		Output = output;
	}

	/// <summary>
	/// Works on local copies of the state and stores them back at the end, using only the low bit
	/// of each of the first count values. For example, eight 1 bits make 255, which sets
	/// AfterFFByte and starts the next byte at bit 6.
	/// </summary>
	internal void WriteBits(int[] bits, int count)
	{
		int current = CurrentByte;
		int bitsLeft = BitsLeft;
		for (int i = 0; i < count; i++)
		{
			current |= (bits[i] & 1) << bitsLeft--;
			if (bitsLeft < 0)
			{
				if (current == 255)
				{
					AfterFFByte = true;
					bitsLeft = 6;
				}
				else
				{
					if (AfterFFByte)
					{
						Output.write(255);
						BytesWritten++;
						AfterFFByte = false;
					}
					Output.write(current);
					BytesWritten++;
					bitsLeft = 7;
				}
				current = 0;
			}
		}
		CurrentByte = current;
		BitsLeft = bitsLeft;
	}

	internal void WriteBit(int bit)
	{
		CurrentByte |= (bit & 1) << BitsLeft--;
		if (BitsLeft >= 0)
		{
			return;
		}
		if (CurrentByte == 255)
		{
			AfterFFByte = true;
			BitsLeft = 6;
		}
		else
		{
			if (AfterFFByte)
			{
				Output.write(255);
				BytesWritten++;
				AfterFFByte = false;
			}
			Output.write(CurrentByte);
			BytesWritten++;
			BitsLeft = 7;
		}
		CurrentByte = 0;
	}

	internal virtual void Flush()
	{
		if (AfterFFByte)
		{
			// If no bits followed the pending 255, nothing is written and the byte stays pending
			// unless predictable termination is on. In that case 255 and PadPattern are written
			// out.
			if (BitsLeft == 6)
			{
				if (!predictableTermination)
				{
					return;
				}
				Output.write(255);
				BytesWritten++;
				Output.write(PadPattern);
				BytesWritten++;
				BitsLeft = 7;
				CurrentByte = 0;
				AfterFFByte = false;
				return;
			}
			Output.write(255);
			BytesWritten++;
			AfterFFByte = false;
			CurrentByte |= BitPacking.gnp(PadPattern, 6 - BitsLeft);
			Output.write(CurrentByte);
			BytesWritten++;
			BitsLeft = 7;
			CurrentByte = 0;
			return;
		}
		// A BitsLeft of 7 means no partial byte exists, so there is nothing to pad.
		if (BitsLeft == 7)
		{
			return;
		}
		CurrentByte |= BitPacking.gnp(PadPattern, 6 - BitsLeft);
		Output.write(CurrentByte);
		BytesWritten++;
		BitsLeft = 7;
		CurrentByte = 0;
	}

	public virtual int FinishAndGetLength()
	{
		Flush();
		int length = BytesWritten;
		Reset();
		return length;
	}

	internal virtual void Reset()
	{
		AfterFFByte = false;
		BitsLeft = 7;
		CurrentByte = 0;
		BytesWritten = 0;
	}

	/// <summary>
	/// Counts a held 255 plus the byte after it as two, and otherwise adds one for a partly filled
	/// byte. For example, 3 bytes written with BitsLeft 4 gives 4.
	/// </summary>
	internal virtual int PredictedLength()
	{
		if (AfterFFByte)
		{
			return BytesWritten + 2;
		}
		return BytesWritten + ((BitsLeft != 7) ? 1 : 0);
	}
}
