/*
 * Parses the header of an in-memory JPEG stream and writes it out as a PDF image stream. The
 * constructor copies every byte into the base PdfStream and then calls ReadHeader. ReadHeader
 * walks the marker segments to collect resolution, pixel size, component count, a flag from marker
 * 238 and chunked marker-226 data. Those results are kept in fields that Save later turns into
 * dictionary entries and an optional compressed copy of the data. Save runs its work once, then
 * disposes the source stream.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class JpegImage : PdfImage
{
	/// <summary>
	/// Reads the whole file into memory, then goes through the byte-array and Stream constructors.
	/// </summary>
	public JpegImage(string path) : this(File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	public JpegImage(Stream imageStream)
	{
		// Display size starts as NaN and componentCount as -1, so a header that never reaches a
		// frame segment leaves these values in place.
		this.displayWidth = (this.displayHeight = float.NaN);
		this.colorTransform = -1;
		this.componentCount = -1;
		this.bitsPerComponent = 1;
		this.defaultNamedAction = PdfNamedAction.b("", 2);
		this.imageId = Guid.Empty;
		this.defaultScale = 100f;
		this.sourceStream = imageStream;
		// The raw bytes are copied into the PDF stream before parsing, so the embedded data is the
		// unchanged file unless Save later replaces it with a compressed copy.
		base.Stream = new PdfStream(TextUtilities.CopyToMemory(imageStream));
		this.ReadHeader();
	}

	public override float PhysicalWidth
	{
		get
		{
			// customWidth holds a resolution from a marker-224 or marker-237 segment; zero,
			// meaning none was found, falls back to PdfUnitConvertor.axeu.
			if (this.customWidth <= 0)
			{
				return PdfUnitConvertor.axeu;
			}
			return this.customWidth;
		}
	}

	public override float PhysicalHeight
	{
		get
		{
			if (this.customHeight <= 0)
			{
				return PdfUnitConvertor.axew;
			}
			return this.customHeight;
		}
	}

	public override int PixelWidth
	{
		get
		{
			// Truncates the float from the frame header; stays 0 if no frame segment was parsed.
			return (int)this.pixelWidthValue;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return (int)this.pixelHeightValue;
		}
	}

	internal override Image Thumbnail
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Maps a marker to 0 for startOfFrameMarkers, 2 for restartMarkers, 1 for otherFrameMarkers
	/// and -1 otherwise. The tables share no values, so the check order does not change the result.
	/// For example, 194 gives 0, 195 gives 1 and 196 gives -1.
	/// </summary>
	private static int ClassifyMarker(int marker)
	{
		for (int i = 0; i < startOfFrameMarkers.Length; i++)
		{
			if (marker == startOfFrameMarkers[i])
			{
				return 0;
			}
		}
		for (int i = 0; i < restartMarkers.Length; i++)
		{
			if (marker == restartMarkers[i])
			{
				return 2;
			}
		}
		for (int i = 0; i < otherFrameMarkers.Length; i++)
		{
			if (marker == otherFrameMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		// Rewinds so parsing starts at the first byte, wherever the earlier copy left the
		// position.
		this.sourceStream.Position = 0L;
		try
		{
			// Any IOException thrown in this block is swallowed by the empty catch below, so a
			// malformed file keeps the fields set before the failure.
			if (this.sourceStream.ReadByte() != 255)
			{
				throw new IOException(PdfNamedAction.b("", 11));
			}
			if (this.sourceStream.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.b("", 11));
			}
			// Only a marker-224 segment met before any other handled marker is read for density;
			// every other marker clears this flag.
			bool firstSegment = true;
			while (true)
			{
				// Scans byte by byte for 255 and skips anything else; reaching end of stream
				// throws.
				int value = this.sourceStream.ReadByte();
				if (value < 0)
				{
					throw new IOException(PdfNamedAction.b("", 11));
				}
				if (value != 255)
				{
					continue;
				}
				int marker = this.sourceStream.ReadByte();
				if (firstSegment && marker == 224)
				{
					firstSegment = false;
					// The length counts its own two bytes, hence the -2 in each skip.
					int length = StreamHelper.ReadUInt16(this.sourceStream);
					if (length < 16)
					{
						StreamHelper.Skip(this.sourceStream, length - 2);
						continue;
					}
					byte[] signature = new byte[jfifSignature.Length];
					int read = this.sourceStream.Read(signature, 0, signature.Length);
					if (read != signature.Length)
					{
						throw new IOException(PdfNamedAction.b("", 11));
					}
					bool isJfif = true;
					for (int i = 0; i < signature.Length; i++)
					{
						if (signature[i] != jfifSignature[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						StreamHelper.Skip(this.sourceStream, length - 2 - signature.Length);
						continue;
					}
					// Two bytes are skipped, then the units byte and two 16-bit densities take 7
					// bytes, which the final skip subtracts. Units 1 are stored as they are. Units
					// 2 are scaled by 2.54 and rounded, so 118 becomes (int)(299.72 + 0.5) = 300.
					// Any other units leave customWidth at 0.
					StreamHelper.Skip(this.sourceStream, 2);
					int units = this.sourceStream.ReadByte();
					int xDensity = StreamHelper.ReadUInt16(this.sourceStream);
					int yDensity = StreamHelper.ReadUInt16(this.sourceStream);
					if (units == 1)
					{
						this.customWidth = xDensity;
						this.customHeight = yDensity;
					}
					else if (units == 2)
					{
						this.customWidth = (int)(xDensity * 2.54f + 0.5f);
						this.customHeight = (int)(yDensity * 2.54f + 0.5f);
					}
					StreamHelper.Skip(this.sourceStream, length - 2 - signature.Length - 7);
				}
				else if (marker == 238)
				{
					// The whole payload is read, so no skip is needed afterwards;
					// hasExtendedHeader is set when its first five bytes match the string ignoring
					// case.
					int length = StreamHelper.ReadUInt16(this.sourceStream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("", 11));
					}
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.sourceStream.ReadByte();
					}
					if (data.Length >= 12)
					{
						string name = Encoding.ASCII.GetString(data, 0, 5);
						if (name.Equals(PdfNamedAction.b("", 11), StringComparison.CurrentCultureIgnoreCase))
						{
							this.hasExtendedHeader = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = StreamHelper.ReadUInt16(this.sourceStream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("", 11));
					}
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.sourceStream.ReadByte();
					}
					// Bytes 12 and 13 give a 1-based chunk sequence and count, each clamped to at
					// least 1. The array is sized from the first chunk seen. Later chunks whose
					// sequence exceeds that size are dropped, and a repeated sequence overwrites
					// the earlier chunk. For example, sequence 2 of 3 fills slot 1.
					if (data.Length >= 14)
					{
						string name = Encoding.ASCII.GetString(data, 0, 11);
						if (name.Equals(PdfNamedAction.b("", 11)))
						{
							int sequence = data[12] & 255;
							int count = data[13] & 255;
							if (sequence < 1)
							{
								sequence = 1;
							}
							if (count < 1)
							{
								count = 1;
							}
							if (this.scanSegments == null)
							{
								this.scanSegments = new byte[count][];
							}
							if (sequence <= this.scanSegments.Length)
							{
								this.scanSegments[sequence - 1] = data;
							}
						}
					}
				}
				else if (marker == 237)
				{
					int length = StreamHelper.ReadUInt16(this.sourceStream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("", 11));
					}
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.sourceStream.ReadByte();
					}
					// Searches for photoshopSignature. If it is not found, offset ends at length,
					// and the check after the loop skips the segment.
					int offset = 0;
					while (offset < length - photoshopSignature.Length)
					{
						bool found = true;
						for (int i = 0; i < photoshopSignature.Length; i++)
						{
							if (data[offset + i] != photoshopSignature[i])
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
					offset += photoshopSignature.Length;
					if (offset >= length - photoshopSignature.Length)
					{
						continue;
					}
					// The name-length byte plus the name is padded to an even size: length 0
					// advances 2, length 5 advances 6.
					byte nameLength = data[offset];
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					offset += nameLength;
					// 18 bytes are needed: a 4-byte size, then four fields spaced 4 bytes apart,
					// of which only the first 2 bytes of each are read.
					if (offset + 18 > length)
					{
						continue;
					}
					int resourceSize = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
					if (resourceSize != 16)
					{
						continue;
					}
					offset += 4;
					int horizontalResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int horizontalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int verticalResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int verticalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					if (horizontalUnit == 1 || horizontalUnit == 2)
					{
						if (horizontalUnit == 2)
						{
							horizontalResolution = (int)(horizontalResolution * 2.54f + 0.5f);
						}
						// Filled only while still 0, so a non-zero value from an earlier
						// marker-224 segment wins; a marker-224 segment read later still
						// overwrites this.
						if (this.customWidth == 0)
						{
							this.customWidth = horizontalResolution;
						}
					}
					if (verticalUnit == 1 || verticalUnit == 2)
					{
						if (verticalUnit == 2)
						{
							verticalResolution = (int)(verticalResolution * 2.54f + 0.5f);
						}
						if (this.customHeight == 0)
						{
							this.customHeight = verticalResolution;
						}
					}
				}
				else
				{
					firstSegment = false;
					int markerType = ClassifyMarker(marker);
					if (markerType == 0)
					{
						// The precision byte must be 8. Height is read before width, then the
						// component count; the break ends the scan at the first frame segment.
						StreamHelper.Skip(this.sourceStream, 2);
						if (this.sourceStream.ReadByte() != 8)
						{
							throw new IOException(PdfNamedAction.b("", 11));
						}
						this.pixelHeightValue = StreamHelper.ReadUInt16(this.sourceStream);
						this.pixelWidthValue = StreamHelper.ReadUInt16(this.sourceStream);
						this.componentCount = this.sourceStream.ReadByte();
						this.bitsPerComponent = 8;
						break;
					}
					if (markerType == 1)
					{
						throw new IOException(PdfNamedAction.b("", 11));
					}
					// Markers classed as 2 carry no length field, so only unclassified markers
					// (-1) skip a length-prefixed payload.
					if (markerType != 2)
					{
						StreamHelper.Skip(this.sourceStream, StreamHelper.ReadUInt16(this.sourceStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		this.originalWidth = this.Width;
		this.originalHeight = this.Height;
		// If any chunk is missing, all chunks are discarded. Each chunk loses its 14-byte header
		// and the rest are joined in sequence order: chunks of 100 and 50 bytes give 86 + 36 = 122
		// bytes.
		if (this.scanSegments == null)
		{
			return;
		}
		int totalLength = 0;
		for (int i = 0; i < this.scanSegments.Length; i++)
		{
			if (this.scanSegments[i] == null)
			{
				this.scanSegments = null;
				return;
			}
			totalLength += this.scanSegments[i].Length - 14;
		}
		byte[] profile = new byte[totalLength];
		int position = 0;
		for (int i = 0; i < this.scanSegments.Length; i++)
		{
			Array.Copy(this.scanSegments[i], 14, profile, position, this.scanSegments[i].Length - 14);
			position += this.scanSegments[i].Length - 14;
		}
		try
		{
			// On failure decodedImage stays null, and Save falls back to choosing entries from
			// componentCount.
			DecodedImageData value = DecodedImageData.anvp(profile, this.componentCount);
			this.decodedImage = value;
		}
		catch
		{
		}
		this.scanSegments = null;
	}

	/// <summary>
	/// Runs once, guarded by isSaved. The colour entry is chosen from componentCount: 1, 3, or
	/// anything else, including -1. When decoded data exists, it is compressed into a separate
	/// stream that the colour array references instead.
	/// </summary>
	internal override void Save()
	{
		if (this.isSaved)
		{
			return;
		}
		base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
		base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
		base.Stream.kjb(PdfNamedAction.b("", 14), new PdfNumber(this.Width));
		base.Stream.kjb(PdfNamedAction.b("", 14), new PdfNumber(this.Height));
		base.Stream.kjb(PdfNamedAction.b("", 14), new PdfNumber(this.bitsPerComponent));
		if (this.decodedImage == null)
		{
			switch (this.componentCount)
			{
			case 1:
				base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			case 3:
				base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			default:
				base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			}
		}
		else
		{
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName2(PdfNamedAction.b("", 14)));
			byte[] profileData = StreamHelper.Compress(this.decodedImage.anvq());
			PdfStream profileStream = new PdfStream();
			profileStream.SetBytes(profileData);
			switch (this.componentCount)
			{
			case 1:
				profileStream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			case 3:
				profileStream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			default:
				profileStream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
				break;
			}
			profileStream.kjb(PdfNamedAction.b("", 14), new PdfNumber(profileData.Length));
			profileStream.kjb(PdfNamedAction.b("", 14), new PdfNumber(this.decodedImage.anvp()));
			profileStream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
			profileStream.SetIsEmpty(false);
			colorSpace.Add(new PdfReference(profileStream));
			base.Stream.kjb(PdfNamedAction.b("", 14), new PdfReference(colorSpace));
		}
		// Adds four 1,0 pairs only for marker-238 files with four components.
		if (this.hasExtendedHeader && this.componentCount == 4)
		{
			base.Stream.kjb(PdfNamedAction.b("", 14), new PdfArray(new int[]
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
		// The compressed copy replaces the data only if it is strictly smaller; otherwise the data
		// stays as read and a single name entry is written instead of the two-name array.
		byte[] compressed = StreamHelper.Compress(base.Stream.GetBytes());
		if (compressed.Length >= base.Stream.GetBytes().Length)
		{
			base.Stream.kjb(PdfNamedAction.b("", 14), new PdfName2(PdfNamedAction.b("", 14)));
		}
		else
		{
			base.Stream.SetBytes(compressed);
			PdfArray filters = new PdfArray();
			filters.Add(new PdfObject2[]
			{
				new PdfName2(PdfNamedAction.b("", 14)),
				new PdfName2(PdfNamedAction.b("", 14))
			});
			base.Stream.kjb(PdfNamedAction.b("", 14), filters);
		}
		base.Stream.SetIsEmpty(false);
		this.isSaved = true;
		// Disposes the source stream, so ReadHeader cannot run again on this instance.
		this.ReleaseSource();
	}

	internal override void Save(int index)
	{
		// The index is ignored.
		this.Save();
	}

	private void ReleaseSource()
	{
		// The null checks make a second call do nothing.
		if (this.sourceStream != null)
		{
			this.sourceStream.Dispose();
			this.sourceStream = null;
		}
		if (this.decodedImage != null)
		{
			this.decodedImage = null;
		}
	}

	private Stream sourceStream;

	private bool hasExtendedHeader;

	private float displayWidth;

	private float displayHeight;

	private float originalWidth;

	private float originalHeight;

	private float pixelWidthValue;

	private float pixelHeightValue;

	private int colorTransform;

	private int componentCount;

	private int bitsPerComponent;

	private static object boxedZero = 0L;

	private string defaultNamedAction;

	private Guid imageId;

	private float customWidth;

	private float customHeight;

	private DecodedImageData decodedImage;

	private float defaultScale;

	private static int[] startOfFrameMarkers = new int[] { 192, 193, 194 };

	private static int[] otherFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };

	private static int[] restartMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };

	private static byte[] jfifSignature = new byte[] { 74, 70, 73, 70, 0 };

	private static byte[] photoshopSignature = new byte[] { 56, 66, 73, 77, 3, 237 };

	/// <summary>
	/// Holds chunks only during ReadHeader; set back to null before it returns on every path that
	/// reaches the chunk handling.
	/// </summary>
	private byte[][] scanSegments;

	private bool isSaved;
}
