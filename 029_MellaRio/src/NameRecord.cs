/*
 * Reads and writes a defined-name record: a 14-byte fixed header of option bits, a key byte and
 * length fields, then the name, formula tokens and four optional strings. ParseStructure fills the
 * header fields through ReadHeader and then reads each variable part using the lengths found
 * there. InfillInternalData runs the other way: it rebuilds the formula bytes, sets the record
 * length from GetStoreSize, writes the header and then the same parts in the same order. The
 * property setters keep the header's length bytes in step with the strings and the formula, so
 * they must be used before writing.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Name)]
internal partial class NameRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
// Constants
	public const ushort LevelMask = 0x0FC0;
	/// <summary>
	/// Size of the fixed header; the name always starts this many bytes after the record offset.
	/// </summary>
	private const int DEF_RECORD_SIZE = 14;
	/// <summary>
	/// Table of built-in names; a Printed record stores such a name as its index into this table,
	/// so entry order is part of the format.
	/// </summary>
	public static readonly string[] PredefinedNames = 
	{
		EXT_OLE_LINK,
		EXT_EXCEL_ADD_IN,
		EXT_EXCEL_FUNCTION,
		EXT_IHELP2_WEB_ADDRESS,
		EXT_CODE_NAME,
		EXT_IHELP2_WEB_BROWSE_ADDRESS,
		EXT_VB_NAME,
		EXT_ADV_FILTER,
		EXT_DEF_NAME,
		EXT_AUTO_OPEN,
		EXT_AUTO_CLOSE,
		EXT_AUTO_ARRAY,
		EXT_NEW_AUTO_OPEN,
		EXT_NEW_AUTO_CLOSE,
		EXT_FORM_NODE_BMP,
		EXT_SURREGATE
	};

// Variables
	[FieldLayout(0, 2)]
		private UInt16 m_iOptionFlags = 0;
	/// <summary>
	/// Bits 0 to 5 and bit 12 of the option word are also kept as separate flags; WriteHeader
	/// writes the raw word first and then lays these bits over it.
	/// </summary>
	[FieldLayout(0, 0, TFieldType.Bit)]
		private bool m_bBuiltin = false;
	[FieldLayout(0, 1, TFieldType.Bit)]
		private bool m_bFunSet = false;
	[FieldLayout(0, 2, TFieldType.Bit)]
		private bool m_bOLE = false;
	[FieldLayout(0, 3, TFieldType.Bit)]
		private bool m_bProc = false;
	[FieldLayout(0, 4, TFieldType.Bit)]
		private bool m_bCalcExp = false;
	[FieldLayout(0, 5, TFieldType.Bit)]
		private bool m_bVBProc = false;
	[FieldLayout(1, 4, TFieldType.Bit)]
		private bool m_bPublished = false;
	[FieldLayout(2, 1)]
		private byte m_iKeyShortCut = 0x0;
	[FieldLayout(3, 1)]
		private byte m_iMenuTextLength = 0x0;
	[FieldLayout(4, 2)]
		private UInt16 m_iFormLen = 0;
	[FieldLayout(6, 2)]
		private UInt16 m_iCustomMenuLen = 0;
	[FieldLayout(8, 2)]
		private UInt16 m_iDescTextLen = 0;
	[FieldLayout(10, 1)]
		private byte m_iHelpTopicLength = 0;
	[FieldLayout(11, 1)]
		private byte m_iStatusBarLength = 0;
	[FieldLayout(12, 1)]
		private byte m_iField16Ln = 0x0;
	[FieldLayout(13, 1)]
		private byte m_iField18Ln = 0x0;
	private byte[] m_aRGCE = null;
	private string m_szName = string.Empty;
	private string m_szMenuText = string.Empty;
	private string m_szDescText = string.Empty;
	private string m_szHelpTopic = string.Empty;
	private string m_szStatusBar = string.Empty;
	private Ptg[] m_RGCE = null;
	private bool m_bIsSupported = false;

// Properties
	public bool Hidden
	{
		get { return m_bBuiltin; }
		set { m_bBuiltin = value; }
	}
	public bool Locked
	{
		get { return m_bFunSet; }
		set { m_bFunSet = value; }
	}
	public bool Selected
	{
		get { return m_bOLE; }
		set { m_bOLE = value; }
	}
	public bool Grouped
	{
		get { return m_bProc; }
		set { m_bProc = value; }
	}
	public bool Summary
	{
		get { return m_bCalcExp; }
		set { m_bCalcExp = value; }
	}
	public bool Printed
	{
		get { return m_bVBProc; }
		set { m_bVBProc = value; }
	}
	/// <summary>
	/// Modified is the flag that makes InfillInternalData write no formula bytes.
	/// </summary>
	public bool Modified
	{
		get { return m_bIsSupported; }
		set { m_bIsSupported = value; }
	}
	public bool Collapsed
	{
		get { return m_bPublished; }
		set { m_bPublished = value; }
	}
	public UInt16 OutlineLevel
	{
		// Outline level is held in bits 6 to 11 of the option word; for example flags 0x0140 give
		// (0x0140 & 0x0FC0) >> 6 = 5.
		get { return (UInt16)((m_iOptionFlags & LevelMask) >> 6); }
		set
		{
			// Six bits allow only 0 to 63; the setter clears the old level bits before OR-ing in
			// the shifted value.
			if (value > 0x3f) throw new ArgumentOutOfRangeException();
			m_iOptionFlags = (UInt16)((m_iOptionFlags & ~LevelMask) | ((value << 6) & LevelMask));
		}
	}
	public byte Alignment
	{
		get { return m_iKeyShortCut; }
		set { m_iKeyShortCut = value; }
	}
	public byte AlignmentByte
	{
		get { return m_iKeyShortCut; }
	}
	public UInt16 FormulaSize
	{
		get { return m_iFormLen; }
	}
	public byte NameLength
	{
		get { return m_iMenuTextLength; }
	}
	public ushort Reserved
	{
		get { return m_iCustomMenuLen; }
	}
	public ushort DataLength
	{
		get { return m_iDescTextLen; }
		set { m_iDescTextLen = value; }
	}
	public byte FooterLength
	{
		get { return m_iStatusBarLength; }
	}
	public byte CommentLength
	{
		get { return m_iField16Ln; }
	}
	public byte CaptionLength
	{
		get { return m_iField18Ln; }
	}
	public string Name
	{
		get { return m_szName; }
		set
		{
			m_szName = value;
			// A name starting with a predefined entry is written as one index byte, so its length
			// field is 1; any other name stores its character count.
			m_iMenuTextLength = IsPredefinedName(m_szName) ? (byte) 1 : (byte) ((m_szName == null) ? 0 : m_szName.Length);
		}
	}
	public Ptg[] Formula
	{
		get 
		{
			return m_RGCE;
		}
		set
		{
			m_RGCE = value;

			if (value != null)
			{
				int ptgsLen;
				// Tokens are turned into bytes here with the 2007 layout and the byte count goes
				// into the header's formula length.
				m_aRGCE = FormulaUtil.ToBytesWithLength(m_RGCE, out ptgsLen, ExcelVersion.Version2007);
				m_iFormLen = (UInt16) ptgsLen;
			}
			else
			{
				m_iFormLen = 0;
				m_aRGCE = null;
			}
		}
	}
	
	public string Header
	{
		get { return m_szMenuText; }
		set
		{
			m_szMenuText = value;
			// Each of these four setters keeps its length byte in the header, at offsets 10 to 13,
			// matching the string it sets.
			m_iHelpTopicLength = (m_szMenuText == null) ? (byte) 0 : (byte) m_szMenuText.Length;
		}
	}
	public string Footer
	{
		get { return m_szDescText; }
		set
		{
			m_szDescText = value;
			m_iStatusBarLength = (m_szDescText == null) ? (byte) 0 : (byte) m_szDescText.Length;
		}
	}
	public string Comment
	{
		get { return m_szHelpTopic; }
		set
		{
			m_szHelpTopic = value;
			m_iField16Ln = (m_szHelpTopic == null) ? (byte) 0 : (byte) m_szHelpTopic.Length;
		}
	}
	public string Caption
	{
		get { return m_szStatusBar; }
		set
		{
			m_szStatusBar = value;
			m_iField18Ln = (m_szStatusBar == null) ? (byte) 0 : (byte) m_szStatusBar.Length;
		}
	}

	/// <summary>
	/// The minimum is just the fixed header, because every variable part may be empty.
	/// </summary>
	public override int MinimumRecordSize => GetStoreSize21();
	public int GetStoreSize21()
	{
		return DEF_RECORD_SIZE;
	}

// Methods
	public NameRecord()
	{
	}
	public NameRecord(Stream stream, out int iLen) : base(stream, out iLen)
	{
	}
	public NameRecord(int iRowCount) : base(iRowCount)
	{
	}

	/// <summary>
	/// Parsing order must match InfillInternalData: header, name, formula, then the four strings,
	/// each sized by its header byte.
	/// </summary>
	public override void ParseStructure(DataProvider iter, int iOffset, int iContinue, ExcelVersion version)
	{
		int iCurrentOffset;
		this.ReadHeader(iter, iOffset);
		iCurrentOffset = iOffset + DEF_RECORD_SIZE;
		if (m_iMenuTextLength == 0)
		{
			// An empty name still occupies one byte, which the writer also emits.
			iCurrentOffset++;
		}
		else
		{
			m_szName = iter.ReadStringUpdateOffset(ref iCurrentOffset, m_iMenuTextLength);
		}
		// A one-character name under the Printed flag is taken as an index; for example a name
		// whose single char has code 3 becomes PredefinedNames[3], while codes at or past the
		// table length are kept as read.
		if (Printed && m_szName.Length == 1 && m_szName[0] < PredefinedNames.Length)
		{
			m_szName = PredefinedNames[m_szName[0]];
		}
		try
		{
			// Setting Formula through the property re-serializes the parsed tokens, so m_aRGCE and
			// m_iFormLen are rebuilt from them.
			Formula = FormulaUtil.ReadTokensWithOffset(iter, iCurrentOffset, m_iFormLen, out iCurrentOffset, version);
		}
		catch (Exception)
		{
			throw;
		}
		m_szMenuText = iter.ReadStringUpdateOffset(ref iCurrentOffset, m_iHelpTopicLength);
		m_szDescText = iter.ReadStringUpdateOffset(ref iCurrentOffset, m_iStatusBarLength);
		m_szHelpTopic = iter.ReadStringUpdateOffset(ref iCurrentOffset, m_iField16Ln);
		m_szStatusBar = iter.ReadStringUpdateOffset(ref iCurrentOffset, m_iField18Ln);
		// Every byte of the record must be consumed; a size mismatch rejects the record.
		if (iCurrentOffset != m_iLength)
		{
			throw new TableLoadException(string.Empty);
		}
	}

	public override void InfillInternalData(DataProvider iter, int iOffset, ExcelVersion version)
	{
		int arrLen;
		bool isUnicode = !RawDataRecord.IsAsciiString(m_szName);
		// Formula bytes are rebuilt for the target version unless Modified is set or there are no
		// tokens, in which case the formula length is zeroed.
		if (!m_bIsSupported && m_RGCE != null && m_RGCE.Length > 0)
		{
			m_aRGCE = FormulaUtil.ToBytesWithLength(m_RGCE, out arrLen, version);
			m_iFormLen = (UInt16) arrLen;
		}
		else
		{
			m_aRGCE = null;
			m_iFormLen = 0;
		}
		// The length must be known before the header is written, since the header's fields depend
		// on the same state.
		m_iLength = GetStoreSize(version);
		WriteHeader(iter, iOffset);
		iOffset += DEF_RECORD_SIZE;
		if (Printed)
		{
			// A Printed predefined name takes two bytes, a zero and then the table index, which
			// matches the 2 bytes counted in GetStoreSize.
			iter.WriteByte(iOffset, 0);
			int index = IndexOfPredefinedName(m_szName);
			if (index == -1)
			{
				iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szName, isUnicode);
			}
			else
			{
				iter.WriteByte(iOffset + 1, (byte) index);
				iOffset += 2;
			}
		}
		else
		{
			iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szName, isUnicode);
		}
		// Mirrors the one-byte skip in ParseStructure for an empty name.
		if (m_iMenuTextLength == 0)
		{
			iter.WriteByte(iOffset, 0);
			iOffset++;
		}
		if (m_aRGCE != null)
		{
			iter.WriteBytes(iOffset, m_aRGCE, 0, m_aRGCE.Length);
			iOffset += m_aRGCE.Length;
		}
		iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szMenuText);
		iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szDescText);
		iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szHelpTopic);
		iter.WriteStringNoLenUpdateOffset(ref iOffset, m_szStatusBar);
	}

	/// <summary>
	/// Byte layout: option word at 0 to 1, key byte at 2, name length at 3, formula length at 4,
	/// two words at 6 and 8, then the four string lengths at 10 to 13.
	/// </summary>
	private void WriteHeader(DataProvider iter, int iOffset)
	{
		iter.WriteUInt16(iOffset, m_iOptionFlags);
		iter.WriteBit(iOffset, m_bBuiltin, 0);
		iter.WriteBit(iOffset, m_bFunSet, 1);
		iter.WriteBit(iOffset, m_bOLE, 2);
		iter.WriteBit(iOffset, m_bProc, 3);
		iter.WriteBit(iOffset, m_bCalcExp, 4);
		iter.WriteBit(iOffset, m_bVBProc, 5);
		iOffset++;
		iter.WriteBit(iOffset, m_bPublished, 4);
		iOffset++;
		iter.WriteByte(iOffset, m_iKeyShortCut);
		iOffset++;
		iter.WriteByte(iOffset, m_iMenuTextLength);
		iOffset++;
		iter.WriteUInt16(iOffset, m_iFormLen);
		iOffset += 2;
		iter.WriteUInt16(iOffset, m_iCustomMenuLen);
		iOffset += 2;
		iter.WriteUInt16(iOffset, m_iDescTextLen);
		iOffset += 2;
		iter.WriteByte(iOffset, m_iHelpTopicLength);
		iOffset++;
		iter.WriteByte(iOffset, m_iStatusBarLength);
		iOffset++;
		iter.WriteByte(iOffset, m_iField16Ln);
		iOffset++;
		iter.WriteByte(iOffset, m_iField18Ln);
		iOffset++;
	}

	/// <summary>
	/// Reads the same offsets WriteHeader writes, so the two must change together.
	/// </summary>
	private void ReadHeader(DataProvider iter, int iOffset)
	{
		m_iOptionFlags = iter.ReadUInt16(iOffset);
		m_bBuiltin = iter.ReadBit(iOffset, 0);
		m_bFunSet = iter.ReadBit(iOffset, 1);
		m_bOLE = iter.ReadBit(iOffset, 2);
		m_bProc = iter.ReadBit(iOffset, 3);
		m_bCalcExp = iter.ReadBit(iOffset, 4);
		m_bVBProc = iter.ReadBit(iOffset, 5);
		m_bPublished = iter.ReadBit(iOffset + 1, 4);
		m_iKeyShortCut = iter.ReadByte(iOffset + 2);
		m_iMenuTextLength = iter.ReadByte(iOffset + 3);
		m_iFormLen = iter.ReadUInt16(iOffset + 4);
		m_iCustomMenuLen = iter.ReadUInt16(iOffset + 6);
		m_iDescTextLen = iter.ReadUInt16(iOffset + 8);
		m_iHelpTopicLength = iter.ReadByte(iOffset + 10);
		m_iStatusBarLength = iter.ReadByte(iOffset + 11);
		m_iField16Ln = iter.ReadByte(iOffset + 12);
		m_iField18Ln = iter.ReadByte(iOffset + 13);
	}

	/// <summary>
	/// Total = 14-byte header + name bytes + formula token size + the four strings; for example an
	/// ASCII name "Sales" with no formula or strings gives 14 + 5 + 1 = 20.
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		int result;
		bool isCompressed;
		Encoding enc;
		result = DEF_RECORD_SIZE;
		// An all-ASCII name is counted one byte per character through UTF-8; any other name is
		// counted as UTF-16, two bytes per character.
		isCompressed = RawDataRecord.IsAsciiString(m_szName);
		if (isCompressed)
		{
			enc = Encoding.UTF8;
		}
		else
		{
			enc = Encoding.Unicode;
		}
		// Only an exact table match is counted as the two-byte index form here.
		if (Printed && Array.IndexOf<string>(PredefinedNames, m_szName) != -1)
		{
			result += 2;
		}
		else
		{
			result += enc.GetByteCount(m_szName) + 1;
		}
		result += DataValidationRecord.GetPtgsSize(m_RGCE, version, true);
		result += GetStringLen(m_szMenuText);
		result += GetStringLen(m_szDescText);
		result += GetStringLen(m_szHelpTopic);
		result += GetStringLen(m_szStatusBar);
		return result;
	}

	/// <summary>
	/// Each non-empty string costs its UTF-16 bytes plus one extra byte, so "Hi" gives 4 + 1 = 5;
	/// null or empty costs nothing.
	/// </summary>
	private int GetStringLen(string value)
	{
		if (value != null && value.Length > 0)
		{
			return Encoding.Unicode.GetByteCount(value) + 1;
		}
		return 0;
	}

	public static bool IsPredefinedName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException();
		}
		return IndexOfPredefinedName(name) >= 0;
	}

	/// <summary>
	/// Returns the first table entry that the name starts with, so an earlier entry wins over a
	/// later one sharing its prefix; an empty name gives -1 and null throws.
	/// </summary>
	public static int IndexOfPredefinedName(string name)
	{
		int result;
		if (name == null)
		{
			throw new ArgumentNullException();
		}
		result = -1;
		if (name.Length > 0)
		{
			for (int i = 0; i < PredefinedNames.Length; i++)
			{
				if (name.StartsWith(PredefinedNames[i]))
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

	public override object Clone()
	{
		// The base clone is followed by a deep copy of the tokens; assigning through Formula also
		// rebuilds the clone's formula bytes and length.
		NameRecord res = (NameRecord) base.Clone();
		res.Formula = ArrayCloner.ClonePtgArray(m_RGCE);
		return res;
	}

	/// <summary>
	/// Drops both the token and byte forms of the formula; the formula length in the header is left
	/// as it was.
	/// </summary>
	public override void ClearData()
	{
		m_aRGCE = null;
		m_RGCE = null;
	}
}
