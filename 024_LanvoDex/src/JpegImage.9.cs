/*
 * Reads a JPEG's header segments to get its pixel size, component count, bit depth and resolution.
 * It also notes an Adobe segment and joins a chunked ICC profile. Save then writes these values as
 * PDF image dictionary entries, attaches either an ICC-based colour space or a name chosen by
 * component count, and picks between the raw and the sprᩪ.ᜁ-processed stream bytes. The
 * constructor runs ReadHeader before Save can read the fields it fills. Save works once, guarded
 * by isSaved, and then disposes the source stream.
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
	/// GetMarkerType maps these three disjoint tables to the codes 0, 1 and 2 that ReadHeader
	/// branches on.
	/// </summary>
	private static readonly int[] BaselineFrameMarkers = new int[] { 192, 193, 194 };

	private static readonly int[] OtherFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };

	private static readonly int[] StandaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };

	private static readonly byte[] JfifIdentifier = new byte[] { 74, 70, 73, 70, 0 };

	private static readonly byte[] PhotoshopResolutionId = new byte[] { 56, 66, 73, 77, 3, 237 };

	private Stream source;

	private int pixelWidth;

	private int pixelHeight;

	/// <summary>
	/// Stays -1 when no frame header is reached, so Save falls into its default colour branch.
	/// </summary>
	private int componentCount = -1;

	/// <summary>
	/// Stays 1 unless a frame header with 8-bit precision is parsed.
	/// </summary>
	private int bitsPerComponent = 1;

	private int horizontalDpi;

	private int verticalDpi;

	private bool isAdobe;

	private bool isSaved;

	/// <summary>
	/// Holds the ICC chunks by sequence number only while ReadHeader runs, and is cleared before it
	/// returns.
	/// </summary>
	private byte[][] iccChunks;

	private ImageDecoder colorProfile;

	public JpegImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public JpegImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// The stream is kept in source for ReadHeader, which seeks it back to position 0, so it must
	/// be seekable. Save disposes it.
	/// </summary>
	public JpegImage(Stream stream)
	{
		source = stream;
		Stream = new ImageStream(StreamAdapter.ᜀ(stream));
		ReadHeader();
	}

	/// <summary>
	/// Falls back to PdfUnitConvertor.dgy when neither a JFIF nor a Photoshop segment gave a
	/// positive density. VerticalResolution works the same way with PdfUnitConvertor.ᜁ.
	/// </summary>
	public override float HorizontalResolution
	{
		get
		{
			if (horizontalDpi > 0)
			{
				return horizontalDpi;
			}
			return PdfUnitConvertor.dgy;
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
			return PdfUnitConvertor.ᜁ;
		}
	}

	public override int PixelWidth
	{
		get
		{
			return pixelWidth;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return pixelHeight;
		}
	}

	internal override Image GetThumbnail()
	{
		return null;
	}

	/// <summary>
	/// Returns 0 for BaselineFrameMarkers, 2 for StandaloneMarkers, 1 for OtherFrameMarkers, and -1
	/// for anything else, which ReadHeader skips by its length field.
	/// </summary>
	private static int GetMarkerType(int marker)
	{
		for (int i = 0; i < BaselineFrameMarkers.Length; i++)
		{
			if (marker == BaselineFrameMarkers[i])
			{
				return 0;
			}
		}
		for (int i = 0; i < StandaloneMarkers.Length; i++)
		{
			if (marker == StandaloneMarkers[i])
			{
				return 2;
			}
		}
		for (int i = 0; i < OtherFrameMarkers.Length; i++)
		{
			if (marker == OtherFrameMarkers[i])
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		// Any exception inside the loop ends parsing quietly, keeping whatever fields were already
		// set, and the ICC step still runs.
		source.Position = 0L;
		try
		{
			if (source.ReadByte() != 255)
			{
				throw new IOException(PdfNamedAction.b("", 0));
			}
			if (source.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.b("", 0));
			}
			bool firstSegment = true;
			while (true)
			{
				int prefix = source.ReadByte();
				if (prefix < 0)
				{
					throw new IOException(PdfNamedAction.b("", 0));
				}
				// Bytes other than 255 are passed over one at a time, so the scan picks up again
				// at the next 255.
				if (prefix != 255)
				{
					continue;
				}
				int marker = source.ReadByte();
				// The JFIF fields are read only if this marker comes before any marker handled by
				// the final else branch, which clears firstSegment. A later 224 is skipped by its
				// length.
				if (firstSegment && marker == 224)
				{
					firstSegment = false;
					int length = sprᩪ.ᜆ(source);
					// The value from sprᩪ.ᜆ is used as a length that includes its own two bytes,
					// hence the minus 2. Segments under 16 are too short for the density fields
					// and are skipped.
					if (length < 16)
					{
						sprᩪ.ᜀ(source, length - 2);
						continue;
					}
					byte[] identifier = new byte[JfifIdentifier.Length];
					int read = source.Read(identifier, 0, identifier.Length);
					if (read != identifier.Length)
					{
						throw new IOException(PdfNamedAction.b("", 0));
					}
					bool isJfif = true;
					for (int k = 0; k < identifier.Length; k++)
					{
						if (identifier[k] != JfifIdentifier[k])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						sprᩪ.ᜀ(source, length - 2 - identifier.Length);
						continue;
					}
					// Skips two bytes, then reads the units byte and two densities. Units 1 are
					// taken as-is, and units 2 are scaled by 2.54 and rounded, so 118 becomes
					// (int)(299.72 + 0.5) = 300.
					sprᩪ.ᜀ(source, 2);
					int units = source.ReadByte();
					int xDensity = sprᩪ.ᜆ(source);
					int yDensity = sprᩪ.ᜆ(source);
					if (units == 1)
					{
						horizontalDpi = xDensity;
						verticalDpi = yDensity;
					}
					else if (units == 2)
					{
						horizontalDpi = (int)(xDensity * 2.54f + 0.5f);
						verticalDpi = (int)(yDensity * 2.54f + 0.5f);
					}
					// The 7 is the 2 skipped bytes, 1 units byte and two 2-byte densities already
					// read.
					sprᩪ.ᜀ(source, length - 2 - identifier.Length - 7);
				}
				else if (marker == 238)
				{
					int length = sprᩪ.ᜆ(source) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)source.ReadByte();
					}
					// The Adobe flag is set only when the segment has at least 12 bytes and its
					// first 5 match case-insensitively.
					if (data.Length >= 12)
					{
						string name = Encoding.ASCII.GetString(data, 0, 5);
						if (name.Equals(PdfNamedAction.b("", 0), StringComparison.CurrentCultureIgnoreCase))
						{
							isAdobe = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = sprᩪ.ᜆ(source) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)source.ReadByte();
					}
					if (data.Length >= 14)
					{
						string name = Encoding.ASCII.GetString(data, 0, 11);
						if (name.Equals(PdfNamedAction.b("", 0)))
						{
							// Sequence and count are raised to at least 1. The first matching
							// chunk fixes the array size, and chunks whose sequence is beyond it
							// are dropped.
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
							if (iccChunks == null)
							{
								iccChunks = new byte[count][];
							}
							if (sequence <= iccChunks.Length)
							{
								iccChunks[sequence - 1] = data;
							}
						}
					}
				}
				else if (marker == 237)
				{
					int length = sprᩪ.ᜆ(source) - 2;
					byte[] data = new byte[length];
					for (int k = 0; k < length; k++)
					{
						data[k] = (byte)source.ReadByte();
					}
					int offset = 0;
					// If the scan finds no match, offset ends at length - 6, so after adding 6 it
					// fails the next check and the segment is skipped.
					while (offset < length - PhotoshopResolutionId.Length)
					{
						bool found = true;
						for (int k = 0; k < PhotoshopResolutionId.Length; k++)
						{
							if (data[offset + k] != PhotoshopResolutionId[k])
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
					offset += PhotoshopResolutionId.Length;
					if (offset >= length - PhotoshopResolutionId.Length)
					{
						continue;
					}
					// The name length is read, then grown by 1 and padded to even, so 0 gives 2
					// and 4 gives 6.
					byte nameLength = data[offset];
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
					// The four big-endian size bytes must equal 16. The four values after them
					// each sit in 4 bytes, and only the first two of each are read.
					int blockSize = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
					if (blockSize != 16)
					{
						continue;
					}
					offset += 4;
					int horizontal = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int horizontalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int vertical = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int verticalUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					if (horizontalUnit == 1 || horizontalUnit == 2)
					{
						int dpi = (horizontalUnit == 2) ? ((int)(horizontal * 2.54f + 0.5f)) : horizontal;
						// A Photoshop value fills an unset resolution but never overrides a
						// different JFIF value.
						if (horizontalDpi == 0 || horizontalDpi == dpi)
						{
							horizontalDpi = dpi;
						}
					}
					if (verticalUnit == 1 || verticalUnit == 2)
					{
						int dpi = (verticalUnit == 2) ? ((int)(vertical * 2.54f + 0.5f)) : vertical;
						if (verticalDpi == 0 || verticalDpi == dpi)
						{
							verticalDpi = dpi;
						}
					}
				}
				else
				{
					firstSegment = false;
					int markerType = GetMarkerType(marker);
					// The frame header ends the loop, so later segments are never read. The
					// precision byte must be 8, and height comes before width.
					if (markerType == 0)
					{
						sprᩪ.ᜀ(source, 2);
						if (source.ReadByte() != 8)
						{
							throw new IOException(PdfNamedAction.b("", 0));
						}
						pixelHeight = sprᩪ.ᜆ(source);
						pixelWidth = sprᩪ.ᜆ(source);
						componentCount = source.ReadByte();
						bitsPerComponent = 8;
						break;
					}
					if (markerType == 1)
					{
						throw new IOException(PdfNamedAction.b("", 0));
					}
					// Standalone markers carry no length, so only type -1 segments are skipped by
					// their length field.
					if (markerType != 2)
					{
						sprᩪ.ᜀ(source, sprᩪ.ᜆ(source) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		// Any missing sequence slot drops the whole profile. Each chunk loses its 14-byte header,
		// so chunks of 1000 and 500 bytes give 986 + 486 = 1472 profile bytes.
		if (iccChunks == null)
		{
			return;
		}
		int total = 0;
		for (int k = 0; k < iccChunks.Length; k++)
		{
			if (iccChunks[k] == null)
			{
				iccChunks = null;
				return;
			}
			total += iccChunks[k].Length - 14;
		}
		byte[] profile = new byte[total];
		int position = 0;
		for (int k = 0; k < iccChunks.Length; k++)
		{
			Array.Copy(iccChunks[k], 14, profile, position, iccChunks[k].Length - 14);
			position += iccChunks[k].Length - 14;
		}
		try
		{
			// If the profile cannot be decoded, colorProfile stays null and Save uses the
			// component-count names instead.
			ImageDecoder decoder = ImageDecoder.ᜀ(profile, componentCount);
			colorProfile = decoder;
		}
		catch
		{
		}
		iccChunks = null;
	}

	internal override void Save()
	{
		if (isSaved)
		{
			return;
		}
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new NumberObject(Width));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new NumberObject(Height));
		((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new NumberObject(bitsPerComponent));
		// The ICC profile goes into its own stream, wrapped in an array after a name. The profile
		// stream's entries take the alternate name from the component count (1, 3 or other) and
		// record the data length and colorProfile.ᜁ().
		if (colorProfile != null)
		{
			sprᤱ colorSpace = new sprᤱ();
			colorSpace.ᜃ((IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
			byte[] profileData = sprᩪ.ᜁ(colorProfile.ᜀ());
			ImageStream profileStream = new ImageStream();
			profileStream.ᜁ(profileData);
			switch (componentCount)
			{
			case 1:
				((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			case 3:
				((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			default:
				((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			}
			((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new NumberObject(profileData.Length));
			((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new NumberObject(colorProfile.ᜁ()));
			((ContentWriter)profileStream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
			profileStream.ᜀ(false);
			colorSpace.ᜃ((IPdfPrimitive)new spr᷷((IPdfPrimitive)profileStream));
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new spr᷷((IPdfPrimitive)colorSpace));
		}
		else
		{
			switch (componentCount)
			{
			case 1:
				((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			case 3:
				((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			default:
				((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
				break;
			}
		}
		// The eight-value array is written only for Adobe-flagged images with four components.
		if (isAdobe && componentCount == 4)
		{
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new sprᤱ(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}
		// If the sprᩪ.ᜁ output is not shorter than the current bytes, those bytes stay and a
		// single name is written. Otherwise the output replaces them and a two-name array is
		// written.
		byte[] compressed = sprᩪ.ᜁ(Stream.ᜃ());
		if (compressed.Length >= Stream.ᜃ().Length)
		{
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", 15)));
		}
		else
		{
			Stream.ᜁ(compressed);
			sprᤱ filters = new sprᤱ();
			filters.ᜀ(new IPdfPrimitive[]
			{
				new PdfName(PdfNamedAction.b("", 15)),
				new PdfName(PdfNamedAction.b("", 15))
			});
			((ContentWriter)Stream).ᜀ(PdfNamedAction.b("", 15), (IPdfPrimitive)filters);
		}
		Stream.ᜀ(false);
		isSaved = true;
		ReleaseSource();
	}

	/// <summary>
	/// The mode argument is ignored, and the call behaves exactly like Save().
	/// </summary>
	internal override void Save(int mode)
	{
		Save();
	}

	/// <summary>
	/// Runs after a completed Save, so the source stream is disposed only once its bytes have been
	/// written.
	/// </summary>
	private void ReleaseSource()
	{
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		if (colorProfile != null)
		{
			colorProfile = null;
		}
	}
}
