/*
 * Holds a workbook's encryption state: a header object, a type code, mode-specific info held as
 * either CellFormat4 or PageLayout3, and a spin count. The type and header are kept in step:
 * setting a header re-derives the type, and setting a type drops the header so GetEncryptionHeader
 * rebuilds it lazily from TrackCodec bytes. Info getters return null for the other mode, and
 * setters of standard values switch the object to the standard kind. The spin count is stored in
 * full but also read and written in thousands and as a fraction.
 */
using System;

internal class WorkbookEncryption
{
	private object owner;

	private Workbook2 workbook;

	private ChannelKind encryptionType;

	internal Picture2 encryptionHeader;

	private object encryptionInfo;

	internal CellFlags3 Options;

	internal string Password = "";

	/// <summary>
	/// Stored in raw units, and the thousands and discount accessors derive from it, so the default
	/// 100000 reads as 100 thousand and a discount of 0.
	/// </summary>
	private int spinCount = 100000;

	internal WorkbookEncryption(object owner, Workbook2 workbook)
	{
		this.workbook = workbook;
		this.owner = owner;
		encryptionInfo = new CellFormat4();
	}

	internal Picture2 GetEncryptionHeader()
	{
		// Builds the header lazily, only when a type is set; 24 is the code's marker for no known
		// type, and then null is returned.
		if (encryptionHeader == null && encryptionType != (ChannelKind)24)
		{
			encryptionHeader = new Picture2();
			encryptionHeader.LoadFromBytes(TrackCodec.GetFormatBytes(encryptionType), workbook.Sheets().rii());
		}
		return encryptionHeader;
	}

	internal void SetEncryptionHeader(Picture2 header)
	{
		encryptionHeader = header;
		// Resets to the marker first, so a null header or one without a record leaves no stale
		// type.
		encryptionType = (ChannelKind)24;
		if (header != null && header.GetRecord() != null)
		{
			encryptionType = DetectEncryptionType(header);
		}
	}

