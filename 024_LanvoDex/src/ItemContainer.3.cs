using LanvoDex.Actions;
using System;
using System.IO;

internal partial class ItemContainer : RecordBase2
{
	internal PrimaryRecord GetPrimaryRecord()
	{
		return ibc;
	}

	internal void SetPrimaryRecord(PrimaryRecord record)
	{
		ibc = record;
	}

	internal NameTree GetSecondaryRecord()
	{
		return ibd;
	}

	internal void SetSecondaryRecord(NameTree record)
	{
		ibd = record;
	}

	public ItemContainer()
	{
		// Creating the NameTree here means ReadContent can call GetSecondaryRecord before anything
		// is assigned.
		ibd = new NameTree();
	}

	/// <summary>
	/// The same fresh header is both checked against the input on read and used to seed the
	/// secondary record on write.
	/// </summary>
	public static FileHeader CreateHeader()
	{
		FileHeader result = new FileHeader();
		result.vqe(3);
		result.vqc(61730);
		return result;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		int num = 18;
		if (!FileHeader.vqb(CreateHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", num));
		}
		GetSecondaryRecord().__n5feceb66ffc86f38d952786c(reader);
		// The secondary record must be read first, because its xya and xxy values size the
		// PrimaryRecord that is read next.
		SetPrimaryRecord(new PrimaryRecord((int)GetSecondaryRecord().xya(), (int)GetSecondaryRecord().xxy()));
		GetPrimaryRecord().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		SetSecondaryRecord(CreateHeader().vqc());
		GetSecondaryRecord().xxz((short)GetPrimaryRecord().agfr().Count);
		// The secondary record is written once as a placeholder, then rewritten with xxz set to
		// the span minus 8. For example, a start of 100 and an end of 180 give 72. The stream then
		// returns to the end.
		long position = writer.BaseStream.Position;
		GetSecondaryRecord().__n06de973bb45531d52cdbd483(writer);
		GetPrimaryRecord().__n06de973bb45531d52cdbd483(writer);
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		GetSecondaryRecord().xxz(position2 - position - 8);
		GetSecondaryRecord().__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = position2;
	}
}
