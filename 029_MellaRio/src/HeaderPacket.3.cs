using System;

/// <summary>
/// Fills a fixed binary header record; the buffer length comes from fts(), so offsets 2 to 13
/// assume it holds at least 14 bytes.
/// </summary>
internal class HeaderPacket : PacketBase
{
	internal HeaderPacket(FormatData format)
	{
		this.ftx(4156);
		this.ftt(14);
		this.ftp = new byte[(int)this.fts()];
		// Byte 0 maps kinds 0, 1, 2 to 1, 2, 3; any other kind leaves it 0.
		switch (format.afqd())
		{
		case (PacketKind)1:
			this.ftp[0] = 2;
			break;
		case (PacketKind)0:
			this.ftp[0] = 1;
			break;
		case (PacketKind)2:
			this.ftp[0] = 3;
			break;
		}
		Array.Copy(BitConverter.GetBytes(format.afqa), 0, this.ftp, 2, 2);
		Array.Copy(BitConverter.GetBytes(format.afqb()), 0, this.ftp, 4, 2);
		Array.Copy(BitConverter.GetBytes(format.afqe()), 0, this.ftp, 6, 8);
	}
}