	/// <summary>
	/// Tries the record's marker byte first and falls back to inspecting the raw data only when the
	/// marker maps to the 24 marker.
	/// </summary>
	internal static ChannelKind DetectEncryptionType(Picture2 header)
	{
		ChannelKind result = (ChannelKind)24;
		if (header.GetRecord() != null)
		{
			result = MapEncryptionType(header.GetRecord().Marker);
		}
		if (result == (ChannelKind)24)
		{
			byte[] array = header.GetData();
			if (array != null)
			{
				result = ColorCodes.hly(array);
			}
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 23 each map to a distinct value, and any other byte returns the marker 24.
	/// </summary>
	internal static ChannelKind MapEncryptionType(byte code)
	{
		switch (code)
		{
		case 0:
			return (ChannelKind)13;
		case 1:
			return (ChannelKind)3;
		case 2:
			return (ChannelKind)5;
		case 3:
			return (ChannelKind)23;
		case 4:
			return (ChannelKind)21;
		case 5:
			return (ChannelKind)12;
		case 6:
			return (ChannelKind)6;
		case 7:
			return (ChannelKind)18;
		case 8:
			return (ChannelKind)8;
		case 9:
			return (ChannelKind)22;
		case 10:
			return (ChannelKind)2;
		case 11:
			return (ChannelKind)7;
		case 12:
			return (ChannelKind)10;
		case 13:
			return (ChannelKind)17;
		case 14:
			return (ChannelKind)14;
		case 15:
			return (ChannelKind)19;
		case 16:
			return 0;
		case 17:
			return (ChannelKind)15;
		case 18:
			return (ChannelKind)16;
		case 19:
			return (ChannelKind)1;
		case 20:
			return (ChannelKind)4;
		case 21:
			return (ChannelKind)20;
		case 22:
			return (ChannelKind)11;
		case 23:
			return (ChannelKind)9;
		default:
			return (ChannelKind)24;
		}
	}

	internal byte[] GetHeaderBytes()
	{
		// A loaded or built header takes precedence over regenerating bytes from the type.
		if (encryptionHeader != null)
		{
			return encryptionHeader.SerializeRecord();
		}
		if (encryptionType == (ChannelKind)24)
		{
			return null;
		}
		return TrackCodec.GetFormatBytes(encryptionType);
	}

	public ChannelKind GetEncryptionType()
	{
		return encryptionType;
	}

	public void SetEncryptionType(ChannelKind type)
	{
		encryptionType = type;
		// Drops the header so the next GetEncryptionHeader call rebuilds it for the new type.
		encryptionHeader = null;
	}

	public byte[] GetHeaderPayload()
	{
		Picture2 header = GetEncryptionHeader();
		if (header == null)
		{
			return null;
		}
		return header.ExportData();
	}

	public void LoadEncryptionHeader(byte[] data)
	{
		// The type here comes only from the data, not from the record marker as in
		// DetectEncryptionType.
		encryptionHeader = new Picture2(data, workbook.Sheets().rii());
		byte[] array = encryptionHeader.GetData();
		if (array != null)
		{
			encryptionType = ColorCodes.hly(array);
		}
		else
		{
			encryptionType = (ChannelKind)24;
		}
	}

	internal bool IsAgileEncryption()
	{
		// The runtime type of encryptionInfo is the only flag for the mode.
		return encryptionInfo is PageLayout3;
	}

	internal void SetAgileEncryption(bool agile)
	{
		if (agile)
		{
			// Switches only when the current object is of the other kind, so repeated calls keep
			// the existing info.
			if (encryptionInfo is CellFormat4)
			{
				encryptionInfo = new PageLayout3();
			}
		}
		else if (encryptionInfo is PageLayout3)
		{
			encryptionInfo = new CellFormat4();
		}
	}

	public CellFormat4 GetStandardInfo()
	{
		if (IsAgileEncryption())
		{
			return null;
		}
		return (CellFormat4)encryptionInfo;
	}

	public void SetStandardInfo(CellFormat4 info)
	{
		encryptionInfo = info;
	}

	internal CellFormat4 FindStandardInfo()
	{
		if (IsAgileEncryption())
		{
			return null;
		}
		return (CellFormat4)encryptionInfo;
	}

	public PageLayout3 GetAgileInfo()
	{
		if (IsAgileEncryption())
		{
			return (PageLayout3)encryptionInfo;
		}
		return null;
	}

	public void SetAgileInfo(PageLayout3 info)
	{
		encryptionInfo = info;
	}

	public AlignmentMode2 GetEncryptionParameters()
	{
		if (this.GetStandardInfo() == null)
		{
			return 0;
		}
		return this.GetStandardInfo().Fill;
	}

	public void SetEncryptionParameters(AlignmentMode2 parameters)
	{
		// When agile info is held, this replaces it with fresh standard info and the agile
		// settings are lost.
		if (this.GetStandardInfo() == null)
		{
			encryptionInfo = new CellFormat4();
		}
		this.GetStandardInfo().Fill = parameters;
	}

	public double GetSpinPercentage()
	{
		if (this.GetStandardInfo() == null)
		{
			return 100.0;
		}
		return this.GetStandardInfo().Scale;
	}

	public void SetSpinPercentage(double percentage)
	{
		if (this.GetStandardInfo() == null)
		{
			encryptionInfo = new CellFormat4();
		}
		this.GetStandardInfo().Scale = percentage;
	}

	internal int GetSpinCount()
	{
		return spinCount;
	}

	internal void SetSpinCount(int count)
	{
		spinCount = count;
	}

	internal int GetSpinCountInThousands()
	{
		// Integer division truncates, so a spinCount of 65500 gives 65.
		return spinCount / 1000;
	}

	internal void SetSpinCountInThousands(int thousands)
	{
		spinCount = thousands * 1000;
	}

	public double GetSpinDiscount()
	{
		// Example: a spinCount of 60000 gives 60 thousand, and (100 - 60) / 100 = 0.4.
		return Math.Round((100 - GetSpinCountInThousands()) / 100.0, 2);
	}

	public void SetSpinDiscount(double discount)
	{
		if (discount < 0.0 || discount > 1.0)
		{
			throw new CriteriaException((StatusCode)6, "Zoom");
		}
		// The cast truncates, so 0.257 becomes 25 and the spin count becomes 75000.
		int num = (int)(discount * 100.0);
		SetSpinCountInThousands(100 - num);
	}

	internal void CopyFrom(WorkbookEncryption source)
	{
		// The header object is shared with source rather than duplicated, while the info is copied
		// into a new object of the same kind.
		encryptionHeader = source.encryptionHeader;
		encryptionType = source.encryptionType;
		spinCount = source.spinCount;
		if (source.encryptionInfo is PageLayout3)
		{
			encryptionInfo = new PageLayout3();
			((PageLayout3)encryptionInfo).CopyFrom(source.GetAgileInfo());
		}
		else
		{
			encryptionInfo = new CellFormat4();
			((CellFormat4)encryptionInfo).CopyFrom(source.GetStandardInfo());
		}
	}
}
