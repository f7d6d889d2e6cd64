using System;
using System.IO;

/// <summary>
/// PICT picture record; as with EMF, the second instance, 1347, marks the form with the file header.
/// </summary>
internal class BlipPictRecord : BlipMetafileRecord
{
	public static HeaderTemplate CreatePictHeader()
	{
		HeaderTemplate info = new HeaderTemplate();
		info.recType = 0xF01C;
		info.recVersion = 0;
		info.AddInstance(1346);
		info.AddInstance(1347);
		return info;
	}

	protected override Int16 GetRecordInstance()
	{
		// 1346 is used when either Tag or MetafileHeader is missing.
		return (Int16)(Tag == null || MetafileHeader == null ? 1346 : 1347);
	}

	protected override Int32 GetTrailerSize()
	{
		if (Header.recInstance != 1346) return 66;
		return 50;
	}

	protected override bool HasBlipFileHeader()
	{
		return Header.recInstance == 1347;
	}

	protected override void ReadHeader3(BinaryReader rdr)
	{
		if (!HeaderTemplate.Check(CreatePictHeader(), rdr))
		{
			throw new Exception("'OfficeArtBlipPICT' structure is not valid");
		}
	}
}
