/*
 * Holds a BIFF record whose body is kept as raw, unparsed bytes. The BinaryReader constructor
 * fills the code, length and payload buffer, and the accessors expose the code and length.
 * CopyPayload and Clone duplicate the payload buffers so copies never share arrays. Version
 * handling does nothing, so the size is the same for every version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Unknown)]
[CLSCompliant(false)]
internal partial class RawBiffRecord : BiffRecordBase2, ICloneable
{
	/// <summary>
	/// Every caller gets the same shared instance created by the static constructor.
	/// </summary>
	public static BiffRecordRaw DefaultRecord()
	{
		return avcm;
	}

	public RawBiffRecord()
	{
	}

	public RawBiffRecord(Stream stream, out int length) : base(stream, out length)
	{
	}

	/// <summary>
	/// Loops because Stream.Read may return fewer bytes than requested; it stops once the header
	/// length is reached or a read returns no bytes.
	/// </summary>
	public RawBiffRecord(BinaryReader reader, out int length)
	{
		m_iCode = reader.ReadInt16();
		m_iLength = reader.ReadInt16();
		eqs = new byte[m_iLength];
		int read = 0;
		while (read < m_iLength)
		{
			int n = reader.BaseStream.Read(eqs, read, m_iLength - read);
			if (n <= 0)
				break;
			read += n;
		}
		length = m_iLength;
	}

	public RawBiffRecord(int code) : base(code)
	{
	}

	public override bool __n4e07408562bedb8b60ce05c1()
	{
		return true;
	}

	public int GetRecordCode()
	{
		return RecordCode;
	}

	public void SetRecordCode(int code)
	{
		m_iCode = code;
	}

	public int GetLength()
	{
		return m_iLength;
	}

	public void SetLength(int length)
	{
		m_iLength = length;
	}

	/// <summary>
	/// A fresh array keeps later changes to either buffer from affecting the other.
	/// </summary>
	public override void CopyPayload()
	{
		avcn = new byte[eqs.Length];
		eqs.CopyTo(avcn, 0);
	}

	public override void ApplyVersion(ExcelVersion version)
	{
	}

	public override int GetLengthForVersion(ExcelVersion version)
	{
		return m_iLength;
	}

	public object Clone()
	{
		RawBiffRecord clone = (RawBiffRecord)base.Clone();
		// Only an existing avcn is copied, so a clone with no payload copy keeps whatever
		// base.Clone produced.
		if (avcn != null)
		{
			clone.avcn = ArrayCopier.was(avcn);
		}
		return clone;
	}

	static RawBiffRecord()
	{
		avcm = new RawBiffRecord();
	}
}
