// Written from its callers (EscherRecord2.CreateRecord, PictureBlipEntry, ShapeRecordBuilder) and MS-ODRAW OfficeArtBlipEMF/WMF/JPEG/PNG/DIB: the picture blips of the .doc drawing record family.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

// OfficeArtBlip: rgbUid1, rgbUid2 when the instance is the odd one of its pair, then the picture; the image itself is kept in the document's image store.
internal abstract class BlipData : OfficeArtRecord
{
	protected Guid uid;

	protected Guid uid2;

	protected ImageData image;

	internal BlipData(Document doc)
		: base(doc)
	{
	}

	internal Guid GetUid()
	{
		return uid;
	}

	// The MSOBLIPTYPE of the record (its type less msofbtBlipFirst): the blip store entry's btWin32/btMacOS and instance.
	internal int GetLength()
	{
		return (int)GetHeader().Type - (int)MSOFBT.msofbtBlipFirst;
	}

	internal ImageData GetImageData()
	{
		return image;
	}

	internal void SetImageData(ImageData value)
	{
		image = value;
	}

	// The picture's own bytes (a metafile's decompressed).
	internal byte[] GetData()
	{
		return image == null ? null : image.LoadBytes();
	}

	internal int Save(Stream stream)
	{
		return SaveRecord(stream);
	}

	internal object Clone()
	{
		return Duplicate();
	}

	// The copy shares the stored image, as the picture copies of the other blip families do.
	internal override OfficeArtRecord Duplicate()
	{
		BlipData copy = (BlipData)MemberwiseClone();
		copy.SetHeader(GetHeader().Clone());
		return copy;
	}

	protected void ReadUids(Stream stream)
	{
		uid = new Guid(ReadBytes(stream, 16));
		uid2 = uid;
		if ((GetHeader().Instance & 1) != 0)
		{
			uid2 = new Guid(ReadBytes(stream, 16));
		}
	}

	protected void WriteUids(Stream stream)
	{
		byte[] bytes = uid.ToByteArray();
		stream.Write(bytes, 0, bytes.Length);
		if ((GetHeader().Instance & 1) != 0)
		{
			bytes = uid2.ToByteArray();
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}

// OfficeArtBlipEMF/WMF: uids, the 34-byte OfficeArtMetafileHeader (cbSize, rcBounds, ptSize, cbSave, compression, filter), then the metafile, deflated (compression 0) or plain (0xFE).
internal class LinkedImage : BlipData
{
	private Rectangle bounds;

	private Size sizeEmu;

	private byte filter = 0xFE;

	internal LinkedImage(Document doc)
		: base(doc)
	{
	}

	internal LinkedImage(ImageData imageData, Document doc)
		: base(doc)
	{
		bool isWmf = imageData.GetImageFormat().Equals(ImageFormat.Wmf);
		GetHeader().Type = isWmf ? MSOFBT.msofbtBlipWMF : MSOFBT.msofbtBlipEMF;
		GetHeader().Instance = isWmf ? 0x216 : 0x3D4;
		uid = Guid.NewGuid();
		uid2 = uid;
		image = imageData;
		Size size = imageData.GetSize();
		bounds = new Rectangle(0, 0, size.Width, size.Height);
		// Pixels at 96 per inch to EMUs (12700 per point, 72 points per inch).
		sizeEmu = new Size((int)((long)size.Width * 12700 * 72 / 96), (int)((long)size.Height * 12700 * 72 / 96));
	}

	protected override void ReadBody(Stream stream)
	{
		long start = stream.Position;
		ReadUids(stream);
		ReadInt32(stream);
		int left = ReadInt32(stream);
		int top = ReadInt32(stream);
		int right = ReadInt32(stream);
		int bottom = ReadInt32(stream);
		bounds = Rectangle.FromLTRB(left, top, right, bottom);
		int width = ReadInt32(stream);
		sizeEmu = new Size(width, ReadInt32(stream));
		int saved = ReadInt32(stream);
		int compression = stream.ReadByte();
		filter = (byte)stream.ReadByte();
		byte[] data = ReadBytes(stream, saved);
		image = document.Images.FindOrAdd(data, compression == 0);
		stream.Position = start + GetHeader().Length;
	}

	protected override void WriteBody(Stream stream)
	{
		WriteUids(stream);
		WriteInt32(stream, image.GetByteLength());
		WriteInt32(stream, bounds.Left);
		WriteInt32(stream, bounds.Top);
		WriteInt32(stream, bounds.Right);
		WriteInt32(stream, bounds.Bottom);
		WriteInt32(stream, sizeEmu.Width);
		WriteInt32(stream, sizeEmu.Height);
		// The store keeps metafiles deflated; those bytes go out as they are.
		byte[] data = image.IsStored() ? image.imageBytes : image.LoadBytes();
		WriteInt32(stream, data.Length);
		stream.WriteByte(image.IsStored() ? (byte)0 : (byte)0xFE);
		stream.WriteByte(filter);
		stream.Write(data, 0, data.Length);
	}
}

// OfficeArtBlipJPEG/PNG/DIB: uids, the tag byte 0xFF, then the picture; a DIB has no BITMAPFILEHEADER in the record.
// A new one is JPEG unless the picture is a bitmap kind (PNG; a BMP file goes as DIB).
internal class BlipImageRecord : BlipData
{
	internal BlipImageRecord(Document doc)
		: base(doc)
	{
	}

	internal BlipImageRecord(ImageData imageData, bool isBitmap, Document doc)
		: base(doc)
	{
		if (!isBitmap)
		{
			GetHeader().Type = MSOFBT.msofbtBlipJPEG;
			GetHeader().Instance = 0x46A;
		}
		else if (imageData.GetImageFormat().Equals(ImageFormat.Bmp))
		{
			GetHeader().Type = MSOFBT.msofbtBlipDIB;
			GetHeader().Instance = 0x7A8;
		}
		else
		{
			GetHeader().Type = MSOFBT.msofbtBlipPNG;
			GetHeader().Instance = 0x6E0;
		}
		uid = Guid.NewGuid();
		uid2 = uid;
		image = imageData;
	}

	protected override void ReadBody(Stream stream)
	{
		long start = stream.Position;
		ReadUids(stream);
		stream.ReadByte();
		byte[] data = ReadBytes(stream, GetHeader().Length - (int)(stream.Position - start));
		if (GetHeader().Type == MSOFBT.msofbtBlipDIB && data.Length >= 36)
		{
			data = ToBitmapFile(data);
		}
		image = document.Images.Add(data);
	}

	protected override void WriteBody(Stream stream)
	{
		WriteUids(stream);
		stream.WriteByte(0xFF);
		byte[] data = image.LoadBytes();
		int offset = GetHeader().Type == MSOFBT.msofbtBlipDIB ? 14 : 0;
		stream.Write(data, offset, data.Length - offset);
	}

	// Prepends the 14-byte BITMAPFILEHEADER: "BM", file size, reserved zero, offset of the bits (header size + 14 + 4 per color used).
	private static byte[] ToBitmapFile(byte[] dib)
	{
		uint headerSize = BitConverter.ToUInt32(dib, 0);
		uint colorsUsed = BitConverter.ToUInt32(dib, 32);
		MemoryStream buffer = new MemoryStream();
		buffer.WriteByte(0x42);
		buffer.WriteByte(0x4D);
		WriteInt32(buffer, dib.Length + 14);
		WriteInt32(buffer, 0);
		WriteUInt32(buffer, headerSize + 14 + colorsUsed * 4);
		buffer.Write(dib, 0, dib.Length);
		return buffer.ToArray();
	}
}
