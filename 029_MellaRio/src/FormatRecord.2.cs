/*
 * Reads and writes a fixed-layout table: a 32-bit Signature, a 16-bit Version and, for one
 * signature, thirteen 16-bit slots. The constructor reads the fields in the same order WriteTo
 * emits them, so a record that is read and written back keeps its layout, and ToStream wraps
 * WriteTo in a fresh MemoryStream.
 */
using System;
using System.IO;

// TrueType 'maxp' (maximum profile) table of FontRegistry; stands apart from the BIFF FORMAT record (FormatRecord.3.cs).
internal class MaxProfileTable
{
	internal uint Signature;

	internal ushort Version;

	internal ushort Slot1;

	internal ushort Slot2;

	internal ushort Slot3;

	internal ushort Slot4;

	internal ushort Slot5;

	internal ushort Slot6;

	internal ushort Slot7;

	internal ushort Slot8;

	internal ushort Slot9;

	internal ushort Slot10;

	internal ushort Slot11;

	internal ushort Slot12;

	internal ushort Slot13;

	internal MaxProfileTable(BinaryStreamReader2 reader)
	{
		Signature = reader.ReadUInt();
		Version = reader.ReadUShort();
		// Only 20480 and 65536 are accepted; any other value throws after Version has been read,
		// before any slot is touched.
		if (Signature != 20480u && Signature != 65536u)
		{
            throw new NotSupportedException();
		}
		if(Signature == 65536u)
		{
			Slot1 = reader.ReadUShort();
			Slot2 = reader.ReadUShort();
			Slot3 = reader.ReadUShort();
			Slot4 = reader.ReadUShort();
			Slot5 = reader.ReadUShort();
			Slot6 = reader.ReadUShort();
			Slot7 = reader.ReadUShort();
			Slot8 = reader.ReadUShort();
			Slot9 = reader.ReadUShort();
			Slot10 = reader.ReadUShort();
			Slot11 = reader.ReadUShort();
			Slot12 = reader.ReadUShort();
			Slot13 = reader.ReadUShort();
		}
	}

	internal void WriteTo(EndianWriter writer)
	{
		writer.WriteUInt32(Signature);
		writer.WriteUInt16(Version);
		// This tests against 20480 rather than 65536, so a Signature changed by hand to some third
		// value still writes all thirteen slots.
		if (Signature != 20480u)
		{
			writer.WriteUInt16(Slot1);
			writer.WriteUInt16(Slot2);
			writer.WriteUInt16(Slot3);
			writer.WriteUInt16(Slot4);
			writer.WriteUInt16(Slot5);
			writer.WriteUInt16(Slot6);
			writer.WriteUInt16(Slot7);
			writer.WriteUInt16(Slot8);
			writer.WriteUInt16(Slot9);
			writer.WriteUInt16(Slot10);
			writer.WriteUInt16(Slot11);
			writer.WriteUInt16(Slot12);
			writer.WriteUInt16(Slot13);
		}
	}

	internal MemoryStream ToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		EndianWriter writer = new EndianWriter((Stream)memoryStream);
		WriteTo(writer);
		// The stream is returned without its Position being reset.
		writer.Flush();
		return memoryStream;
	}
}
