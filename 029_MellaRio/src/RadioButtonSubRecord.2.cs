/*
 * Obj sub-record holding a style byte and a checked byte. ReadData takes both from fixed positions
 * in the body. WriteData emits a 4-byte type-and-length header followed by the two bytes, within
 * the fixed record size of 8.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal partial class RadioButtonSubRecord : ObjSubRecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsChecked()
	{
		// Only a stored byte of exactly 1 reads as checked; any other value is unchecked.
		return this.eql == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsChecked(bool value)
	{
		this.eql = (value ? (byte)1 : (byte)0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Style()
	{
		return this.eqm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Style(byte value)
	{
		this.eqm = value;
	}

	public RadioButtonSubRecord() : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftRboData)
	{
	}

	public RadioButtonSubRecord(ushort header, byte[] data) : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftRboData, header, data)
	{
	}

	protected override void ReadData(byte[] data)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("tu[`YfdPr\u001eNogk]edUxl\u007f \u0002\u0001\u0002?inw$Cd}lmGuoerab\u0001fqd(", (short)12));
		}
		// The style is at byte 0 and the checked flag at byte 2, so data must hold at least 3
		// bytes or the indexing throws.
		this.eqm = data[0];
		this.eql = data[2];
	}

	public override void WriteData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
	{
		provider.WriteInt16(offset, (Int16)this.eqg());
		offset += 2;
		// The length field is the total size minus the 4-byte header, so a size of 8 gives 4.
		Int16 value = (Int16)(this.GetRecordSize(ExcelVersion.Version97to2003) - 4);
		provider.WriteInt16(offset, value);
		offset += 2;
		provider.WriteByte(offset, this.eqm);
		// Advancing by 2 after a single byte puts the checked byte two bytes after the style, the
		// same spacing ReadData uses. The byte between them and the last byte are not written
		// here.
		offset += 2;
		provider.WriteByte(offset, this.eql);
		offset++;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 8;
	}
}
