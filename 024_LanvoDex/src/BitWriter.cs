/// <summary>
/// Packs variable-width integers into bytes and writes them to the stream in blocks of up to 255
/// bytes, with a length byte before each block when gifStyle is set. WriteBits fills each byte from
/// bit 0 upward in gif style and from bit 7 downward otherwise. It writes a full block at the start
/// of the next call. Flush writes the rest, including a partly filled byte, and must be called to
/// emit the tail.
/// </summary>
internal class BitWriter
{
	private System.IO.Stream stream;

	private byte[] buffer;

	private int byteIndex;

	private int bitsFree;

	private bool gifStyle;

	public BitWriter(System.IO.Stream stream, bool gifStyle)
	{
		this.stream = stream;
		this.gifStyle = gifStyle;
		buffer = new byte[256];
		byteIndex = 0;
		bitsFree = 8;
	}

	public virtual void Flush()
	{
		int length = byteIndex + ((bitsFree == 8) ? 0 : 1);
		if (length <= 0)
		{
			return;
		}
		if (gifStyle)
		{
			stream.WriteByte((byte)length);
		}
		stream.Write(buffer, 0, length);
		buffer[0] = 0;
		byteIndex = 0;
		bitsFree = 8;
	}

	public virtual void WriteBits(int value, int bitCount)
	{
		do
		{
			// A block is full when 255 bytes are used: either the index passed 254, or byte 254
			// has no free bits.
			if ((byteIndex == 254 && bitsFree == 0) || byteIndex > 254)
			{
				if (gifStyle)
				{
					stream.WriteByte((byte)255);
				}
				stream.Write(buffer, 0, 255);
				buffer[0] = 0;
				byteIndex = 0;
				bitsFree = 8;
			}
			if (bitCount <= bitsFree)
			{
				if (gifStyle)
				{
					buffer[byteIndex] |= (byte)((value & ((1 << bitCount) - 1)) << (8 - bitsFree));
				}
				else
				{
					buffer[byteIndex] |= (byte)((value & ((1 << bitCount) - 1)) << (bitsFree - bitCount));
				}
				bitsFree -= bitCount;
				bitCount = 0;
			}
			else if (gifStyle)
			{
				buffer[byteIndex] |= (byte)((value & ((1 << bitsFree) - 1)) << (8 - bitsFree));
				value >>= bitsFree;
				bitCount -= bitsFree;
				byteIndex++;
				// Bytes are cleared only when the index moves onto them, because later writes OR
				// into them. For example, in gif style with 3 bits free, the 5-bit value 10110
				// puts 110 in bits 5 to 7 and then 10 in bits 0 and 1 of this byte.
				buffer[byteIndex] = 0;
				bitsFree = 8;
			}
			else
			{
				byte part = (byte)(((uint)value >> (bitCount - bitsFree)) & (uint)((1 << bitsFree) - 1));
				buffer[byteIndex] |= part;
				bitCount -= bitsFree;
				byteIndex++;
				buffer[byteIndex] = 0;
				bitsFree = 8;
			}
		}
		while (bitCount != 0);
	}
}
