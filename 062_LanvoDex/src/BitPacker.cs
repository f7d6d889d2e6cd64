/// <summary>
/// Packs bits into a caller-supplied byte array, most significant bit first: WriteText takes each
/// '0' or '1' as one bit and skips any other character, Accumulate adds the current mask to the
/// pending byte, and ShiftBit moves the mask one place right or, after the lowest bit, stores the
/// byte and advances Position. The Position setter stores a partly filled byte when the buffer has
/// room for it. It then resets the mask to 128 and clears the pending value, so writing "1" and
/// then "0" leaves 0x80 pending.
/// </summary>
internal class BitPacker
{
	private readonly byte[] buffer;

	private int bitMask;

	private int position;

	private int currentByte;

	public BitPacker(byte[] A_0)
	{
		buffer = A_0;
		ResetByte();
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			Flush();
			ResetByte();
			position = value;
		}
	}

	private bool IsLastBit
	{
		get
		{
			return bitMask == 1;
		}
	}

	public void WriteText(string A_0)
	{
		int num = 0;
		while (num < A_0.Length)
		{
			char c = A_0[num];
			switch (c)
			{
			case '0':
				ShiftBit();
				break;
			case '1':
				Accumulate();
				ShiftBit();
				break;
			}
			num++;
		}
	}

	public void Accumulate()
	{
		currentByte += (byte)bitMask;
	}

	public void ShiftBit()
	{
		if (IsLastBit)
		{
			StoreByte();
			Position = Position + 1;
		}
		else
		{
			bitMask >>= 1;
		}
	}

	public void Flush()
	{
		if (bitMask != 128 && position < buffer.Length)
		{
			StoreByte();
		}
	}

	private void ResetByte()
	{
		bitMask = 128;
		currentByte = 0;
	}

	private void StoreByte()
	{
		buffer[Position] = (byte)currentByte;
	}
}
