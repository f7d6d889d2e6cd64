/*
 * Holds one picture store entry: a header record and an optional blip. ReadBody reads the header
 * and also reads an inline blip when the record length is above 36. WriteBody writes the header
 * and the blip, then rewrites the header. LoadBlip and SaveBlip handle a blip kept in a separate
 * stream, at the offset stored in DataCount.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class PictureBlipEntry : OfficeArtRecord
{
	private EmbeddedObjectHeader bseRecord;

	private BlipData blip;

	private bool hasBlip;

	internal PictureBlipEntry(Document document)
		: base(MSOFBT.msofbtBSE, 2, document)
	{
		bseRecord = new EmbeddedObjectHeader();
	}

	protected override void ReadBody(Stream stream)
	{
		bseRecord.Read(stream);
		if (GetHeader().Length > 36)
		{
			hasBlip = true;
			blip = EscherRecord2.Read(stream, document) as BlipData;
		}
	}

	protected override void WriteBody(Stream stream)
	{
		// The header is written first with its old DataSize. After the blip is saved, the stream
		// is rewound to start, the header is rewritten with the returned size, and the position is
		// set back to end so later writes follow the blip.
		int start = Convert.ToInt32(stream.Position);
		bseRecord.Write(stream);
		if (hasBlip && blip != null)
		{
			bseRecord.DataSize = blip.Save(stream);
			int end = Convert.ToInt32(stream.Position);
			stream.Position = start;
			bseRecord.Write(stream);
			stream.Position = end;
		}
	}

	internal void LoadBlip(Stream stream)
	{
		long position = stream.Position;
		// Seeks to the absolute offset in DataCount, reads the blip there and then restores the
		// caller's position.
		stream.Position = bseRecord.DataCount;
		blip = EscherRecord2.Read(stream, document) as BlipData;
		stream.Position = position;
	}

	internal void SaveBlip(Stream stream)
	{
		// The offset is recorded before saving, and DataSize stays 0 when there is no blip.
		bseRecord.DataCount = (int)stream.Position;
		bseRecord.DataSize = 0;
		if (blip != null)
		{
			bseRecord.DataSize = blip.Save(stream);
		}
	}

	internal void LoadFromReader(ImageData reader)
	{
		BlipData loadedBlip;
		// Stored images become a LinkedImage. Any other image becomes a BlipImageRecord, which is
		// told whether the format is PNG or BMP.
		if (reader.IsStored())
		{
			loadedBlip = new LinkedImage(reader, document);
		}
		else
		{
			bool isPngOrBmp = IsPngOrBmp(reader.GetImageFormat());
			loadedBlip = new BlipImageRecord(reader, isPngOrBmp, document);
		}
		GetHeader().Instance = loadedBlip.GetLength();
		BseRecord().MajorVersion = loadedBlip.GetLength();
		BseRecord().MinorVersion = loadedBlip.GetLength();
		EmbeddedObjectHeader record = BseRecord();
		Guid uid = loadedBlip.GetUid();
		record.Uid = uid.ToByteArray();
		BseRecord().Format = 255;
		BseRecord().DataOffset = 1;
		SetBlip(loadedBlip);
	}

	internal BlipData Blip()
	{
		return blip;
	}

	internal void SetBlip(BlipData value)
	{
		blip = value;
	}

	internal EmbeddedObjectHeader BseRecord()
	{
		return bseRecord;
	}

	internal bool HasBlip()
	{
		return hasBlip;
	}

	internal void SetHasBlip(bool value)
	{
		hasBlip = value;
	}

	internal override OfficeArtRecord Duplicate()
	{
		PictureBlipEntry copy = new PictureBlipEntry(document);
		copy.hasBlip = hasBlip;
		copy.bseRecord = bseRecord.Clone();
		if (blip != null)
		{
			copy.blip = (BlipData)blip.Clone();
		}
		copy.GetHeader().Instance = GetHeader().Instance;
		copy.document = document;
		return copy;
	}

	private bool IsPngOrBmp(ImageFormat format)
	{
		return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp);
	}
}
