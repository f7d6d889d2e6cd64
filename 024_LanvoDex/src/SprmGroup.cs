/*
 * Reads and writes a length-prefixed run of property modifiers and compares two runs item by item
 * in order.
 */
using System.Collections;
using System.IO;

internal class SprmGroup : BinaryStructure
{
	private ArrayList sprms = new ArrayList();

	public ArrayList Sprms
	{
		get
		{
			return sprms;
		}
		set
		{
			sprms = value;
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Reading stops once the position reaches the prefix's end, but a modifier crossing it is
		// still read whole.
		int length = ByteConverter.ReadUInt16(reader);
		long end = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < end)
		{
			Sprm value = new Sprm();
			value.Parse(reader);
			Sprms.Add(value);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// The prefix is the sum of every modifier's serialized size.
		int num = 0;
		foreach (Sprm sprm in Sprms)
		{
			num += sprm.GetSize();
		}
		ByteConverter.WriteUInt16(writer, num);
		foreach (Sprm sprm2 in Sprms)
		{
			sprm2.Serialize(writer);
		}
	}

	public override bool ContentEquals(object obj)
	{
		SprmGroup other = obj as SprmGroup;
		if (other == null)
		{
			return false;
		}
		if (Sprms.Count != other.Sprms.Count)
		{
			return false;
		}
		for (int i = 0; i < Sprms.Count; i++)
		{
			if (!Sprms[i].Equals(other.Sprms[i]))
			{
				return false;
			}
		}
		return true;
	}
}
