/*
 * Holds a palette record read from a metafile stream, giving its handle through IGdiObject and its
 * entries through the Handle property.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class PaletteObject : IGdiObject
{
	private int handle;

	private PackedObjectHeader[] entries;

	internal PackedObjectHeader[] Handle => entries;

	MfGdiObjectType IGdiObject.ObjectType() => MfGdiObjectType.Palette;

	int IGdiObject.Handle()
	{
		return Handle4();
	}

	public int Handle4()
	{
		return handle;
	}

	public void SetHandle(int value)
	{
		handle = value;
	}

	internal void ReadFrom(MetafileReader reader)
	{
		handle = reader.ReadInt32();
		// The first 16-bit value is read and discarded, and the second gives the entry count.
		reader.ReadInt16();
		int num = reader.ReadInt16();
		// A count of zero yields an empty array; each entry wraps one 32-bit value.
		entries = new PackedObjectHeader[num];
		for (int i = 0; i < num; i++)
		{
			entries[i] = new PackedObjectHeader(reader.ReadInt32());
		}
	}
}
