/*
 * Reads and writes a defined-name record made of a 14-byte header followed by the name, the
 * formula token bytes and four optional strings. The header holds option bits, a key byte, length
 * fields and a tab number. ParseStructure fills the header through ParseHeader, then reads the
 * variable parts in order while advancing one running offset. InfillInternalData reverses this: it
 * rebuilds the token bytes, sets m_iLength from GetStoreSize, writes the header through
 * WriteHeaderData and then writes the variable parts. When the sixth flag is set, a name can be
 * stored as a one-byte index into BuiltinNames.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represent Name internal record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Name)]
internal class DefinedNameRecord2 : BiffRecordRaw, IRecordStorage, ICloneable
{
	#region BUILTIN
	/// <summary>
	/// The position of each entry is the value stored in the record, so reordering changes how
	/// stored names are read and written; for example "Print_Area" sits at index 6.
	/// </summary>
	public static readonly string[] BuiltinNames = new [] { @"Consolidate_Area", @"Auto_Open", @"Auto_Close", @"Extract", @"Database", @"Criteria", @"Print_Area", @"Print_Titles", @"Recorder", @"Data_Form", @"Auto_Activate", @"Auto_Deactivate", @"Sheet_Title", @"_FilterDatabase", RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11) };

	#endregion BUILTIN

	#region Consts
	/// <summary>
	/// Covers bits 6 to 11 of options, so the index packed there ranges from 0 to 63.
	/// </summary>
	public const ushort Scope1 = 0x0fc0;
	#endregion Consts
	/// <summary>
	/// Fixed header length; the FieldLayout offsets below span bytes 0 to 13.
	/// </summary>
	private const int Size = 14;

	#region Variables
	/// <summary>
	/// Holds the whole first two header bytes; the flag fields below are copies of single bits and
	/// are written over options in WriteHeaderData.
	/// </summary>
	[FieldLayout(0, 2)]
	private ushort options;
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_fHighBit;
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_fFunc;
	[FieldLayout(0, 2, TFieldType.Bit)]
	private bool m_fBar;
	[FieldLayout(0, 3, TFieldType.Bit)]
	private bool m_fVBName;
	[FieldLayout(0, 4, TFieldType.Bit)]
	private bool m_fProc;
	[FieldLayout(0, 5, TFieldType.Bit)]
	private bool fCalcExp;
	[FieldLayout(1, 4, TFieldType.Bit)]
	private bool m_fHidden;
	[FieldLayout(2, 1)]
	private byte m_bKeyCode = 0;
	[FieldLayout(3, 1)]
	private Byte cch = 0; //  The length of the text name in characters
	[FieldLayout(4, 2)]
	private ushort cce;
	[FieldLayout(6, 2)]
	private ushort ixals;
	[FieldLayout(8, 2)]
	private ushort m_iWorkBookTab = 0;
	[FieldLayout(10, 1)]
	private byte m_bCustomMenuSize = 0;
	[FieldLayout(11, 1)]
	private byte m_bDescriptionSize = 0;
	[FieldLayout(12, 1)]
	private byte m_bHelpSize = 0;
	[FieldLayout(13, 1)]
	private byte m_bStatusBarSize = 0;
	/// <summary>
	/// Encoded form of m_arrFormulaTokens; cce holds its byte length, and SetFormulaTokens keeps
	/// the three fields in step.
	/// </summary>
	private byte[] rgce;
	private Ptg[] m_arrFormulaTokens;

	/// <summary>
	/// When true, InfillInternalData writes the record with no formula bytes and cce set to 0.
	/// </summary>
	private bool m_isWasChanged = false;
	private string m_strName = string.Empty;
	private string m_strCustomMenu = string.Empty;
	private string m_strDescription = string.Empty;
	private string m_strHelp = string.Empty;
	private string m_strStatusBar = string.Empty;
	#endregion

	#region Constructors
	public DefinedNameRecord2()
	{
	}

	public DefinedNameRecord2(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public DefinedNameRecord2(int iReserve)
		: base(iReserve)
	{
	}
	#endregion

	#region Accessors
	public bool GetFlagOne()
	{
		return m_fHighBit;
	}

	public void SetFlagOne(bool value)
	{
		m_fHighBit = value;
	}

	public bool GetFlagAlt()
	{
		return m_isWasChanged;
	}

	public void SetFlagAlt(bool value)
	{
		m_isWasChanged = value;
	}

	public bool GetFlagTwo()
	{
		return m_fFunc;
	}

	public void SetFlagTwo(bool value)
	{
		m_fFunc = value;
	}

	public bool GetFlagThree()
	{
		return m_fBar;
	}

	public void SetFlagThree(bool value)
	{
		m_fBar = value;
	}

	public bool GetFlagFour()
	{
		return m_fVBName;
	}

	public void SetFlagFour(bool value)
	{
		m_fVBName = value;
	}

	public bool GetFlagFive()
	{
		return m_fProc;
	}

	public void SetFlagFive(bool value)
	{
		m_fProc = value;
	}

	public bool GetFlagSix()
	{
		return fCalcExp;
	}

	public void SetFlagSix(bool value)
	{
		fCalcExp = value;
	}

	public bool GetFlagSeven()
	{
		return m_fHidden;
	}

	public void SetFlagSeven(bool value)
	{
		m_fHidden = value;
	}

	public ushort GetIndex()
	{
		// Masks bits 6 to 11 and shifts them down, e.g. options 0x0140 gives 0x0140 >> 6 = 5.
		return (ushort)(BiffRecordRaw.GetBits(options, Scope1) >> 6);
	}

	public void SetIndex(ushort value)
	{
		// Six bits hold at most 63; value 5 is stored as 5 << 6 = 0x0140.
		if (value > 63)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		BiffRecordRaw.SetBits(ref options, Scope1, (ushort)(value << 6));
	}

	public byte GetTypeCode()
	{
		return m_bKeyCode;
	}

	public void SetTypeCode(byte value)
	{
		m_bKeyCode = value;
	}

	public byte GetNameLength()
	{
		return cch;
	}

	public ushort GetFormulaLength()
	{
		return cce;
	}

	public ushort GetChecksum()
	{
		return m_iWorkBookTab;
	}

	public void SetChecksum(ushort value)
	{
		m_iWorkBookTab = value;
	}

	public byte GetTypeCodeValue()
	{
		return m_bKeyCode;
	}

	public byte GetSecondLength()
	{
		return m_bDescriptionSize;
	}

	public byte GetThirdLength()
	{
		return m_bHelpSize;
	}

	public byte GetFourthLength()
	{
		return m_bStatusBarSize;
	}

	public string GetDefinedName()
	{
		return m_strName;
	}

	public void SetDefinedName(string value)
	{
		m_strName = value;
		// A built-in name is stored as a single index byte, so its length is 1 rather than its
		// character count; null gives 0.
		if (m_strName == null)
			cch = 0;
		else if (IsBuiltinName(m_strName))
			cch = 1;
		else
			cch = (byte)m_strName.Length;
	}

	public Ptg[] GetFormulaTokens()
	{
		return m_arrFormulaTokens;
	}

	public void SetFormulaTokens(Ptg[] value)
	{
		m_arrFormulaTokens = value;
		// A null array clears the encoded bytes and the length too, so no stale formula is
		// written.
		if (value == null)
		{
			cce = 0;
			rgce = null;
			return;
		}
		int rgceSize;
		// The bytes encoded here are rebuilt with the target version in InfillInternalData before
		// writing.
		rgce = FormulaUtil.baxs(value, out rgceSize, ExcelVersion.Version2007);
		cce = (ushort)rgceSize;
	}

	public string GetFirstText()
	{
		return m_strCustomMenu;
	}

	public void SetFirstText(string value)
	{
		m_strCustomMenu = value;
		// The length byte follows the text in characters, and null counts as 0, so the header
		// stays consistent with the string.
		m_bCustomMenuSize = m_strCustomMenu == null ? (byte)0 : (byte)m_strCustomMenu.Length;
	}

	public string GetSecondText()
	{
		return m_strDescription;
	}

	public void SetSecondText(string value)
	{
		m_strDescription = value;
		m_bDescriptionSize = m_strDescription == null ? (byte)0 : (byte)m_strDescription.Length;
	}

	public string GetThirdText()
	{
		return m_strHelp;
	}

	public void SetThirdText(string value)
	{
		m_strHelp = value;
		m_bHelpSize = m_strHelp == null ? (byte)0 : (byte)m_strHelp.Length;
	}

	public string GetFourthText()
	{
		return m_strStatusBar;
	}

	public void SetFourthText(string value)
	{
		m_strStatusBar = value;
		m_bStatusBarSize = m_strStatusBar == null ? (byte)0 : (byte)m_strStatusBar.Length;
	}

	public ushort GetExtraCount()
	{
		return ixals;
	}

	/// <summary>
	/// The smallest valid record is the fixed header alone.
	/// </summary>
	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return Size;
	}
	#endregion

	#region Parsing
	/// <summary>
	/// Parses the specified iterator.
	/// </summary>
	/// <param name="iterator">The iterator.</param>
	/// <param name="iOffset">The i offset.</param>
	/// <param name="iLength">Length of the i.</param>
	/// <param name="version">The i version.</param>
	public override void ParseStructure(DataProvider iterator, int iOffset, int iLength, ExcelVersion version)
	{
		ParseHeader(iterator, iOffset);
		int iBaseOffset = iOffset + Size;
		// With no name length, one byte is skipped in place of the name, matching the zero byte
		// that InfillInternalData writes.
		if (cch == 0)
			iBaseOffset++;
		else
			m_strName = iterator.ReadStringUpdateOffset(ref iBaseOffset, cch);

		// A one-character name whose code is below the table size is an index, e.g. character code
		// 6 becomes "Print_Area".
		if (GetFlagSix() && m_strName.Length == 1 && m_strName[0] < BuiltinNames.Length)
			m_strName = BuiltinNames[m_strName[0]];

		try
		{
			// Reads cce bytes of tokens and returns, through the out argument, the offset just
			// past them, where the strings begin.
			SetFormulaTokens(FormulaUtil.baxs(iterator, iBaseOffset, cce, out iBaseOffset, version));
		}
		catch (Exception)
		{
			throw;
		}
		// The four strings follow the formula in header order, each read with the length taken
		// from the header.
		m_strCustomMenu = iterator.ReadStringUpdateOffset(ref iBaseOffset, m_bCustomMenuSize);
		m_strDescription = iterator.ReadStringUpdateOffset(ref iBaseOffset, m_bDescriptionSize);
		m_strHelp = iterator.ReadStringUpdateOffset(ref iBaseOffset, m_bHelpSize);
		m_strStatusBar = iterator.ReadStringUpdateOffset(ref iBaseOffset, m_bStatusBarSize);

		// All parts together must end exactly at the record length; otherwise the record is
		// rejected.
		if (iBaseOffset != m_iLength)
			throw new RecordFormatException(@"You can't serialize builtin name, which not heve rgce");
	}

	/// <summary>
	/// Infills the internal data.
	/// </summary>
	/// <param name="iterator">The iterator.</param>
	/// <param name="iOffset">The i offset.</param>
	/// <param name="version">The i version.</param>
	public override void InfillInternalData(DataProvider iterator, int iOffset, ExcelVersion version)
	{
		// Names that are not plain ASCII are written as Unicode text.
		bool isUnicodeName = !BiffRecordBase3.IsAsciiString(m_strName);

		// The token bytes must be rebuilt first, because GetStoreSize and the header both depend
		// on them.
		if (m_isWasChanged || m_arrFormulaTokens == null || m_arrFormulaTokens.Length <= 0)
		{
			rgce = null;
			cce = 0;
		}
		else
		{
			int rgceSize;
			rgce = FormulaUtil.baxs(m_arrFormulaTokens, out rgceSize, version);
			cce = (ushort)rgceSize;
		}

		m_iLength = GetStoreSize(version);
		WriteHeaderData(iterator, iOffset);
		iOffset += Size;

		if (!GetFlagSix())
		{
			iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strName, isUnicodeName);
		}
		else
		{
			// Writes a zero byte, then either the name text from the same offset or the index in
			// the next byte, two bytes in all; "Print_Area" becomes 0, 6.
			iterator.WriteByte(iOffset, 0);
			int builtinIndex = FindBuiltinNameIndex(m_strName);
			if (builtinIndex == -1)
			{
				iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strName, isUnicodeName);
			}
			else
			{
				iterator.WriteByte(iOffset + 1, (byte)builtinIndex);
				iOffset += 2;
			}
		}

		// A zero name length still takes one zero byte, which ParseStructure skips.
		if (cch == 0)
		{
			iterator.WriteByte(iOffset, 0);
			iOffset++;
		}

		if (rgce != null)
		{
			iterator.WriteBytes(iOffset, rgce, 0, rgce.Length);
			iOffset += rgce.Length;
		}

		// Written in the same order ParseStructure reads them.
		iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strCustomMenu);
		iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strDescription);
		iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strHelp);
		iterator.WriteStringNoLenUpdateOffset(ref iOffset, m_strStatusBar);
	}

	/// <summary>
	/// Write header
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	private void WriteHeaderData(DataProvider provider, int offset)
	{
		// The whole options word is written first, then each flag bit is written over it, so the
		// flag fields decide those bits.
		provider.WriteUInt16(offset, options);
		provider.WriteBit(offset, m_fHighBit, 0);
		provider.WriteBit(offset, m_fFunc, 1);
		provider.WriteBit(offset, m_fBar, 2);
		provider.WriteBit(offset, m_fVBName, 3);
		provider.WriteBit(offset, m_fProc, 4);
		provider.WriteBit(offset, fCalcExp, 5);
		// The hidden flag is bit 4 of the second byte.
		offset++;
		provider.WriteBit(offset, m_fHidden, 4);
		offset++;
		provider.WriteByte(offset, m_bKeyCode);
		offset++;
		provider.WriteByte(offset, cch);
		offset++;
		provider.WriteUInt16(offset, cce);
		offset += 2;
		provider.WriteUInt16(offset, ixals);
		offset += 2;
		provider.WriteUInt16(offset, m_iWorkBookTab);
		offset += 2;
		provider.WriteByte(offset, m_bCustomMenuSize);
		offset++;
		provider.WriteByte(offset, m_bDescriptionSize);
		offset++;
		provider.WriteByte(offset, m_bHelpSize);
		offset++;
		provider.WriteByte(offset, m_bStatusBarSize);
		offset++;
	}

	/// <summary>
	/// Parses the header data.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	private void ParseHeader(DataProvider provider, int offset)
	{
		// Offsets match the FieldLayout positions declared on the fields.
		options = provider.ReadUInt16(offset);
		m_fHighBit = provider.ReadBit(offset, 0);
		m_fFunc = provider.ReadBit(offset, 1);
		m_fBar = provider.ReadBit(offset, 2);
		m_fVBName = provider.ReadBit(offset, 3);
		m_fProc = provider.ReadBit(offset, 4);
		fCalcExp = provider.ReadBit(offset, 5);
		m_fHidden = provider.ReadBit(offset + 1, 4);
		m_bKeyCode = provider.ReadByte(offset + 2);
		cch = provider.ReadByte(offset + 3);
		cce = provider.ReadUInt16(offset + 4);
		ixals = provider.ReadUInt16(offset + 6);
		m_iWorkBookTab = provider.ReadUInt16(offset + 8);
		m_bCustomMenuSize = provider.ReadByte(offset + 10);
		m_bDescriptionSize = provider.ReadByte(offset + 11);
		m_bHelpSize = provider.ReadByte(offset + 12);
		m_bStatusBarSize = provider.ReadByte(offset + 13);
	}

	#endregion

	/// <summary>
	/// Gets the size of the record's data store.
	/// </summary>
	/// <param name="version">Version.</param>
	/// <returns></returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		// Starts from the header size and adds the name, formula and strings. Example: ASCII name
		// "Total" with the sixth flag clear adds 5 + 1, giving 20 before the formula and strings.
		int iResultSize = 14;
		bool isCompressedName = BiffRecordBase3.IsAsciiString(m_strName);
		Encoding encoding = isCompressedName ? Encoding.UTF8 : Encoding.Unicode;

		if (!GetFlagSix())
		{
			iResultSize += encoding.GetByteCount(m_strName) + 1;
		}
		else
		{
			// A name equal to a table entry takes 2 bytes: the zero byte and the index.
			int builtinIndex = Array.IndexOf<string>(BuiltinNames, m_strName);
			if (builtinIndex == -1)
				iResultSize += encoding.GetByteCount(m_strName) + 1;
			else
				iResultSize += 2;
		}

		// Adds the encoded token size for the target version.
		iResultSize += DataValidationRecord.GetPtgsSize(m_arrFormulaTokens, version, true);
		iResultSize += GetUnicodeStringSize(m_strCustomMenu);
		iResultSize += GetUnicodeStringSize(m_strDescription);
		iResultSize += GetUnicodeStringSize(m_strHelp);
		iResultSize += GetUnicodeStringSize(m_strStatusBar);
		return iResultSize;
	}

	private int GetUnicodeStringSize(string value)
	{
		// Counts two bytes per character plus one, e.g. "Help" gives 9; null or empty strings add
		// nothing.
		if (value != null && value.Length > 0)
			return Encoding.Unicode.GetByteCount(value) + 1;
		return 0;
	}

	public static bool IsBuiltinName(string name)
	{
		if (name == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		return FindBuiltinNameIndex(name) >= 0;
	}

	public static int FindBuiltinNameIndex(string name)
	{
		if (name == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

		int result = -1;
		// An empty name never matches, so the result is -1.
		if (name.Length <= 0)
			return result;

		// The first entry that the name starts with wins, so "Print_Area_1" gives 6.
		for (int i = 0, len = BuiltinNames.Length; i < len; i++)
		{
			if (name.StartsWith(BuiltinNames[i]))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Clones this instance.
	/// </summary>
	/// <returns></returns>
	public override object Clone()
	{
		// The tokens are deep-copied and set through SetFormulaTokens, which also rebuilds rgce
		// and cce for the copy.
		DefinedNameRecord2 newRecord = (DefinedNameRecord2)base.Clone();
		newRecord.SetFormulaTokens(ArrayCloner.ClonePtgArray(m_arrFormulaTokens));
		return newRecord;
	}

	/// <summary>
	/// Clears the data.
	/// </summary>
	public override void ClearData()
	{
		// Only the formula data is dropped; cce, the name and the strings keep their values.
		rgce = null;
		m_arrFormulaTokens = null;
	}

}
