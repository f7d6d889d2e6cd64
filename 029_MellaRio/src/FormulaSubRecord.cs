/*
 * An object sub-record whose body is a formula, kept as parsed tokens. ParseBits reads a 2-byte
 * token length and steps over a 4-byte field, then parses the tokens in 97-2003 format. WriteBody
 * writes the length, a zero in the 4-byte field, the token bytes and one trailing zero byte.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.DataReaders;
using MellaRio.Core.Parser.Biff_Records.X12Common;

internal partial class FormulaSubRecord : ObjSubRecord, IPtgWriter
{
	public FormulaSubRecord()
		:base(TObjSubRecordType.ftCblsFmla)
	{
	}


	public FormulaSubRecord(TObjSubRecordType tObjSubRecordType, ushort iSize, byte[] buffer)
		: base(tObjSubRecordType, iSize, buffer)
	{
	}

	#region Fields
	private Ptg[] _arrTokens;
	#endregion

	#region Properties

	public Ptg[] FormulaTokens
	{
		get { return _arrTokens; }
		set { _arrTokens = value; }
	}
	#endregion

	protected override void ParseBits(byte[] buffer)
	{
		int iOffset = 0;
		int iCellLen = BitConverter.ToInt16(buffer, iOffset);
		iOffset += 2;
		// This 4-byte value is read and stepped over; the tokens start at offset 6.
		int iDataLen = BitConverter.ToInt32(buffer, iOffset);
		iOffset += 4;

		DataProvider provider = new ByteArrayDataProvider(buffer);

		int tokensArrayLen;
		_arrTokens = FormulaUtil.ReadTokensWithOffset(provider, iOffset, iCellLen, out tokensArrayLen, ExcelVersion.Version97to2003);
	}

	#region OVERIDDEN

	public override void WriteBody(DataProvider provider, int iOffset)
	{
		byte[] arrTokens = FormulaUtil.ToBytes(_arrTokens, ExcelVersion.Version97to2003);
		int iCellLen = arrTokens.Length;
		provider.WriteInt16(iOffset, (short)iCellLen);
		iOffset += 2;
		// The 4-byte field is always written as zero, whatever value was read.
		provider.WriteInt32(iOffset, 0);
		iOffset += 4;
		provider.WriteBytes(iOffset, arrTokens);
		iOffset += iCellLen;
		provider.WriteByte(iOffset, 0);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Adds 11 fixed bytes to the token size that DataValidationRecord.GetPtgsSize reports.
		return DataValidationRecord.GetPtgsSize(_arrTokens, version, true) + 4 + 2 + 4 + 1;
	}
	#endregion
}
