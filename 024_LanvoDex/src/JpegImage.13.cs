/*
 * Reads a JPEG's header segments to get its size, component count, resolution, a flag and an
 * optional profile, and then writes these into the PDF image dictionary. Every constructor ends in
 * the stream constructor, which copies the bytes into the Stream property and then calls Inital to
 * parse them. Inital walks the marker segments until it reaches the first supported frame header,
 * collecting resolution from two kinds of segments and profile chunks along the way. Save reads
 * the parsed fields to fill the dictionary, chooses whether to compress the data, and then
 * releases the source stream, so the parse must finish before Save runs.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Represents a JPEG image.
/// </summary>
internal sealed class JpegImage : PdfImage
{
	#region Fields

	/// <summary>
	/// The three marker tables share no value, so CheckComponent gives the same result whatever
	/// order it searches them in.
	/// </summary>
	private static int[] SupportedFrameTags = new int[] { 192, 193, 194 };
	private static int[] UnsupportedFrameTags = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
	private static int[] NoLengthTags = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
	private static byte[] JfifTag = new byte[] { 74, 70, 73, 70, 0 };
	private static byte[] PhotoshopResolutionTag = new byte[] { 56, 66, 73, 77, 3, 237 };

	private Stream m_imgStream;
	private bool m_isAdobe;
	private float m_width;
	private float m_height;
	/// <summary>
	/// Stays -1 when no supported frame header is reached, and Save then takes the default branch
	/// of its colour-space switches.
	/// </summary>
	private int m_colorComponents = -1;
	/// <summary>
	/// Stays 1 unless a supported frame header is parsed, which sets it to 8.
	/// </summary>
	private int m_bitsPerComponent = 1;
	private int m_horizontalResolution;
	private int m_verticalResolution;
	/// <summary>
	/// Slots are indexed by chunk sequence minus one and exist only while Inital runs; it sets the
	/// field back to null before it returns.
	/// </summary>
	private byte[][] m_iccChunks;
	private JpegDecoder m_iccProfile;
	private bool m_isSaved;

	#endregion


	#region Constructors

	/// <summary>
	/// Initiate an instance of <see cref="JpegImage"/> class from a jpeg file.
	/// </summary>
	/// <param name="fname">JPEG file.</param>
	public JpegImage(string fname)
		: this(File.ReadAllBytes(fname))
	{
	}

	/// <summary>
	/// Initiate an instance of <see cref="JpegImage"/> class from a jpeg image bytes data.
	/// </summary>
	/// <param name="imgData">JPEG image bytes data.</param>
	public JpegImage(byte[] imgData)
		: this((Stream)(new MemoryStream(imgData)))
	{
	}

	/// <summary>
	/// The bytes are copied into Stream before parsing, and Inital then reads m_imgStream again
	/// from position 0, so the stream must be seekable.
	/// </summary>
	public JpegImage(Stream stream)
	{
		m_imgStream = stream;
		Stream = new ImageReader(StreamAdapter.GetBytes(stream));
		Inital();
	}


	#endregion


	#region Properties

	/// <summary>
	/// Gets the horizontal resolution.
	/// </summary>
	public override float HorizontalResolution
	{
		get
		{
			// A zero or negative parsed value falls back to the converter's default DPI.
			if(m_horizontalResolution > 0)
				return m_horizontalResolution;
			return PdfUnitConvertor.HorizontalDpi;
		}
	}


	/// <summary>
	/// Gets the vertical resolution.
	/// </summary>
	public override float VerticalResolution
	{
		get
		{
			if(m_verticalResolution > 0)
				return m_verticalResolution;
			return PdfUnitConvertor.VerticalDpi;
		}
	}

	/// <summary>
	/// Gets the width.
	/// </summary>
	public override int PixelWidth
	{
		get
		{
			return (int)m_width;
		}
	}


	/// <summary>
	/// Gets the height.
	/// </summary>
	public override int PixelHeight
	{
		get
		{
			return (int)m_height;
		}
	}

	/// <summary>
	/// Always returns null, so no System.Drawing image is built from this class.
	/// </summary>
	internal override System.Drawing.Image DrawingImage
	{
		get
		{
			return null;
		}
	}


	#endregion


	#region Methods

	/// <summary>
	/// Returns 0 for a supported frame marker, 1 for an unsupported frame marker,
	/// 2 for a marker without a length field and -1 for any other marker.
	/// </summary>
	private static int CheckComponent(int comp)
	{
		for (int i = 0; i < SupportedFrameTags.Length; i++)
		{
			if (comp == SupportedFrameTags[i])
				return 0;
		}
		for (int i = 0; i < NoLengthTags.Length; i++)
		{
			if (comp == NoLengthTags[i])
				return 2;
		}
		for (int i = 0; i < UnsupportedFrameTags.Length; i++)
		{
			if (comp == UnsupportedFrameTags[i])
				return 1;
		}
		return -1;
	}

	/// <summary>
	/// Any exception from the marker walk, including the header check and running out of bytes, is
	/// swallowed. Whatever fields were set before the failure are kept, and chunk assembly still
	/// runs afterwards.
	/// </summary>
	private void Inital()
	{
		m_imgStream.Position = 0;
		try
		{
			if (m_imgStream.ReadByte() != 255)
				throw new IOException(PdfNamedAction.b("", 12));
			if (m_imgStream.ReadByte() != 216)
				throw new IOException(PdfNamedAction.b("", 12));

			bool firstMarker = true;
			while (true)
			{
				// Bytes that are not 255 are skipped one at a time, so the scan resyncs on the
				// next 255.
				int value = m_imgStream.ReadByte();
				if (value < 0)
					throw new IOException(PdfNamedAction.b("", 12));
				if (value != 255)
					continue;

				int marker = m_imgStream.ReadByte();
				// Only the first marker gets this branch. A later 224 goes to the else branch,
				// where CheckComponent returns -1 and the segment is skipped by its length.
				if (firstMarker && marker == 224)
				{
					firstMarker = false;
					int length = StreamHelper.ReadUInt16(m_imgStream);
					if (length < 16)
					{
						// The length field counts its own two bytes, so length - 2 is what remains
						// of the segment.
						StreamHelper.Skip(m_imgStream, length - 2);
						continue;
					}
					byte[] identifier = new byte[JfifTag.Length];
					int read = m_imgStream.Read(identifier, 0, identifier.Length);
					if (read != identifier.Length)
						throw new IOException(PdfNamedAction.b("", 12));
					bool isJfif = true;
					for (int i = 0; i < identifier.Length; i++)
					{
						if (identifier[i] != JfifTag[i])
						{
							isJfif = false;
							break;
						}
					}
					if (!isJfif)
					{
						StreamHelper.Skip(m_imgStream, length - 2 - identifier.Length);
						continue;
					}
					// The seven bytes taken after the identifier are 2 skipped, 1 units and 4
					// density. For length 16 the final skip is 16 - 2 - 5 - 7 = 2 bytes.
					StreamHelper.Skip(m_imgStream, 2);
					int units = m_imgStream.ReadByte();
					int xDensity = StreamHelper.ReadUInt16(m_imgStream);
					int yDensity = StreamHelper.ReadUInt16(m_imgStream);
					if (units == 1)
					{
						m_horizontalResolution = xDensity;
						m_verticalResolution = yDensity;
					}
					else if (units == 2)
					{
						// Density is multiplied by 2.54 and rounded to nearest. For example, 118
						// gives 299.72 + 0.5, truncated to 300.
						m_horizontalResolution = (int)(xDensity * 2.54f + 0.5f);
						m_verticalResolution = (int)(yDensity * 2.54f + 0.5f);
					}
					StreamHelper.Skip(m_imgStream, length - 2 - identifier.Length - 7);
				}
				else if (marker == 238)
				{
					int length = StreamHelper.ReadUInt16(m_imgStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
						data[i] = (byte)m_imgStream.ReadByte();
					// Segments shorter than 12 bytes are ignored without checking the tag. The
					// 5-character compare ignores case.
					if (data.Length < 12)
						continue;
					string tag = Encoding.ASCII.GetString(data, 0, 5);
					if (tag.Equals(PdfNamedAction.b("", 12), StringComparison.CurrentCultureIgnoreCase))
						m_isAdobe = true;
				}
				else if (marker == 226)
				{
					int length = StreamHelper.ReadUInt16(m_imgStream) - 2;
					byte[] chunk = new byte[length];
					for (int i = 0; i < length; i++)
						chunk[i] = (byte)m_imgStream.ReadByte();
					// The first 14 bytes are a header, with the sequence in byte 12 and the count
					// in byte 13. Only the bytes after it go into the profile.
					if (chunk.Length < 14)
						continue;
					string tag = Encoding.ASCII.GetString(chunk, 0, 11);
					if (!tag.Equals(PdfNamedAction.b("", 12)))
						continue;
					int sequence = chunk[12] & 255;
					int count = chunk[13] & 255;
					if (sequence < 1)
						sequence = 1;
					if (count < 1)
						count = 1;
					// The array is sized from the count in the first accepted chunk. Later chunks
					// with a sequence beyond that size are dropped, and a repeated sequence
					// overwrites the earlier chunk.
					if (m_iccChunks == null)
						m_iccChunks = new byte[count][];
					if (sequence > m_iccChunks.Length)
						continue;
					m_iccChunks[sequence - 1] = chunk;
				}
				else if (marker == 237)
				{
					int length = StreamHelper.ReadUInt16(m_imgStream) - 2;
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
						data[i] = (byte)m_imgStream.ReadByte();

					int offset = 0;
					// If the tag is absent, offset stops at length - 6 and the +6 below makes it
					// equal length, so the next check skips the segment.
					while (offset < length - PhotoshopResolutionTag.Length)
					{
						bool found = true;
						for (int i = 0; i < PhotoshopResolutionTag.Length; i++)
						{
							if (data[offset + i] != PhotoshopResolutionTag[i])
							{
								found = false;
								break;
							}
						}
						if (found)
							break;
						offset++;
					}
					offset += PhotoshopResolutionTag.Length;
					if (offset >= length - PhotoshopResolutionTag.Length)
						continue;

					// The name length byte is incremented and padded to even, so 0 becomes 2 and 3
					// becomes 4. Because it is a byte, 255 wraps to 0.
					byte nameLength = data[offset];
					nameLength++;
					if (nameLength % 2 == 1)
						nameLength++;
					offset += nameLength;
					// Eighteen bytes are needed: 4 for the size and then four 4-byte slots, of
					// which only the first two bytes of the last slot are read.
					if (offset + 18 > length)
						continue;
					int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
					if (size != 16)
						continue;

					offset += 4;
					// Each value is the big-endian first two bytes of its 4-byte slot.
					int hResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int hUnit = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int vResolution = (data[offset] << 8) + (data[offset + 1] & 255);
					offset += 4;
					int vUnit = (data[offset] << 8) + (data[offset + 1] & 255);

					if (hUnit == 1 || hUnit == 2)
					{
						if (hUnit == 2)
							hResolution = (int)(hResolution * 2.54f + 0.5f);
						// Values from the first-marker branch win, because this only fills a
						// resolution that is still zero.
						if (m_horizontalResolution == 0)
							m_horizontalResolution = hResolution;
					}
					if (vUnit == 1 || vUnit == 2)
					{
						if (vUnit == 2)
							vResolution = (int)(vResolution * 2.54f + 0.5f);
						if (m_verticalResolution == 0)
							m_verticalResolution = vResolution;
					}
				}
				else
				{
					firstMarker = false;
					int kind = CheckComponent(marker);
					if (kind == 0)
					{
						// Skips the segment length. The first byte after it must be 8, or parsing
						// stops with defaults for the size fields.
						StreamHelper.Skip(m_imgStream, 2);
						if (m_imgStream.ReadByte() != 8)
							throw new IOException(PdfNamedAction.b("", 12));
						// Height comes before width in this header.
						m_height = StreamHelper.ReadUInt16(m_imgStream);
						m_width = StreamHelper.ReadUInt16(m_imgStream);
						m_colorComponents = m_imgStream.ReadByte();
						m_bitsPerComponent = 8;
						break;
					}
					if (kind == 1)
						throw new IOException(PdfNamedAction.b("", 12));
					// Markers of kind 2 have no length field, so only kind -1 segments are skipped
					// by their length.
					if (kind != 2)
						StreamHelper.Skip(m_imgStream, StreamHelper.ReadUInt16(m_imgStream) - 2);
				}
			}
		}
		catch (Exception)
		{
		}

		if (m_iccChunks == null)
			return;

		int total = 0;
		for (int i = 0; i < m_iccChunks.Length; i++)
		{
			// A single missing sequence slot discards the whole profile.
			if (m_iccChunks[i] == null)
			{
				m_iccChunks = null;
				return;
			}
			total += m_iccChunks[i].Length - 14;
		}

		byte[] profile = new byte[total];
		total = 0;
		for (int i = 0; i < m_iccChunks.Length; i++)
		{
			Array.Copy(m_iccChunks[i], 14, profile, total, m_iccChunks[i].Length - 14);
			total += m_iccChunks[i].Length - 14;
		}

		try
		{
			// A failure here leaves m_iccProfile null, so Save falls back to the plain
			// colour-space names.
			m_iccProfile = JpegDecoder.Create(profile, m_colorComponents);
		}
		catch
		{
		}
		m_iccChunks = null;
	}

	/// <summary>
	/// Runs only once. After the first call m_isSaved is set and the source stream has been
	/// disposed.
	/// </summary>
	internal override void Save()
	{
		if (m_isSaved)
			return;

		IPdfDictionary dictionary = (IPdfDictionary)Stream;
		dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
		dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
		dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfNumber(Width));
		dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfNumber(Height));
		dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfNumber(m_bitsPerComponent));

		if (m_iccProfile != null)
		{
			PdfArray colorSpace = new PdfArray();
			colorSpace.Add(new PdfName(PdfNamedAction.b("", 0)));
			// The profile bytes are compressed before being wrapped. The stream's compression is
			// then switched off so the data is not compressed a second time.
			byte[] profileData = StreamHelper.Compress(m_iccProfile.GetProfileData());
			ImageReader profileStream = new ImageReader();
			profileStream.SetData(profileData);
			IPdfDictionary profileDictionary = (IPdfDictionary)profileStream;
			// Component counts other than 1 and 3, including -1 when no frame header was found,
			// share the default name.
			switch (m_colorComponents)
			{
				case 1:
					profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
				case 3:
					profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
				default:
					profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
			}
			profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfNumber(profileData.Length));
			profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfNumber(m_iccProfile.GetComponentCount()));
			profileDictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
			profileStream.SetCompress(false);
			colorSpace.Add(new PdfReferenceHolder(profileStream));
			dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfReferenceHolder(colorSpace));
		}
		else
		{
			switch (m_colorComponents)
			{
				case 1:
					dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
				case 3:
					dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
				default:
					dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
					break;
			}
		}

		// The eight-element array of alternating 1 and 0 is added only for four-component images
		// that had the Adobe flag set.
		if (m_isAdobe && m_colorComponents == 4)
			dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));

		// The compressed copy is kept only when it is strictly smaller than the data. Otherwise
		// the data is left as is and a single name is set instead of the two-name array.
		byte[] data = StreamHelper.Compress(Stream.GetData());
		if (data.Length >= Stream.GetData().Length)
		{
			dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
		}
		else
		{
			Stream.SetData(data);
			PdfArray filters = new PdfArray();
			filters.AddRange(new IPdfPrimitive[] { new PdfName(PdfNamedAction.b("", 0)), new PdfName(PdfNamedAction.b("", 0)) });
			dictionary.SetProperty(PdfNamedAction.b("", 0), filters);
		}

		Stream.SetCompress(false);
		m_isSaved = true;
		this.Dispose();
	}

	/// <summary>
	/// The offset is ignored, and this overload behaves like Save().
	/// </summary>
	internal override void Save(int Offset)
	{
		Save();
	}

	/// <summary>
	/// Only releases the source stream and the profile reference; the copied data in Stream is left
	/// in place.
	/// </summary>
	private void Dispose()
	{
		if (m_imgStream != null)
		{
			m_imgStream.Dispose();
			m_imgStream = null;
		}
		if (m_iccProfile != null)
			m_iccProfile = null;
	}

	#endregion
}
