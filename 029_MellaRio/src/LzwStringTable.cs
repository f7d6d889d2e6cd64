/*
 * Reads, rewrites and writes a record made of a fixed header and, for one content type only, a
 * body of 16-bit indices followed by length-prefixed ASCII names. The constructor parses the
 * record from an EndianReader, and Serialize writes the same layout through an EndianWriter. Load
 * clears the reserved fields and, for the indexed type, calls Remap to reorder the indices through
 * a ByteTableReader. Index values from 258 through 32767 refer to Strings[index - 258]; all other
 * values are stored unchanged.
 */
using System;
using System.Collections;
using System.Text;

internal class LzwStringTable : RecordSerializerBase
{
	internal const int MarkerStart = 65536;

	internal const int MarkerTable = 131072;

	internal const int MarkerData = 151552;

	internal const int MarkerEnd = 196608;

	private const int StandardNameCount = 258;

	internal int ContentType;

	internal int RecordLength;

	internal short FirstRow;

	internal short FirstColumn;

	internal int LastRow;

	internal int ReservedFirst;

	internal int ReservedA;

	internal int ReservedB;

	internal int ReservedLast;

	internal int IndexCount;

	internal int[] Indices;

	internal ArrayList Strings;

	internal LzwStringTable(EndianReader reader)
	{
		ContentType = reader.ReadInt();
		RecordLength = reader.ReadInt();
		FirstRow = reader.ReadShort();
		FirstColumn = reader.ReadShort();
		LastRow = reader.ReadInt();
		ReservedFirst = reader.ReadInt();
		ReservedA = reader.ReadInt();
		ReservedB = reader.ReadInt();
		ReservedLast = reader.ReadInt();
		// The content type decides the body: 65536 and 196608 have none, 131072 has indices and
		// names, and any other value throws.
		int format = ContentType;
		if (format != 65536)
		{
			if (format != 131072)
			{
				if (format == 196608)
				{
					return;
				}
				throw new InvalidOperationException("                   ");
			}
			IndexCount = reader.ReadUShort();
			Indices = new int[IndexCount];
			int maxIndex = 0;
			for (int i = 0; i < Indices.Length; i++)
			{
				ushort index = reader.ReadUShort();
				Indices[i] = index;
				// Only indices up to 32767 count toward the highest name reference; larger values
				// are kept but never point to a name.
				if (index <= 32767)
				{
					maxIndex = Math.Max(index, maxIndex);
				}
			}
			// Names are numbered from 258, so a highest index of 260 reads 3 names, while a
			// highest index below 258, or no indices at all, reads none.
			int nameCount = maxIndex - 258 + 1;
			if (nameCount < 0)
			{
				nameCount = 0;
			}
			Strings = new ArrayList(nameCount);
			for (int j = 0; j < nameCount; j++)
			{
				Strings.Add(ReadName(reader));
			}
		}
	}

	internal override void Serialize(EndianWriter writer)
	{
		writer.WriteInt(ContentType);
		writer.WriteInt(RecordLength);
		writer.WriteShort(FirstRow);
		writer.WriteShort(FirstColumn);
		writer.WriteInt(LastRow);
		writer.WriteInt(ReservedFirst);
		writer.WriteInt(ReservedA);
		writer.WriteInt(ReservedB);
		writer.WriteInt(ReservedLast);
		int format = ContentType;
		if (format == 65536)
		{
			return;
		}
		if (format == 131072)
		{
			// Writes the count, then each index as a 16-bit value, then every name, in the same
			// order the constructor reads them.
			writer.WriteShort(IndexCount);
			int[] indices = Indices;
			for (int i = 0; i < indices.Length; i++)
			{
				writer.WriteShort(indices[i]);
			}
			for (int j = 0; j < Strings.Count; j++)
			{
				WriteName((string)Strings[j], writer);
			}
			return;
		}
		if (format == 196608)
		{
			return;
		}
		throw new InvalidOperationException("                   ");
	}

	internal void Load(ByteTableReader reader)
	{
		// The reserved fields are zeroed before the type check, so this happens even for a type
		// that then throws.
		ReservedFirst = 0;
		ReservedA = 0;
		ReservedB = 0;
		ReservedLast = 0;
		int format = ContentType;
		if (format == 65536)
		{
			return;
		}
		if (format == 131072)
		{
			Remap(reader);
			return;
		}
		if (format == 196608)
		{
			return;
		}
		throw new InvalidOperationException("                   ");
	}

	/// <summary>
	/// Fills a new array of reader.Count entries by taking Indices at each source position and
	/// storing the value at its target position. Each name reference is repointed into a new list
	/// that holds only the names visited, in visiting order. For example, if the first name
	/// reference met holds 300, Strings[42] becomes entry 0 and the index becomes 258. A name
	/// referenced twice is added twice.
	/// </summary>
	private void Remap(ByteTableReader reader)
	{
		int[] newIndices = new int[reader.Count];
		ArrayList newStrings = new ArrayList();
		for (int i = 0; i < reader.Count; i++)
		{
			int source = reader.GetSourceIndex(i);
			int target = (int)reader.GetTargetIndex(i);
			int index = Indices[source];
			if (index < 258 || index > 32767)
			{
				newIndices[target] = (ushort)index;
			}
			else
			{
				string text = (string)Strings[index - 258];
				int position = newStrings.Add(text);
				newIndices[target] = (ushort)(position + 258);
			}
		}
		// The cast to ushort makes a count above 65535 wrap around.
		IndexCount = (ushort)reader.Count;
		Indices = newIndices;
		Strings = newStrings;
	}

	private static string ReadName(EndianReader reader)
	{
		// A single length byte comes before the bytes, so a name is between 0 and 255 bytes long.
		int length = reader.ReadByte();
		byte[] bytes = reader.ReadBytes(length);
		Encoding aSCII = Encoding.ASCII;
		return aSCII.GetString(bytes);
	}

	private static void WriteName(string text, EndianWriter writer)
	{
		// Names are limited to 255 characters so the length fits in the single byte written below.
		if (text.Length > 255)
		{
			throw new InvalidOperationException("                   ");
		}
		Encoding aSCII = Encoding.ASCII;
		byte[] bytes = aSCII.GetBytes(text);
		writer.WriteByte((byte)bytes.Length);
		writer.WriteBytes(bytes, 0, bytes.Length);
	}
}
