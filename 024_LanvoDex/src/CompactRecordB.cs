/*
 * Metafile record matched against the header from CreateHeader: Read only checks the stream
 * against it and throws on mismatch, while IsValid and GetLength read the stored header's
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

class CompactRecordB : MetafileRecord
{
	protected override void Read(System.IO.BinaryReader A_0)
	{
		if (!ByteBlock2.Matches(CreateHeader(), A_0))
		{
			throw new Exception(PdfNamedAction.b("", 17));
		}
	}

	protected override bool IsValid()
	{
		return base.GetHeader().GetInstance() == 1347;
	}

	public static ByteBlock2 CreateHeader()
	{
		ByteBlock2 header = new ByteBlock2();
		header.SetVersion(0);
		header.SetInstance((short)1346);
		header.SetAlternateInstance((short)1347);
		header.SetRecordType(61468);
		return header;
	}

	protected override short GetRecordType()
	{
		// With both ids set the result is 1347, the instance IsValid accepts; otherwise it is
		// 1346.
		if (base.GetPrimaryId() != null && base.GetSecondaryId() != null)
		{
			return 1347;
		}
		return 1346;
	}

	protected override int GetLength()
	{
		if (base.GetHeader().GetInstance() != 1346)
		{
			return 66;
		}
		return 50;
	}
}
