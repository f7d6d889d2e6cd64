/*
 * Reads the header segments of an image stream to learn its pixel size, component count,
 * resolution, a split color profile and an Adobe flag, then on Save passes those values to Stream.
 * All three constructors end in the Stream overload, which keeps the source, wraps it in sprᭇ as
 * Stream and parses at once, so every field is settled before any getter or Save runs. Save runs
 * only once because of the saved flag, and then disposes the source stream.
 */
using System;

using System.IO;

using System.Drawing;

using System.Text;

using LanvoDex.Actions;

using LanvoDex.Graphics;

internal sealed class sprᷓ : PdfImage
{
	/// <summary>
	/// GetMarkerType returns 0 for markers here, and for these parsing stops after reading the
	/// height, width and component count that follow.
	/// </summary>
	private static readonly int[] SofMarkers = new int[] { 192, 193, 194 };

	/// <summary>
	/// GetMarkerType returns 1 for these, which makes ParseHeader throw; its catch swallows that,
	/// leaving the size and component count unset.
	/// </summary>
	private static readonly int[] UnsupportedSofMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };

	/// <summary>
	/// GetMarkerType returns 2 for these, and ParseHeader then skips no bytes after them.
	/// </summary>
	private static readonly int[] StandaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };

	private static readonly byte[] JfifIdentifier = new byte[] { 74, 70, 73, 70, 0 };

	/// <summary>
	/// ParseHeader scans a segment byte by byte for this sequence to find the resolution block.
	/// </summary>
	private static readonly byte[] ResolutionInfoId = new byte[] { 56, 66, 73, 77, 3, 237 };

	private float scaledWidth = float.NaN;

	private float scaledHeight = float.NaN;

	private int frameIndex = -1;

	/// <summary>
	/// Stays -1 if parsing stops before a frame segment, and Save then takes the default branch of
	/// its component switch.
	/// </summary>
	private int componentCount = -1;

	private int bitsPerComponent = 1;

	private string filterName = PdfNamedAction.b ("", 5);

	private Guid formatGuid = Guid.Empty;

	private float quality = 100f;

	private Stream sourceStream;

	private bool isAdobe;

	private float initialWidth;

	private float initialHeight;

	private float imageWidth;

	private float imageHeight;

	/// <summary>
	/// Zero means no resolution was found, and ᜄ then falls back to PdfUnitConvertor.dze.
	/// </summary>
	private int horizontalDpi;

	private int verticalDpi;

	/// <summary>
	/// Holds profile pieces at their one-based index minus one while parsing, and is cleared to
	/// null afterwards.
	/// </summary>
	private byte[][] iccChunks;

	private bool saved;

	private bxf iccProfile;

	public sprᷓ (string filename)
		: this (File.ReadAllBytes (filename))
	{
	}

	public sprᷓ (byte[] array) : this (new MemoryStream (array))
	{
	}

	/// <summary>
	/// The other constructors chain here, so parsing always runs before the object is used.
	/// </summary>
	public sprᷓ (Stream stream)
	{
		sourceStream = stream;
		this.Stream = new sprᭇ (tz.ᜀ(stream));
		ParseHeader ();
	}

	public override float
	ᜄ ()
	{
		if( horizontalDpi > 0 )
		{
			return horizontalDpi;
		}

		return PdfUnitConvertor.dze;
	}

	public override float
	ᜅ ()
	{
		if( verticalDpi > 0 )
		{
			return verticalDpi;
		}

		return PdfUnitConvertor.ᜁ;
	}

	public override int
	ᜂ ()
	{
		return (int)imageWidth;
	}

	public override int
	ᜆ ()
	{
		return (int)imageHeight;
	}

	internal override Image
	ᜃ ()
	{
		return null;
	}

	/// <summary>
	/// Checks SofMarkers, then StandaloneMarkers, then UnsupportedSofMarkers; -1 means none
	/// matched, and ParseHeader then skips the marker as a length-prefixed segment.
	/// </summary>
	private static int
	GetMarkerType (int marker)
	{
		for (int i = 0; i < SofMarkers.Length; i++)
		{
			if (marker == SofMarkers[i])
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

		for (int i = 0; i < UnsupportedSofMarkers.Length; i++)
		{
			if (marker == UnsupportedSofMarkers[i])
			{
				return 1;
			}
		}

		return -1;
	}

	private void
	ParseHeader ()
	{
		// Parsing always starts from the first byte, whatever position the stream was left at.
		sourceStream.Position = 0;

		// Every exception here, including those thrown on purpose, is swallowed, so a malformed
		// image still builds with whatever fields were read so far.
		try
		{
			// Determine image type by the head 2 bytes.
			if (sourceStream.ReadByte () != 255)
			{
				throw new IOException (PdfNamedAction.b ("", 3));
			}
			if (sourceStream.ReadByte () != 216)
			{
				throw new IOException (PdfNamedAction.b ("", 3));
			}

			// Marker 224 is read as a density segment only if no other marker came before it.
			bool firstMarker = true;

			while (true)
			{
				int value = sourceStream.ReadByte ();
				if (value < 0)
				{
					throw new IOException (PdfNamedAction.b ("", 3));
				}
				// Bytes other than 255 are skipped one at a time until a marker prefix appears.
				if (value != 255)
				{
					continue;
				}

				int marker = sourceStream.ReadByte ();

				if (firstMarker && marker == 224)
				{
					firstMarker = false;
					int length = brv.ᜆ (sourceStream);
					// A segment under 16 cannot hold the identifier and density fields, so the
					// rest of it, length minus the two length bytes, is skipped.
					if (length < 16)
					{
						brv.ᜀ (sourceStream, length - 2);
						continue;
					}

					byte[] identifier = new byte[JfifIdentifier.Length];
					int read = sourceStream.Read (identifier, 0, identifier.Length);
					if (read != identifier.Length)
					{
						throw new IOException (PdfNamedAction.b ("", 3));
					}

					bool isJfif = true;
					for (int i = 0; i < identifier.Length; i++)
					{
						if (identifier[i] != JfifIdentifier[i])
						{
							isJfif = false;
							break;
						}
					}

					if (!isJfif)
					{
						brv.ᜀ (sourceStream, length - 2 - identifier.Length);
						continue;
					}

					brv.ᜀ (sourceStream, 2);
					int units = sourceStream.ReadByte ();
					int densityX = brv.ᜆ (sourceStream);
					int densityY = brv.ᜆ (sourceStream);
					if (units == 1)
					{
						horizontalDpi = densityX;
						verticalDpi = densityY;
					}
					else if (units == 2)
					{
						// Units 2 are scaled by 2.54 with rounding: 72 gives 72*2.54+0.5 = 183.38,
						// cast to 183.
						horizontalDpi = (int)(densityX * 2.54f + 0.5f);
						verticalDpi = (int)(densityY * 2.54f + 0.5f);
					}
					// Skips what remains after the length bytes, the identifier and the 7 bytes
					// read for the two skipped bytes, units and both densities.
					brv.ᜀ (sourceStream, length - 2 - identifier.Length - 7);
				}
				else if (marker == 238)
				{
					int length = brv.ᜆ (sourceStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)sourceStream.ReadByte ();
					}
					// The segment is already consumed, so a short one is simply passed over.
					if (data.Length < 12)
					{
						continue;
					}
					string identifier = Encoding.ASCII.GetString (data, 0, 5);
					if (identifier.Equals (PdfNamedAction.b ("", 3), StringComparison.CurrentCultureIgnoreCase))
					{
						isAdobe = true;
					}
				}
				else if (marker == 226)
				{
					int length = brv.ᜆ (sourceStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)sourceStream.ReadByte ();
					}
					if (data.Length < 14)
					{
						continue;
					}
					string identifier = Encoding.ASCII.GetString (data, 0, 11);
					if (!identifier.Equals (PdfNamedAction.b ("", 3)))
					{
						continue;
					}
					// Bytes 12 and 13 give this chunk's one-based index and the chunk total;
					// values below 1 become 1.
					int chunkIndex = data[12] & 255;
					int chunkCount = data[13] & 255;
					if (chunkIndex < 1)
					{
						chunkIndex = 1;
					}
					if (chunkCount < 1)
					{
						chunkCount = 1;
					}
					if (iccChunks == null)
					{
						// The array is sized by the total in the first chunk seen; a later chunk
						// whose index exceeds it is dropped.
						iccChunks = new byte[chunkCount][];
					}
					if (chunkIndex > iccChunks.Length)
					{
						continue;
					}
					iccChunks[chunkIndex - 1] = data;
				}
				else if (marker == 237)
				{
					int length = brv.ᜆ (sourceStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = (byte)sourceStream.ReadByte ();
					}

					int position = 0;
					// Stops at the first match; if none matches, position passes the limit below
					// and the segment is skipped.
					while (position < length - ResolutionInfoId.Length)
					{
						bool found = true;
						for (int j = 0; j < ResolutionInfoId.Length; j++)
						{
							if (data[position + j] != ResolutionInfoId[j])
							{
								found = false;
								break;
							}
						}
						if (found)
						{
							break;
						}
						position++;
					}

					position += ResolutionInfoId.Length;
					if (position >= length - ResolutionInfoId.Length)
					{
						continue;
					}

					// The name is padded to an even total with its length byte: a length byte of 3
					// gives 4 bytes, and 0 gives 2.
					byte nameLength = data[position];
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					position += nameLength;
					if (position + 4 > length)
					{
						continue;
					}

					// Only a 16-byte block is read: horizontal resolution, its unit, vertical
					// resolution and its unit, each followed by two skipped bytes.
					int blockSize = (data[position] << 24) + (data[position + 1] << 16) + (data[position + 2] << 8) + data[position + 3];
					if (blockSize != 16)
					{
						continue;
					}
					if (position + 4 + blockSize > length)
					{
						continue;
					}

					position += 4;
					int resolutionX = (data[position] << 8) + (data[position + 1] & 255);
					position += 2;
					position += 2;
					int unitX = (data[position] << 8) + (data[position + 1] & 255);
					position += 2;
					position += 2;
					int resolutionY = (data[position] << 8) + (data[position + 1] & 255);
					position += 2;
					position += 2;
					int unitY = (data[position] << 8) + (data[position + 1] & 255);

					// Unit 2 is scaled by 2.54 as above; a value replaces an existing density only
					// when that is zero or equal, so the earlier density segment wins a conflict.
					if (unitX == 1 || unitX == 2)
					{
						if (unitX == 2)
						{
							resolutionX = (int)(resolutionX * 2.54f + 0.5f);
						}
						if (horizontalDpi == 0 || horizontalDpi == resolutionX)
						{
							horizontalDpi = resolutionX;
						}
					}

					if (unitY == 1 || unitY == 2)
					{
						if (unitY == 2)
						{
							resolutionY = (int)(resolutionY * 2.54f + 0.5f);
						}
						if (verticalDpi == 0 || verticalDpi == resolutionY)
						{
							verticalDpi = resolutionY;
						}
					}
				}
				else
				{
					firstMarker = false;
					int markerType = GetMarkerType (marker);
					if (markerType == 0)
					{
						// Skip the segment length.
						brv.ᜀ (sourceStream, 2);
						// A byte other than 8 here stops parsing through the swallowed exception.
						if (sourceStream.ReadByte () != 8)
						{
							throw new IOException (PdfNamedAction.b ("", 3));
						}
						imageHeight = brv.ᜆ (sourceStream);
						imageWidth = brv.ᜆ (sourceStream);
						componentCount = sourceStream.ReadByte ();
						bitsPerComponent = 8;
						// Height comes before width; the loop ends here, so later segments are
						// never examined.
						break;
					}
					if (markerType == 1)
					{
						throw new IOException (PdfNamedAction.b ("", 3));
					}
					if (markerType != 2)
					{
						// Unknown markers carry a length field and are skipped whole.
						brv.ᜀ (sourceStream, brv.ᜆ (sourceStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}

		// Taken after parsing, even when it stopped part way.
		initialWidth = Width;
		initialHeight = Height;

		if (iccChunks == null)
		{
			return;
		}

		int totalLength = 0;
		// A missing chunk drops the whole profile; each chunk loses its 14-byte header, so chunks
		// of 1000 and 500 bytes give a 1472-byte profile.
		for (int i = 0; i < iccChunks.Length; i++)
		{
			if (iccChunks[i] == null)
			{
				iccChunks = null;
				return;
			}
			totalLength += iccChunks[i].Length - 14;
		}

		byte[] profile = new byte[totalLength];
		int offset = 0;
		for (int i = 0; i < iccChunks.Length; i++)
		{
			Array.Copy (iccChunks[i], 14, profile, offset, iccChunks[i].Length - 14);
			offset += iccChunks[i].Length - 14;
		}

		// A profile that bxf.ᜀ rejects is ignored, and Save then takes the branch without one.
		try
		{
			iccProfile = bxf.ᜀ (profile, componentCount);
		}
		catch
		{
		}

		iccChunks = null;
	}

	internal override void
	Save ()
	{
		// Later calls return at once, since the entries are written and the source stream is
		// disposed.
		if (saved)
		{
			return;
		}

		((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
		((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
		((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azx (Width));
		((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azx (Height));
		((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azx (bitsPerComponent));

		// The profile data goes into its own sprᭇ, attached through a cbf array; in both branches
		// the component count chooses which name is written.
		if (iccProfile != null)
		{
			cbf colorSpace = new cbf ();
			colorSpace.ᜃ (new azy (PdfNamedAction.b ("", 5)));
			byte[] profileData = brv.ᜁ (iccProfile.ᜀ ());
			sprᭇ profileStream = new sprᭇ ();
			profileStream.ᜁ (profileData);

			switch (componentCount)
			{
				case 1:
					((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
				case 3:
					((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
				default:
					((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
			}

			((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azx (profileData.Length));
			((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azx (iccProfile.ᜁ ()));
			((sprᶠ)profileStream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
			profileStream.ᜀ (false);
			colorSpace.ᜃ (new sprᝑ (profileStream));
			((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new sprᝑ (colorSpace));
		}
		else
		{
			switch (componentCount)
			{
				case 1:
					((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
				case 3:
					((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
				default:
					((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
					break;
			}
		}

		// An Adobe-flagged image with four components also gets an eight-value array of
		// alternating 1 and 0.
		if (isAdobe && componentCount == 4)
		{
			((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new cbf (new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}

		// The result of brv.ᜁ replaces the content only when shorter, and the filter entry then
		// lists two names instead of one.
		byte[] compressed = brv.ᜁ (Stream.ᜄ ());
		if (compressed.Length < Stream.ᜄ ().Length)
		{
			Stream.ᜁ (compressed);
			cbf filters = new cbf ();
			filters.ᜀ (new ij[] { new azy (PdfNamedAction.b ("", 5)), new azy (PdfNamedAction.b ("", 5)) });
			((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), filters);
		}
		else
		{
			((sprᶠ)Stream).ᜀ (PdfNamedAction.b ("", 5), new azy (PdfNamedAction.b ("", 5)));
		}

		Stream.ᜀ (false);
		saved = true;
		ReleaseSource ();
	}

	internal override void Save (int quality)
	{
		Save ();
	}

	private void
	ReleaseSource ()
	{
		// Runs at the end of Save, after which the source can no longer be read.
		if (sourceStream != null)
		{
			sourceStream.Dispose ();
			sourceStream = null;
		}

		if (iccProfile != null)
		{
			iccProfile = null;
		}
	}
}
