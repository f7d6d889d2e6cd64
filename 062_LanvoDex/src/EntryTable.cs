/*
 * Holds a length-prefixed table made of a version byte, Version+1 shorts, and then
 * DocumentPropertyBlock entries. The entries are read until the length runs out.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryTable:
	BinaryRecord
{
	private short _cxfs;
	private ArrayList m_fonts=new ArrayList();
	private ArrayList m_xfs=new ArrayList();

	internal short Version()
	{
		return _cxfs;
	}

	internal void Version(short input)
	{
		_cxfs=input;
	}

	internal ArrayList ShortValues()
	{
		return m_fonts;
	}

	internal void ShortValues(ArrayList fonts)
	{
		m_fonts=fonts;
	}

	internal ArrayList Entries()
	{
		return m_xfs;
	}

	internal void Entries(ArrayList value)
	{
		m_xfs=value;
	}

	private int GetRecordSize()
	{
		// Counts 20 bytes per entry. With two shorts and one entry this gives 27, and 26 is
		// written as the length.
		return 3 + ShortValues().Count * 2 + Entries().Count * 20;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		ShortValues().Clear();
		Entries().Clear();
		int length=BinaryHelper.ReadUInt16(reader);
		// This marks the end of the record. With a length of 26, reading stops 25 bytes past the
		// length field: one version byte, four bytes of shorts and one 20-byte entry.
		long startpos = reader.BaseStream.Position + length - 1;

		Version(BinaryHelper.ReadByte(reader));

		// The bound is inclusive, so Version 1 reads two shorts, and a round trip needs
		// ShortValues to hold Version+1 items.
		for(int i=0;i<=Version();i++)
		{
			ShortValues().Add(reader.ReadInt16());
		}

		while ( startpos > reader.BaseStream.Position )
		{
			DocumentPropertyBlock xf= new DocumentPropertyBlock();
			xf.ReadFrom(reader);
			Entries().Add(xf);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		BinaryHelper.WriteUInt16(writer,GetRecordSize() - 1);
		BinaryHelper.WriteByte(writer,Version());

		foreach(short num in ShortValues())
		{
			writer.Write(num);
		}

		foreach ( DocumentPropertyBlock xf in Entries() )
		{
			xf.WriteTo(writer);
		}
	}
}
