/*
 * Holds the single name string of the CodeName BIFF record, parsing it from the record bytes and
 * rebuilding the bytes from it.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.CodeName)]
internal class CodeNameRecord : BiffRecordBase2
{
	#region Properties

    public string CodeName
    {
        get { return sName; }
        set { sName = value; }
    }

	#endregion

	#region Constructors


	public CodeNameRecord()
	{
	}

	public CodeNameRecord(System.IO.Stream iStream, out int iOffset)
		: base(iStream, out iOffset)
	{
	}

	public CodeNameRecord(int iCapacity)
		:
		base(iCapacity)
	{
	}

	#endregion

	#region Saving&Parsing
	public override void ReadFields()
	{
		int iStreamOffset, iLen;
		if (Length <= 0)
			return;

		ProtectData();
		// The first two bytes give the character count, and the string starts at offset 2.
		iLen = GetUInt16(0);
		sName = GetString(2, iLen, out iStreamOffset);

		// The bytes used by the string plus three must equal the record length, otherwise a
		// RecordFormatException is thrown.
		if (3 + iStreamOffset != Length)
			throw new RecordFormatException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19));
	}

	public override void WriteFields(ExcelVersion version)
	{
		// The size is computed for the 97-2003 format whatever version is passed; a zero size
		// leaves the data array untouched.
		m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

		if (m_iLength > 0)
		{
			m_data = new byte[m_iLength];
			WriteExcelString(0, sName);
		}
	}

	public override int GetSize(ExcelVersion version)
	{
		// A null or empty name has size zero; otherwise the size is three bytes plus two per
		// character, so "Sheet1" gives 15.
		int iLen = sName == null ? 0 : sName.Length;
		if (iLen == 0)
			return 0;
		return 3 + sName.Length * 2;
	}

    #endregion

    #region Fields

    private string sName;

    #endregion
}
