/*
 * Represents a picture record whose image bytes are held by an EscherReader and moved to and from
 * a stream. The constructor taking image data tags the record as PNG or JPEG and assigns it a
 * fresh Guid. ReadBody reads a leading part, a texture byte and then the image bytes, wrapping
 * them in a file header when bzw is true. WriteBody writes the Guid, a second Guid when bzx is
 * true, a fixed byte, then the image bytes.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Fields.Shape;
using Images = bzj.Images;

internal class PictureFill : ShapeBase
{
	internal override byte[] GetImageBytes()
	{
		bool flag = this.m_imageData == null;
		if (flag)
		{
			return null;
		}
		return this.m_imageData.icq();
	}

	internal override void SetImageBytes(byte[] value)
	{
		this.m_imageData = Images.dhj(value);
		bool flag = this.m_imageData != null;
		if (flag)
		{
			EscherReader imageData = this.m_imageData;
			imageData.ict(imageData.ics() - 1);
		}
	}

	internal override EscherReader ImageData
	{
		get
		{
			return this.m_imageData;
		}
		set
		{
			this.m_imageData = value;
		}
	}

	internal override PresetTexture Texture
	{
		get
		{
			return this.m_texture;
		}
	}

	internal PictureFill(Document document) : base(document)
	{
	}

	internal PictureFill(EscherReader imageData, bool type, Document document) : base(document)
	{
		bool flag = type;
		if (flag)
		{
			this.bzk().lrf(MSOFBT.msofbtBlipPNG);
			this.bzk().lre(1760);
		}
		else
		{
			this.bzk().lrf(MSOFBT.msofbtBlipJPEG);
			this.bzk().lre(1130);
		}
		this.__n5feceb66ffc86f38d952786c(Guid.NewGuid());
		base.__n6b86b273ff34fce19d6b804e(this.bzu());
		this.m_imageData = imageData;
	}

	protected override void ReadBody(Stream stream)
	{
		this.__nd4735e3a265e16eee03f5971(stream);
		this.m_texture = (PresetTexture)stream.ReadByte();
		// Subtracts the 16 bytes read before and the single texture byte; a record length of 1017
		// leaves 1000 image bytes.
		int length = this.bzk().lrg() - 16 - 1;
		// A negative length, or one beyond the remaining bytes of a seekable stream, throws
		// InvalidDataException before any buffer is allocated.
		if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
		{
			throw new InvalidDataException();
		}
		byte[] data = new byte[length];
		stream.Read(data, 0, length);
		bool flag = this.bzw();
		if (flag)
		{
			data = this.ConvertDeviceDependentBitmap2DeviceIndependentBitmap(data);
		}
		this.m_imageData = Images.dhj(data);
	}

	protected override void WriteBody(Stream stream)
	{
		byte[] bytes = this.bzu().ToByteArray();
		stream.Write(bytes, 0, bytes.Length);
		bool flag = this.bzx();
		if (flag)
		{
			bytes = this.bzv().ToByteArray();
			stream.Write(bytes, 0, bytes.Length);
		}
		// Always writes 255 in the texture position, regardless of m_texture.
		stream.WriteByte(255);
		// Needs image data: with none, GetImageBytes returns null and Stream.Write throws.
		stream.Write(this.GetImageBytes(), 0, this.GetImageBytes().Length);
	}

	internal override BlipRecordBase Clone()
	{
		// The copy gets its own image data through icp, plus new Guid instances built from this
		// record's bytes.
		PictureFill fill = new PictureFill(this.bzj);
		bool flag = this.m_imageData != null;
		if (flag)
		{
			fill.m_imageData = this.m_imageData.icp();
		}
		fill.bzl(this.bzk().lrj());
		fill.__n5feceb66ffc86f38d952786c(new Guid(this.bzu().ToByteArray()));
		fill.__n6b86b273ff34fce19d6b804e(new Guid(this.bzv().ToByteArray()));
		fill.bzj = this.bzj;
		return fill;
	}

	internal override void ResetState()
	{
		base.ResetState();
	}

	private byte[] ConvertDeviceDependentBitmap2DeviceIndependentBitmap(byte[] bitmapBytes)
	{
		// Reads the info header's size from offset 0 and its color count from offset 32 to work
		// out where the pixel data will start.
		uint num = BitConverter.ToUInt32(bitmapBytes, 0);
		uint num2 = BitConverter.ToUInt32(bitmapBytes, 32);
		// The prepended file header is 14 bytes: two signature bytes, the total size, four
		// reserved zero bytes and the pixel-data offset.
		int num3 = bitmapBytes.Length + 14;
		MemoryStream memoryStream = new MemoryStream();
		byte[] bytes = BitConverter.GetBytes(num3);
		memoryStream.Write(PictureFill.ImageSignature, 0, PictureFill.ImageSignature.Length);
		memoryStream.Write(bytes, 0, bytes.Length);
		memoryStream.Write(PictureFill.Reserved, 0, PictureFill.Reserved.Length);
		// Offset is file header plus info header plus four bytes per color entry; a 40-byte header
		// with 256 colors gives 14 + 40 + 1024 = 1078, and a count of zero gives 54.
		uint value = num + 14U + num2 * 4U;
		bytes = BitConverter.GetBytes(value);
		memoryStream.Write(bytes, 0, bytes.Length);
		memoryStream.Write(bitmapBytes, 0, bitmapBytes.Length);
		bitmapBytes = memoryStream.ToArray();
		memoryStream.Close();
		return bitmapBytes;
	}

	private static readonly byte[] ImageSignature = new byte[]
	{
		66,
		77
	};

	private static readonly byte[] Reserved = new byte[4];

	private EscherReader m_imageData;

	private PresetTexture m_texture;
}
