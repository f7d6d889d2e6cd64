/*
 * Reads and writes a group of Segment records whose byte length is given by Tag, padding the
 * content to an even byte count.
 */
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Collections;

internal class RecordGroup : RecordBase
{
	private ArrayList kyv = new ArrayList();

	private ushort kyw;

	public ArrayList Segments
	{
		get
		{
			return kyv;
		}
		set
		{
			kyv = value;
		}
	}

	internal ushort Tag
	{
		get
		{
			return kyw;
		}
		set
		{
			kyw = value;
		}
	}

	protected override void ReadContent(BinaryReader A_0)
	{
		// Tag bounds the read in bytes; with Tag 5, segments are read across 5 bytes, then one pad
		// byte is skipped.
		long num = A_0.BaseStream.Position + Tag;
		while (A_0.BaseStream.Position < num)
		{
			Segment value = new Segment();
			value.Read(A_0);
			kyv.Add((object)value);
		}
		if (Tag % 2 != 0)
		{
			A_0.ReadByte();
		}
	}

	protected override void WriteContent(BinaryWriter A_0)
	{
		long position = A_0.BaseStream.Position;
		foreach (Segment item in kyv)
		{
			item.Write(A_0);
		}
		if ((A_0.BaseStream.Position - position) % 2 != 0L)
		{
			A_0.Write((byte)0);
		}
	}
}
