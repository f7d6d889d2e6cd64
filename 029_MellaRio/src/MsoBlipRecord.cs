/*
 * Stores one picture as a blip record: a 16-byte UID, the uncompressed size, a bounds rectangle, a
 * size point, the compressed size, compression and filter bytes, then the picture bytes. Assigning
 * Picture turns the image into a metafile, hashes it into the UID and deflates it into
 * compressedData. The Stream-only WriteContent does the reverse: it reads those fields, inflates
 * or copies the payload into decodedStream and rebuilds picture from it. The four-argument
 * WriteContent writes the fields back out, so it needs picture and compressedData to be set first,
 * by either path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using Spire.Compression;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal class MsoBlipRecord : MsoRecordBase, IDisposable, IBlipData
{
	/// <summary>
	/// Holds the decoded picture bytes after a read; it is replaced on each read and is the source
	/// CloneImpl uses to rebuild the picture.
	/// </summary>
	private MemoryStream decodedStream;

	private byte[] compressedData;

	/// <summary>
	/// Serves as the UID. CompressData overwrites it in place with the hash of the metafile.
	/// </summary>
	private byte[] header = new byte[16];

	private int uncompressedSize;

	private Rectangle bounds;

	private Point size;

	private int checksumSize;

	private MsoBlipCompression compression;

	private MsoBlipFilter filter = MsoBlipFilter.msofilterNone;

	private Image picture;

	public MsoBlipRecord(MsoRecordBase parent)
		: base(parent)
	{
	}

	public MsoBlipRecord(MsoRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public MsoBlipRecord(MsoRecordBase parent, Stream stream)
		: base(parent, stream, (IMsoOptions)null)
	{
	}

	public Image Picture
	{
		get
		{
			return picture;
		}
		set
		{
			if (value == null)
			{
				// The metafile is built and compressed right away, so the UID, uncompressedSize
				// and checksumSize match the new image before any write.
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			}
			picture = value;
			MemoryStream memoryStream = MsoBlipRecord.ConvertToMetafile(picture);
			compressedData = CompressData(memoryStream, 0);
			memoryStream.Close();
		}
	}

	public byte[] Uid
	{
		get
		{
			return header;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
			}
			if (value.Length != header.Length)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 16));
			}
			// The caller's array is stored, not copied, so a later CompressData writes its hash
			// into that same array.
			header = value;
		}
	}

	public override void WriteContent(Stream stream, int offset, List<int> list, List<List<BiffRecordRaw>> sst)
	{
		bounds.Y = 0;
		bounds.X = 0;
		bounds.Width = picture.Width;
		bounds.Height = picture.Height;
		size.X = (int)UnitConverter.tcj((double)picture.Width, MeasureUnits.EMU);
		size.Y = (int)UnitConverter.tcj((double)picture.Height, MeasureUnits.EMU);
		// A record whose dtg() is zero gets the msofbtBlipEMF type and the value 980 through dtf
		// before its fields are written.
		if (dtg() == 0)
		{
			dth(MsoRecords.msofbtBlipEMF);
			dtf(980);
		}
		// The write always marks the payload as deflated, because CompressData always deflates it.
		compression = MsoBlipCompression.msoCompressionDeflate;
		int num = 0;
		stream.Write(header, 0, header.Length);
		num += header.Length;
		MsoRecordBase.dth(stream, uncompressedSize);
		num += 4;
		MsoRecordBase.dth(stream, bounds.Left);
		num += 4;
		MsoRecordBase.dth(stream, bounds.Top);
		num += 4;
		MsoRecordBase.dth(stream, bounds.Right);
		num += 4;
		MsoRecordBase.dth(stream, bounds.Bottom);
		num += 4;
		MsoRecordBase.dth(stream, size.X);
		num += 4;
		MsoRecordBase.dth(stream, size.Y);
		num += 4;
		MsoRecordBase.dth(stream, checksumSize);
		num += 4;
		stream.WriteByte((byte)compression);
		num++;
		stream.WriteByte((byte)filter);
		num++;
		stream.Write(compressedData, 0, compressedData.Length);
		num += compressedData.Length;
		// The header takes 16 + 8×4 + 2 = 50 bytes, so 1000 compressed bytes give an m_iLength of
		// 1050.
		m_iLength = num;
	}

	/// <summary>
	/// Despite its name, this overload reads a blip from the stream, starting at the record
	/// content, and relies on m_iLength already holding the content length.
	/// </summary>
	public override void WriteContent(Stream stream)
	{
		long position = stream.Position;
		stream.Read(header, 0, 16);
		ProcessHeader(stream);
		uncompressedSize = MsoRecordBase.dtk(stream);
		int num4 = MsoRecordBase.dtk(stream);
		int num5 = MsoRecordBase.dtk(stream);
		int num6 = MsoRecordBase.dtk(stream);
		int num7 = MsoRecordBase.dtk(stream);
		bounds = Rectangle.FromLTRB(num4, num5, num6, num7);
		num4 = MsoRecordBase.dtk(stream);
		num5 = MsoRecordBase.dtk(stream);
		size = new Point(num4, num5);
		checksumSize = MsoRecordBase.dtk(stream);
		compression = (MsoBlipCompression)stream.ReadByte();
		filter = (MsoBlipFilter)stream.ReadByte();
		if (decodedStream != null)
		{
			decodedStream.Close();
		}
		decodedStream = new MemoryStream();
		// The payload length is whatever m_iLength has left after the 50 fixed bytes. For example,
		// 1050 − 50 = 1000 bytes.
		long bytesRead = stream.Position - position;
		long dataLength = m_iLength - bytesRead;
		// A negative length, or one longer than the rest of the stream, is rejected before any
		// buffer is allocated.
		if (dataLength < 0 || dataLength > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		int num8 = (int)dataLength;
		MemoryStream memoryStream = new MemoryStream(num8);
		memoryStream.SetLength(num8);
		stream.Read(memoryStream.GetBuffer(), 0, num8);
		compressedData = new byte[memoryStream.Length];
		memoryStream.Read(compressedData, 0, (int)memoryStream.Length);
		// Copying into compressedData leaves the buffer at its end, so it is rewound for the
		// inflater.
		memoryStream.Position = 0L;
		// Any value other than zero is copied through as it stands. Zero is inflated in 32 KB
		// chunks until the inflater returns no more bytes.
		if (compression != 0)
		{
			decodedStream.Write(compressedData, 0, compressedData.Length);
		}
		else
		{
			DeflateInputStream inputStream = new DeflateInputStream(memoryStream);
			byte[] array = new byte[32768];
			int count;
			while ((count = inputStream.awct(array, 0, array.Length)) > 0)
			{
				decodedStream.Write(array, 0, count);
			}
		}
		decodedStream.Position = 0L;
		picture = UnitConverter.tcj(decodedStream);
		memoryStream.Close();
	}

	private void ProcessHeader(Stream stream)
	{
	}

	/// <summary>
	/// Returns null for a null image. Otherwise it returns a rewound stream that holds the image
	/// recorded as a GDI+ metafile.
	/// </summary>
	public static MemoryStream ConvertToMetafile(Image image)
	{
		if (image == null)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream();
		int height = image.Height;
		int width = image.Width;
		// The bitmap only supplies a device context for the metafile, and it is one pixel larger
		// than the image on each side.
		using (Bitmap bitmap = new Bitmap(width + 1, height + 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				GraphicsUnit pageUnit = GraphicsUnit.Pixel;
				RectangleF bounds = image.GetBounds(ref pageUnit);
				MetafileFrameUnit frameUnit = MsoBlipRecord.GetFrameUnit(pageUnit);
				using (Metafile metafile = new Metafile(memoryStream, hdc, bounds, frameUnit))
				{
					// The DC is released once the metafile exists, before any drawing goes through
					// a second Graphics.
					graphics.ReleaseHdc(hdc);
					using (Graphics graphics2 = Graphics.FromImage(metafile))
					{
						RectangleF destRect = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
						graphics2.DrawImage(image, destRect);
					}
				}
			}
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}

	/// <summary>
	/// World and Pixel both map to Pixel and Display maps to GdiCompatible. Any other unit throws.
	/// </summary>
	private static MetafileFrameUnit GetFrameUnit(GraphicsUnit unit)
	{
		switch (unit)
		{
		case GraphicsUnit.World:
			return MetafileFrameUnit.Pixel;
		case GraphicsUnit.Display:
			return MetafileFrameUnit.GdiCompatible;
		case GraphicsUnit.Pixel:
			return MetafileFrameUnit.Pixel;
		case GraphicsUnit.Point:
			return MetafileFrameUnit.Point;
		case GraphicsUnit.Inch:
			return MetafileFrameUnit.Inch;
		case GraphicsUnit.Document:
			return MetafileFrameUnit.Document;
		case GraphicsUnit.Millimeter:
			return MetafileFrameUnit.Millimeter;
		default:
			throw new Exception(RecordTableEnumerator.b("", 14));
		}
	}

	private byte[] CompressData(Stream stream, int recordLength)
	{
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			// Hashing reads the stream to its end, which is why Position is reset before
			// compressing. MACTripleDES is used only if MD5 throws InvalidOperationException.
			new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(header, 0);
		}
		catch (InvalidOperationException)
		{
			new MACTripleDES().ComputeHash(stream).CopyTo(header, 0);
		}
		uncompressedSize = (int)stream.Length;
		DeflateWriter writer = new DeflateWriter(memoryStream, CompressionLevel.Best, false);
		int num2 = 0;
		byte[] array = new byte[32768];
		stream.Position = 0L;
		long length = stream.Length;
		while ((num2 = stream.Read(array, 0, 32768)) > 0)
		{
			// The last argument is true once the stream has reached its final byte, marking the
			// final chunk.
			writer.awap(array, 0, num2, stream.Position + 1L >= length);
		}
		memoryStream.Position = 0L;
		m_iLength = recordLength;
		// checksumSize ends up holding the compressed length.
		checksumSize = (int)memoryStream.Length;
		byte[] result = new byte[memoryStream.Length];
		memoryStream.Position = 0L;
		memoryStream.Read(result, 0, (int)memoryStream.Length);
		return result;
	}

	/// <summary>
	/// compressedData and decodedStream are copied so that the clone owns them. When the source had
	/// a picture, the clone builds its own picture from its own decoded stream.
	/// </summary>
	protected override object CloneImpl()
	{
		MsoBlipRecord obj = (MsoBlipRecord)base.CloneImpl();
		obj.compressedData = ArrayCloner.qxt(compressedData);
		if (decodedStream != null)
		{
			obj.decodedStream = UtilityMethods.baia(decodedStream);
			obj.decodedStream.Position = 0L;
		}
		if (picture != null)
		{
			obj.picture = UnitConverter.tcj(obj.decodedStream);
		}
		return obj;
	}

	/// <summary>
	/// Closes the decoded stream and clears the field, so a later release finds nothing to close.
	/// </summary>
	protected override void ReleaseResources()
	{
		if (decodedStream != null)
		{
			decodedStream.Close();
			decodedStream = null;
		}
	}

	protected override void DisposeResources()
	{
		try
		{
			if (decodedStream != null)
			{
				Dispose();
			}
		}
		finally
		{
			base.DisposeResources();
		}
	}
}
