/*
 * Reads a JPEG's headers to fill the size, resolution and color fields of a PDF image, then writes
 * the image's dictionary entries when saved. Every constructor ends at the stream constructor,
 * which wraps the bytes as the PDF stream and calls ReadHeader. ReadHeader scans markers until the
 * first frame header, takes resolution from two kinds of segment, and joins numbered segments into
 * a profile for JpegDecoder. Save writes entries chosen from those fields, applies the compressed
 * data only when it is smaller, and then disposes the source stream, so it must not run before
 * ReadHeader.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.IO;
using System.Text;

internal sealed partial class JpegImage : PdfImage
{
	public JpegImage(string path) : this(File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	public JpegImage(Stream stream)
	{
		// NaN and -1 mark values as not set; ReadHeader overwrites the color mode and bits per
		// component only when it reaches a frame header.
		this.customWidth = float.NaN;
		this.customHeight = float.NaN;
		this.colorTransform = -1;
		this.colorMode = -1;
		this.bitsPerComponent = 1;
		this.imageKey = PdfNamedAction.b("", 7);
		this.identifier = Guid.Empty;
		this.scale = 100f;
		this.dataStream = stream;
		this.Stream = new DecodedStream(StreamDecoder.ᜀ(stream));
		// Runs after Stream is built; ReadHeader first resets the position to 0, so it always
		// scans from the first byte.
		this.ReadHeader();
	}

	public override float HorizontalResolution
	{
		get
		{
			// A resolution of 0 means no header supplied one, so the PdfUnitConvertor value is
			// used instead.
			if (this.horizontalDpi > 0)
			{
				return (float)this.horizontalDpi;
			}
			return PdfUnitConvertor.dcn;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			if (this.verticalDpi > 0)
			{
				return (float)this.verticalDpi;
			}
			return PdfUnitConvertor.ᜁ;
		}
	}

	public override int PixelWidth
	{
		get
		{
			return (int)this.rawWidth;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return (int)this.rawHeight;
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
	/// Returns 0 for the frame headers ReadHeader reads, 1 for those it rejects, 2 for markers it
	/// steps past without reading a length, and -1 for the rest, whose length is then skipped.
	/// </summary>
	private static int GetMarkerType(int marker)
	{
		for (int i = 0; i < JpegImage.sofMarkers.Length; i++)
		{
			if (marker == JpegImage.sofMarkers[i])
			{
				return 0;
			}
		}
		for (int i = 0; i < JpegImage.restartMarkers.Length; i++)
		{
			if (marker == JpegImage.restartMarkers[i])
			{
				return 2;
			}
		}
		for (int i = 0; i < JpegImage.sofMarkersExtended.Length; i++)
		{
			if (marker == JpegImage.sofMarkersExtended[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		this.dataStream.Position = 0L;
		try
		{
			// The stream must open with bytes 255 then 216, or the scan stops at once.
			if (this.dataStream.ReadByte() != 255 || this.dataStream.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.b("", 18));
			}
			bool firstPass = true;
			while (true)
			{
				int current = this.dataStream.ReadByte();
				if (current < 0)
				{
					throw new IOException(PdfNamedAction.b("", 18));
				}
				if (current != 255)
				{
					// Any byte other than 255 is skipped one at a time until a marker prefix
					// appears.
					continue;
				}
				int marker = this.dataStream.ReadByte();
				// This branch is taken only when 224 is the first marker; the final else clears
				// firstPass, but the 238, 226 and 237 branches do not.
				if (firstPass && marker == 224)
				{
					firstPass = false;
					int length = sprᩕ.ᜆ(this.dataStream);
					if (length < 16)
					{
						sprᩕ.ᜀ(this.dataStream, length - 2);
						continue;
					}
					byte[] signature = new byte[JpegImage.jfifSignature.Length];
					if (this.dataStream.Read(signature, 0, signature.Length) != signature.Length)
					{
						throw new IOException(PdfNamedAction.b("", 18));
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
						sprᩕ.ᜀ(this.dataStream, length - 2 - signature.Length);
						continue;
					}
					sprᩕ.ᜀ(this.dataStream, 2);
					int units = this.dataStream.ReadByte();
					int densityX = sprᩕ.ᜆ(this.dataStream);
					int densityY = sprᩕ.ᜆ(this.dataStream);
					if (units == 1)
					{
						this.horizontalDpi = densityX;
						this.verticalDpi = densityY;
					}
					else if (units == 2)
					{
						// Unit 2 densities are multiplied by 2.54 and rounded, so 118 becomes
						// (int)(299.72 + 0.5) = 300.
						this.horizontalDpi = (int)((float)densityX * 2.54f + 0.5f);
						this.verticalDpi = (int)((float)densityY * 2.54f + 0.5f);
					}
					// Skips what is left after the signature, the 2 skipped bytes, the unit byte
					// and the 4 density bytes; with a length of 16 that is 16 - 2 - 5 - 7 = 2
					// bytes.
					sprᩕ.ᜀ(this.dataStream, length - 2 - signature.Length - 7);
				}
				else if (marker == 238)
				{
					int length = sprᩕ.ᜆ(this.dataStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.dataStream.ReadByte();
					}
					if (data.Length < 12)
					{
						continue;
					}
					string text = Encoding.ASCII.GetString(data, 0, 5);
					// Matches the first 5 bytes case-insensitively; the flag is later used by Save
					// when the color mode is 4.
					if (text.Equals(PdfNamedAction.b("", 18), StringComparison.CurrentCultureIgnoreCase))
					{
						this.hasAdobeHeader = true;
					}
				}
				else if (marker == 226)
				{
					int length = sprᩕ.ᜆ(this.dataStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.dataStream.ReadByte();
					}
					if (data.Length < 14)
					{
						continue;
					}
					string text = Encoding.ASCII.GetString(data, 0, 11);
					if (!text.Equals(PdfNamedAction.b("", 18)))
					{
						continue;
					}
					// Byte 12 is this segment's 1-based position and byte 13 the total count;
					// values under 1 become 1.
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
					if (this.segmentData == null)
					{
						// The first such segment sets the number of slots; a later one whose
						// position exceeds it is dropped.
						this.segmentData = new byte[count][];
					}
					if (sequence > this.segmentData.Length)
					{
						continue;
					}
					this.segmentData[sequence - 1] = data;
				}
				else if (marker == 237)
				{
					int length = sprᩕ.ᜆ(this.dataStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)this.dataStream.ReadByte();
					}
					int offset = 0;
					// Searches for photoshopSignature; if it is absent the offset reaches the
					// limit and the next check skips the segment.
					while (offset < length - JpegImage.photoshopSignature.Length)
					{
						bool matched = true;
						for (int i = 0; i < JpegImage.photoshopSignature.Length; i++)
						{
							if (data[offset + i] != JpegImage.photoshopSignature[i])
							{
								matched = false;
								break;
							}
						}
						if (matched)
						{
							break;
						}
						offset++;
					}
					offset += JpegImage.photoshopSignature.Length;
					if (offset >= length - JpegImage.photoshopSignature.Length)
					{
						continue;
					}
					byte nameLength = data[offset];
					// The length byte plus one, rounded up to even: 0 becomes 2 and 3 becomes 4.
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					offset += nameLength;
					if (offset + 20 > length)
					{
						continue;
					}
					int resourceSize = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
					// Only a block whose size field is 16 is read; the fields after it are 16-bit
					// big-endian values, with every other one skipped.
					if (resourceSize != 16)
					{
						continue;
					}
					offset += 4;
					int resolutionX = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int unitX = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int resolutionY = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 2;
					offset += 2;
					int unitY = (data[offset] << 8) + (data[offset + 1] & 255);
					if (unitX == 1 || unitX == 2)
					{
						resolutionX = (unitX == 2) ? (int)((float)resolutionX * 2.54f + 0.5f) : resolutionX;
						// A value from this segment replaces the resolution only when none is set
						// or both agree, so an earlier value from the 224 segment wins on
						// conflict.
						if (this.horizontalDpi == 0 || this.horizontalDpi == resolutionX)
						{
							this.horizontalDpi = resolutionX;
						}
					}
					if (unitY == 1 || unitY == 2)
					{
						resolutionY = (unitY == 2) ? (int)((float)resolutionY * 2.54f + 0.5f) : resolutionY;
						if (this.verticalDpi == 0 || this.verticalDpi == resolutionY)
						{
							this.verticalDpi = resolutionY;
						}
					}
				}
				else
				{
					firstPass = false;
					int markerType = JpegImage.GetMarkerType(marker);
					if (markerType == 0)
					{
						// The frame header must state 8 bits; its height, width and the next byte,
						// stored as colorMode, are read before the scan stops.
						sprᩕ.ᜀ(this.dataStream, 2);
						if (this.dataStream.ReadByte() != 8)
						{
							throw new IOException(PdfNamedAction.b("", 18));
						}
						this.rawHeight = sprᩕ.ᜆ(this.dataStream);
						this.rawWidth = sprᩕ.ᜆ(this.dataStream);
						this.colorMode = this.dataStream.ReadByte();
						this.bitsPerComponent = 8;
						break;
					}
					if (markerType == 1)
					{
						throw new IOException(PdfNamedAction.b("", 18));
					}
					if (markerType != 2)
					{
						// Markers outside the tables carry a length that is skipped past, less 2.
						sprᩕ.ᜀ(this.dataStream, sprᩕ.ᜆ(this.dataStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		// Taken after the scan so that the fields read from the headers are in place.
		this.cachedWidth = this.Width;
		this.cachedHeight = this.Height;
		if (this.segmentData == null)
		{
			return;
		}
		int total = 0;
		for (int i = 0; i < this.segmentData.Length; i++)
		{
			// A missing position means the set is incomplete, and the whole profile is discarded.
			if (this.segmentData[i] == null)
			{
				this.segmentData = null;
				return;
			}
			// Each segment's payload starts after its 14-byte header, so segments of 100 and 60
			// bytes give a 132-byte profile.
			total += this.segmentData[i].Length - 14;
		}
		byte[] profile = new byte[total];
		int position = 0;
		for (int i = 0; i < this.segmentData.Length; i++)
		{
			Array.Copy(this.segmentData[i], 14, profile, position, this.segmentData[i].Length - 14);
			position += this.segmentData[i].Length - 14;
		}
		try
		{
			// A profile the decoder cannot read leaves decodedImage null, so Save falls back to a
			// single color entry.
			this.decodedImage = JpegDecoder.ᜀ(profile, this.colorMode);
		}
		catch
		{
		}
		this.segmentData = null;
	}

	internal override void Save()
	{
		// Save runs once; the source stream is disposed after the first call.
		if (this.isSaved)
		{
			return;
		}
		IContentWriter writer = this.Stream;
		writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
		writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
		writer.ᜀ(PdfNamedAction.b("", 7), new PdfNumber(this.Width));
		writer.ᜀ(PdfNamedAction.b("", 7), new PdfNumber(this.Height));
		writer.ᜀ(PdfNamedAction.b("", 7), new PdfNumber(this.bitsPerComponent));
		if (this.decodedImage != null)
		{
			sprᤢ colorSpace = new sprᤢ();
			colorSpace.ᜃ(new sprΈ(PdfNamedAction.b("", 7)));
			byte[] array = sprᩕ.ᜁ(this.decodedImage.ᜀ());
			DecodedStream stream = new DecodedStream();
			stream.ᜁ(array);
			IContentWriter profileWriter = stream;
			switch (this.colorMode)
			{
			case 1:
				profileWriter.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			case 3:
				profileWriter.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			default:
				profileWriter.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			}
			profileWriter.ᜀ(PdfNamedAction.b("", 7), new PdfNumber(array.Length));
			profileWriter.ᜀ(PdfNamedAction.b("", 7), new PdfNumber(this.decodedImage.ᜁ()));
			profileWriter.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
			stream.ᜀ(false);
			colorSpace.ᜃ(new sprᷖ(stream));
			// With a decoded profile, the color entry is an array of a name and a stream whose own
			// entries follow the color mode.
			writer.ᜀ(PdfNamedAction.b("", 7), new sprᷖ(colorSpace));
		}
		else
		{
			switch (this.colorMode)
			{
			case 1:
				writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			case 3:
				writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			default:
				writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
				break;
			}
		}
		if (this.hasAdobeHeader && this.colorMode == 4)
		{
			// Four 1, 0 pairs, written only when the Adobe flag is set and the color mode is 4.
			writer.ᜀ(PdfNamedAction.b("", 7), new sprᤢ(new int[]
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
		byte[] compressed = sprᩕ.ᜁ(this.Stream.ᜃ());
		// The compressed bytes replace the stream's contents only when they are smaller; otherwise
		// the data stays as read and a single name entry is written.
		if (compressed.Length >= this.Stream.ᜃ().Length)
		{
			writer.ᜀ(PdfNamedAction.b("", 7), new sprΈ(PdfNamedAction.b("", 7)));
		}
		else
		{
			this.Stream.ᜁ(compressed);
			sprᤢ filters = new sprᤢ();
			filters.ᜀ(new IPdfObject[]
			{
				new sprΈ(PdfNamedAction.b("", 7)),
				new sprΈ(PdfNamedAction.b("", 7))
			});
			writer.ᜀ(PdfNamedAction.b("", 7), filters);
		}
		this.Stream.ᜀ(false);
		this.isSaved = true;
		// Drops the decoded profile and disposes the source stream, which is why Save must not run
		// twice.
		this.ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored; this overload does the same as Save().
	/// </summary>
	internal override void Save(int A_0)
	{
		this.Save();
	}

	private void ReleaseResources()
	{
		if (this.decodedImage != null)
		{
			this.decodedImage = null;
		}
		if (this.dataStream != null)
		{
			this.dataStream.Dispose();
			this.dataStream = null;
		}
	}

	static JpegImage()
	{
		JpegImage.zeroLong = 0L;
		JpegImage.sofMarkers = new int[]
		{
			192,
			193,
			194
		};
		JpegImage.sofMarkersExtended = new int[]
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
		// Markers in this table return 2 from GetMarkerType, so ReadHeader reads no length for
		// them.
		JpegImage.restartMarkers = new int[]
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
		JpegImage.jfifSignature = new byte[]
		{
			74,
			70,
			73,
			70,
			0
		};
		JpegImage.photoshopSignature = new byte[]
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
