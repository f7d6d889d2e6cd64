/*
 * Parses a JPEG-style byte stream into a PDF image object. The constructors load every byte into a
 * PdfStream, then ReadHeader walks the marker segments from the start of the source. It collects
 * density, pixel size, the byte that follows the width (kept in precision) and any multi-part 226
 * data, and stops at the first accepted frame marker. Densities from 224 and 237 segments fill
 * horizontalDpi and verticalDpi, which the resolution properties prefer over PdfUnitConvertor
 * defaults. Save writes the stream's dictionary entries once, optionally links a profile stream
 * built from decodedImage, and then disposes the source.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class JpegImage : PdfImage
{
	public JpegImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	/// <summary>
	/// The MemoryStream becomes source and stays open until Save calls ReleaseSource.
	/// </summary>
	public JpegImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public JpegImage(Stream stream)
	{
		// These defaults are set before ReadHeader runs, so if parsing stops early, unit,
		// precision and depth keep these values.
		int arg = 4;
		explicitDpiX = float.NaN;
		explicitDpiY = float.NaN;
		unit = -1;
		precision = -1;
		depth = 1;
		imageKey = PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", arg);
		id = Guid.Empty;
		defaultScale = 100f;
		source = stream;
		Stream = new PdfStream(StreamUtil.ReadAll(stream));
		ReadHeader();
	}

	/// <summary>
	/// A density of zero or less means no usable value was parsed, so the converter's default is
	/// returned.
	/// </summary>
	public override float HorizontalResolution
	{
		get
		{
			if (horizontalDpi > 0f)
			{
				return horizontalDpi;
			}
			return PdfUnitConvertor.HorizontalDpi;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			if (verticalDpi > 0f)
			{
				return verticalDpi;
			}
			return PdfUnitConvertor.VerticalDpi;
		}
	}

	public override int Width
	{
		get
		{
			return (int)pixelWidth;
		}
	}

	public override int Height
	{
		get
		{
			return (int)pixelHeight;
		}
	}

	/// <summary>
	/// There is no preview, so this always returns null.
	/// </summary>
	internal override Image Preview
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// The three tables are checked in order and give 0 for the baseline list, 2 for the restart
	/// list and 1 for the extended list. For example, 194 gives 0, 195 gives 1, 1 gives 2 and 196
	/// gives -1, which means the segment carries a length and is skipped.
	/// </summary>
	private static int GetMarkerKind(int marker)
	{
		for (int i = 0; i < baselineSofMarkers.Length; i++)
		{
			if (marker == baselineSofMarkers[i])
			{
				return 0;
			}
		}
		for (int i = 0; i < restartAndSoiMarkers.Length; i++)
		{
			if (marker == restartAndSoiMarkers[i])
			{
				return 2;
			}
		}
		for (int i = 0; i < extendedSofMarkers.Length; i++)
		{
			if (marker == extendedSofMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		int key = 6;
		// ReadAll in the constructor may have moved the stream, so parsing rewinds to byte zero.
		source.Position = 0L;
		try
		{
			// The stream must begin with 255 then 216; otherwise the IOException is caught below
			// and no dimensions or densities are set.
			if (source.ReadByte() != 255)
			{
				throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
			}
			if (source.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
			}
			bool firstMarker = true;
			while (true)
			{
				// Bytes other than 255 between segments are skipped one at a time; reaching the
				// end of the stream throws and ends the scan.
				int prefix = source.ReadByte();
				if (prefix < 0)
				{
					throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
				}
				if (prefix != 255)
				{
					continue;
				}
				int marker = source.ReadByte();
				if (firstMarker && marker == 224)
				{
					firstMarker = false;
					// Segment lengths include their own two bytes, which is why each skip
					// subtracts 2.
					int length = StreamHelper.ReadUInt16(source);
					if (length < 16)
					{
						StreamHelper.Skip(source, length - 2);
						continue;
					}
					byte[] signature = new byte[jfifSignature.Length];
					int read = source.Read(signature, 0, signature.Length);
					if (read != signature.Length)
					{
						throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
					}
					bool isJfif = true;
					for (int k = 0; k < signature.Length; k++)
					{
						if (signature[k] != jfifSignature[k])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						StreamHelper.Skip(source, length - 2 - signature.Length);
						continue;
					}
					// After the signature come two skipped bytes, the unit byte and two 16-bit
					// densities: 7 bytes in all, which the final skip accounts for.
					StreamHelper.Skip(source, 2);
					int units = source.ReadByte();
					int densityX = StreamHelper.ReadUInt16(source);
					int densityY = StreamHelper.ReadUInt16(source);
					// Unit 1 is used as is; unit 2 is scaled by 2.54 and rounded, so 118 becomes
					// 300; any other unit leaves the densities untouched.
					if (units == 1)
					{
						horizontalDpi = densityX;
						verticalDpi = densityY;
					}
					else if (units == 2)
					{
						horizontalDpi = (int)(densityX * 2.54f + 0.5f);
						verticalDpi = (int)(densityY * 2.54f + 0.5f);
					}
					StreamHelper.Skip(source, length - 2 - signature.Length - 7);
					continue;
				}
				// The whole payload is read. If it is at least 12 bytes long and its first five
				// ASCII characters match case-insensitively, hasSegments is set, which Save uses
				// together with precision 4.
				if (marker == 238)
				{
					int length = StreamHelper.ReadUInt16(source) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)source.ReadByte();
					}
					if (data.Length >= 12)
					{
						string name = Encoding.ASCII.GetString(data, 0, 5);
						if (name.Equals(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), StringComparison.CurrentCultureIgnoreCase))
						{
							hasSegments = true;
						}
					}
					continue;
				}
				// Bytes 12 and 13 are a 1-based index and a count, each raised to at least 1. The
				// first matching chunk sizes the array, later chunks whose index is beyond it are
				// dropped, and a repeated index overwrites the earlier chunk. For example, index 2
				// with count 3 fills slot 1 of 3.
				if (marker == 226)
				{
					int length = StreamHelper.ReadUInt16(source) - 2;
					byte[] chunk = new byte[length];
					for (int k = 0; k < length; k++)
					{
						chunk[k] = (byte)source.ReadByte();
					}
					if (chunk.Length >= 14)
					{
						string name = Encoding.ASCII.GetString(chunk, 0, 11);
						if (name.Equals(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)))
						{
							int index = chunk[12] & 255;
							int count = chunk[13] & 255;
							if (index < 1)
							{
								index = 1;
							}
							if (count < 1)
							{
								count = 1;
							}
							if (segments == null)
							{
								segments = new byte[count][];
							}
							if (index > segments.Length)
							{
								continue;
							}
							segments[index - 1] = chunk;
						}
					}
					continue;
				}
				// The block is searched byte by byte for photoshopSignature, and the bytes after
				// it are read as resolution fields.
				if (marker == 237)
				{
					int length = StreamHelper.ReadUInt16(source) - 2;
					byte[] block = new byte[length];
					for (int k = 0; k < length; k++)
					{
						block[k] = (byte)source.ReadByte();
					}
					int pos = 0;
					while (pos < length - photoshopSignature.Length)
					{
						bool match = true;
						for (int k = 0; k < photoshopSignature.Length; k++)
						{
							if (block[pos + k] != photoshopSignature[k])
							{
								match = false;
								break;
							}
						}
						if (match)
						{
							break;
						}
						pos++;
					}
					pos += photoshopSignature.Length;
					if (pos >= length - photoshopSignature.Length)
					{
						continue;
					}
					// The name field is its length byte plus the name, padded to an even size: a
					// length of 0 advances 2 bytes, and a length of 3 advances 4.
					byte nameLength = block[pos];
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					pos += nameLength;
					if (pos + 4 > length)
					{
						continue;
					}
					// The resource size is a big-endian 32-bit value and must be exactly 16 for
					// the four 16-bit fields below, each followed by two skipped bytes.
					int resourceSize = (block[pos] << 24) + (block[pos + 1] << 16) + (block[pos + 2] << 8) + block[pos + 3];
					if (resourceSize != 16)
					{
						continue;
					}
					pos += 4;
					if (pos + 14 > length)
					{
						continue;
					}
					int resolutionX = (block[pos] << 8) + (block[pos + 1] & 255);
					pos += 4;
					int unitX = (block[pos] << 8) + (block[pos + 1] & 255);
					pos += 4;
					int resolutionY = (block[pos] << 8) + (block[pos + 1] & 255);
					pos += 4;
					int unitY = (block[pos] << 8) + (block[pos + 1] & 255);
					if (unitX == 1 || unitX == 2)
					{
						resolutionX = (unitX == 2) ? (int)(resolutionX * 2.54f + 0.5f) : resolutionX;
						// A value here is stored only when no density is set yet or it equals the
						// one already set.
						if (horizontalDpi == 0f || horizontalDpi == resolutionX)
						{
							horizontalDpi = resolutionX;
						}
					}
					if (unitY != 1 && unitY != 2)
					{
						continue;
					}
					resolutionY = (unitY == 2) ? (int)(resolutionY * 2.54f + 0.5f) : resolutionY;
					if (verticalDpi == 0f || verticalDpi == resolutionY)
					{
						verticalDpi = resolutionY;
					}
					continue;
				}
				// Any other marker ends the chance to read a 224 segment.
				firstMarker = false;
				int kind = GetMarkerKind(marker);
				if (kind == 0)
				{
					// Skips the segment length. The next byte must be 8; then height comes before
					// width in the stream, and the following byte goes into precision. The break
					// ends the scan.
					StreamHelper.Skip(source, 2);
					if (source.ReadByte() != 8)
					{
						throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
					}
					pixelHeight = StreamHelper.ReadUInt16(source);
					pixelWidth = StreamHelper.ReadUInt16(source);
					precision = source.ReadByte();
					depth = 8;
					break;
				}
				if (kind == 1)
				{
					throw new IOException(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key));
				}
				// Markers of kind 2 carry no length field, so scanning resumes straight after
				// them.
				if (kind == 2)
				{
					continue;
				}
				StreamHelper.Skip(source, StreamHelper.ReadUInt16(source) - 2);
			}
		}
		catch (Exception)
		{
		}
		// These run after the catch, so they record whatever size was parsed even when the scan
		// failed.
		cachedWidth = Width;
		cachedHeight = Height;
		if (segments == null)
		{
			return;
		}
		int total = 0;
		// If any slot is still null, all chunks are discarded. Each chunk contributes its bytes
		// after a 14-byte header, so chunks of 1014 and 514 bytes give 1500.
		for (int index = 0; index < segments.Length; index++)
		{
			if (segments[index] == null)
			{
				segments = null;
				return;
			}
			total += segments[index].Length - 14;
		}
		byte[] profile = new byte[total];
		int offset = 0;
		for (int index = 0; index < segments.Length; index++)
		{
			Array.Copy(segments[index], 14, profile, offset, segments[index].Length - 14);
			offset += segments[index].Length - 14;
		}
		// If decoding fails, decodedImage stays null and Save takes the path without a profile;
		// segments are cleared either way.
		try
		{
			decodedImage = DecodedImage.Decode(profile, precision);
		}
		catch
		{
		}
		segments = null;
	}

	internal override void Save()
	{
		int key = 18;
		// Save runs once, because it ends by disposing the source.
		if (isSaved)
		{
			return;
		}
		Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
		Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
		Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfNumber(Width));
		Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfNumber(Height));
		Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfNumber(depth));
		if (decodedImage == null)
		{
			// Without decoded data, the color entry is chosen by precision: 1, 3 or anything else.
			switch (precision)
			{
			case 1:
				Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			case 3:
				Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			default:
				Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			}
		}
		else
		{
			// The color entry becomes a two-element array: a name and a reference to a new stream
			// holding the compressed decoded data, its length and its component count. That stream
			// is marked not compressed because its data already is.
			PdfPrimitiveArray colorSpace = new PdfPrimitiveArray();
			colorSpace.Add(new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
			byte[] profileData = StreamHelper.Compress(decodedImage.GetData());
			PdfStream profile = new PdfStream();
			profile.SetData(profileData);
			switch (precision)
			{
			case 1:
				profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			case 3:
				profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			default:
				profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
				break;
			}
			profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfNumber(profileData.Length));
			profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfNumber(decodedImage.GetComponentCount()));
			profile.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
			profile.SetCompressed(false);
			colorSpace.Add(new PdfReferenceHolder(profile));
			Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfReferenceHolder(colorSpace));
		}
		// The eight-number array is added only when the 238 check matched and precision is 4.
		if (hasSegments && precision == 4)
		{
			Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfPrimitiveArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}
		byte[] compressed = StreamHelper.Compress(Stream.GetData());
		// If compression does not shrink the data, the raw bytes are kept with a single entry.
		// Otherwise the data is replaced and a two-name array is stored. In both cases
		// SetCompressed(false) prevents compressing it again.
		if (compressed.Length >= Stream.GetData().Length)
		{
			Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)));
		}
		else
		{
			Stream.SetData(compressed);
			PdfPrimitiveArray filters = new PdfPrimitiveArray();
			filters.AddRange(new IPdfPrimitive[]
			{
				new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key)),
				new PdfName(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key))
			});
			Stream.SetProperty(PdfNamedAction.DecryptString("櫂敮e捡\0捨猨", key), filters);
		}
		Stream.SetCompressed(false);
		isSaved = true;
		ReleaseSource();
	}

	internal override void Save(int mode)
	{
		// mode is ignored.
		Save();
	}

	/// <summary>
	/// Disposes the stream handed to the constructor and drops decodedImage, whose data Save has
	/// already copied into the profile stream.
	/// </summary>
	private void ReleaseSource()
	{
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		decodedImage = null;
	}

	static JpegImage()
	{
		// Sets the marker tables read by GetMarkerKind and the signatures compared in ReadHeader.
		syncRoot = 0L;
		baselineSofMarkers = new int[] { 192, 193, 194 };
		extendedSofMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
		restartAndSoiMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
		jfifSignature = new byte[] { 74, 70, 73, 70, 0 };
		photoshopSignature = new byte[] { 56, 66, 73, 77, 3, 237 };
	}
}
