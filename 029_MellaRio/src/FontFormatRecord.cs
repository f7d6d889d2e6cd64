internal class FontFormatRecord : PacketBase
{
	internal FontFormatRecord()
	{
		this.ftx = 2155;
	}

	internal void WriteFormatFlags(RangeFormat format)
	{
		// Body size follows the separator: 16 with none, 19 for one-character separators, 21 when
		// a space follows the character.
		switch (format.Anchor)
		{
		case CellProtection.Auto:
			this.ftt = 16;
			break;
		case CellProtection.Space:
		case CellProtection.NewLine:
			this.ftt = 19;
			break;
		case CellProtection.Comma:
		case CellProtection.Semicolon:
		case CellProtection.Period:
			this.ftt = 21;
			break;
		}
		this.ftp = new byte[(int)this.ftt];
		// The first two bytes repeat the record type 2155 (0x086B) in little-endian order.
		this.ftp[0] = 107;
		this.ftp[1] = 8;
		this.ftp[12] = 0;
		if (format.Label)
		{
			this.ftp[12] |= 1;
		}
		if (format.oci)
		{
			this.ftp[12] |= 2;
		}
		if (format.oda)
		{
			this.ftp[12] |= 4;
		}
		if (format.ode)
		{
			this.ftp[12] |= 8;
		}
		if (format.Subscript)
		{
			this.ftp[12] |= 16;
		}
		if (format.Anchor == CellProtection.Auto)
		{
			return;
		}
		// Byte 14 holds the separator length in characters, 1 or 2; the characters follow from
		// byte 17 as UTF-16 code units.
		this.ftp[16] = 1;
		switch (format.Anchor)
		{
		case CellProtection.Space:
			this.ftp[14] = 1;
			this.ftp[17] = 32;
			break;
		case CellProtection.Comma:
			this.ftp[14] = 2;
			this.ftp[17] = 44;
			this.ftp[19] = 32;
			break;
		case CellProtection.Semicolon:
			this.ftp[14] = 2;
			this.ftp[17] = 59;
			this.ftp[19] = 32;
			break;
		case CellProtection.Period:
			this.ftp[14] = 2;
			this.ftp[17] = 46;
			this.ftp[19] = 32;
			break;
		case CellProtection.NewLine:
			this.ftp[14] = 1;
			this.ftp[17] = 10;
			break;
		}
	}
}
