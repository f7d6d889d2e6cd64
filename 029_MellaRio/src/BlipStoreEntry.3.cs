/*
 * Reads and writes one blip store entry record. The record has a fixed 36-byte header: two type
 * bytes, 18 skipped bytes, a size, two offsets and four single-byte fields. A UTF-16 name and a
 * child picture record may follow the header. ReadFields fills the private fields and, when bytes
 * remain after the header and name, builds a PictureBlip or EmbeddedPicture child chosen by
 * BlipType. WriteFields emits the header, serializes the child after it and then patches the size
 * field. CloneData deep-copies the child, and ToImageFormat maps a blip type to a System.Drawing
 * image format.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false), MsoRecord(MsoRecords.msofbtBSE)]
internal class BlipStoreEntry : MsoRecordBase
{
	#region Fields
	/// <summary>
	/// ReadFields builds a PictureBlip child when BlipType is found in this array.
	/// </summary>
	private static MsoBlipType[] CompressedFormats = new MsoBlipType[3] { 
		MsoBlipType.msoblipDIB, MsoBlipType.msoblipPNG, MsoBlipType.msoblipJPEG};
	/// <summary>
	/// ReadFields builds an EmbeddedPicture child when BlipType is found here; a type in neither
	/// array leaves the child as it was.
	/// </summary>
	private static MsoBlipType[] UncompressedFormats = new MsoBlipType[3] {
		MsoBlipType.msoblipEMF, MsoBlipType.msoblipPICT, MsoBlipType.msoblipWMF};
	#endregion

	#region Constructors
	public BlipStoreEntry(MsoRecordBase parent)
		: base(parent)
	{
		m_pDelayedText = String.Empty;
	}

	public BlipStoreEntry(MsoRecordBase parent, byte[] data,int offset)
		: base(parent, data, offset)
	{ 
		m_pDelayedText = String.Empty;
	}
	#endregion

	#region Properties
	public byte WinBlipType
	{
		get
		{
			return this.m_pBlip_Type;
		}
		set
		{
			this.m_pBlip_Type = value;
		}
	}

	public byte MacBlipType
	{
		get
		{
			return this.m_pBlip_Typed;
		}
		set
		{
			this.m_pBlip_Typed = value;
		}
	}

	public string Name
	{
		get
		{
			return this.m_pDelayedText;
		}
		set
		{
			m_pDelayedText = value;
			// The stored length is the character count cast to a byte, so a name longer than 255
			// characters wraps, for example 300 characters gives 44.
			m_pCharLength = (byte)(m_pDelayedText == null ? 0 :m_pDelayedText.Length);
		}
	}

	public uint BlipSize
	{
		get { return this.m_pBlipSize; }
		set { this.m_pBlipSize = value; }
	}

	public uint FileOffset
	{
		get
		{
			return this.m_pBlipSize1;
		}
		set
		{
			this.m_pBlipSize1 = value;
		}
	}

	public uint CacheOffset
	{
		get
		{
			return this.m_pBlipSize2;
		}
		set
		{
			this.m_pBlipSize2 = value;
		}
	}

	/// <summary>
	/// Usage is the flags byte cast to and from the enum, so an enum value above 255 is truncated
	/// by the byte cast on set.
	/// </summary>
	public MsoBlipUsage Usage
	{
		get
		{
			return (MsoBlipUsage)this.m_pFlags;
		}
		set
		{
			this.m_pFlags = (byte)value;
		}
	}

	public byte NameLength
	{
		get
		{
			return this.m_pCharLength;
		}
	}
	public byte Spare
	{
		get
		{
			return this.m_pCache;
		}
	}
	public byte ReferenceCount
	{
		get
		{
			return this.m_pRefCount;
		}
	}
	/// <summary>
	/// BlipType lives in the record instance field of the base record header, not in this record's
	/// body.
	/// </summary>
	public MsoBlipType BlipType
	{
		get
		{
			return (MsoBlipType)GetRecordInstance();
		}
		set
		{
			SetRecordInstance((int)value);
		}
	}
	/// <summary>
	/// The setter keeps the value only when it is also an MsoRecordBase; any other IBlipContent is
	/// stored as null.
	/// </summary>
	public IBlipContent Blip
	{
		get
		{
			return this.pBlip as IBlipContent;
		}
		set
		{
			this.pBlip = value as MsoRecordBase;
		}
	}
	#endregion

	public override bool IsPresent
	{
		get
		{
			return true;
		}
	}

	#region int Properties
	public int ExtraSize
	{
		get
		{
			return this.m_pUnused;
		}
		set
		{
			this.m_pUnused = value;
		}
	}

	public string LinkPath
	{
		get
		{
			return this.m_pText_Id;
		}
		set
		{
			this.m_pText_Id = value;
		}
	}
	#endregion

	public override void WriteFields(Stream dataStream, int level, List<int> parentPositionsStack, List<List<BiffRecordRaw>> parentRecords)
	{
		// Size and name length are reset before writing, so the name is not emitted and the size
		// slot holds zero until the child is serialized; with no child the entry is written with
		// size 0 and length 36.
		m_pBlipSize = 0;
		m_pCharLength = 0;
		m_iLength = 36;
		dataStream.WriteByte(this.m_pBlip_Type);
		dataStream.WriteByte(this.m_pBlip_Typed);
		// The 18 bytes after the two type bytes are passed over by moving the position; nothing is
		// written to them here.
		dataStream.Position += 2 + 16;

		// This position is remembered so the size can be patched in once the child's length is
		// known.
		long iBeginPos = dataStream.Position;
		MsoRecordBase.WriteValue(dataStream, m_pBlipSize);
		MsoRecordBase.WriteValue(dataStream, m_pBlipSize1);
		MsoRecordBase.WriteValue(dataStream, m_pBlipSize2);
		
		dataStream.WriteByte(m_pFlags);
		dataStream.WriteByte(m_pCharLength);
		dataStream.WriteByte(m_pRefCount);
		dataStream.WriteByte(m_pCache);

		if (pBlip != null)
		{
			long iPos = dataStream.Position;
			pBlip.Serialize(dataStream);
			// The child's length is the stream position after serializing minus the position
			// before; a 1000-byte child gives a size of 1000 and a record length of 1036.
			m_pBlipSize = (uint)(dataStream.Position - iPos);

			m_iLength += (int)m_pBlipSize;

			// The current end is saved so writing continues after the child once the size has been
			// patched.
			long iPos1 = dataStream.Position;
			dataStream.Position = iBeginPos;	//Location of size
			MsoRecordBase.WriteValue(dataStream, m_pBlipSize);

			dataStream.Position = iPos1;	//Restore position
		}
	}

	public override void ReadFields(Stream dataStream)
	{
		m_pBlip_Type = (byte)dataStream.ReadByte();
		m_pBlip_Typed = (byte)dataStream.ReadByte();
		
		// Skips the same 18 bytes that WriteFields passes over.
		dataStream.Position += 2 + 16;
		m_pBlipSize = MsoRecordBase.ReadUInt32(dataStream);
		m_pBlipSize1 = MsoRecordBase.ReadUInt32(dataStream);
		m_pBlipSize2 = MsoRecordBase.ReadUInt32(dataStream);
		m_pFlags = (byte)dataStream.ReadByte();
		m_pCharLength = (byte)dataStream.ReadByte();
		m_pRefCount = (byte)dataStream.ReadByte();
		m_pCache = (byte)dataStream.ReadByte();

	    // 36 is the fixed header read so far: 1+1+18+4+4+4+1+1+1+1.
	    int iOffset = 36;

		if (m_pCharLength > 0)
		{
			// The length byte is used as a byte count for the UTF-16 decode, so 10 bytes give a
			// 5-character name.
			byte[] bData = new byte[m_pCharLength];
			dataStream.Read(bData, 0, m_pCharLength);
			m_pDelayedText = Encoding.Unicode.GetString(bData, 0, bData.Length);
			iOffset += m_pCharLength;
		}

		// When the header and name fill the whole record length there is no child; a 46-byte
		// record with a 10-byte name yields none.
		if (iOffset == m_iLength)
			pBlip = null;
		else if (Array.IndexOf<MsoBlipType>(CompressedFormats, BlipType) != -1)
			pBlip = new PictureBlip(this, dataStream);
		else if (Array.IndexOf<MsoBlipType>(UncompressedFormats, BlipType) != -1)
			pBlip = new EmbeddedPicture(this, dataStream);
	}

	protected override object CloneData()
	{
		BlipStoreEntry res = (BlipStoreEntry) base.CloneData();
		if (pBlip != null)
			res.pBlip = pBlip.Clone((MsoRecordBase)res) as MsoRecordBase;
		return res;
	}

    /// <summary>
    /// PNG, PICT and any unlisted type all map to Png.
    /// </summary>
    public static ImageFormat ToImageFormat(MsoBlipType blip)
    {
        switch (blip)
        {
            case MsoBlipType.msoblipEMF:
                return ImageFormat.Emf;

            case MsoBlipType.msoblipJPEG:
                return ImageFormat.Jpeg;

            case MsoBlipType.msoblipWMF:
                return ImageFormat.Wmf;

            case MsoBlipType.msoblipDIB:
                return ImageFormat.Bmp;

            case MsoBlipType.msoblipPNG:
            case MsoBlipType.msoblipPICT:
            default:
                return ImageFormat.Png;
        }
    }
  
	#region Fields
	private byte m_pBlip_Type;
	private byte m_pBlip_Typed;
	private uint m_pBlipSize;
	private uint m_pBlipSize1;
	private uint m_pBlipSize2;
	private byte m_pFlags;
	private byte m_pCharLength;
	private byte m_pRefCount;
	private byte m_pCache;
	private string m_pDelayedText;
	private MsoRecordBase pBlip;
	private int m_pUnused;
	private string m_pText_Id;
	#endregion
}
