/*
 * Reads the header of a JPEG byte stream to find its pixel size, component count and resolution,
 * then writes those values as entries on a PdfStream that wraps the same bytes. The constructor
 * builds the PdfStream from the source stream and then calls ReadHeader. ReadHeader walks the
 * marker segments from the start of the stream, collecting resolution from two kinds of segment, a
 * CMYK inversion flag and ICC profile chunks, and stops at the first baseline frame header. Save
 * turns the collected fields into dictionary entries, attaches a profile stream when one was
 * assembled, and disposes the source stream, so its body runs only once.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class JpegImage : PdfImage
{
	private static object defaultTag = 0L;

	private static int[] baselineFrameMarkers = new int[] { 192, 193, 194 };

	private static int[] unsupportedFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };

	private static int[] standaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };

	private static byte[] jfifSignature = new byte[] { 74, 70, 73, 70, 0 };

	private static byte[] resolutionInfoSignature = new byte[] { 56, 66, 73, 77, 3, 237 };

	private Stream sourceStream;

	/// <summary>
	/// Set when the segment marked 238 carries the matching tag; Save uses it only for
	/// four-component images.
	/// </summary>
	private bool invertCmyk;

	private float physicalWidth;

	private float physicalHeight;

	/// <summary>
	/// Copies of the truncated integer size taken right after parsing; they stay 0 when no baseline
	/// frame header was reached.
	/// </summary>
	private float parsedWidth;

	private float parsedHeight;

	private float width;

	private float height;

	private int colorTransform;

	/// <summary>
	/// Stays -1 when no frame header was read, which sends Save down its default colour branch.
	/// </summary>
	private int componentCount;

	private int bitsPerComponent;

	private string imageName;

	private Guid imageId;

	private int horizontalDpi;

	private int verticalDpi;

	private JpegData jpegData;

	private float quality;

	/// <summary>
	/// Temporary holder for profile chunks indexed by their 1-based chunk number. ReadHeader clears
	/// it to null once the chunks are joined or found incomplete.
	/// </summary>
	private byte[][] iccProfileChunks;

	private bool isSaved;

	/// <summary>
	/// Loads the whole file into memory, so the MemoryStream overload does the rest.
	/// </summary>
	public JpegImage(string path) : this(File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// The defaults hold until ReadHeader finds a frame header: bitsPerComponent is 1 and
	/// componentCount is -1. ReadHeader sets Position, so the stream must be seekable.
	/// </summary>
	public JpegImage(Stream stream)
	{
		this.physicalWidth = float.NaN;
		this.physicalHeight = float.NaN;
		this.colorTransform = -1;
		this.componentCount = -1;
		this.bitsPerComponent = 1;
		this.imageName = PdfNamedAction.b("", 17);
		this.imageId = Guid.Empty;
		this.quality = 100f;
		this.sourceStream = stream;
		this.Stream = new PdfStream(StreamFactory.pfa(stream));
		this.ReadHeader();
	}

	public override float HorizontalResolution
	{
		get
		{
			// A missing or zero density from both resolution sources falls back to
			// PdfUnitConvertor.clq.
			if (this.horizontalDpi <= 0)
			{
				return PdfUnitConvertor.clq;
			}
			return (float)this.horizontalDpi;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			if (this.verticalDpi <= 0)
			{
				return PdfUnitConvertor.cls;
			}
			return (float)this.verticalDpi;
		}
	}

	public override int Width
	{
		get
		{
			// Truncates the parsed float size toward zero.
			return (int)this.width;
		}
	}

	public override int Height
	{
		get
		{
			return (int)this.height;
		}
	}

	internal override Image ThumbnailImage
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Baseline frame markers are checked first and map to 0, standalone markers to 2, unsupported
	/// frame markers to 1, and anything else to -1, which means a segment with a length field.
	/// </summary>
	private static int GetMarkerKind(int marker)
	{
		for (int i = 0; i < JpegImage.baselineFrameMarkers.Length; i++)
		{
			if (marker == JpegImage.baselineFrameMarkers[i])
			{
				return 0;
			}
		}
		for (int i = 0; i < JpegImage.standaloneMarkers.Length; i++)
		{
			if (marker == JpegImage.standaloneMarkers[i])
			{
				return 2;
			}
		}
		for (int i = 0; i < JpegImage.unsupportedFrameMarkers.Length; i++)
		{
			if (marker == JpegImage.unsupportedFrameMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		// Parsing always restarts at offset 0, even though the constructor has already handed the
		// stream to StreamFactory.pfa.
		this.sourceStream.Position = 0L;
		try
		{
			if (this.sourceStream.ReadByte() != 255)
			{
				throw new IOException("Reading from the stream failed: Unexpected end of stream.");
			}
			if (this.sourceStream.ReadByte() != 216)
			{
				throw new IOException("Reading from the stream failed: Unexpected end of stream.");
			}
			bool expectJfif = true;
			// Bytes other than 255 are skipped one at a time until a marker prefix is found. Any
			// exception, including the IOExceptions thrown here, is swallowed by the outer catch
			// and keeps whatever fields were set so far.
			for (;;)
			{
				int value = this.sourceStream.ReadByte();
				if (value < 0)
				{
					throw new IOException("Reading from the stream failed: Unexpected end of stream.");
				}
				if (value != 255)
				{
					continue;
				}
				int marker = this.sourceStream.ReadByte();
				// This segment is read only while expectJfif holds. The flag is cleared by the
				// first segment of any kind other than 238, 226 or 237.
				if (expectJfif && marker == 224)
				{
					expectJfif = false;
					int length = ByteCodec.akrn(this.sourceStream);
					// The length includes its own two bytes, so length - 2 bytes remain to be
					// skipped.
					if (length < 16)
					{
						ByteCodec.akrt(this.sourceStream, length - 2);
						continue;
					}
					byte[] signature = new byte[JpegImage.jfifSignature.Length];
					int read = this.sourceStream.Read(signature, 0, signature.Length);
					if (read != signature.Length)
					{
						throw new IOException("Reading from the stream failed: Unexpected end of stream.");
					}
					bool isJfif = true;
					for (int i = 0; i < signature.Length; i++)
					{
						if (signature[i] != JpegImage.jfifSignature[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						ByteCodec.akrt(this.sourceStream, length - 2 - signature.Length);
						continue;
					}
					// Skips two bytes, then reads a unit byte and two density values. Unit 1 is
					// used as is, and unit 2 is converted with the 2.54 factor.
					ByteCodec.akrt(this.sourceStream, 2);
					int units = this.sourceStream.ReadByte();
					int densityX = ByteCodec.akrn(this.sourceStream);
					int densityY = ByteCodec.akrn(this.sourceStream);
					if (units == 1)
					{
						this.horizontalDpi = densityX;
						this.verticalDpi = densityY;
					}
					else if (units == 2)
					{
						// Rounds to the nearest integer; for example, a density of 118 gives 118 ×
						// 2.54 + 0.5 = 300.22, which becomes 300.
						this.horizontalDpi = (int)((float)densityX * 2.54f + 0.5f);
						this.verticalDpi = (int)((float)densityY * 2.54f + 0.5f);
					}
					// Seven bytes were consumed after the skip, the unit byte and the two density
					// values. With length 16, this leaves 16 - 2 - 5 - 7 = 2 bytes to skip.
					ByteCodec.akrt(this.sourceStream, length - 2 - signature.Length - 7);
					continue;
				}
				if (marker == 238)
				{
					int length = ByteCodec.akrn(this.sourceStream) - 2;
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)this.sourceStream.ReadByte();
					}
					if (segment.Length >= 12)
					{
						string tag = Encoding.ASCII.GetString(segment, 0, 5);
						// The first five bytes are compared without regard to case, and only when
						// the segment holds at least 12 bytes.
						if (tag.Equals(PdfNamedAction.b("", 4), StringComparison.CurrentCultureIgnoreCase))
						{
							this.invertCmyk = true;
						}
					}
					continue;
				}
				if (marker == 226)
				{
					int length = ByteCodec.akrn(this.sourceStream) - 2;
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)this.sourceStream.ReadByte();
					}
					if (segment.Length >= 14)
					{
						string tag = Encoding.ASCII.GetString(segment, 0, 11);
						if (tag.Equals(PdfNamedAction.b("", 4)))
						{
							// Bytes 12 and 13 hold the 1-based chunk index and the total count,
							// and both are raised to at least 1. The array is sized by the first
							// accepted chunk's count, and a repeated index overwrites the earlier
							// chunk.
							int chunkIndex = segment[12] & 255;
							int chunkCount = segment[13] & 255;
							if (chunkIndex < 1)
							{
								chunkIndex = 1;
							}
							if (chunkCount < 1)
							{
								chunkCount = 1;
							}
							if (this.iccProfileChunks == null)
							{
								this.iccProfileChunks = new byte[chunkCount][];
							}
							this.iccProfileChunks[chunkIndex - 1] = segment;
						}
					}
					continue;
				}
				if (marker == 237)
				{
					int length = ByteCodec.akrn(this.sourceStream) - 2;
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)this.sourceStream.ReadByte();
					}
					int offset = 0;
					// If the signature is never found, the loop ends with offset at length - 6.
					// Adding 6 then satisfies the check below, so the segment is skipped.
					while (offset < length - JpegImage.resolutionInfoSignature.Length)
					{
						bool found = true;
						for (int i = 0; i < JpegImage.resolutionInfoSignature.Length; i++)
						{
							if (segment[offset + i] != JpegImage.resolutionInfoSignature[i])
							{
								found = false;
								break;
							}
						}
						if (found)
						{
							break;
						}
						offset++;
					}
					offset += JpegImage.resolutionInfoSignature.Length;
					if (offset >= length - JpegImage.resolutionInfoSignature.Length)
					{
						continue;
					}
					byte nameLength = segment[offset];
					// The name field is its length byte plus the name, padded to an even size; for
					// example, a length byte of 0 skips 2 bytes and a length byte of 4 skips 6.
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					offset += nameLength;
					// Reads a big-endian 32-bit block size; only a 16-byte block is parsed
					// further.
					int blockSize = (segment[offset] << 24) + (segment[offset + 1] << 16) + (segment[offset + 2] << 8) + segment[offset + 3];
					if (blockSize != 16)
					{
						continue;
					}
					offset += 4;
					// Each 16-bit value is followed by two bytes that are skipped, giving the
					// horizontal resolution, its unit, the vertical resolution and its unit.
					int resolutionX = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int unitX = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int resolutionY = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int unitY = (segment[offset] << 8) + (segment[offset + 1] & 255);
					if (unitX == 1 || unitX == 2)
					{
						if (unitX == 2)
						{
							resolutionX = (int)((float)resolutionX * 2.54f + 0.5f);
						}
						// A value already set by the earlier density segment is kept when it
						// differs; the new value is written only over 0 or an equal value.
						if (this.horizontalDpi == 0 || this.horizontalDpi == resolutionX)
						{
							this.horizontalDpi = resolutionX;
						}
					}
					if (unitY == 1 || unitY == 2)
					{
						if (unitY == 2)
						{
							resolutionY = (int)((float)resolutionY * 2.54f + 0.5f);
						}
						if (this.verticalDpi == 0 || this.verticalDpi == resolutionY)
						{
							this.verticalDpi = resolutionY;
						}
					}
					continue;
				}
				expectJfif = false;
				int kind = JpegImage.GetMarkerKind(marker);
				if (kind == 0)
				{
					// Skips the segment length, requires a precision byte of 8, then reads height
					// before width. Reaching this header ends the scan.
					ByteCodec.akrt(this.sourceStream, 2);
					if (this.sourceStream.ReadByte() != 8)
					{
						throw new IOException("Reading from the stream failed: Unexpected end of stream.");
					}
					this.height = ByteCodec.akrn(this.sourceStream);
					this.width = ByteCodec.akrn(this.sourceStream);
					this.componentCount = this.sourceStream.ReadByte();
					this.bitsPerComponent = 8;
					break;
				}
				// Unsupported frame types end the scan through the catch, leaving width, height
				// and componentCount at their defaults.
				if (kind == 1)
				{
					throw new IOException("Reading from the stream failed: Unexpected end of stream.");
				}
				// Standalone markers have no length field, so nothing is skipped for them.
				if (kind != 2)
				{
					ByteCodec.akrt(this.sourceStream, ByteCodec.akrn(this.sourceStream) - 2);
				}
			}
		}
		catch (Exception)
		{
		}
		this.parsedWidth = this.Width;
		this.parsedHeight = this.Height;
		if (this.iccProfileChunks == null)
		{
			return;
		}
		// Each stored chunk still carries its 14-byte header, which is left out of both the total
		// length and the copy. A single missing chunk discards the whole profile.
		int totalLength = 0;
		for (int i = 0; i < this.iccProfileChunks.Length; i++)
		{
			if (this.iccProfileChunks[i] == null)
			{
				this.iccProfileChunks = null;
				return;
			}
			totalLength += this.iccProfileChunks[i].Length - 14;
		}
		byte[] profile = new byte[totalLength];
		int position = 0;
		for (int i = 0; i < this.iccProfileChunks.Length; i++)
		{
			Array.Copy(this.iccProfileChunks[i], 14, profile, position, this.iccProfileChunks[i].Length - 14);
			position += this.iccProfileChunks[i].Length - 14;
		}
		try
		{
			// A profile that JpegData.amhs rejects is ignored, and the image is then saved with a
			// plain colour-space name instead.
			this.jpegData = JpegData.amhs(profile, this.componentCount);
		}
		catch
		{
		}
		this.iccProfileChunks = null;
	}

	internal override void Save()
	{
		// ReleaseResources disposes the source stream at the end, so a second call must return
		// early.
		if (this.isSaved)
		{
			return;
		}
		this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
		this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
		this.Stream.joo(PdfNamedAction.b("", 6), new PdfNumber(this.Width));
		this.Stream.joo(PdfNamedAction.b("", 6), new PdfNumber(this.Height));
		this.Stream.joo(PdfNamedAction.b("", 6), new PdfNumber(this.bitsPerComponent));
		if (this.jpegData != null)
		{
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new ActionName(PdfNamedAction.b("", 6)));
			// The profile stream's data is the output of ByteCodec.akrs applied to the bytes from
			// jpegData.amhs(). The profile stream's own entries depend on componentCount, with 1,
			// 3 and all other values each getting a different name.
			byte[] profileData = ByteCodec.akrs(this.jpegData.amhs());
			PdfStream profileStream = new PdfStream();
			profileStream.sgc(profileData);
			switch (this.componentCount)
			{
			case 1:
				profileStream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			case 3:
				profileStream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			default:
				profileStream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			}
			profileStream.joo(PdfNamedAction.b("", 6), new PdfNumber(profileData.Length));
			profileStream.joo(PdfNamedAction.b("", 6), new PdfNumber(this.jpegData.amht()));
			profileStream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
			profileStream.sga(false);
			colorSpace.Add(new PdfReference(profileStream));
			this.Stream.joo(PdfNamedAction.b("", 6), new PdfReference(colorSpace));
		}
		else
		{
			switch (this.componentCount)
			{
			case 1:
				this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			case 3:
				this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			default:
				this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
				break;
			}
		}
		if (this.invertCmyk && this.componentCount == 4)
		{
			// Written only for four-component images flagged by the 238 segment; the array pairs 1
			// and 0 for each of the four components.
			this.Stream.joo(PdfNamedAction.b("", 6), new PdfArray(new int[]
			{
				1,
				0,
				1,
				0,
				1,
				0,
				1,
				0
			}));
		}
		byte[] compressed = ByteCodec.akrs(this.Stream.sgb());
		// The output of ByteCodec.akrs replaces the stream data only when it is shorter. Otherwise
		// the data is left as it is and a single name entry is written instead of the two-entry
		// array.
		if (compressed.Length >= this.Stream.sgb().Length)
		{
			this.Stream.joo(PdfNamedAction.b("", 6), new ActionName(PdfNamedAction.b("", 6)));
		}
		else
		{
			this.Stream.sgc(compressed);
			PdfArray filters = new PdfArray();
			filters.Add(new ObjectValue[]
			{
				new ActionName(PdfNamedAction.b("", 6)),
				new ActionName(PdfNamedAction.b("", 6))
			});
			this.Stream.joo(PdfNamedAction.b("", 6), filters);
		}
		this.Stream.sga(false);
		this.isSaved = true;
		this.ReleaseResources();
	}

	internal override void Save(int value)
	{
		// The argument is ignored; both overloads do the same work.
		this.Save();
	}

	/// <summary>
	/// Called only at the end of Save; afterwards the header can no longer be re-read from the
	/// source stream.
	/// </summary>
	private void ReleaseResources()
	{
		if (this.sourceStream != null)
		{
			this.sourceStream.Dispose();
			this.sourceStream = null;
		}
		if (this.jpegData != null)
		{
			this.jpegData = null;
		}
	}
}
