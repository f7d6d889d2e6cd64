/*
 * Checks a fixed header on read. On write, builds a record from that header plus the serialized
 * byte length and node count of all entry nodes; entries read back are created as EntryNode.
 */
using System;
using System.IO;

internal class RecordSerializer2 : SerializableBase
{
	public static EncodedValue CreateHeader()
	{
		EncodedValue result = new EncodedValue();
		result.vlq(15);
		result.vlo(61441);
		return result;
	}

	protected override void ReadHeader(BinaryReader reader)
	{
		if (!EncodedValue.vln(RecordSerializer2.CreateHeader(), reader))
		{
			throw new Exception("检验标识失败");
		}
	}

	/// <summary>
	/// Adds one for each node along the ChildEntry chain; for example A pointing to a childless B
	/// gives 2, but a chain whose abto() returns null skips the final increment.
	/// </summary>
	private void CountNodes(ref short count, EntryNode node)
	{
		EntryNode current = node;
		ChildEntry child = (object)current.vlh() as ChildEntry;
		while (child != null)
		{
			count++;
			current = child.abto();
			if (current == null)
			{
				return;
			}
			child = (object)current.vlh() as ChildEntry;
		}
		count++;
	}

	protected override PackedRecord BuildPayload()
	{
		PackedRecord result = RecordSerializer2.CreateHeader().vlo();
		BinaryWriter writer = new BinaryWriter(new MemoryStream());
		short count = 0;
		foreach (EntryNode node in this.nhn())
		{
			this.CountNodes(ref count, node);
			node.__n06de973bb45531d52cdbd483(writer);
		}
		result.xrl(writer.BaseStream.Length);
		// The count is a short, so in the default unchecked context it wraps after 32767.
		result.xrl(count);
		writer.Close();
		return result;
	}

	protected override RecordBase CreateEntry()
	{
		return new EntryNode();
	}
}
