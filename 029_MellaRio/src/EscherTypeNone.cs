/*
 * Holds a metafile picture record: assigning Picture renders an image into a metafile,
 * deflate-compresses it into m_Image_Data and fills the identifier and size fields that the
 * four-argument WriteContent then writes behind a 50-byte header. The one-argument WriteContent
 * reads in the other direction. It reads that header and the stored bytes, inflates deflate data
 * into m_ImageDataStream, and loads m_Image from it. m_iLength connects the two directions: the
 * writer sets it to the header plus data length, and the reader uses it to know how many data
 * bytes follow. The decoded stream is copied on clone and released through ReleaseResources or the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.Compression;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// MetaFile format
/// </summary>
[CLSCompliant(false)] 
internal partial class EscherTypeNone : EscherRecord, IDisposable, IBlipData
{
	#region Constructor
	/// <summary>
	/// Each constructor allocates a 16-byte identifier buffer, so the Uid length check and the
	/// fixed 16-byte write and read of it have a buffer of the right size.
	/// </summary>
	public EscherTypeNone(EscherRecord Record) :base(Record)
	{
		m_Guid = new byte[16];
		m_FilterType = MsoBlipFilter.msofilterNone;	  
	}
	public EscherTypeNone(EscherRecord Record, byte[] RecordArray, int RecordOffset):base(Record, RecordArray, RecordOffset)
	{
		m_Guid = new byte[16];
		m_FilterType = MsoBlipFilter.msofilterNone;	  
	}

  public EscherTypeNone(EscherRecord Record, Stream stream) : base(Record, stream, null)
  {
    m_Guid = new byte[16];
    m_FilterType = MsoBlipFilter.msofilterNone;
  }
  #endregion

	#region Properties
	/// <summary>
	/// Image
	/// </summary>
	public System.Drawing.Image Picture 
	{
		get
		{
			return m_Image;
		}
		// Assigning an image regenerates everything the writer emits later: the metafile rendering
		// is compressed into m_Image_Data, and ImageToArray also refreshes m_Guid,
		// m_UncompressSize and m_SizeOfImage and sets m_iLength to 0.
		set
		{
			if (value is null)
			{
				throw new ArgumentNullException("Image");
			}
  
			m_Image = value;
			MemoryStream stream = ImageToMetafile(m_Image);
			m_Image_Data = ImageToArray(stream,0);
			// Closing is possible here because ImageToArray has already copied the compressed
			// bytes out of this stream.
			stream.Close();
		}          
	}

	/// <summary>
	/// Guid
	/// </summary>
	public byte[] Uid
	{
		get 
		{
			return m_Guid;
		}
		set 
		{
			if (value is null)
			{
				throw new ArgumentNullException("Guid");
			}

			// Only 16-byte arrays are accepted because the writer and the parser both handle
			// exactly that many identifier bytes; the caller's array is stored itself, not a copy.
			if (value.Length != m_Guid.Length)
			{
				throw new ArgumentOutOfRangeException("Guid value should be array of 16 bytes");
			}
			
			m_Guid = value;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Serializes metafile
	/// </summary>
	public override void WriteContent( System.IO.Stream stream, int lenModifier, 
		List<int> cont, List< List< BiffRecordRaw > > ptrs)
	{
		// Bounds and size are rebuilt from m_Image on every write, so m_Image must be set. The
		// rectangle stays in the image's pixel dimensions, while m_MetaFileSize is converted to
		// EMU.
		m_BoundingRectangle.Y = 0;
		m_BoundingRectangle.X = 0;
		m_BoundingRectangle.Width = m_Image.Width;
		m_BoundingRectangle.Height = m_Image.Height;
		m_MetaFileSize.X = (int)UnitConverter.ConvertLength(m_Image.Width, MellaRio.MeasureUnits.EMU);
		m_MetaFileSize.Y = (int)UnitConverter.ConvertLength(m_Image.Height, MellaRio.MeasureUnits.EMU);

		// A record with no type yet is written as an EMF blip; a type that is already set is kept.
		if (MsoType == 0)
		{
			MsoType = MsoRecords.msofbtBlipEMF;
			Instance = 980;
		}

		m_Compression = MsoBlipCompression.msoCompressionDeflate;
		// iStartLen counts the bytes written: 16 for the identifier, eight Int32 fields (32), two
		// single bytes, then the data. A 1000-byte compressed image therefore gives m_iLength =
		// 1050.
		int iStartLen = 0;
		stream.Write( m_Guid, 0, m_Guid.Length );
		iStartLen += m_Guid.Length;
		
		WriteInt32( stream, m_UncompressSize);
		iStartLen += 4;
		
		WriteInt32( stream, m_BoundingRectangle.Left);
		iStartLen += 4;		
		
		WriteInt32( stream, m_BoundingRectangle.Top);
		iStartLen += 4;	
		
		WriteInt32( stream, m_BoundingRectangle.Right);
		iStartLen += 4;				
		
		WriteInt32( stream, m_BoundingRectangle.Bottom);
		iStartLen += 4;		
		
		WriteInt32( stream, m_MetaFileSize.X);
		iStartLen += 4;		
		
		WriteInt32( stream, m_MetaFileSize.Y);
		iStartLen += 4;				
		
		WriteInt32( stream, m_SizeOfImage);
		iStartLen += 4;		

		stream.WriteByte((byte)m_Compression);
		iStartLen += 1;

		stream.WriteByte((byte)m_FilterType);
		iStartLen += 1;

		stream.Write(m_Image_Data,0,m_Image_Data.Length);
		iStartLen += m_Image_Data.Length;

		m_iLength = iStartLen; 
	}

	/// <summary>
	/// Tries convert record to state
	/// </summary>
	/// <param name="stream"></param>
	public override void WriteContent( System.IO.Stream stream )
	{
		// Reads the layout written by the other overload; lstartpost lets the header size be
		// measured so that only the data part of m_iLength is read afterwards.
		long lstartpost = stream.Position;
		//Read GUID
		stream.Read( m_Guid, 0, 16 );
		
		ReadBlipRecordByte(stream);
		m_UncompressSize = ReadInt32( stream );
		int left, top, right, bottom;
		left = ReadInt32( stream );
		top = ReadInt32( stream );
		right = ReadInt32( stream );
		bottom = ReadInt32( stream );
		m_BoundingRectangle = Rectangle.FromLTRB(left,top,right,bottom);

		int width = ReadInt32(stream);
		int height = ReadInt32(stream);
		m_MetaFileSize = new Point(width,height);

		m_SizeOfImage = ReadInt32(stream); //length 

		m_Compression = (MsoBlipCompression)stream.ReadByte();
		m_FilterType = (MsoBlipFilter)stream.ReadByte();

		// A stream from an earlier parse is closed before being replaced, so reparsing does not
		// leave the old buffer open.
		if ( m_ImageDataStream != null )
		{
			m_ImageDataStream.Close();
		}
	
		m_ImageDataStream = new MemoryStream();
		int iOffset = (int)(stream.Position - lstartpost);
		// After the 50-byte header, an m_iLength of 1050 leaves dataLen = 1000. A negative value,
		// or one larger than what the stream still holds, is rejected before any buffer is
		// allocated.
		int dataLen = m_iLength - iOffset;

		if (dataLen < 0 || dataLen > stream.Length - stream.Position)
		{
			throw new InvalidDataException("Picture record length does not match the available data.");
		}

		MemoryStream tmpData = new MemoryStream(dataLen);
		tmpData.SetLength(dataLen);
		// Reading straight into the buffer leaves tmpData.Position at 0. The next Read therefore
		// copies the stored bytes into m_Image_Data, and the position is then rewound for
		// decompression.
		stream.Read(tmpData.GetBuffer(), 0 , dataLen);
		m_Image_Data = new byte[tmpData.Length];
		tmpData.Read(m_Image_Data,0, (int)tmpData.Length);
		tmpData.Position = 0;

		// Deflate data is inflated in 32 KB blocks until Read returns 0; any other compression
		// value is copied as is.
		if (m_Compression == MsoBlipCompression.msoCompressionDeflate)
		{
			ZlibDataStream d = new ZlibDataStream(tmpData, System.IO.Compression.CompressionMode.Decompress);

			byte[] blockStorage = new byte[32768];
			int iPosition;
		
			while((iPosition = d.Read(blockStorage, 0, blockStorage.Length)) > 0) 
			{
				m_ImageDataStream.Write(blockStorage, 0, iPosition);
			}
		}
		else
		{
			m_ImageDataStream.Write(m_Image_Data, 0, m_Image_Data.Length);
		}

		// Rewinding puts the decoded bytes at the start for LoadImage.
		m_ImageDataStream.Position = 0;
		m_Image = UnitConverter.LoadImage(m_ImageDataStream);
		tmpData.Close();
	}

	private void ReadBlipRecordByte(Stream stream )
	{
	}

	/// <summary>
	/// Converts image to metafile stream.
	/// </summary>
	public static MemoryStream ImageToMetafile(System.Drawing.Image image)
	{
		if (image == null)
		{
			return null;
		}

		// The metafile is recorded into stream using a device context borrowed from a scratch
		// bitmap one pixel larger than the image. The handle is released once the metafile is
		// created, and the drawing then goes through the metafile's own Graphics.
		MemoryStream stream = new MemoryStream();
		int height = image.Height;
		int width = image.Width;

		using (Bitmap bitmap = new Bitmap(width + 1, height + 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				GraphicsUnit unit = GraphicsUnit.Pixel;
				// GetBounds reports the unit its rectangle is in; ToFrameUnit maps that unit to
				// the frame unit the Metafile constructor expects.
				RectangleF bounds = image.GetBounds(ref unit);
				MetafileFrameUnit frameUnit = ToFrameUnit(unit);

				using (Metafile metafile = new Metafile(stream, hdc, bounds, frameUnit))
				{
					graphics.ReleaseHdc(hdc);

					using (Graphics metafileGraphics = Graphics.FromImage(metafile))
					{
						RectangleF destination = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
						metafileGraphics.DrawImage(image, destination);
					}
				}
			}
		}

		stream.Position = 0;
		return stream;
	}

	/// <summary>
	/// World and Pixel both map to Pixel, and Display maps to GdiCompatible; any other GraphicsUnit
	/// falls through to the exception.
	/// </summary>
	private static MetafileFrameUnit ToFrameUnit(GraphicsUnit unit)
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
		}

		throw new Exception("");
	}

	private byte[] ImageToArray(System.IO.Stream stream, int iStartLen )
	{
		MemoryStream compressed = new MemoryStream();

		try 
		{
			// The identifier is a hash of the metafile bytes read from the stream's current
			// position, so the same rendering yields the same Uid. An MD5 result is 16 bytes and
			// fills m_Guid exactly.
			System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			md5.ComputeHash(stream).CopyTo(m_Guid, 0);
		}
		catch ( System.InvalidOperationException )
		{   // fallback: compute identifier by Triple DES MAC
			System.Security.Cryptography.MACTripleDES mac = new System.Security.Cryptography.MACTripleDES();
			mac.ComputeHash(stream).CopyTo(m_Guid, 0);
		}

		// m_UncompressSize records the full metafile length, while m_SizeOfImage below records the
		// compressed length that ends up in m_Image_Data.
		m_UncompressSize = (int)stream.Length;

		ZlibDataStream defInflater = new ZlibDataStream(compressed, System.IO.Compression.CompressionMode.Compress, true);
		int iPos;
		byte[] blockStorage = new byte[32768];

		// Hashing read the stream to its end, so it is rewound before compression reads it again.
		stream.Position = 0;

		long length = stream.Length;

		while((iPos = stream.Read(blockStorage, 0, 32768)) > 0) 
		{
			defInflater.Write(blockStorage, 0, iPos);
		}
		// closing ends the deflate data and writes the Adler-32 trailer
		defInflater.Close();

		compressed.Position = 0;
		// The setter passes 0 here; the four-argument WriteContent later replaces m_iLength with
		// the real written length.
		m_iLength  = iStartLen;
		m_SizeOfImage = (int)compressed.Length; //length 

		byte[] data = new byte[compressed.Length];
		compressed.Position = 0;
		compressed.Read(data, 0, (int)compressed.Length );

		return data;
	}

	/// <summary>
	/// Creates new object which is exact copy of current one.
	/// </summary>
	/// <returns>New <see cref="IClone"/> object which is exact copy of current one.</returns>
	protected override object CloneImpl()
	{
		// The clone gets its own copy of the stored bytes and of the decoded stream, and its
		// m_Image is loaded again from its copied stream rather than shared with the original.
		EscherTypeNone result = ( EscherTypeNone )base.CloneImpl();
		result.m_Image_Data = ArrayCloner.CloneByteArray( m_Image_Data );
		if ( m_ImageDataStream != null )
		{
			result.m_ImageDataStream = UtilityMethods.CloneStream( m_ImageDataStream );
			result.m_ImageDataStream.Position = 0;		
		}
		if ( m_Image != null )
		{
			result.m_Image = UnitConverter.LoadImage(result.m_ImageDataStream);
		}
		return result;
	}

	/// <summary>
	/// Frees resources.
	/// </summary>
	protected override void ReleaseResources()
	{	    
		// Setting the field to null marks the stream as released, and the finalizer checks this to
		// skip Dispose.
		if ( m_ImageDataStream != null )
		{
			m_ImageDataStream.Close();
			m_ImageDataStream = null;
		}
	}

	/// <summary>
	/// Frees all resources and make a final cleanup.
	/// </summary>
	~EscherTypeNone()
	{
		// the destructor runs the base finalizer after this body
		if ( m_ImageDataStream != null )
			Dispose();
	}

	#endregion
}
