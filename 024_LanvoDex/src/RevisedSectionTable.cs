/*
 * Section table variant that uses kinds 534 and 535 in place of 980 and 981. It writes 535 only
 * when both optional blocks are present, uses code size 50 for 534 and 66 for any other kind, and
 * checks its own fixed marker on read.
 */
using System;
using System.IO;

internal class RevisedSectionTable : SectionTable
{
	protected override bool HasRevisedFormat()
	{
		return this.nic().Kind == 535;
	}

	public static EncodedValue CreateRevisedTable()
	{
		EncodedValue result = new EncodedValue();
		result.vlq(0);
		result.vln((short)534);
		result.vln((short)535);
		result.vlo(61467);
		return result;
	}

	protected override short GetVersionCode()
	{
		short result;
		if (this.nhy() != null && this.nia() != null)
		{
			result = 535;
		}
		else
		{
			result = 534;
		}
		return result;
	}

	protected override int GetCodeSize()
	{
		int result;
		if (this.nic().Kind != 534)
		{
			result = 66;
		}
		else
		{
			result = 50;
		}
		return result;
	}

	protected override void ValidateRevisedTable(BinaryReader reader)
	{
		if (!EncodedValue.vln(RevisedSectionTable.CreateRevisedTable(), reader))
		{
			throw new Exception("检验标识失败");
		}
	}
}
