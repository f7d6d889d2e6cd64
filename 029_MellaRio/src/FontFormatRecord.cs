/// <summary>
/// Builds the payload for record type 2155 from a RangeFormat. Anchor picks the length: 16 for
/// Auto, 19 for Space or NewLine, 21 for comma, semicolon or period. Five booleans set bits 1 to 16
/// of byte 12. For any anchor other than Auto, byte 16 is set to 1 and byte 14 gives a count of one
/// or two characters. Byte 17 then holds the character's code, with a trailing space at byte 19 for
/// the punctuation anchors.
/// </summary>
internal class FontFormatRecord : PacketBase
{
	internal FontFormatRecord()
	{
		this.ftx = 2155;
	}

	internal void WriteFormatFlags(RangeFormat format)
	{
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
		this.data = new byte[(int)this.ftt];
		this.data[0] = 107;
		this.data[1] = 8;
		this.data[12] = 0;
		if (format.Label)
		{
			this.data[12] |= 1;
		}
		if (format.oci)
		{
			this.data[12] |= 2;
		}
		if (format.oda)
		{
			this.data[12] |= 4;
		}
		if (format.ode)
		{
			this.data[12] |= 8;
		}
		if (format.Subscript)
		{
			this.data[12] |= 16;
		}
		if (format.Anchor == CellProtection.Auto)
		{
			return;
		}
		this.data[16] = 1;
		switch (format.Anchor)
		{
		case CellProtection.Space:
			this.data[14] = 1;
			this.data[17] = 32;
			break;
		case CellProtection.Comma:
			this.data[14] = 2;
			this.data[17] = 44;
			this.data[19] = 32;
			break;
		case CellProtection.Semicolon:
			this.data[14] = 2;
			this.data[17] = 59;
			this.data[19] = 32;
			break;
		case CellProtection.Period:
			this.data[14] = 2;
			this.data[17] = 46;
			this.data[19] = 32;
			break;
		case CellProtection.NewLine:
			this.data[14] = 1;
			this.data[17] = 10;
			break;
		}
	}
}
