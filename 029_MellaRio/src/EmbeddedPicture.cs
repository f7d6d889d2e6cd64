/*
 * Keeps a picture as a drawing blip record and converts it both ways between an Image and its
 * stored bytes. Setting Picture turns the image into a metafile stream, hashes it into the 16-byte
 * hash, records its length and deflates it into compressedData. The four-argument WriteContent
 * writes a fixed 50-byte header (hash, original length, bounds, EMU size, size field, compression
 * and filter bytes) and then the compressed bytes, and stores the total in m_iLength. The
 * one-argument WriteContent reads that same layout back, takes m_iLength minus the header as the
 * payload, inflates it when deflate is flagged and builds picture from rawStream, which the object
 * owns and closes on release.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal partial class EmbeddedPicture : MsoRecordBase, IDisposable, IBlipContent
{
	/// <summary>
	/// Each constructor starts with a zero-filled 16-byte hash and no filter, so the header always
	/// has a full hash to write.
	/// </summary>
	public EmbeddedPicture(MsoRecordBase parent) : base(parent)
	{
		hash	= new byte[16];
		filter	= MsoBlipFilter.msofilterNone;
	}

	public EmbeddedPicture(MsoRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
	{
		hash	= new byte[16];
		filter	= MsoBlipFilter.msofilterNone;
	}

	public EmbeddedPicture(MsoRecordBase parent, Stream stream) : base(parent, stream, (BlipOptions)null)
	{
		hash	= new byte[16];
		filter	= MsoBlipFilter.msofilterNone;
	}

	public Image Picture
	{
		get { return picture; }
		set
		{
			// A non-null value recomputes hash, originalLength and compressedData and resets
			// m_iLength to zero through ReadArrayData.
			if (value == null) { throw new ArgumentNullException("Image"); }

			picture = value;
			MemoryStream imageStream	= EmbeddedPicture.ImageToStream(picture);
			compressedData				= this.ReadArrayData(imageStream, 0);
			imageStream.Close();
		}
	}

	public byte[] Hash
	{
		get { return hash; }
		set
		{
			// The new array must have the same length as the current one (16) and is kept by
			// reference.
			if (value == null)
				throw new ArgumentNullException();
			else if (value.Length != hash.Length)
				throw new ArgumentOutOfRangeException();

			hash = value;
		}
	}

	public override void WriteContent(Stream stream, int parentPos, System.Collections.Generic.List<int> offsets, System.Collections.Generic.List<System.Collections.Generic.List<BiffRecordRaw>> Continues)
	{
		// Needs picture to be set, either through Picture or by the reading WriteContent, because
		// bounds and size are taken from its pixel dimensions.
		bounds.Y		= 0;
		bounds.X		= 0;
		bounds.Width	= picture.Width;
		bounds.Height	= picture.Height;
		size.X			= (int)HeapBuffers.ConvertToMeasureUnit(picture.Width, MeasureUnits.EMU);
		size.Y			= (int)HeapBuffers.ConvertToMeasureUnit(picture.Height, MeasureUnits.EMU);

		// A record type of zero means none was assigned, so the EMF blip type and its instance
		// value are used.
		if (RecordType == 0)
		{
			RecordType	= MsoRecords.msofbtBlipEMF;
			Instance	= 980;
		}

		// ReadArrayData always deflates, so the written compression byte always says deflate.
		compression	= MsoBlipCompression.msoCompressionDeflate;

		int length = 0;
		stream.Write(hash, 0, hash.Length);
		length += hash.Length;
		WriteInt32(stream, originalLength);
		length += 4;
		WriteInt32(stream, bounds.Left);
		length += 4;
		WriteInt32(stream, bounds.Top);
		length += 4;
		WriteInt32(stream, bounds.Right);
		length += 4;
		WriteInt32(stream, bounds.Bottom);
		length += 4;
		WriteInt32(stream, size.X);
		length += 4;
		WriteInt32(stream, size.Y);
		length += 4;
		WriteInt32(stream, uncompressedSize);
		length += 4;
		stream.WriteByte((byte)compression);
		length++;
		stream.WriteByte((byte)filter);
		length++;
		stream.Write(compressedData, 0, compressedData.Length);
		length += compressedData.Length;

		// Example: a 1000-byte compressedData gives 16 + 8 × 4 + 2 + 1000 = 1050.
		m_iLength = length;
	}

	public override void WriteContent(Stream stream)
	{
		// The start position is kept so the header bytes consumed can be subtracted from m_iLength
		// below.
		long originalPosition = stream.Position;
		stream.Read(hash, 0, 16);
		ResolveImageInfo(stream);
		originalLength			= ReadInt32(stream);
		int left				= ReadInt32(stream);
		int top					= ReadInt32(stream);
		int right				= ReadInt32(stream);
		int bottom				= ReadInt32(stream);
		bounds					= Rectangle.FromLTRB(left, top, right, bottom);
		int cx					= ReadInt32(stream);
		int cy					= ReadInt32(stream);
		size					= new Point(cx, cy);
		uncompressedSize		= ReadInt32(stream);
		compression = (MsoBlipCompression)stream.ReadByte();
		filter = (MsoBlipFilter)stream.ReadByte();

		// A stream from an earlier read is closed before it is replaced.
		if (rawStream != null)
		{
			rawStream.Close();
		}

		rawStream			= new MemoryStream();

		long streamPosition		= stream.Position - originalPosition;
		long remaining			= stream.Length - stream.Position;
		// Example: m_iLength 1050 after a 50-byte header leaves 1000 payload bytes.
		long declaredSize		= m_iLength - streamPosition;

		// Rejects a declared payload that is negative (m_iLength shorter than the header) or
		// longer than the bytes left in the stream.
		if (declaredSize < 0 || declaredSize > remaining)
		{
			throw new ArgumentOutOfRangeException("stream");
		}

		int streamSize = (int)declaredSize;

		MemoryStream ms = new MemoryStream(streamSize);
		ms.SetLength(streamSize);
		// Reading straight into the buffer leaves ms at position 0, so the next Read copies the
		// whole payload into compressedData.
		stream.Read(ms.GetBuffer(), 0, streamSize);

		compressedData = new byte[ms.Length];
		ms.Read(compressedData, 0, (int)ms.Length);

		// The copy moved ms to its end, so it is rewound for the inflater.
		ms.Position = 0;
		switch (compression)
		{
			case MsoBlipCompression.msoCompressionDeflate:
				{
					InflateReader inflater		= new InflateReader(ms);
					int bytes;
					byte[] buffer	= new byte[32768];

					while ((bytes = inflater.Read(buffer, 0, buffer.Length)) > 0)
					{
						rawStream.Write(buffer, 0, bytes);
					}
				}
				break;
			// Any other compression value is treated as uncompressed and copied as is.
			default:
				rawStream.Write(compressedData, 0, compressedData.Length);
				break;
		}

		// Rewound so the bitmap is read from the first byte.
		rawStream.Position	= 0;
		picture				= HeapBuffers.CreateBitmap(rawStream);
		ms.Close();
	}

	private void ResolveImageInfo(Stream stream)
	{

	}

	/// <summary>
	/// Records the image into a new metafile and returns that stream rewound to 0, or null for a
	/// null image.
	/// </summary>
	public static MemoryStream ImageToStream(Image image)
	{
		if (image == null)
		{
			return null;
		}

		MemoryStream stream = new MemoryStream();
		int height			= image.Height;
		int width			= image.Width;
		// The bitmap only supplies a device context for the metafile and is disposed in the
		// finally block.
		Bitmap bmp			= new Bitmap(width + 1, height + 1);

		try
		{
			using (Graphics g = Graphics.FromImage(bmp))
			{
				IntPtr dc					= g.GetHdc();
				GraphicsUnit unit			= GraphicsUnit.Pixel;
				RectangleF imageBounds		= image.GetBounds(ref unit);
				MetafileFrameUnit frameUnit	= GetMetafileFrameUnitFromGraphicsUnit(unit);

				using (Metafile metafile = new Metafile(stream, dc, imageBounds, frameUnit))
				{
					// The context is released once the metafile exists and before a Graphics is
					// opened on the metafile.
					g.ReleaseHdc(dc);

					using (Graphics graphics = Graphics.FromImage(metafile))
					{

						System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(imageBounds.X, imageBounds.Y, imageBounds.Width - 1, imageBounds.Height - 1);
						graphics.DrawImage(image, rectangle);
					}
				}
			}
		}
		finally
		{
			bmp.Dispose();
		}

		stream.Position = 0;
		return stream;
	}

	/// <summary>
	/// Units without a metafile equivalent throw.
	/// </summary>
	private static MetafileFrameUnit GetMetafileFrameUnitFromGraphicsUnit(GraphicsUnit gUnit)
	{
		switch (gUnit)
		{
			case GraphicsUnit.World:
			case GraphicsUnit.Pixel:
				return MetafileFrameUnit.Pixel;

			case GraphicsUnit.Display:
				return MetafileFrameUnit.GdiCompatible;

			case GraphicsUnit.Point:
				return MetafileFrameUnit.Point;

			case GraphicsUnit.Inch:
				return MetafileFrameUnit.Inch;

			case GraphicsUnit.Document:
				return MetafileFrameUnit.Document;

			case GraphicsUnit.Millimeter:
				return MetafileFrameUnit.Millimeter;

			default:
				throw new Exception();
		}
	}

	/// <summary>
	/// Hashes the stream, stores its length in originalLength, and returns its deflated bytes.
	/// </summary>
	private byte[] ReadArrayData(Stream stream, int newMetaSize)
	{
		MemoryStream newStream	= new MemoryStream();
		int bytes;
		byte[] buffer;

		try
		{
			new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(hash, 0);
		}
		catch (InvalidOperationException)
		{
			new MACTripleDES().ComputeHash(stream).CopyTo(hash, 0);
		}

		originalLength = (int)stream.Length;

		DeflateWriter deflater	= new DeflateWriter(newStream, Spire.Compression.CompressionLevel.Best, false);

		bytes	= 0;
		buffer	= new byte[32768];

		// Hashing read the stream to its end, so it is rewound before compressing.
		stream.Position = 0;

		long lastOffset = stream.Length;

		while ((bytes = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			// The last chunk is flagged as final. Example: a 70000-byte stream ends chunks at
			// 32768, 65536 and 70000, and only 70000 + 1 ≥ 70000 holds.
			deflater.WriteBytes(buffer, 0, bytes, (stream.Position + 1) >= lastOffset);
		}

		newStream.Position = 0;
		// The caller's size goes into m_iLength; the Picture setter passes 0, and the writer
		// recomputes it.
		m_iLength = newMetaSize;
		// The deflated length is stored in uncompressedSize, which the header later writes.
		uncompressedSize = (int)newStream.Length;

		byte[] result = new byte[newStream.Length];
		newStream.Position = 0;
		newStream.Read(result, 0, (int)newStream.Length);

		return result;
	}

	protected override object CloneImpl()
	{
		EmbeddedPicture fp = (EmbeddedPicture)base.CloneImpl();
		// The clone gets its own copies of the data and stream, and its picture is rebuilt from
		// its own stream rather than shared.
		fp.compressedData = ArrayCopier.Clone(compressedData);

		if (rawStream != null)
		{
			fp.rawStream = UtilityMethods.CloneStream(rawStream);
			fp.rawStream.Position = 0;
		}

		if (picture != null)
		{
			fp.picture = HeapBuffers.CreateBitmap(fp.rawStream);
		}

		return fp;
	}

	protected override void ReleaseResources()
	{
		if (rawStream != null)
		{
			rawStream.Close();
			rawStream = null;
		}
	}

	/// <summary>
	/// The base release runs even if Dispose throws.
	/// </summary>
	protected override void ReleaseManagedResources()
	{
		try
		{
			if (rawStream != null)
			{
				Dispose();
			}
		}
		finally
		{
			base.ReleaseManagedResources();
		}
	}
}
