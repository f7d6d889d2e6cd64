/*
 * Describes one stored picture: its image bytes, optional extra bytes, position, and a record type
 * and version chosen from the picture's kind. PayloadSize and TotalSize compute the record's byte
 * size around the image. CopyFrom duplicates the arrays rather than sharing them, and it copies
 * neither the picture reference nor Marker.
 */
using System;
using System.Drawing.Imaging;

internal class PictureRecord
{
	private byte[] extraData;

	private byte[] imageBytes;

	internal int Position;

	internal byte Priority;

	internal byte Status;

	private Picture2 picture;

	private ushort recordType;

	private short recordVersion;

	internal byte Marker = byte.MaxValue;

	internal byte[] ExtraData()
	{
		return extraData;
	}

	internal void ExtraData(byte[] value)
	{
		extraData = value;
	}

	/// <summary>
	/// Unknown codes fall back to Png, and both 61468 and 61470 also give Png.
	/// </summary>
	internal static ImageFormat GetImageFormat(ushort type)
	{
		switch (type)
		{
		case 61466:
			return ImageFormat.Emf;
		case 61467:
			return ImageFormat.Wmf;
		case 61468:
			return ImageFormat.Png;
		case 61469:
			return ImageFormat.Jpeg;
		case 61470:
			return ImageFormat.Png;
		case 61471:
			return ImageFormat.Bmp;
		default:
			return ImageFormat.Png;
		}
	}

	/// <summary>
	/// Only kinds 2, 3, 5, 6 and 7 are accepted, and any other kind throws ArgumentException. For
	/// example, kind 3 gives type 61467, which GetImageFormat maps to Wmf.
	/// </summary>
	internal PictureRecord(Picture2 picture, byte[] imageBytes, int position)
	{
		this.picture = picture;
		this.imageBytes = imageBytes;
		Priority = 0;
		Status = 254;
		Position = position;
		switch (this.picture.GetKind())
		{
		case 6:
			recordType = 61470;
			recordVersion = 1760;
			return;
		case 3:
			recordType = 61467;
			recordVersion = 534;
			return;
		case 7:
			recordType = 61471;
			recordVersion = 1960;
			return;
		case 2:
			recordType = 61466;
			recordVersion = 980;
			return;
		case 5:
			recordType = 61469;
			recordVersion = 1130;
			return;
		default:
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
	}

	/// <summary>
	/// Type and version stay zero, and the sizes stay 0 until ImageBytes is set.
	/// </summary>
	internal PictureRecord(Picture2 picture)
	{
		this.picture = picture;
	}

	internal void CopyFrom(PictureRecord source)
	{
		if (source.imageBytes != null)
		{
			imageBytes = new byte[source.imageBytes.Length];
			Array.Copy(source.imageBytes, 0, imageBytes, 0, imageBytes.Length);
		}
		else
		{
			imageBytes = null;
		}
		Priority = source.Priority;
		Status = source.Status;
		Position = source.Position;
		recordType = source.recordType;
		recordVersion = source.recordVersion;
		if (source.extraData == null)
		{
			extraData = null;
			return;
		}
		extraData = new byte[source.extraData.Length];
		Array.Copy(source.extraData, extraData, source.extraData.Length);
	}

	/// <summary>
	/// A 1000-byte image with no extra data and a kind outside 2 to 4 gives 17 + 1000 = 1017.
	/// </summary>
	internal uint TotalSize()
	{
		if (ImageBytes() == null)
		{
			return 0u;
		}
		return (uint)(PayloadSize() + ImageBytes().Length);
	}

	internal ushort RecordType()
	{
		return recordType;
	}

	internal void RecordType(ushort value)
	{
		recordType = value;
	}

	internal short RecordVersion()
	{
		return recordVersion;
	}

	internal void RecordVersion(short value)
	{
		recordVersion = value;
	}

	internal byte[] ImageBytes()
	{
		return imageBytes;
	}

	internal void ImageBytes(byte[] value)
	{
		imageBytes = value;
	}

	/// <summary>
	/// Adds 16 when extraData is set, then 50 for kinds 2, 3 and 4 or 17 otherwise, so kind 2 with
	/// extraData gives 66.
	/// </summary>
	internal int PayloadSize()
	{
		if (ImageBytes() == null)
		{
			return 0;
		}
		int size = 0;
		if (extraData != null)
		{
			size += 16;
		}
		if (HasExtraData())
		{
			size += 50;
		}
		else
		{
			size += 17;
		}
		return size;
	}

	/// <summary>
	/// Depends only on the picture's kind, not on extraData. Kind 4 counts here even though the
	/// main constructor rejects it.
	/// </summary>
	internal bool HasExtraData()
	{
		switch (picture.GetKind())
		{
		case 2:
		case 3:
		case 4:
			return true;
		default:
			return false;
		}
	}
}
