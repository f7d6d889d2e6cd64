/// <summary>
/// Tag-4191 record with a two-byte payload of flags. Byte 0 is set to 1 for cylinder and cone
/// kinds. Byte 1 is set to 1 for pyramid and cone kinds, and WriteFlags sets it to 2 for the two
/// ToMax shapes. Neither method clears the bytes, so unlisted values leave the earlier contents in
/// place, which are zero on a fresh packet.
/// </summary>
internal class FlagPacket : PacketBase
{
	internal FlagPacket()
	{
		Tag((short)4191);
		Size(2);
		data = new byte[2];
	}

	internal void WriteFlags(HorizontalAlignment3 shape)
	{
		switch (shape)
		{
		case HorizontalAlignment3.Pyramid:
			data[1] = 1;
			break;
		case HorizontalAlignment3.PyramidToMax:
			data[1] = 2;
			break;
		case HorizontalAlignment3.Cylinder:
			data[0] = 1;
			break;
		case HorizontalAlignment3.Cone:
			data[0] = 1;
			data[1] = 1;
			break;
		case HorizontalAlignment3.ConeToMax:
			data[0] = 1;
			data[1] = 2;
			break;
		}
	}

	internal void WriteErrorCode(TokenKind3 kind)
	{
		switch (kind)
		{
		case TokenKind3.ConeClustered:
		case TokenKind3.ConeStacked:
		case TokenKind3.ConeStacked100:
		case TokenKind3.ConeBarClustered:
		case TokenKind3.ConeBarStacked:
		case TokenKind3.ConeBarStacked100:
		case TokenKind3.Cone3D:
			data[0] = 1;
			data[1] = 1;
			break;
		case TokenKind3.CylinderClustered:
		case TokenKind3.CylinderStacked:
		case TokenKind3.CylinderStacked100:
		case TokenKind3.CylinderBarClustered:
		case TokenKind3.CylinderBarStacked:
		case TokenKind3.CylinderBarStacked100:
		case TokenKind3.Cylinder3D:
			data[0] = 1;
			break;
		case TokenKind3.PyramidClustered:
		case TokenKind3.PyramidStacked:
		case TokenKind3.PyramidStacked100:
		case TokenKind3.PyramidBarClustered:
		case TokenKind3.PyramidBarStacked:
		case TokenKind3.PyramidBarStacked100:
		case TokenKind3.Pyramid3D:
			data[1] = 1;
			break;
		}
	}
}
