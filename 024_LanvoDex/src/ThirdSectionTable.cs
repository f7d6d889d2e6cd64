/*
 * Section table variant that uses kinds 1346 and 1347 in place of 980 and 981. It writes 1347 only
 * when both optional blocks are present, uses code size 50 for 1346 and 66 for any other kind, and
 * checks its own fixed marker on read.
 */
using System;
using System.IO;

internal class ThirdSectionTable : SectionTable
{
	public static EncodedValue CreateTableThree()
	{
		EncodedValue result = new EncodedValue();
		result.vlq(0);
		result.vln((short)1346);
		result.vln((short)1347);
		result.vlo(61468);
		return result;
	}

	protected override bool HasRevisedFormat()
	{
		return this.nic().Kind == 1347;
	}

	protected override short GetVersionCode()
	{
		short result;
		if (this.nhy() != null && this.nia() != null)
		{
			result = 1347;
		}
		else
		{
			result = 1346;
		}
		return result;
	}

	protected override int GetCodeSize()
	{
		int result;
		if (this.nic().Kind != 1346)
		{
			result = 66;
		}
		else
		{
			result = 50;
		}
		return result;
	}

	protected override void ValidateTableThree(BinaryReader reader)
	{
		if (!EncodedValue.vln(ThirdSectionTable.CreateTableThree(), reader))
		{
			throw new Exception("检验标识失败");
		}
	}
}
