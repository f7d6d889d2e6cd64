/*
 * Metafile record checked against a fixed header: Read compares the stream with the header from
 * CreateHeader and throws on mismatch, and the other overrides take instance and length from the
 * stored header or from the ids.
 */
using System;
using LanvoDex.Actions;
using System.Runtime.CompilerServices;

class CompactRecordA : MetafileRecord
{
	protected override void Read(System.IO.BinaryReader A_0)
	{
		if (!ByteBlock2.Matches(CreateHeader(), A_0))
		{
			throw new Exception(PdfNamedAction.b("", 10));
		}
	}

	protected override bool IsValid()
	{
		return base.GetHeader().GetInstance() == 535;
	}

	public static ByteBlock2 CreateHeader()
	{
		ByteBlock2 header = new ByteBlock2();
		header.SetVersion(0);
		header.SetInstance((short)534);
		header.SetAlternateInstance((short)535);
		header.SetRecordType(61467);
		return header;
	}

	protected override short GetRecordType()
	{
		if (base.GetPrimaryId() != null && base.GetSecondaryId() != null)
		{
			return 534;
		}
		return 535;
	}

	protected override int GetLength()
	{
		// Only instance 534 gives 50; 535 or any other value gives 66.
		if (base.GetHeader().GetInstance() != 534)
		{
			return 66;
		}
		return 50;
	}
}
