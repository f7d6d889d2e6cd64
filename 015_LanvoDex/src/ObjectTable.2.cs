/*
 * Reads a metafile object table: a count, a skipped 16-bit field, then a 16-bit handle count
 * followed by that many 32-bit handles.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class ObjectTable : IMetaObject
{
	private int count;

	private ObjectHandle[] handles;

	internal ObjectHandle[] Handles()
	{
		return handles;
	}

	public int Count()
	{
		return count;
	}

	/// <summary>
	/// The object index reported to the metafile player is the stored count.
	/// </summary>
	int IMetaObject.ObjectIndex()
	{
		return this.Count();
	}

	public void Count(int value)
	{
		count = value;
	}

	MfGdiObjectType IMetaObject.ObjectType()
	{
		return MfGdiObjectType.Palette;
	}

	internal void Read(MetafileReader reader)
	{
		count = reader.ReadInt32();
		// This value is read only to advance the reader to the handle count.
		reader.ReadInt16();
		int num = reader.ReadInt16();
		handles = new ObjectHandle[num];
		for (int i = 0; i < num; i++)
		{
			handles[i] = new ObjectHandle(reader.ReadInt32());
		}
	}
}
