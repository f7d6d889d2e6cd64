/*
 * Reads and writes an EMF blip record. Read checks the header against the template, then takes the
 * UID, an optional tag, the blip data and the remaining image bytes. Write picks instance 980 or
 * 981 from which optional parts are set, writes everything, then goes back and rewrites the header
 * with the true length. Subclasses change only the template, the instance and the trailer size, so
 * the size arithmetic is shared.
 */
using System;
using System.IO;

internal class BlipMetafileRecord : BlipRecordBase
{
	private BlipData blip;

	internal BlipData Blip
	{
		get { return blip; }
	}

	internal BlipMetafileRecord()
	{
		Header = new OfficeArtRecordHeader();

		blip = new BlipData();
	}

	public static HeaderTemplate CreateEmfHeader()
	{
		HeaderTemplate info = new HeaderTemplate();
		info.recType = 0xF01A;
		info.recVersion = 0;
		info.AddInstance(980);
		info.AddInstance(981);

		return info;
	}

	protected override void Read(BinaryReader rdr)
	{
		ValidateHeader(rdr);
		Header.ReadBytes(rdr);
		SetUID(rdr.ReadBytes(16));
		if (HasSecondUid())
		{
			SetTag(rdr.ReadBytes(16));
		}
		Blip.ReadBytes(rdr);
		// Reads recLen bytes, less the fields already read, as the image data.
		ImageFileBlob = rdr.ReadBytes((int)(Header.recLen - GetTrailerSize()));
	}

	protected override void Write(BinaryWriter wtr)
	{
		HeaderTemplate bEh = CreateEmfHeader();
		bEh.recInstance = GetRecordInstance();
		Header = bEh.CreateHeader();

		// The header is first written as a placeholder and rewritten at pos1 once the blob size is
		// known, so the stream must be seekable.
		long pos1 = wtr.BaseStream.Position;

		Header.WriteBytes(wtr);
		if(Tag != null) wtr.Write(Tag);
		if(MetafileHeader != null) wtr.Write(MetafileHeader);
		Blip.WriteBytes(wtr);

		long pos2 = wtr.BaseStream.Position;
		wtr.Write(ImageFileBlob);
		long pos3 = wtr.BaseStream.Position;

		wtr.BaseStream.Position = pos1;
		// recLen is the blob length plus the trailer size, the inverse of Read: a 1000-byte blob
		// with instance 980 gives 1050.
		Header.recLen = pos3 - pos2 + GetTrailerSize();
		Header.WriteBytes(wtr);
		wtr.BaseStream.Position = pos3;
	}

	protected virtual Int16 GetRecordInstance()
	{
		return (Int16)(Tag == null || MetafileHeader == null ? 980 : 981);
	}

	protected virtual Int32 GetTrailerSize()
	{
		// Any instance other than 980 counts 66 bytes of fixed fields before the blob, while 980
		// counts 50.
		if (Header.recInstance != 980) return 66;
		return 50;
	}

	protected override bool HasBlipFileHeader()
	{
		return Header.recInstance == 981;
	}

	protected override void ReadHeader(BinaryReader rdr)
	{
		if (!HeaderTemplate.Check(CreateEmfHeader(), rdr))
		{
			throw new Exception("'OfficeArtBlipEmf' structure is not valid");
		}
	}
}
