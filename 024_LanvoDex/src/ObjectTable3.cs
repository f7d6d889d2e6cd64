/*
 * Palette GDI object. SetInfo reads an int32 index, skips one int16, reads an entry count, and
 * then reads one int32 per palette entry.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class ObjectTable3 : IGdiObject
{
	private int _index;

	private MFPALETTEENTRY[] _handles;

	internal MFPALETTEENTRY[] Handles
	{
		get
		{
			return _handles;
		}
	}

	public int Index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}

	MfGdiObjectType IGdiObject.Type
	{
		get
		{
			return MfGdiObjectType.Palette;
		}
	}

	internal void SetInfo(Record32Reader info)
	{
		_index = info.ReadInt32();
		info.ReadInt16();
		// Casting to ushort keeps the count non-negative, so a stored -1 means 65535 entries.
		int count = (ushort)info.ReadInt16();
		_handles = new MFPALETTEENTRY[count];
		for (int i = 0; i < count; i++)
		{
			_handles[i] = new MFPALETTEENTRY(info.ReadInt32());
		}
	}
}
