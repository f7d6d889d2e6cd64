/*
 * Reads a JPEG's header from a stream to learn its size, component count, pixel density, ICC
 * profile and whether it has an APP14 marker, then writes those facts as entries on the wrapped
 * image stream when the image is saved. The constructor stores the source stream, wraps it as
 * Stream and calls ParseHeader, which fills the fields that the overridden accessors and Save
 * read. Save must come after parsing; it runs once, then disposes the source stream and clears
 * qsp.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PdfJpegImage : PdfImage
{
	private static object m_syncRoot;

	private static int[] s_supportedFrameMarkers;

	private static int[] s_unsupportedFrameMarkers;

	private static int[] s_standaloneMarkers;

	private static byte[] s_jfifSignature;

	private static byte[] s_resolutionSignature;

	private Stream m_stream;

	private bool m_hasApp14Marker;

	private float m_xScale;

	private float m_yScale;

	private int m_cachedWidth;

	private int m_cachedHeight;

	private int m_width;

	private int m_height;

	private int m_transform;

	private int m_componentCount;

	private int m_bitsPerComponent;

	private string m_label;

	private byte[][] m_profileChunks;

	private bool m_saved;

	public PdfJpegImage(string path) : this(File.ReadAllBytes(path))
	{
	}

	public PdfJpegImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	/// <summary>
	/// Every field is set before ParseHeader runs, and m_stream must be assigned first because
	/// ParseHeader rewinds and reads it. m_componentCount stays -1 and m_bitsPerComponent stays 1
	/// unless a supported frame header is found.
	/// </summary>
	public PdfJpegImage(Stream stream)
	{
		int key = 4;
		m_xScale = float.NaN;
		m_yScale = float.NaN;
		m_transform = -1;
		m_componentCount = -1;
		m_bitsPerComponent = 1;
		m_label = PdfNamedAction.b("\uca89छºां", key);
		qsk = Guid.Empty;
		qsx = 100f;
		m_stream = stream;
		Stream = new sprᭂ(ua.ᜀ(stream));
		ParseHeader();
	}

	[SpecialName]
	public override float ᜄ()
	{
		// qsl is only set by ParseHeader when the JPEG gives a density in known units, so a header
		// without one falls back to the converter's value.
		if (qsl > 0)
		{
			return qsl;
		}
		return PdfUnitConvertor.eba;
	}

	[SpecialName]
	public override float ᜅ()
	{
		if (qsm > 0)
		{
			return qsm;
		}
		return PdfUnitConvertor.ᜁ;
	}

	[SpecialName]
	public override int ᜂ()
	{
		return m_width;
	}

	[SpecialName]
	public override int ᜆ()
	{
		return m_height;
	}

	[SpecialName]
	internal override Image ᜃ()
	{
		return null;
	}

	/// <summary>
	/// Returns 0 for the supported SOF frame markers, 1 for the other SOF types, 2 for markers with
	/// no length field, and -1 for anything else. The three tables share no values, so the order of
	/// checks does not change the result.
	/// </summary>
	private static int GetMarkerType(int marker)
	{
		foreach (int frameMarker in s_supportedFrameMarkers)
		{
			if (marker == frameMarker)
			{
				return 0;
			}
		}
		foreach (int standaloneMarker in s_standaloneMarkers)
		{
			if (marker == standaloneMarker)
			{
				return 2;
			}
		}
		foreach (int frameMarker in s_unsupportedFrameMarkers)
		{
			if (marker == frameMarker)
			{
				return 1;
			}
		}
		return -1;
	}

	private void ParseHeader()
	{
		int key = 19;
		m_stream.Position = 0L;
		try
		{
			// A JPEG must start with the SOI marker bytes 0xFF 0xD8.
			if (m_stream.ReadByte() != 255)
			{
				throw new IOException(PdfNamedAction.b("\uca89छºां", key));
			}
			if (m_stream.ReadByte() != 216)
			{
				throw new IOException(PdfNamedAction.b("\uca89छºां", key));
			}
			bool isFirstMarker = true;
			while (true)
			{
				int value = m_stream.ReadByte();
				if (value < 0)
				{
					throw new IOException(PdfNamedAction.b("\uca89छºां", key));
				}
				// Bytes other than 0xFF are skipped, so the loop scans forward to the next marker
				// prefix.
				if (value != 255)
				{
					continue;
				}
				int marker = m_stream.ReadByte();
				// The JFIF APP0 segment is only read if it is the first marker. The APP14, APP2
				// and APP13 branches leave isFirstMarker unchanged, so an APP0 after them still
				// counts as first.
				if (isFirstMarker && marker == 224)
				{
					isFirstMarker = false;
					int length = brq.ᜆ(m_stream);
					// A JFIF APP0 segment needs 16 bytes; a shorter one is skipped. The JPEG
					// length field counts its own two bytes, hence the -2.
					if (length < 16)
					{
						brq.ᜀ(m_stream, length - 2);
						continue;
					}
					byte[] signature = new byte[s_jfifSignature.Length];
					int read = m_stream.Read(signature, 0, signature.Length);
					if (read != signature.Length)
					{
						throw new IOException(PdfNamedAction.b("\uca89छºां", key));
					}
					bool isJfif = true;
					for (int i = 0; i < signature.Length; i++)
					{
						if (signature[i] != s_jfifSignature[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						brq.ᜀ(m_stream, length - 2 - signature.Length);
						continue;
					}
					// Skips the two version bytes before the units byte.
					brq.ᜀ(m_stream, 2);
					int units = m_stream.ReadByte();
					int xDensity = brq.ᜆ(m_stream);
					int yDensity = brq.ᜆ(m_stream);
					if (units == 1)
					{
						qsl = xDensity;
						qsm = yDensity;
					}
					else if (units == 2)
					{
						// Units 2 mean dots per centimetre, converted to dots per inch and
						// rounded, e.g. 118 gives 118 * 2.54 + 0.5 = 300.22, which becomes 300.
						qsl = (int)(xDensity * 2.54f + 0.5f);
						qsm = (int)(yDensity * 2.54f + 0.5f);
					}
					// Skips what is left after the signature and the 7 bytes just read (2 version,
					// 1 units, 2 + 2 density).
					brq.ᜀ(m_stream, length - 2 - signature.Length - 7);
				}
				else if (marker == 238)
				{
					int length = brq.ᜆ(m_stream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("\uca89छºां", key));
					}
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)m_stream.ReadByte();
					}
					if (segment.Length >= 12)
					{
						// An APP14 segment of at least 12 bytes whose first 5 bytes match,
						// ignoring case, sets the flag that Save uses for four-component images.
						string id = Encoding.ASCII.GetString(segment, 0, 5);
						if (id.Equals(PdfNamedAction.b("\uca89छºां", key), StringComparison.CurrentCultureIgnoreCase))
						{
							m_hasApp14Marker = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = brq.ᜆ(m_stream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("\uca89छºां", key));
					}
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)m_stream.ReadByte();
					}
					if (segment.Length >= 14)
					{
						string id = Encoding.ASCII.GetString(segment, 0, 11);
						if (id.Equals(PdfNamedAction.b("\uca89छºां", key)))
						{
							// APP2 ICC chunks hold a 1-based index and a total count after an
							// 11-byte identifier. The array is sized by the first chunk seen, so a
							// chunk whose index is past that size is dropped, and a repeated index
							// overwrites the earlier one.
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
							if (m_profileChunks == null)
							{
								m_profileChunks = new byte[chunkCount][];
							}
							if (chunkIndex <= m_profileChunks.Length)
							{
								m_profileChunks[chunkIndex - 1] = segment;
							}
						}
					}
				}
				else if (marker == 237)
				{
					int length = brq.ᜆ(m_stream) - 2;
					if (length < 0)
					{
						throw new IOException(PdfNamedAction.b("\uca89छºां", key));
					}
					byte[] segment = new byte[length];
					for (int i = 0; i < length; i++)
					{
						segment[i] = (byte)m_stream.ReadByte();
					}
					int offset = 0;
					// Searches byte by byte for s_resolutionSignature inside the APP13 segment.
					while (offset < length - s_resolutionSignature.Length)
					{
						bool found = true;
						for (int i = 0; i < s_resolutionSignature.Length; i++)
						{
							if (segment[offset + i] != s_resolutionSignature[i])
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
					offset += s_resolutionSignature.Length;
					if (offset >= length - s_resolutionSignature.Length)
					{
						continue;
					}
					// The name that follows is a length byte plus text, padded to an even size,
					// e.g. length 4 gives 4 + 1 = 5, padded to 6, and length 5 gives 6 with no
					// padding.
					byte nameSize = segment[offset];
					nameSize++;
					if (nameSize % 2 == 1)
					{
						nameSize++;
					}
					offset += nameSize;
					if (offset + 20 > length)
					{
						continue;
					}
					// Only a 16-byte resource is read: four 4-byte fields of x resolution, x unit,
					// y resolution and y unit, each taken from its first two bytes.
					int size = (segment[offset] << 24) + (segment[offset + 1] << 16) + (segment[offset + 2] << 8) + segment[offset + 3];
					if (size != 16)
					{
						continue;
					}
					offset += 4;
					int xResolution = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 4;
					int xUnit = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 4;
					int yResolution = (segment[offset] << 8) + (segment[offset + 1] & 255);
					offset += 4;
					int yUnit = (segment[offset] << 8) + (segment[offset + 1] & 255);
					if (xUnit == 1 || xUnit == 2)
					{
						xResolution = (xUnit == 2) ? ((int)(xResolution * 2.54f + 0.5f)) : xResolution;
						// A resolution found here only fills a density not yet set or one that
						// agrees, so it never replaces a different value from JFIF.
						if (qsl == 0 || qsl == xResolution)
						{
							qsl = xResolution;
						}
					}
					if (yUnit == 1 || yUnit == 2)
					{
						yResolution = (yUnit == 2) ? ((int)(yResolution * 2.54f + 0.5f)) : yResolution;
						if (qsm == 0 || qsm == yResolution)
						{
							qsm = yResolution;
						}
					}
				}
				else
				{
					isFirstMarker = false;
					int markerType = GetMarkerType(marker);
					if (markerType == 0)
					{
						// After the length field, the frame header holds precision, which must be
						// 8, then height, width and component count. Parsing stops at the first
						// supported frame.
						brq.ᜀ(m_stream, 2);
						if (m_stream.ReadByte() != 8)
						{
							throw new IOException(PdfNamedAction.b("\uca89छºां", key));
						}
						m_height = brq.ᜆ(m_stream);
						m_width = brq.ᜆ(m_stream);
						m_componentCount = m_stream.ReadByte();
						m_bitsPerComponent = 8;
						break;
					}
					if (markerType == 1)
					{
						throw new IOException(PdfNamedAction.b("\uca89छºां", key));
					}
					if (markerType != 2)
					{
						// Any other marker with a length field has its segment skipped.
						brq.ᜀ(m_stream, brq.ᜆ(m_stream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		m_cachedWidth = Width;
		m_cachedHeight = Height;
		if (m_profileChunks == null)
		{
			return;
		}
		// Each chunk loses its 14-byte header, e.g. chunks of 100 and 60 bytes give 86 + 46 = 132.
		// If any index is missing, the whole profile is dropped.
		int totalLength = 0;
		for (int i = 0; i < m_profileChunks.Length; i++)
		{
			if (m_profileChunks[i] == null)
			{
				m_profileChunks = null;
				return;
			}
			totalLength += m_profileChunks[i].Length - 14;
		}
		byte[] profile = new byte[totalLength];
		int position = 0;
		for (int i = 0; i < m_profileChunks.Length; i++)
		{
			Array.Copy(m_profileChunks[i], 14, profile, position, m_profileChunks[i].Length - 14);
			position += m_profileChunks[i].Length - 14;
		}
		try
		{
			// An exception while building the profile is discarded, so qsp is left as it was.
			qsp = bxe.ᜀ(profile, m_componentCount);
		}
		catch
		{
		}
		m_profileChunks = null;
	}

	internal override void Save()
	{
		int key = 14;
		// Repeat calls return at once; the first call has already rewritten the stream and
		// released the source.
		if (m_saved)
		{
			return;
		}
		Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
		Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
		Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azh(Width));
		Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azh(Height));
		Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azh(m_bitsPerComponent));
		// With a profile, the colour space is an array of a name plus a reference to a separate
		// stream holding the profile data; the component count picks one of three names for it.
		if (qsp != null)
		{
			cbk colorSpace = new cbk();
			colorSpace.ᜃ(new azi(PdfNamedAction.b("\uca89छºां", key)));
			byte[] profileData = brq.ᜁ(qsp.ᜀ());
			sprᭂ profileStream = new sprᭂ();
			profileStream.ᜁ(profileData);
			switch (m_componentCount)
			{
			case 1:
				profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			case 3:
				profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			default:
				profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			}
			profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azh(profileData.Length));
			profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azh(qsp.ᜁ()));
			profileStream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
			profileStream.ᜀ(false);
			colorSpace.ᜃ(new sprᝐ(profileStream));
			Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new sprᝐ(colorSpace));
		}
		else
		{
			// Without a profile, a single name is chosen by component count; -1, when no frame was
			// parsed, takes the default branch.
			switch (m_componentCount)
			{
			case 1:
				Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			case 3:
				Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			default:
				Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
				break;
			}
		}
		// For four components with the APP14 flag, an eight-entry array of alternating 1 and 0 is
		// added, one pair per component.
		if (m_hasApp14Marker && m_componentCount == 4)
		{
			Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new cbk(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}
		// The result of brq.ᜁ replaces the data only when it is shorter; the filter then lists two
		// names, otherwise only one name is set.
		byte[] compressed = brq.ᜁ(Stream.ᜃ());
		if (compressed.Length >= Stream.ᜃ().Length)
		{
			Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), new azi(PdfNamedAction.b("\uca89छºां", key)));
		}
		else
		{
			Stream.ᜁ(compressed);
			cbk filters = new cbk();
			filters.ᜀ(new ii[]
			{
				new azi(PdfNamedAction.b("\uca89छºां", key)),
				new azi(PdfNamedAction.b("\uca89छºां", key))
			});
			Stream.ᜀ(PdfNamedAction.b("\uca89छºां", key), filters);
		}
		Stream.ᜀ(false);
		m_saved = true;
		ReleaseStream();
	}

	/// <summary>
	/// The argument is ignored; both overloads do the same work.
	/// </summary>
	internal override void Save(int A_0)
	{
		Save();
	}

	/// <summary>
	/// After this, m_stream is null, so ParseHeader cannot run again on this object.
	/// </summary>
	private void ReleaseStream()
	{
		if (m_stream != null)
		{
			m_stream.Dispose();
			m_stream = null;
		}
		if (qsp != null)
		{
			qsp = null;
		}
	}

	static PdfJpegImage()
	{
		m_syncRoot = 0L;
		s_supportedFrameMarkers = new int[3] { 192, 193, 194 };
		s_unsupportedFrameMarkers = new int[11]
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
		s_standaloneMarkers = new int[10]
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
		s_jfifSignature = new byte[5] { 74, 70, 73, 70, 0 };
		s_resolutionSignature = new byte[6] { 56, 66, 73, 77, 3, 237 };
	}
}
