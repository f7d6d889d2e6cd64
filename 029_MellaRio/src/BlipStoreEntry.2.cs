/*
 * Models a blip store entry drawing record made of fixed header bytes, three uint fields, four
 * single bytes, an optional UTF-16 name and an optional picture sub-record. Read fills the fields
 * from a stream. It creates a PictureBlipRecord for DIB, PNG and JPEG types or a MsoBlipRecord for
 * EMF, PICT and WMF, but only when the parsed header and name do not already account for the whole
 * record length m_iLength. Write emits the header and the sub-record after it, then seeks back to
 * patch the size field with the byte count the sub-record produced. Cloning carries the sub-record
 * over, and GetImageFormat maps blip types to System.Drawing formats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecordTypeAttribute(MsoRecords.msofbtBSE)]
internal class BlipStoreEntry : MsoRecordBase
{
	/// <summary>
	/// Types whose payload Read parses as PictureBlipRecord, found with Array.IndexOf on BlipType.
	/// </summary>
	private static readonly MsoBlipType[] _arrDIB = new MsoBlipType[]
	{
		MsoBlipType.msoblipDIB,
		MsoBlipType.msoblipPNG,
		MsoBlipType.msoblipJPEG
	};

	/// <summary>
	/// Types whose payload Read parses as MsoBlipRecord; PICT is parsed here although
	/// GetImageFormat maps it to Png.
	/// </summary>
	private static readonly MsoBlipType[] _arrMetafile = new MsoBlipType[]
	{
		MsoBlipType.msoblipEMF,
		MsoBlipType.msoblipPICT,
		MsoBlipType.msoblipWMF
	};

	private byte _type;
	private byte _fileType;
	private uint _ulSize;
	private uint _ulRefCount;
	private uint _ulReserved;
	private byte _usage;
	private byte _iNameLength;
	private byte _pad1;
	private byte _unused2;
	private string _name;
	private MsoRecordBase m_optionalSubRecord;
	private int m_dwgID;
	private string m_dwgName;

	public BlipStoreEntry(MsoRecordBase propParent) : base(propParent)
	{
		_name = string.Empty;
	}

	public BlipStoreEntry(MsoRecordBase propParent, byte[] arrRecord, int iOffset) : base(propParent, arrRecord, iOffset)
	{
		_name = string.Empty;
	}

	public byte PrimaryType
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	public byte SecondaryType
	{
		get
		{
			return _fileType;
		}
		set
		{
			_fileType = value;
		}
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
			// The stored length is the character count cast to byte, while Read treats the stored
			// length as a count of bytes; null gives 0.
			_iNameLength = value == null ? (byte)0 : (byte)_name.Length;
		}
	}

	public uint Size
	{
		get
		{
			return _ulSize;
		}
		set
		{
			_ulSize = value;
		}
	}

	public uint StreamOffset
	{
		get
		{
			return _ulRefCount;
		}
		set
		{
			_ulRefCount = value;
		}
	}

	public uint ResourceOffset
	{
		get
		{
			return _ulReserved;
		}
		set
		{
			_ulReserved = value;
		}
	}

	public MsoBlipUsage Usage
	{
		get
		{
			return (MsoBlipUsage)_usage;
		}
		set
		{
			_usage = (byte)value;
		}
	}

	public byte NameLength
	{
		get
		{
			return _iNameLength;
		}
	}

	public byte Tag
	{
		get
		{
			return _pad1;
		}
	}

	public byte Flags
	{
		get
		{
			return _unused2;
		}
	}

	/// <summary>
	/// Backed by dte and dtf, not by a field of this class; Read uses it to choose the sub-record
	/// class.
	/// </summary>
	public MsoBlipType BlipType
	{
		get
		{
			return (MsoBlipType)dte();
		}
		set
		{
			dtf((int)value);
		}
	}

	/// <summary>
	/// The getter returns null when the sub-record is not an IBlipData, and the setter stores null
	/// for a value that is not an MsoRecordBase.
	/// </summary>
	public IBlipData BlipData
	{
		get
		{
			return m_optionalSubRecord as IBlipData;
		}
		set
		{
			m_optionalSubRecord = value as MsoRecordBase;
		}
	}

	public override bool IsPersistent
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Depth and Path live only in memory; neither Read nor Write touches them.
	/// </summary>
	public int Depth
	{
		get
		{
			return m_dwgID;
		}
		set
		{
			m_dwgID = value;
		}
	}

	public string Path
	{
		get
		{
			return m_dwgName;
		}
		set
		{
			m_dwgName = value;
		}
	}

	public override void Write(Stream iStream, int iOffset, List<int> arrContinueIndexes,
		List<List<BiffRecordRaw>> arrContinueRecords)
	{
		long lPosBeginRecord;
		long lPosOptionalBase;

		// Write always emits zero for the name length and writes no name bytes, so a Name set in
		// memory is not serialized; the size stays zero until the sub-record has been written.
		_ulSize = 0;
		_iNameLength = 0;

		m_iLength = 36;

		iStream.WriteByte(_type);
		iStream.WriteByte(_fileType);
		iStream.Position += 18;

		// Remember where the size field sits so it can be patched once the sub-record's length is
		// known.
		lPosOptionalBase = iStream.Position;

		MsoRecordBase.dth(iStream, _ulSize);
		MsoRecordBase.dth(iStream, _ulRefCount);
		MsoRecordBase.dth(iStream, _ulReserved);
		iStream.WriteByte(_usage);
		iStream.WriteByte(_iNameLength);
		iStream.WriteByte(_pad1);
		iStream.WriteByte(_unused2);

		if (m_optionalSubRecord != null)
		{
			lPosBeginRecord = iStream.Position;
			m_optionalSubRecord.__ne7f6c011776e8db7cd330b54(iStream);
			// Example: if the sub-record writes 1200 bytes, _ulSize becomes 1200 and m_iLength
			// becomes 36 + 1200 = 1236.
			_ulSize = (uint)(iStream.Position - lPosBeginRecord);
			m_iLength = (int)(m_iLength + _ulSize);

			// serialize the sizes
			lPosBeginRecord = iStream.Position;
			// Seek back to the size slot, overwrite the zero placeholder, then return to the end
			// so whatever is written next follows the sub-record.
			iStream.Position = lPosOptionalBase;
			MsoRecordBase.dth(iStream, _ulSize);
			iStream.Position = lPosBeginRecord;
		}
	}

	public override void Read(Stream iStream)
	{
		_type = (byte)iStream.ReadByte();
		_fileType = (byte)iStream.ReadByte();
		// Skips the same 18 bytes that Write steps over.
		iStream.Position += 18;
		_ulSize = MsoRecordBase.dtl(iStream);
		_ulRefCount = MsoRecordBase.dtl(iStream);
		_ulReserved = MsoRecordBase.dtl(iStream);
		_usage = (byte)iStream.ReadByte();
		_iNameLength = (byte)iStream.ReadByte();
		_pad1 = (byte)iStream.ReadByte();
		_unused2 = (byte)iStream.ReadByte();
		int iLength = 36;

		if (_iNameLength > 0)
		{
			byte[] arrName = new byte[_iNameLength];
			iStream.Read(arrName, 0, _iNameLength);
			_name = Encoding.Unicode.GetString(arrName, 0, arrName.Length);
			iLength += _iNameLength;
		}

		// Header and name already fill the record, so there is no picture payload to parse.
		if (iLength == m_iLength)
		{
			m_optionalSubRecord = null;
			return;
		}

		if (Array.IndexOf<MsoBlipType>(_arrDIB, BlipType) != -1)
		{
			// Bitmap files...
			m_optionalSubRecord = new PictureBlipRecord(this, iStream);
			return;
		}

		// A type in neither list leaves m_optionalSubRecord as it was.
		if (Array.IndexOf<MsoBlipType>(_arrMetafile, BlipType) != -1)
		{
			m_optionalSubRecord = new MsoBlipRecord(this, iStream);
		}
	}

	protected override object __nef2d127de37b942baad06145()
	{
		BlipStoreEntry clone = (BlipStoreEntry)base.__nef2d127de37b942baad06145();

		if (m_optionalSubRecord != null)
		{
			// Replaces the clone's sub-record with what the source sub-record returns when called
			// with the clone; when there is no sub-record this step is skipped.
			clone.m_optionalSubRecord = m_optionalSubRecord.__n6b86b273ff34fce19d6b804e(clone);
		}

		return clone;
	}

	public static System.Drawing.Imaging.ImageFormat GetImageFormat(MsoBlipType msoBlipType)
	{
		// PICT and any type not listed fall back to Png.
		switch (msoBlipType)
		{
			case MsoBlipType.msoblipEMF:
				return System.Drawing.Imaging.ImageFormat.Emf;

			case MsoBlipType.msoblipWMF:
				return System.Drawing.Imaging.ImageFormat.Wmf;

			case MsoBlipType.msoblipPICT:
			case MsoBlipType.msoblipPNG:
				return System.Drawing.Imaging.ImageFormat.Png;

			case MsoBlipType.msoblipJPEG:
				return System.Drawing.Imaging.ImageFormat.Jpeg;

			case MsoBlipType.msoblipDIB:
				return System.Drawing.Imaging.ImageFormat.Bmp;
		}

		return System.Drawing.Imaging.ImageFormat.Png;
	}
}
