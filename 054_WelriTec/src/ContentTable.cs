// Written from its callers: ContentTable, the .doc header story table ([MS-DOC] PlcfHdd, an array of CPs) that WordBinaryDocument reads/writes and HeaderCursor/IndexTable index.
using System;
using System.IO;

internal class ContentTable
{
	private int[] sectionOffsets;

	internal ContentTable()
	{
	}

	/// <summary>
	/// Reads length bytes at the stream's position: one 4-byte CP per entry.
	/// </summary>
	internal ContentTable(Stream stream, int length)
	{
		BinaryReader reader = new BinaryReader(stream);
		this.sectionOffsets = new int[length / 4];
		for (int i = 0; i < this.sectionOffsets.Length; i++)
		{
			this.sectionOffsets[i] = reader.ReadInt32();
		}
	}

	/// <summary>
	/// Start CPs of the header stories, relative to the start of the header text.
	/// </summary>
	internal int[] SectionOffsets()
	{
		return this.sectionOffsets;
	}

	internal void SetSectionOffsets(int[] value)
	{
		this.sectionOffsets = value;
	}

	/// <summary>
	/// Writes the CPs at the stream's position; returns the bytes written.
	/// </summary>
	internal int WriteTo(Stream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		for (int i = 0; i < this.sectionOffsets.Length; i++)
		{
			writer.Write(this.sectionOffsets[i]);
		}
		writer.Flush();
		return this.sectionOffsets.Length * 4;
	}
}
