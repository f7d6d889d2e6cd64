/// <summary>
/// Sets bit flags in the first byte of a two-byte tag-4108 record from the format's effective
/// states and its item or shape type.
/// </summary>
internal class SheetFlagsRecord : PacketBase
{
	internal SheetFlagsRecord()
	{
		Tag((short)4108);
		Size(2);
		data = new byte[2];
	}

	internal void BuildFlags(CellFormat3 format, Session session)
	{
		if (format.EnabledEffective())
		{
			data[0] |= 1;
		}
		// Bit 4 is reachable only together with bit 2, for read-only text-based items whose Flag
		// is set.
		if (format.ReadOnlyEffective() && ShapeCollection2.IsTextBased(format.ItemType()))
		{
			data[0] |= 2;
			if (format.Flag())
			{
				data[0] |= 4;
			}
		}
		// Bit 16 is set by Flag alone or by a frozen WordArt shape; setting it twice has no
		// further effect.
		if (format.Flag())
		{
			data[0] |= 16;
		}
		if (format.FrozenEffective() && ShapeCollection2.IsWordArt(format.GetEnvironment().GetShapeType()))
		{
			data[0] |= 16;
		}
		if (format.RequiredEffective() && ShapeCollection2.IsAutoShapeType(format.ItemType()))
		{
			data[0] |= 32;
		}
	}
}
