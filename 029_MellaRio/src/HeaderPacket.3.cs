using System;

/// <summary>
/// Fills a fixed binary header record; the buffer length comes from Size(), so offsets 2 to 13
/// assume it holds at least 14 bytes.
/// </summary>
internal class HeaderPacket : PacketBase
{
	internal HeaderPacket(FormatData format)
	{
		this.Tag(4156);
		this.Size(14);
		this.data = new byte[(int)this.Size()];
		// Byte 0 maps kinds 0, 1, 2 to 1, 2, 3; any other kind leaves it 0.
		switch (format.afqd())
		{
		case (PacketKind)1:
			this.data[0] = 2;
			break;
		case (PacketKind)0:
			this.data[0] = 1;
			break;
		case (PacketKind)2:
			this.data[0] = 3;
			break;
		}
		Array.Copy(BitConverter.GetBytes(format.afqa), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes(format.afqb()), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes(format.afqe()), 0, this.data, 6, 8);
	}
}
