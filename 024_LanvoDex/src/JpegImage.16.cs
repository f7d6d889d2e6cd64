/*
 * Reads a JPEG's header bytes to learn its pixel size, component count, resolution and embedded
 * color profile, then writes the untouched JPEG bytes as a PDF image stream. The constructor
 * copies the whole input into Stream and calls ParseHeader, which walks marker segments from the
 * source stream until the first start-of-frame segment. ParseHeader fills fields that Save later
 * turns into stream properties and an optional profile-based color space. Save runs once, guarded
 * by isSaved, then disposes the source stream and drops the decoded profile, so it must come after
 * parsing and cannot be repeated.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class JpegImage : PdfImage
{
	public override float HorizontalResolution
	{
		// Uses the density parsed from the header when one was found, and otherwise falls back to
		// the converter's default horizontal DPI.
		get
		{
			if (physicalWidth > 0)
			{
				return physicalWidth;
			}
			return PdfUnitConvertor.HorizontalDpi;
		}
	}

	public override float VerticalResolution
	{
		// Same rule as HorizontalResolution, using the parsed vertical density or the default
		// vertical DPI.
		get
		{
			if (physicalHeight > 0)
			{
				return physicalHeight;
			}
			return PdfUnitConvertor.VerticalDpi;
		}
	}

	public override int ImageWidth
	{
		get
		{
			return (int)width;
		}
	}

	public override int ImageHeight
	{
		get
		{
			return (int)height;
		}
	}

	internal override Image InternalImage
	{
		// No System.Drawing image is kept, because the JPEG bytes are passed through to the PDF as
		// they are.
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Loads the whole file into memory first, so the stream constructor always receives a seekable
	/// MemoryStream.
	/// </summary>
	public JpegImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data)
		: this((Stream)new MemoryStream(data))
	{
	}

	/// <summary>
	/// The fields start at neutral values (no frame found yet, one-bit depth, 100 percent scale)
	/// and keep them if parsing stops early. The stream must support seeking, because ParseHeader
	/// rewinds it outside its try block.
	/// </summary>
	public JpegImage(Stream stream)
	{
		displayWidth = float.NaN;
		displayHeight = float.NaN;
		imageObjectIndex = -1;
		colorType = -1;
		bitDepth = 1;
		resourceName = PdfNamedAction.GetString("", 5);
		objectGuid = Guid.Empty;
		scale = 100f;
		sourceStream = stream;
		Stream = new ImageStream(StreamUtils.ToByteArray(stream));
		ParseHeader();
	}

	/// <summary>
	/// The lists are checked in a fixed order: start-of-frame values give 0, restart values give 2
	/// and differential-frame values give 1. Any other value gives -1, which the caller treats as a
	/// segment with a length field to skip.
	/// </summary>
	private static int GetMarkerType(int marker)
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
		for (int i = 0; i < differentialFrameMarkers.Length; i++)
		{
			if (marker == differentialFrameMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ParseHeader()
	{
		sourceStream.Position = 0L;
		try
		{
			// The first two bytes must be 255 then 216, or parsing stops with no size read.
			if (sourceStream.ReadByte() != 255 || sourceStream.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.GetString("", 3));
			}
			// Only the first marker segment may supply density as a 224 segment; any marker that
			// reaches the final else branch clears this, but 238, 226 and 237 segments do not.
			bool firstMarker = true;
			while (true)
			{
				int value = sourceStream.ReadByte();
				if (value < 0)
				{
					throw new IOException(PdfNamedAction.GetString("", 3));
				}
				// Bytes between markers are skipped one at a time until the next 255 prefix.
				if (value != 255)
				{
					continue;
				}
				int marker = sourceStream.ReadByte();
				if (firstMarker && marker == 224)
				{
					firstMarker = false;
					// The segment length counts its own two bytes, which is why every skip below
					// subtracts 2.
					int length = StreamSeeker.ReadUInt16(sourceStream);
					if (length < 16)
					{
						StreamSeeker.Skip(sourceStream, length - 2);
						continue;
					}
					byte[] header = new byte[jfifHeader.Length];
					int read = sourceStream.Read(header, 0, header.Length);
					if (read != header.Length)
					{
						throw new IOException(PdfNamedAction.GetString("", 3));
					}
					bool isJfif = true;
					for (int i = 0; i < header.Length; i++)
					{
						if (header[i] != jfifHeader[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						StreamSeeker.Skip(sourceStream, length - 2 - header.Length);
						continue;
					}
					// After the five header bytes, two bytes are skipped, then one units byte and
					// two 16-bit densities follow, seven bytes in all, which the final skip
					// accounts for.
					StreamSeeker.Skip(sourceStream, 2);
					int units = sourceStream.ReadByte();
					int xDensity = StreamSeeker.ReadUInt16(sourceStream);
					int yDensity = StreamSeeker.ReadUInt16(sourceStream);
					if (units == 1)
					{
						physicalWidth = xDensity;
						physicalHeight = yDensity;
					}
					else if (units == 2)
					{
						// Density in units 2 is multiplied by 2.54 and rounded, e.g. 118 becomes
						// 118 × 2.54 + 0.5 = 300.22, truncated to 300.
						physicalWidth = (int)(xDensity * 2.54f + 0.5f);
						physicalHeight = (int)(yDensity * 2.54f + 0.5f);
					}
					StreamSeeker.Skip(sourceStream, length - 2 - header.Length - 7);
				}
				else if (marker == 238)
				{
					int length = StreamSeeker.ReadUInt16(sourceStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)sourceStream.ReadByte();
					}
					// Only segments of at least 12 bytes are tested, and only their first five
					// bytes are compared, ignoring case.
					if (data.Length >= 12)
					{
						string tag = Encoding.ASCII.GetString(data, 0, 5);
						if (tag.Equals(PdfNamedAction.GetString("", 3), StringComparison.CurrentCultureIgnoreCase))
						{
							isEncoded = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = StreamSeeker.ReadUInt16(sourceStream) - 2;
					byte[] chunk = new byte[length];
					for (int i = 0; i < length; i++)
					{
						chunk[i] = (byte)sourceStream.ReadByte();
					}
					// Each chunk carries an 11-byte tag, a sequence number at byte 12 and a total
					// count at byte 13, and its payload starts at byte 14. Values below 1 are
					// raised to 1.
					if (chunk.Length >= 14)
					{
						string tag = Encoding.ASCII.GetString(chunk, 0, 11);
						if (tag.Equals(PdfNamedAction.GetString("", 3)))
						{
							int sequence = chunk[12] & 255;
							int count = chunk[13] & 255;
							if (sequence < 1)
							{
								sequence = 1;
							}
							if (count < 1)
							{
								count = 1;
							}
							// The first matching chunk fixes the array size from its count. Later
							// chunks whose sequence exceeds that size are dropped, and a repeated
							// sequence overwrites the earlier chunk.
							if (dataChunks == null)
							{
								dataChunks = new byte[count][];
							}
							if (sequence > dataChunks.Length)
							{
								continue;
							}
							dataChunks[sequence - 1] = chunk;
						}
					}
				}
				else if (marker == 237)
				{
					int length = StreamSeeker.ReadUInt16(sourceStream) - 2;
					byte[] block = new byte[length];
					for (int i = 0; i < length; i++)
					{
						block[i] = (byte)sourceStream.ReadByte();
					}
					int offset = 0;
					// Scans byte by byte for photoshopHeader. If it is never found, offset ends at
					// length minus the header size, so the check after the skip abandons the
					// segment.
					while (offset < length - photoshopHeader.Length)
					{
						bool found = true;
						for (int i = 0; i < photoshopHeader.Length; i++)
						{
							if (block[offset + i] != photoshopHeader[i])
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
					offset += photoshopHeader.Length;
					if (offset >= length - photoshopHeader.Length)
					{
						continue;
					}
					// The name length byte plus one is padded to an even number, e.g. 0 becomes 2
					// and 3 becomes 4.
					byte nameLength = block[offset];
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					offset += nameLength;
					if (offset + 18 > length)
					{
						continue;
					}
					// A big-endian 32-bit size must equal 16, which holds the four values read
					// below.
					int size = (block[offset] << 24) + (block[offset + 1] << 16) + (block[offset + 2] << 8) + block[offset + 3];
					if (size != 16)
					{
						continue;
					}
					offset += 4;
					// Each value is read from the first two bytes of a four-byte field, hence the
					// stride of 4.
					int horizontal = (block[offset] << 8) + (block[offset + 1] & 255);
					offset += 4;
					int horizontalUnit = (block[offset] << 8) + (block[offset + 1] & 255);
					offset += 4;
					int vertical = (block[offset] << 8) + (block[offset + 1] & 255);
					offset += 4;
					int verticalUnit = (block[offset] << 8) + (block[offset + 1] & 255);
					if (horizontalUnit == 1 || horizontalUnit == 2)
					{
						if (horizontalUnit == 2)
						{
							horizontal = (int)(horizontal * 2.54f + 0.5f);
						}
						// Values from this segment are used only when no density was set yet, so
						// density read earlier from a 224 segment wins.
						if (physicalWidth == 0)
						{
							physicalWidth = horizontal;
						}
					}
					if (verticalUnit == 1 || verticalUnit == 2)
					{
						if (verticalUnit == 2)
						{
							vertical = (int)(vertical * 2.54f + 0.5f);
						}
						if (physicalHeight == 0)
						{
							physicalHeight = vertical;
						}
					}
				}
				else
				{
					firstMarker = false;
					int markerType = GetMarkerType(marker);
					if (markerType == 0)
					{
						// Skips the segment length, then requires a sample precision of 8. Height
						// is stored before width, and the next byte, the component count, becomes
						// colorType.
						StreamSeeker.Skip(sourceStream, 2);
						if (sourceStream.ReadByte() != 8)
						{
							throw new IOException(PdfNamedAction.GetString("", 3));
						}
						height = StreamSeeker.ReadUInt16(sourceStream);
						width = StreamSeeker.ReadUInt16(sourceStream);
						colorType = sourceStream.ReadByte();
						bitDepth = 8;
						break;
					}
					if (markerType == 1)
					{
						// Differential frames are rejected by throwing, which the catch below
						// turns into an early stop with no size read.
						throw new IOException(PdfNamedAction.GetString("", 3));
					}
					// Restart-type markers have no length field, so scanning continues straight
					// after them.
					if (markerType != 2)
					{
						StreamSeeker.Skip(sourceStream, StreamSeeker.ReadUInt16(sourceStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		savedWidth = Width;
		savedHeight = Height;
		// Profile assembly runs only when chunks were collected, and it is abandoned if any
		// sequence slot is still empty.
		if (dataChunks == null)
		{
			return;
		}
		int totalLength = 0;
		for (int i = 0; i < dataChunks.Length; i++)
		{
			if (dataChunks[i] == null)
			{
				dataChunks = null;
				return;
			}
			// Concatenates each chunk's payload after its 14-byte prefix, e.g. chunks of 100 and
			// 60 bytes give 86 + 46 = 132 bytes.
			totalLength += dataChunks[i].Length - 14;
		}
		byte[] profile = new byte[totalLength];
		int position = 0;
		for (int i = 0; i < dataChunks.Length; i++)
		{
			Array.Copy(dataChunks[i], 14, profile, position, dataChunks[i].Length - 14);
			position += dataChunks[i].Length - 14;
		}
		try
		{
			// If decoding fails, decodedData stays null and Save falls back to a color space
			// chosen by colorType alone.
			decodedData = ImageDecoder.Decode(profile, colorType);
		}
		catch
		{
		}
		dataChunks = null;
	}

	internal override void Save()
	{
		// Save releases the source stream and decoded data at its end, so a second call returns
		// here instead of working on released state.
		if (isSaved)
		{
			return;
		}
		((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
		((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
		((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfIntegerValue(Width));
		((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfIntegerValue(Height));
		((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfIntegerValue(bitDepth));
		// With a decoded profile, the color space becomes an array holding a name and a reference
		// to a compressed profile stream described by the component count and colorType.
		if (decodedData != null)
		{
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName(PdfNamedAction.GetString("", 18)));
			byte[] profileData = StreamSeeker.Compress(decodedData.GetData());
			ImageStream profileStream = new ImageStream();
			profileStream.SetData(profileData);
			switch (colorType)
			{
			case 1:
				((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			case 3:
				((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			default:
				((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			}
			((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfIntegerValue(profileData.Length));
			((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfIntegerValue(decodedData.GetComponentCount()));
			((IPdfWriter)profileStream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
			profileStream.EnableCompression(false);
			colorSpace.Add(new PdfReferenceHolder(profileStream));
			((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfReferenceHolder(colorSpace));
		}
		else
		{
			switch (colorType)
			{
			case 1:
				((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			case 3:
				((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			default:
				((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
				break;
			}
		}
		// Adobe-tagged images with four components get an eight-number array of four 1,0 pairs.
		if (isEncoded && colorType == 4)
		{
			((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}
		// The compressed bytes replace the stream data only if they are smaller, e.g. 50,000 bytes
		// compressed to 49,800 are used but 50,100 are not.
		byte[] compressed = StreamSeeker.Compress(Stream.GetData());
		if (compressed.Length >= Stream.GetData().Length)
		{
			((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), new PdfName(PdfNamedAction.GetString("", 18)));
		}
		else
		{
			Stream.SetData(compressed);
			PdfArray filters = new PdfArray();
			filters.AddRange(new IPdfPrimitive[]
			{
				new PdfName(PdfNamedAction.GetString("", 18)),
				new PdfName(PdfNamedAction.GetString("", 18))
			});
			((IPdfWriter)Stream).SetProperty(PdfNamedAction.GetString("", 18), filters);
		}
		Stream.EnableCompression(false);
		isSaved = true;
		ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored, and this behaves exactly like Save().
	/// </summary>
	internal override void Save(int value)
	{
		Save();
	}

	/// <summary>
	/// Disposing the source stream and setting it to null prevents a second disposal.
	/// </summary>
	private void ReleaseResources()
	{
		if (sourceStream != null)
		{
			sourceStream.Dispose();
			sourceStream = null;
		}
		decodedData = null;
	}

	static JpegImage()
	{
		boxedZero = 0L;
		// These tables drive GetMarkerType and the header comparisons in ParseHeader.
		startOfFrameMarkers = new int[3] { 192, 193, 194 };
		differentialFrameMarkers = new int[11]
		{
			195, 197, 198, 199, 200, 201, 202, 203, 205, 206,
			207
		};
		restartMarkers = new int[10] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
		jfifHeader = new byte[5] { 74, 70, 73, 70, 0 };
		photoshopHeader = new byte[6] { 56, 66, 73, 77, 3, 237 };
	}
}
