/*
 * Wraps image data from a file, byte array or stream as a PDF image. The constructor turns the
 * data into the image's content stream, then ParseHeader scans the marker segments once for
 * resolution, frame size and an embedded multi-part profile, filling the fields the properties and
 * Save read later. Save writes the dictionary entries, attaches the assembled profile as its own
 * stream when one was decoded, keeps the raw or compressed data, whichever is shorter, and then
 * releases the source through ParseEnd. The saved flag limits Save to one run, since ParseEnd
 * discards what a second run would need.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class JpegImage : PdfImage
{
	private static object zeroBoxed = 0L;
	private static int[] startOfFrameMarkers = new int[] { 192, 193, 194 };
	private static int[] unsupportedFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
	private static int[] restartMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
	private static byte[] jfifSignature = new byte[] { 74, 70, 73, 70, 0 };
	private static byte[] photoshopSignature = new byte[] { 56, 66, 73, 77, 3, 237 };

	private System.IO.Stream source;
	private bool adobeMarkerFound;
	private float requestedWidth = float.NaN;
	private float requestedHeight = float.NaN;
	private int decodedWidth;
	private int decodedHeight;
	private float width;
	private float height;
	/// <summary>
	/// Stays -1 unless a frame segment is reached, so Save then takes the default branch of its
	/// switches.
	/// </summary>
	private int colorTransformHint = -1;
	private int adobeTransform = -1;
	private int bitsPerComponent = 1;
	private string colorSpaceName = PdfNamedAction.b("", 12);
	private Guid imageId = Guid.Empty;
	private int horizontalDpi;
	private int verticalDpi;
	private JpegCodec decodedData;
	private float defaultResolution = 100f;
	/// <summary>
	/// Profile pieces indexed by their own sequence number; null again once ParseHeader has
	/// assembled them or given up.
	/// </summary>
	private byte[][] segments;
	private bool saved;

	public JpegImage(string filename) : this(System.IO.File.ReadAllBytes(filename))
	{
	}

	public JpegImage( byte[] data ) : this( new System.IO.MemoryStream(data) )
	{
	}

	public JpegImage( System.IO.Stream stream )
	{
		source = stream;
		// The content stream is built before parsing; ParseHeader resets the position to 0 itself,
		// so it does not depend on where StreamHelper.ppc leaves the stream.
		Stream = new PdfContentStream(StreamHelper.ppc(stream));
		ParseHeader();
	}

	public override float HorizontalResolution
	{
		get
		{
			// Zero or negative means no density was found, and the PdfUnitConvertor default is
			// used instead.
			if (horizontalDpi > 0)
			{
				return horizontalDpi;
			}
			return PdfUnitConvertor.cmo;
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
			return PdfUnitConvertor.cmp;
		}
	}

	public override int Width
	{
		// The parsed dimensions are floats and are truncated here; they stay 0 if parsing stopped
		// before a frame segment.
		get { return (int)width; }
	}

	public override int Height
	{
		get { return (int)height; }
	}

	internal override System.Drawing.Image GetPreviewImage()
	{
		return null;
	}

	// Returns 0 for a supported start-of-frame marker, 2 for a marker without a
	// segment length, 1 for an unsupported start-of-frame marker and -1 otherwise.
	private static int GetModeFromMarker(int marker)
	{
		// Tables are checked in this order, so 216 and 1 count as segments without a length.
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
		// Every read and throw in this block lands in the empty catch below, so a bad or truncated
		// stream only leaves fields unset and never escapes the constructor.
		source.Position = 0L;
		try
		{
			if (source.ReadByte() != 255)
			{
				throw new System.IO.IOException(PdfNamedAction.b("", 10));
			}
			if (source.ReadByte() != 216)
			{
				throw new System.IO.IOException(PdfNamedAction.b("", 10));
			}

			bool firstSegment = true;
			while (true)
			{
				int value = source.ReadByte();
				if (value < 0)
				{
					throw new System.IO.IOException(PdfNamedAction.b("", 10));
				}
				// Bytes other than 255 are skipped one at a time until the next marker prefix.
				if (value != 255)
				{
					continue;
				}

				int marker = source.ReadByte();
				// Only a 224 segment seen before any segment reaching the generic path is checked
				// for the signature; the 238, 226 and 237 branches leave firstSegment set.
				if (firstSegment && marker == 224)
				{
					firstSegment = false;
					int length = StreamSeeker.alrw(source);
					// The value from alrw counts its own two bytes, so length - 2 is what remains
					// of the segment.
					if (length < 16)
					{
						StreamSeeker.alsc(source, length - 2);
						continue;
					}

					byte[] signature = new byte[jfifSignature.Length];
					int read = source.Read(signature, 0, signature.Length);
					if (read != signature.Length)
					{
						throw new System.IO.IOException(PdfNamedAction.b("", 10));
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
						StreamSeeker.alsc(source, length - 2 - signature.Length);
						continue;
					}

					// After the signature: 2 skipped bytes, the units byte and two 2-byte
					// densities make the 7 bytes subtracted in the final skip.
					StreamSeeker.alsc(source, 2);
					int units = source.ReadByte();
					int xDensity = StreamSeeker.alrw(source);
					int yDensity = StreamSeeker.alrw(source);
					if (units == 1)
					{
						horizontalDpi = xDensity;
						verticalDpi = yDensity;
					}
					else if (units == 2)
					{
						// Units 2 are scaled by 2.54 and rounded, for example 118 becomes 118 *
						// 2.54 + 0.5 = 300.22, stored as 300.
						horizontalDpi = (int)(xDensity * 2.54f + 0.5f);
						verticalDpi = (int)(yDensity * 2.54f + 0.5f);
					}
					StreamSeeker.alsc(source, length - 2 - signature.Length - 7);
					continue;
				}

				if (marker == 238)
				{
					int length = StreamSeeker.alrw(source) - 2;
					byte[] adobe = new byte[length];
					for (int i = 0; i < length; i++)
					{
						adobe[i] = (byte)source.ReadByte();
					}
					// Matching uses the current culture, ignoring case, on the first 5 bytes.
					if (adobe.Length >= 12
						&& Encoding.ASCII.GetString(adobe, 0, 5).Equals(PdfNamedAction.b("", 10), StringComparison.CurrentCultureIgnoreCase))
					{
						adobeMarkerFound = true;
					}
					continue;
				}

				if (marker == 226)
				{
					int length = StreamSeeker.alrw(source) - 2;
					byte[] profile = new byte[length];
					for (int i = 0; i < length; i++)
					{
						profile[i] = (byte)source.ReadByte();
					}
					if (profile.Length >= 14
						&& Encoding.ASCII.GetString(profile, 0, 11).Equals(PdfNamedAction.b("", 10)))
					{
						// Bytes 12 and 13 hold this piece's 1-based index and the total count,
						// each raised to at least 1.
						int index = profile[12] & 255;
						int count = profile[13] & 255;
						if (index < 1)
						{
							index = 1;
						}
						if (count < 1)
						{
							count = 1;
						}
						// The array is sized by the count of the first piece seen; later pieces
						// only fill slots.
						if (segments == null)
						{
							segments = new byte[count][];
						}
						segments[index - 1] = profile;
					}
					continue;
				}

				if (marker == 237)
				{
					int length = StreamSeeker.alrw(source) - 2;
					byte[] resource = new byte[length];
					for (int i = 0; i < length; i++)
					{
						resource[i] = (byte)source.ReadByte();
					}

					int offset = 0;
					// Searches byte by byte for the signature; if none is found, offset ends past
					// the limit and the segment is skipped.
					while (offset < length - photoshopSignature.Length)
					{
						bool found = true;
						for (int i = 0; i < photoshopSignature.Length; i++)
						{
							if (resource[offset + i] != photoshopSignature[i])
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

					byte nameLength = resource[offset];
					// The name field counts its length byte and is padded to an even size: length
					// 0 takes 2 bytes, 3 takes 4, 4 takes 6.
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					offset += nameLength;

					int size = (resource[offset] << 24) + (resource[offset + 1] << 16) + (resource[offset + 2] << 8) + resource[offset + 3];
					// Only a 16-byte block is read, as four 4-byte groups whose first two bytes
					// form a big-endian value.
					if (size != 16)
					{
						continue;
					}

					offset += 4;
					int xResolution = (resource[offset] << 8) + (resource[offset + 1] & 255);
					offset += 4;
					int xUnit = (resource[offset] << 8) + (resource[offset + 1] & 255);
					offset += 4;
					int yResolution = (resource[offset] << 8) + (resource[offset + 1] & 255);
					offset += 4;
					int yUnit = (resource[offset] << 8) + (resource[offset + 1] & 255);

					if (xUnit == 1 || xUnit == 2)
					{
						xResolution = xUnit == 2 ? (int)(xResolution * 2.54f + 0.5f) : xResolution;
						// A value found earlier, such as from the 224 segment, is kept when it
						// differs.
						if (horizontalDpi == 0 || horizontalDpi == xResolution)
						{
							horizontalDpi = xResolution;
						}
					}

					if (yUnit == 1 || yUnit == 2)
					{
						yResolution = yUnit == 2 ? (int)(yResolution * 2.54f + 0.5f) : yResolution;
						if (verticalDpi == 0 || verticalDpi == yResolution)
						{
							verticalDpi = yResolution;
						}
					}
					continue;
				}

				firstSegment = false;
				int markerMode = GetModeFromMarker(marker);
				if (markerMode == 0)
				{
					// The byte after the 2 skipped bytes must be 8; the next two values are height
					// then width, and the byte after them becomes adobeTransform.
					StreamSeeker.alsc(source, 2);
					if (source.ReadByte() != 8)
					{
						throw new System.IO.IOException(PdfNamedAction.b("", 10));
					}
					height = StreamSeeker.alrw(source);
					width = StreamSeeker.alrw(source);
					adobeTransform = source.ReadByte();
					bitsPerComponent = 8;
					// Parsing stops at the first supported frame segment, so later markers are
					// never read.
					break;
				}

				if (markerMode == 1)
				{
					throw new System.IO.IOException(PdfNamedAction.b("", 10));
				}

				if (markerMode != 2)
				{
					// Unknown markers are skipped by their length; mode 2 markers have no length
					// to skip.
					StreamSeeker.alsc(source, StreamSeeker.alrw(source) - 2);
				}
			}
		}
		catch (Exception)
		{
		}

		decodedWidth = Width;
		decodedHeight = Height;

		if (segments == null)
		{
			return;
		}

		int total = 0;
		// One missing piece drops the whole profile; each piece adds its length minus the 14-byte
		// header, so pieces of 1000 and 600 bytes give 986 + 586 = 1572 bytes.
		for (int i = 0; i < segments.Length; i++)
		{
			if (segments[i] == null)
			{
				segments = null;
				return;
			}
			total += segments[i].Length - 14;
		}

		byte[] profileData = new byte[total];
		int position = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			System.Array.Copy(segments[i], 14, profileData, position, segments[i].Length - 14);
			position += segments[i].Length - 14;
		}

		try
		{
			// If JpegCodec.anjl throws, decodedData stays null and Save writes a plain name
			// instead of the profile array.
			decodedData = JpegCodec.anjl(profileData, adobeTransform);
		}
		catch (Exception)
		{
		}

		segments = null;
	}

	internal override void Save()
	{
		if (saved)
		{
			return;
		}

		// Each jvd call pairs a key with a value; the keys and names are resolved through
		// PdfNamedAction.b.
		Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
		Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
		Stream.jvd(PdfNamedAction.b("", 3), new PdfNumber(Width));
		Stream.jvd(PdfNamedAction.b("", 3), new PdfNumber(Height));
		Stream.jvd(PdfNamedAction.b("", 3), new PdfNumber(bitsPerComponent));

		if (decodedData == null)
		{
			// Without a profile, adobeTransform values 1 and 3 and all other values each select
			// their own name.
			switch (adobeTransform)
			{
				case 1:
					Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
				case 3:
					Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
				default:
					Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
			}
		}
		else
		{
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName(PdfNamedAction.b("", 3)));
			// The profile bytes pass through StreamSeeker.alsb, and its length and
			// decodedData.anjm() are recorded beside them.
			byte[] profileData = StreamSeeker.alsb(decodedData.anjl());
			PdfContentStream profile = new PdfContentStream();
			profile.sru(profileData);

			switch (adobeTransform)
			{
				case 1:
					profile.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
				case 3:
					profile.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
				default:
					profile.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
					break;
			}

			profile.jvd(PdfNamedAction.b("", 3), new PdfNumber(profileData.Length));
			profile.jvd(PdfNamedAction.b("", 3), new PdfNumber(decodedData.anjm()));
			profile.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
			profile.srs(false);
			colorSpace.Add(new PdfReference(profile));
			Stream.jvd(PdfNamedAction.b("", 3), new PdfReference(colorSpace));
		}

		// Both the found marker segment and the value 4 are needed before the eight-entry array of
		// four 1, 0 pairs is added.
		if (adobeMarkerFound && adobeTransform == 4)
		{
			PdfArray decodeParms = new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 });
			Stream.jvd(PdfNamedAction.b("", 3), decodeParms);
		}

		byte[] compressed = StreamSeeker.alsb(Stream.srt());
		// The compressed bytes are used only when they are strictly shorter than the current data;
		// otherwise a single name entry is written and the data stays as it is.
		if (compressed.Length >= Stream.srt().Length)
		{
			Stream.jvd(PdfNamedAction.b("", 3), new PdfName(PdfNamedAction.b("", 3)));
		}
		else
		{
			Stream.sru(compressed);
			PdfArray filters = new PdfArray();
			filters.Add(new IEnabledState[] { new PdfName(PdfNamedAction.b("", 3)), new PdfName(PdfNamedAction.b("", 3)) });
			Stream.jvd(PdfNamedAction.b("", 3), filters);
		}

		// The flag is set before ParseEnd drops the source and decoded profile, so any later call
		// returns at once.
		Stream.srs(false);
		saved = true;
		ParseEnd();
	}

	internal override void Save(int startIndex)
	{
		// The index is ignored; this overload behaves like Save().
		Save();
	}

	private void ParseEnd()
	{
		// The source stream is disposed here, including one passed in by a caller.
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		if (decodedData != null)
		{
			decodedData = null;
		}
	}

}
