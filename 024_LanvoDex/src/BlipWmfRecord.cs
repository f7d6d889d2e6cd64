/*
 * WMF variant of the metafile blip that reuses the base read and write logic. It swaps only the
 * record type 0xF01B, the instances 534 and 535, and which instance selects the 50- or 66-byte
 * trailer.
 */
using System;
using System.IO;

internal class BlipWmfRecord : BlipMetafileRecord
{
	public static HeaderTemplate CreateWmfHeader()
	{
		HeaderTemplate info = new HeaderTemplate();
		info.recType = 0xF01B;
		info.recVersion = 0;
		info.AddInstance(534);
		info.AddInstance(535);

		return info;
	}

	protected override Int16 GetRecordInstance()
	{
		return (Int16)(Tag == null || MetafileHeader == null ? 535 : 534);
	}

	protected override Int32 GetTrailerSize()
	{
		if (Header.recInstance != 534) return 66;
		return 50;
	}

	protected override bool HasBlipFileHeader()
	{
		// Instance 535 is read as carrying the file header, and it is also the instance that gets
		// the 66-byte trailer.
		return Header.recInstance == 535;
	}

	protected override void ReadHeader2(BinaryReader rdr)
	{
		if (!HeaderTemplate.Check(CreateWmfHeader(), rdr))
		{
			throw new Exception("'OfficeArtBlipWmf' structure is not valid");
		}
	}
}
