/*
 * Reads and writes a section as a header record, one or two 16-byte blocks, a directory index, and
 * a trailing data block whose length is stored in the header plus a fixed code size. Writing emits
 * the header twice: first as a placeholder, then again in place once the data length is known.
 * Subclasses change only the kind values, the code sizes and the marker checked on read.
 */
using System;
using System.IO;

internal class SectionTable : SectionTableBase
{
	internal DirectoryIndex Directory
	{
		get
		{
			return this.directory;
		}
	}

	internal SectionTable()
	{
		this.nhz(new PackedRecord());
		this.directory = new DirectoryIndex();
	}

	public static EncodedValue CreateSectionTable()
	{
		EncodedValue @class = new EncodedValue();
		@class.vlq(0);
		@class.vln((short)980);
		@class.vln((short)981);
		@class.vlo(61466);
		return @class;
	}

	protected override void ReadSection(BinaryReader reader)
	{
		this.nhx(reader);
		this.nic().__n5feceb66ffc86f38d952786c(reader);
		this.nhz(reader.ReadBytes(16));
		if (this.nhz())
		{
			this.nib(reader.ReadBytes(16));
		}
		this.Directory.__n5feceb66ffc86f38d952786c(reader);
		// The trailing data length is the stored size minus the code size; for example, a stored
		// 166 with a 981 header reads 100 bytes.
		this.nhx(reader.ReadBytes((int)(this.nic().xrm() - this.GetCodeSize())));
	}

	protected override void WriteSection(BinaryWriter writer)
	{
		EncodedValue header = SectionTable.CreateSectionTable();
		header.vlo(this.GetVersionCode());
		this.nhz(header.vlo());
		long headerPosition = writer.BaseStream.Position;
		this.nic().__n06de973bb45531d52cdbd483(writer);
		if (this.nhy() != null)
		{
			writer.Write(this.nhy());
		}
		if (this.nia() != null)
		{
			writer.Write(this.nia());
		}
		this.Directory.__n06de973bb45531d52cdbd483(writer);
		long dataStart = writer.BaseStream.Position;
		writer.Write(this.nhw());
		long dataEnd = writer.BaseStream.Position;
		// Rewriting in place needs a seekable stream, and a header whose serialized size stays the
		// same between the two writes.
		writer.BaseStream.Position = headerPosition;
		this.nic().xrl(dataEnd - dataStart + this.GetCodeSize());
		this.nic().__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = dataEnd;
	}

	protected virtual short GetVersionCode()
	{
		if (this.nhy() != null && this.nia() != null)
		{
			return 981;
		}
		return 980;
	}

	protected virtual int GetCodeSize()
	{
		if (this.nic().Kind == 980)
		{
			return 50;
		}
		return 66;
	}

	protected override bool HasRevisedFormat()
	{
		return this.nic().Kind == 981;
	}

	protected override void ValidateSectionTable(BinaryReader reader)
	{
		if (!EncodedValue.vln(SectionTable.CreateSectionTable(), reader))
		{
			throw new Exception("检验标识失败");
		}
	}

	private readonly DirectoryIndex directory;
}
