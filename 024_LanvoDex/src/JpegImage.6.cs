/*
 * Reads a JPEG from a file path, byte array or stream, and turns it into a PDF image stream. Every
 * constructor ends in the stream overload, which sets defaults, wraps the stream's bytes in a
 * PdfStream and then calls ParseHeader. ParseHeader walks the markers to pick up pixel size,
 * component count, resolution and any multi-segment colour profile, which goes to
 * JpegCodec.Create. Save later writes the image and profile properties into the stream dictionary,
 * compresses the data only when that makes it smaller, and then releases the source stream, so it
 * runs at most once per instance.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class JpegImage : PdfImage
{
	public JpegImage(string path)
		: this(System.IO.File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data)
		: this(new System.IO.MemoryStream(data))
	{
	}

	/// <summary>
	/// The stream is kept in sourceStream for ParseHeader, which seeks it back to position 0, so it
	/// must be seekable. The NaN overrides and the -1 marker and component values mean nothing has
	/// been set or read yet.
	/// </summary>
	public JpegImage(System.IO.Stream stream)
	{
		int key = 3;
		widthOverride = float.NaN;
		heightOverride = float.NaN;
		markerCode = -1;
		componentCount = -1;
		bitsPerComponent = 1;
		lookupName = PdfNamedAction.DecryptString("", key);
		imageGuid = System.Guid.Empty;
		scalePercent = 100.0f;
		sourceStream = stream;
		Stream = new PdfStream(TextHelper.CopyToMemory(stream));
		ParseHeader();
	}

	/// <summary>
	/// A parsed density wins; if no header set one, horizontalDpi stays 0 and the converter's
	/// default is used.
	/// </summary>
	public override float HorizontalResolution
	{
		get
		{
			if (horizontalDpi > 0)
			{
				return horizontalDpi;
			}
			return PdfUnitConvertor.DefaultHorizontalResolution;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			if (verticalDpi > 0)
			{
				return verticalDpi;
			}
			return PdfUnitConvertor.DefaultVerticalResolution;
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

	internal override System.Drawing.Image DrawingImage
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Sorts a marker byte into 0 for a baseline frame marker, 2 for a restart marker, 1 for an
	/// unsupported frame marker and -1 for anything else. The tables are tested in that order, so a
	/// value in more than one table gets the first match.
	/// </summary>
	private static int GetMarkerKind(int marker)
	{
		for (int i = 0; i < baselineFrameMarkers.Length; i++)
		{
			if (marker == baselineFrameMarkers[i])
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
		for (int i = 0; i < unsupportedFrameMarkers.Length; i++)
		{
			if (marker == unsupportedFrameMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ParseHeader()
	{
		int key = 8;
		// Set outside the try block, so a stream that cannot seek makes this throw straight to the
		// caller instead of being caught below.
		sourceStream.Position = 0L;
		try
		{
			if (sourceStream.ReadByte() != 255)
			{
				throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
			}
			if (sourceStream.ReadByte() != 216)
			{
				throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
			}
			bool isFirstMarker = true;
			while (true)
			{
				int value = sourceStream.ReadByte();
				if (value < 0)
				{
					throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
				}
				// Bytes that are not the 255 marker prefix are passed over one at a time until the
				// next marker is found.
				if (value != 255)
				{
					continue;
				}
				int marker = sourceStream.ReadByte();
				// The density fields of this segment are only read when it is the first marker
				// after the start of the image.
				if (isFirstMarker && marker == 224)
				{
					isFirstMarker = false;
					int length = BitUtility.ReadUInt16(sourceStream);
					if (length >= 16)
					{
						byte[] signature = new byte[jfifSignature.Length];
						int read = sourceStream.Read(signature, 0, signature.Length);
						if (read != signature.Length)
						{
							throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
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
						if (isJfif)
						{
							// Skips the two version bytes, then reads units and densities.
							// Together these are the 7 bytes subtracted when the rest of the
							// segment is skipped.
							BitUtility.Skip(sourceStream, 2);
							int units = sourceStream.ReadByte();
							int xDensity = BitUtility.ReadUInt16(sourceStream);
							int yDensity = BitUtility.ReadUInt16(sourceStream);
							if (units == 1)
							{
								horizontalDpi = xDensity;
								verticalDpi = yDensity;
							}
							else if (units == 2)
							{
								// Units of 2 are per centimetre. For example, 118 per cm gives 118
								// × 2.54 + 0.5 = 300.22, which truncates to 300 dpi.
								horizontalDpi = (int)(xDensity * 2.54f + 0.5f);
								verticalDpi = (int)(yDensity * 2.54f + 0.5f);
							}
							BitUtility.Skip(sourceStream, length - 2 - signature.Length - 7);
						}
						else
						{
							BitUtility.Skip(sourceStream, length - 2 - signature.Length);
						}
					}
					else
					{
						BitUtility.Skip(sourceStream, length - 2);
					}
				}
				else if (marker == 238)
				{
					int length = BitUtility.ReadUInt16(sourceStream) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)sourceStream.ReadByte();
					}
					// hasJfifHeader depends only on the first five bytes of this segment, and only
					// when the payload is at least 12 bytes long.
					if (data.Length >= 12)
					{
						string identifier = Encoding.ASCII.GetString(data, 0, 5);
						if (identifier.Equals(PdfNamedAction.DecryptString("", key), StringComparison.CurrentCultureIgnoreCase))
						{
							hasJfifHeader = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = BitUtility.ReadUInt16(sourceStream) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)sourceStream.ReadByte();
					}
					if (data.Length >= 14)
					{
						string identifier = Encoding.ASCII.GetString(data, 0, 11);
						if (identifier.Equals(PdfNamedAction.DecryptString("", key)))
						{
							// Bytes 12 and 13 hold this chunk's sequence number and the total
							// chunk count, both clamped to at least 1. The array is sized by the
							// first chunk seen, so chunks numbered past that count are dropped.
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
							if (scanSegments == null)
							{
								scanSegments = new byte[count][];
							}
							if (sequence <= scanSegments.Length)
							{
								scanSegments[sequence - 1] = data;
							}
						}
					}
				}
				else if (marker == 237)
				{
					int length = BitUtility.ReadUInt16(sourceStream) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)sourceStream.ReadByte();
					}
					int offset = 0;
					// Searches the payload for photoshopSignature. If it is not found, offset ends
					// past the limit and the check after the loop skips the block.
					while (offset < length - photoshopSignature.Length)
					{
						bool found = true;
						for (int k = 0; k < photoshopSignature.Length; k++)
						{
							if (data[offset + k] != photoshopSignature[k])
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
					if (offset < length - photoshopSignature.Length)
					{
						// The name is a length-prefixed string padded to an even size. A length
						// byte of 0 takes 2 bytes and a length byte of 3 takes 4.
						byte nameLength = data[offset];
						nameLength++;
						if (nameLength % 2 == 1)
						{
							nameLength++;
						}
						offset += nameLength;
						int resourceSize = offset + 4 <= length ? (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3] : 0;
						// Only a 16-byte resource that fits in the payload is read. It holds four
						// 2-byte fields, each followed by 2 skipped bytes: horizontal value,
						// horizontal unit, vertical value, vertical unit.
						if (resourceSize == 16 && offset + 4 + resourceSize <= length)
						{
							offset += 4;
							int horizontalValue = (data[offset] << 8) + (data[offset + 1] & 255);
							offset += 2;
							offset += 2;
							int horizontalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
							offset += 2;
							offset += 2;
							int verticalValue = (data[offset] << 8) + (data[offset + 1] & 255);
							offset += 2;
							offset += 2;
							int verticalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
							if (horizontalUnit == 1 || horizontalUnit == 2)
							{
								if (horizontalUnit == 2)
								{
									horizontalValue = (int)(horizontalValue * 2.54f + 0.5f);
								}
								// A value from this block never replaces a different, non-zero
								// resolution already set by an earlier segment.
								if (horizontalDpi == 0 || horizontalDpi == horizontalValue)
								{
									horizontalDpi = horizontalValue;
								}
							}
							if (verticalUnit == 1 || verticalUnit == 2)
							{
								if (verticalUnit == 2)
								{
									verticalValue = (int)(verticalValue * 2.54f + 0.5f);
								}
								if (verticalDpi == 0 || verticalDpi == verticalValue)
								{
									verticalDpi = verticalValue;
								}
							}
						}
					}
				}
				else
				{
					isFirstMarker = false;
					int kind = GetMarkerKind(marker);
					if (kind == 0)
					{
						// Skips the segment length, requires 8-bit precision, then reads height
						// before width and the component count. The break ends the scan, so
						// markers after the frame header are never examined.
						BitUtility.Skip(sourceStream, 2);
						if (sourceStream.ReadByte() != 8)
						{
							throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
						}
						pixelHeight = BitUtility.ReadUInt16(sourceStream);
						pixelWidth = BitUtility.ReadUInt16(sourceStream);
						componentCount = sourceStream.ReadByte();
						bitsPerComponent = 8;
						break;
					}
					if (kind == 1)
					{
						throw new System.IO.IOException(PdfNamedAction.DecryptString("", key));
					}
					// Restart-kind markers have no length field, so only other markers have their
					// length read and their payload skipped.
					if (kind != 2)
					{
						BitUtility.Skip(sourceStream, BitUtility.ReadUInt16(sourceStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		// Any exception in the loop leaves the fields as far as they were read, and these saved
		// sizes reflect that state.
		savedWidth = Width;
		savedHeight = Height;
		if (scanSegments == null)
		{
			return;
		}
		// Each profile chunk loses its 14-byte header before joining. Chunks of 1000 and 500 bytes
		// give 986 + 486 = 1472 bytes. One missing chunk drops the whole profile.
		int totalLength = 0;
		for (int i = 0; i < scanSegments.Length; i++)
		{
			if (scanSegments[i] == null)
			{
				scanSegments = null;
				return;
			}
			totalLength += scanSegments[i].Length - 14;
		}
		byte[] profile = new byte[totalLength];
		int position = 0;
		for (int i = 0; i < scanSegments.Length; i++)
		{
			Array.Copy(scanSegments[i], 14, profile, position, scanSegments[i].Length - 14);
			position += scanSegments[i].Length - 14;
		}
		try
		{
			// If JpegCodec.Create fails, decodedImage stays null and Save takes the path without a
			// profile.
			decodedImage = JpegCodec.Create(profile, componentCount);
		}
		catch
		{
		}
		scanSegments = null;
	}

	/// <summary>
	/// The isSaved guard makes repeat calls do nothing, which is needed because the end of this
	/// method disposes the source stream.
	/// </summary>
	internal override void Save()
	{
		int key = 2;
		if (isSaved)
		{
			return;
		}
		Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(Width));
		Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(Height));
		Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(bitsPerComponent));
		if (decodedImage != null)
		{
			// The colour space becomes an array holding a name and a reference to a new stream
			// with the compressed profile data. The dictionary values chosen by component count go
			// on that profile stream, not on the image.
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName(PdfNamedAction.DecryptString("", key)));
			byte[] profileData = BitUtility.Compress(decodedImage.GetProfileData());
			PdfStream profileStream = new PdfStream();
			profileStream.SetData(profileData);
			switch (componentCount)
			{
			case 1:
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			case 3:
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			case 2:
			default:
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			}
			profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(profileData.Length));
			profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(decodedImage.GetComponentCount()));
			profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
			profileStream.SetCompression(false);
			colorSpace.Add(new PdfReference(profileStream));
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfReference(colorSpace));
		}
		else
		{
			switch (componentCount)
			{
			case 1:
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			case 3:
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			case 2:
			default:
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				break;
			}
		}
		// When hasJfifHeader is set and there are four components, a 1,0 pair is written for each
		// component.
		if (hasJfifHeader && componentCount == 4)
		{
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfArray(new int[]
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
		// The compressed data is kept only if it is strictly smaller. For example, 50,000 raw
		// bytes that compress to 48,000 are replaced and given a two-name filter array; otherwise
		// the original data stays and only one name is set.
		byte[] compressed = BitUtility.Compress(Stream.GetData());
		if (compressed.Length >= Stream.GetData().Length)
		{
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		}
		else
		{
			Stream.SetData(compressed);
			PdfArray filters = new PdfArray();
			filters.Add(new PdfObject2[]
			{
				new PdfName(PdfNamedAction.DecryptString("", key)),
				new PdfName(PdfNamedAction.DecryptString("", key))
			});
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), filters);
		}
		Stream.SetCompression(false);
		isSaved = true;
		ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored and the call behaves exactly like Save().
	/// </summary>
	internal override void Save(int value)
	{
		Save();
	}

	/// <summary>
	/// Runs after Save, so the stream and decoded profile are gone once the image has been written.
	/// </summary>
	private void ReleaseResources()
	{
		if (sourceStream != null)
		{
			sourceStream.Dispose();
			sourceStream = null;
		}
		if (decodedImage != null)
		{
			decodedImage = null;
		}
	}

	static JpegImage()
	{
		zeroLong = 0L;
		baselineFrameMarkers = new int[3]
		{
			192,
			193,
			194
		};
		unsupportedFrameMarkers = new int[11]
		{
			195,
			197,
			198,
			199,
			200,
			201,
			202,
			203,
			205,
			206,
			207
		};
		restartMarkers = new int[10]
		{
			208,
			209,
			210,
			211,
			212,
			213,
			214,
			215,
			216,
			1
		};
		jfifSignature = new byte[5]
		{
			74,
			70,
			73,
			70,
			0
		};
		photoshopSignature = new byte[6]
		{
			56,
			66,
			73,
			77,
			3,
			237
		};
	}
}
