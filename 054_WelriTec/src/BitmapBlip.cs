/*
 * BitmapBlip holds the bytes of a JPEG, PNG or BMP image for a blip record and reads them from the
 * stream lazily. ReadBody reads the UIDs and the texture byte. It then records where the image
 * bytes start and how long they are, and skips past the record, so nothing is read until ImageData
 * is first used. The BinaryReader is kept, so its stream must still be open at that first use.
 * WriteBody goes through ImageData as well, so a record that was read but never opened is loaded
 * in full before it is written.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class BitmapBlip : UidBlipRecord
{
	/// <summary>
	/// Remembers a position and a length in a stream so that the image bytes can be read on demand.
	/// </summary>
	private class LazyBlipReader
	{
		private readonly BinaryReader reader;

		private readonly int offset;

		private readonly int length;

		private readonly BlipImageType imageType;

		internal LazyBlipReader(BinaryReader reader, int offset, int length, BlipImageType imageType)
		{
			this.reader = reader;
			this.offset = offset;
			this.length = length;
			this.imageType = imageType;
		}

		internal byte[] Load()
		{
			// Load seeks to the saved offset itself, so other reads on the same reader may run in
			// between.
			reader.BaseStream.Position = offset;
			if (imageType == BlipImageType.Bmp)
			{
				return ImageHelper.ReadBlockBytes(reader, length);
			}
			return reader.ReadBytes(length);
		}
	}

	private LazyBlipReader lazyReader;

	private byte[] data;

	private PresetTexture texture;

	internal BitmapBlip()
	{
	}

	internal BitmapBlip(Guid uid, byte[] imageData, PresetTexture presetTexture)
		: base(uid)
	{
		texture = presetTexture;
		BlipType = ImageHelper.ToBlipImageType(ImageHelper.GetImageFormat(imageData));
		BlipImageType blipImageType = BlipType;
		switch (blipImageType)
		{
		case BlipImageType.Jpeg:
		case BlipImageType.Png:
		case BlipImageType.Bmp:
			data = imageData;
			break;
		default:
			// Only the three formats above are accepted; any other detected format is rejected at
			// construction.
			throw new InvalidOperationException("");
		}
	}

	protected override void ReadBody(BinaryReader reader)
	{
		int start = (int)reader.BaseStream.Position;
		ReadUids(reader);
		texture = (PresetTexture)reader.ReadByte();
		int headerLength = (int)reader.BaseStream.Position - start;
		// The image length is the record length minus the bytes just consumed. For example, a
		// 100-byte record whose UIDs and texture take 17 bytes leaves 83 image bytes.
		int length = Header.RecordLength() - headerLength;
		lazyReader = new LazyBlipReader(reader, (int)reader.BaseStream.Position, length, BlipType);
		// Jumps to the end of the record so the next record can be read without loading the image.
		reader.BaseStream.Position = start + Header.RecordLength();
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		data = ImageData;
		WriteUids(writer);
		writer.Write((byte)texture);
		if (BlipType == BlipImageType.Bmp)
		{
			// For BMP, all but the first 14 bytes of the held data are written.
			writer.Write(data, 14, data.Length - 14);
		}
		else
		{
			writer.Write(data);
		}
	}

	internal override byte[] ImageData
	{
		get
		{
			if (data == null && lazyReader != null)
			{
				data = lazyReader.Load();
			}
			return data;
		}
	}

	internal override PresetTexture Texture
	{
		get
		{
			return texture;
		}
	}
}
