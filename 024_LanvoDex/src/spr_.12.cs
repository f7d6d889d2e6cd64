/*
 * Reads a JPEG's header from a stream and writes it out as a PDF image object. The constructor
 * keeps the raw stream, wraps the same data as the object's Stream, then calls ReadHeader, which
 * scans marker segments for density, a colour-profile flag, profile chunks and the frame size.
 * Save later fills in Stream's entries from those fields, then disposes the raw stream. Width,
 * Height and colour data are therefore only meaningful after construction, and Save runs its body
 * once.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using LanvoDex.Graphics;


internal sealed class sprᷖ : PdfImage
{
	private static object m_tag;

	private static readonly int[] m_jpeg8bit;

	private static readonly int[] m_jpeg12bit;

	private static readonly int[] m_jpeg16bit;

	private static readonly byte[] m_app0Marker;

	private static readonly byte[] m_photoshopMarker;

	/// <summary>
	/// Source for header parsing only; ReadHeader seeks it to 0, and ReleaseRawStream disposes and
	/// nulls it after Save.
	/// </summary>
	private Stream m_RawStream;

	/// <summary>
	/// Set when a marker-238 segment starts with "Photo"; Save then adds an inverted Decode array
	/// for four-component data.
	/// </summary>
	private bool m_invertCmyk;

	private float m_horizontalScale;

	private float m_verticalScale;

	private int m_originalWidth;

	private int m_originalHeight;

	private int m_width;

	private int m_height;

	private int m_index;

	private int m_components;

	private int m_bitsPerComponent;

	private string m_name;

	/// <summary>
	/// Marker-226 "Adobe_CM" segments indexed by their sequence byte minus one, kept only until
	/// ReadHeader joins them.
	/// </summary>
	private byte[][] m_segment;

	private bool m_saved;

	public sprᷖ(string A_0)
		: this(File.ReadAllBytes(A_0))
	{
	}

	public sprᷖ(byte[] A_0)
		: this(new MemoryStream(A_0))
	{
	}

	/// <summary>
	/// Width and height stay 0 and components stay -1 if ReadHeader stops before a frame header,
	/// because its exceptions are swallowed.
	/// </summary>
	public sprᷖ(Stream A_0)
	{
		m_horizontalScale = float.NaN;
		m_verticalScale = float.NaN;
		m_index = -1;
		m_components = -1;
		m_bitsPerComponent = 1;
		m_name = "";
		qlz = new Guid("00000000-0000-0000-0000-000000000000");
		qmm = 100;
		m_RawStream = A_0;
		Stream = new sprᭆ(ua.ᜀ(A_0));
		ReadHeader();
	}

	[SpecialName]
	public override float ᜄ()
	{
		// Falls back to PdfUnitConvertor.dzs when no positive horizontal density was read from the
		// header.
		return (qma > 0) ? qma : PdfUnitConvertor.dzs;
	}

	[SpecialName]
	public override float ᜅ()
	{
		return (qmb > 0) ? qmb : PdfUnitConvertor.ᜁ;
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
		// No System.Drawing image is built here, so callers always get null.
		return null;
	}

	/// <summary>
	/// Checks the three tables in order 8-bit, 16-bit, 12-bit and returns 0, 2 or 1; a marker in
	/// none of them gives -1.
	/// </summary>
	private static int GetMarkerType(int A_0)
	{
		int[] array = m_jpeg8bit;
		foreach (int num in array)
		{
			if (num == A_0)
			{
				return 0;
			}
		}
		foreach (int num in m_jpeg16bit)
		{
			if (num == A_0)
			{
				return 2;
			}
		}
		foreach (int num in m_jpeg12bit)
		{
			if (num == A_0)
			{
				return 1;
			}
		}
		return -1;
	}

	private void ReadHeader()
	{
		m_RawStream.Position = 0L;
		// Every IOException below lands in the empty catch, so a bad file ends the scan silently
		// with whatever fields were set so far.
		try
		{
			if (m_RawStream.ReadByte() != 255)
			{
				throw new IOException("重复的APP标记");
			}
			if (m_RawStream.ReadByte() != 216)
			{
				throw new IOException("重复的APP标记");
			}
			bool firstMarker = true;
			while (true)
			{
				int num = m_RawStream.ReadByte();
				if (num < 0)
				{
					throw new IOException("JPEG繁");
				}
				// Bytes other than 255 are skipped one at a time until a marker byte follows.
				if (num != 255)
				{
					continue;
				}
				int marker = m_RawStream.ReadByte();
				// Only the very first marker is parsed as a density segment; a later 224 falls to
				// the generic branch and is skipped by its length.
				if (firstMarker && marker == 224)
				{
					firstMarker = false;
					int length = brs.ᜆ(m_RawStream);
					if (length < 16)
					{
						brs.ᜀ(m_RawStream, length - 2);
						continue;
					}
					byte[] identifier = new byte[m_app0Marker.Length];
					int read = m_RawStream.Read(identifier, 0, identifier.Length);
					if (read != identifier.Length)
					{
						throw new IOException("JPEG繁");
					}
					bool isJfif = true;
					for (int i = 0; i < identifier.Length; i++)
					{
						if (identifier[i] != m_app0Marker[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						brs.ᜀ(m_RawStream, length - 2 - identifier.Length);
						continue;
					}
					// After the 5-byte identifier, skip 2 bytes, then read 1 units byte and two
					// 2-byte densities, which makes the 7 subtracted below.
					brs.ᜀ(m_RawStream, 2);
					int units = m_RawStream.ReadByte();
					int densityX = brs.ᜆ(m_RawStream);
					int densityY = brs.ᜆ(m_RawStream);
					if (units == 1)
					{
						qma = densityX;
						qmb = densityY;
					}
					else if (units == 2)
					{
						// Units 2 are scaled by 2.54 and rounded, e.g. 118 gives 118 × 2.54 + 0.5
						// = 300.22, stored as 300; other units leave qma/qmb unchanged.
						qma = (int)((float)densityX * 2.54f + 0.5f);
						qmb = (int)((float)densityY * 2.54f + 0.5f);
					}
					brs.ᜀ(m_RawStream, length - 2 - identifier.Length - 7);
				}
				else if (marker == 238)
				{
					int length = brs.ᜆ(m_RawStream) - 2;
					byte[] array2 = new byte[length];
					for (int i = 0; i < length; i++)
					{
						array2[i] = (byte)m_RawStream.ReadByte();
					}
					if (array2.Length >= 12)
					{
						string text = Encoding.ASCII.GetString(array2, 0, 5);
						if (text.Equals("Photo", StringComparison.CurrentCultureIgnoreCase))
						{
							m_invertCmyk = true;
						}
					}
				}
				else if (marker == 226)
				{
					int length = brs.ᜆ(m_RawStream) - 2;
					byte[] array = new byte[length];
					for (int i = 0; i < length; i++)
					{
						array[i] = (byte)m_RawStream.ReadByte();
					}
					if (array.Length >= 14)
					{
						string text = Encoding.ASCII.GetString(array, 0, 11);
						if (text.Equals("Adobe_CM"))
						{
							// Bytes 12 and 13 give this chunk's sequence and the total count, both
							// clamped to at least 1; the array is sized from the first chunk seen,
							// and chunks whose sequence exceeds it are dropped.
							int sequence = array[12] & 0xFF;
							int count = array[13] & 0xFF;
							if (sequence < 1)
							{
								sequence = 1;
							}
							if (count < 1)
							{
								count = 1;
							}
							if (m_segment == null)
							{
								m_segment = new byte[count][];
							}
							if (sequence <= m_segment.Length)
							{
								m_segment[sequence - 1] = array;
							}
						}
					}
				}
				else if (marker == 237)
				{
					int length = brs.ᜆ(m_RawStream) - 2;
					byte[] array3 = new byte[length];
					for (int i = 0; i < length; i++)
					{
						array3[i] = (byte)m_RawStream.ReadByte();
					}
					int pos = 0;
					// Searches the segment for the m_photoshopMarker byte sequence; if it is not
					// found, pos passes the limit and the segment is ignored.
					while (pos < length - m_photoshopMarker.Length)
					{
						bool found = true;
						for (int k = 0; k < m_photoshopMarker.Length; k++)
						{
							if (array3[pos + k] != m_photoshopMarker[k])
							{
								found = false;
								break;
							}
						}
						if (found)
						{
							break;
						}
						pos++;
					}
					pos += m_photoshopMarker.Length;
					if (pos >= length - m_photoshopMarker.Length)
					{
						continue;
					}
					byte nameLength = array3[pos];
					// The name-length byte is counted with itself and padded to even, e.g. 4
					// becomes 5 then 6; a stored 255 wraps the byte to 0, so pos does not advance.
					nameLength++;
					if (nameLength % 2 == 1)
					{
						nameLength++;
					}
					pos += nameLength;
					if (pos + 18 > length)
					{
						continue;
					}
					int size = (array3[pos] << 24) + (array3[pos + 1] << 16) + (array3[pos + 2] << 8) + array3[pos + 3];
					if (size != 16)
					{
						continue;
					}
					pos += 4;
					// Four 2-byte values are read at 4-byte steps: X resolution, X units, Y
					// resolution, Y units.
					int resolutionX = (array3[pos] << 8) + (array3[pos + 1] & 0xFF);
					pos += 4;
					int unitsX = (array3[pos] << 8) + (array3[pos + 1] & 0xFF);
					pos += 4;
					int resolutionY = (array3[pos] << 8) + (array3[pos + 1] & 0xFF);
					pos += 4;
					int unitsY = (array3[pos] << 8) + (array3[pos + 1] & 0xFF);
					if (unitsX == 1 || unitsX == 2)
					{
						if (unitsX == 2)
						{
							resolutionX = (int)((float)resolutionX * 2.54f + 0.5f);
						}
						// A resolution from here only replaces qma when none was set or it agrees
						// with the value already there.
						if (qma == 0 || qma == resolutionX)
						{
							qma = resolutionX;
						}
					}
					if (unitsY == 1 || unitsY == 2)
					{
						if (unitsY == 2)
						{
							resolutionY = (int)((float)resolutionY * 2.54f + 0.5f);
						}
						if (qmb == 0 || qmb == resolutionY)
						{
							qmb = resolutionY;
						}
					}
				}
				else
				{
					firstMarker = false;
					int type = GetMarkerType(marker);
					// A type-0 marker requires the byte 8 after 2 skipped bytes, then reads
					// height, width and component count and ends the scan.
					if (type == 0)
					{
						brs.ᜀ(m_RawStream, 2);
						if (m_RawStream.ReadByte() != 8)
						{
							throw new IOException("JPEG繁");
						}
						m_height = brs.ᜆ(m_RawStream);
						m_width = brs.ᜆ(m_RawStream);
						m_components = m_RawStream.ReadByte();
						m_bitsPerComponent = 8;
						break;
					}
					if (type == 1)
					{
						throw new IOException("JPEG繁");
					}
					if (type != 2)
					{
						brs.ᜀ(m_RawStream, brs.ᜆ(m_RawStream) - 2);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		// Records the Width and Height values as they stand after the scan.
		m_originalWidth = Width;
		m_originalHeight = Height;
		if (m_segment == null)
		{
			return;
		}
		int total = 0;
		for (int i = 0; i < m_segment.Length; i++)
		{
			// If any chunk slot is still empty, the whole profile is dropped. Otherwise each chunk
			// loses its 14-byte header, e.g. chunks of 100 and 60 bytes give a 132-byte profile.
			if (m_segment[i] == null)
			{
				m_segment = null;
				return;
			}
			total += m_segment[i].Length - 14;
		}
		byte[] profile = new byte[total];
		total = 0;
		for (int i = 0; i < m_segment.Length; i++)
		{
			Array.Copy(m_segment[i], 14, profile, total, m_segment[i].Length - 14);
			total += m_segment[i].Length - 14;
		}
		try
		{
			// A failing profile parse is ignored and leaves qme unset, so Save then falls back to
			// a device colour space.
			qme = bxg.ᜀ(profile, m_components);
		}
		catch
		{
		}
		m_segment = null;
	}

	internal override void Save()
	{
		if (m_saved)
		{
			return;
		}
		Stream.ᜀ("Type", new azs("XObject"));
		Stream.ᜀ("", new azs(""));
		Stream.ᜀ("Width", new azr(Width));
		Stream.ᜀ("Height", new azr(Height));
		Stream.ᜀ("BitsPerComponent", new azr(m_bitsPerComponent));
		if (qme == null)
		{
			// One component maps to DeviceGray, three to DeviceRGB, and any other count, including
			// -1 when no frame header was read, to DeviceCMYK.
			switch (m_components)
			{
			case 1:
				Stream.ᜀ("ColorSpace", new azs("DeviceGray"));
				break;
			case 3:
				Stream.ᜀ("ColorSpace", new azs("DeviceRGB"));
				break;
			default:
				Stream.ᜀ("ColorSpace", new azs("DeviceCMYK"));
				break;
			}
		}
		else
		{
			// With a parsed profile, the colour space becomes an array starting with "Indexed"
			// plus a stream built from qme data, naming the device space chosen from the component
			// count.
			cbm cbm = new cbm();
			cbm.ᜃ(new azs("Indexed"));
			byte[] array = brs.ᜁ(qme.ᜀ());
			sprᭆ sprᭆ = new sprᭆ();
			sprᭆ.ᜁ(array);
			switch (m_components)
			{
			case 1:
				sprᭆ.ᜀ("", new azs("DeviceGray"));
				break;
			case 3:
				sprᭆ.ᜀ("", new azs("DeviceRGB"));
				break;
			default:
				sprᭆ.ᜀ("", new azs("DeviceCMYK"));
				break;
			}
			sprᭆ.ᜀ("", new azr(array.Length));
			sprᭆ.ᜀ("", new azr(qme.ᜁ()));
			sprᭆ.ᜀ("", new azs(""));
			sprᭆ.ᜀ(false);
			cbm.ᜃ(new sprᝑ(sprᭆ));
			Stream.ᜀ("ColorSpace", new sprᝑ(cbm));
		}
		if (m_invertCmyk && m_components == 4)
		{
			Stream.ᜀ("Decode", new cbm(new int[8] { 1, 0, 1, 0, 1, 0, 1, 0 }));
		}
		// The output of brs.ᜁ is kept only if it is shorter than the current data; then a second
		// entry goes ahead of DCTDecode in the filter array.
		byte[] compressed = brs.ᜁ(Stream.ᜄ());
		if (compressed.Length >= Stream.ᜄ().Length)
		{
			Stream.ᜀ("Filter", new azs("DCTDecode"));
		}
		else
		{
			Stream.ᜁ(compressed);
			cbm filters = new cbm();
			filters.ᜀ(new il[] { new azs(""), new azs("DCTDecode") });
			Stream.ᜀ("Filter", filters);
		}
		Stream.ᜀ(false);
		m_saved = true;
		// Disposing the raw stream here is why the m_saved guard must stop a second Save.
		ReleaseRawStream();
	}

	internal override void Save(int A_0)
	{
		// The argument is ignored; output does not depend on it.
		Save();
	}

	private void ReleaseRawStream()
	{
		if (m_RawStream != null)
		{
			m_RawStream.Dispose();
			m_RawStream = null;
		}
		if (qme != null)
		{
			qme = null;
		}
	}

	static sprᷖ()
	{
		m_tag = 0L;
		m_jpeg8bit = new int[3] { 192, 193, 194 };
		m_jpeg12bit = new int[11]
		{
			195, 197, 198, 199, 200, 201, 202, 203, 205, 206,
			207
		};
		m_jpeg16bit = new int[10] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
		m_app0Marker = new byte[5] { 74, 70, 73, 70, 0 };
		m_photoshopMarker = new byte[6] { 56, 66, 73, 77, 3, 237 };
	}
}
