using System;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class PictureBlipEntry : EscherRecord
{
	private BseRecord bseRecord;

	private BlipData blip;

	private bool hasBlip;

	internal PictureBlipEntry(Document document)
		: base(MSOFBT.msofbtBSE, 2, document)
	{
		bseRecord = new BseRecord();
	}

	protected override void ReadHeader(Stream stream)
	{
		bseRecord.Read(stream);
		if (Header().Length() > 36)
		{
			hasBlip = true;
			blip = BlipFactory.Read(stream, document) as BlipData;
		}
	}

	protected override void WriteRecord(Stream stream)
	{
		int start = Convert.ToInt32(stream.Position);
		bseRecord.Write(stream);
		if (hasBlip && blip != null)
		{
			bseRecord.Size = blip.Save(stream);
			int end = Convert.ToInt32(stream.Position);
			stream.Position = start;
			bseRecord.Write(stream);
			stream.Position = end;
		}
	}

	internal void LoadBlip(Stream stream)
	{
		long position = stream.Position;
		stream.Position = bseRecord.Offset;
		blip = BlipFactory.Read(stream, document) as BlipData;
		stream.Position = position;
	}

	internal void SaveBlip(Stream stream)
	{
		bseRecord.Offset = (int)stream.Position;
		bseRecord.Size = 0;
		if (blip != null)
		{
			bseRecord.Size = blip.Save(stream);
		}
	}

	internal void LoadFromReader(IRecordReader reader)
	{
		BlipData loadedBlip;
		if (reader.IsEmbedded())
		{
			loadedBlip = new EmbeddedBlip(reader, document);
		}
		else
		{
			bool isPngOrBmp = IsPngOrBmp(reader.Format());
			loadedBlip = new CompressedBlipReader(reader, isPngOrBmp, document);
		}
		Header().SetInstance((int)loadedBlip.BlipType());
		BseRecord().BlipTypeWin32 = (int)loadedBlip.BlipType();
		BseRecord().BlipTypeMacOS = (int)loadedBlip.BlipType();
		BseRecord record = BseRecord();
		Guid uid = loadedBlip.Uid();
		record.Uid = uid.ToByteArray();
		BseRecord().Tag = 255;
		BseRecord().ReferenceCount = 1;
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

	internal BseRecord BseRecord()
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

	internal override EscherRecord CreateCopy()
	{
		PictureBlipEntry copy = new PictureBlipEntry(document);
		copy.hasBlip = hasBlip;
		copy.bseRecord = bseRecord.Copy();
		if (blip != null)
		{
			copy.blip = (BlipData)blip.Clone();
		}
		copy.SetInstance(Header().Instance());
		copy.document = document;
		return copy;
	}

	private bool IsPngOrBmp(ImageFormat format)
	{
		return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp);
	}
}
