/*
 * Reads a JPEG's header segments once, during construction, to learn its size, component count,
 * resolution, embedded color profile and Adobe marking, then writes those facts as properties of a
 * PDF image stream. Every constructor leads to the stream overload, which copies all bytes into
 * the PdfStream and calls Init. Init scans markers until the first supported frame header. Save
 * uses the fields Init filled, may add a compressed ICC profile stream, and recompresses the data
 * only when that makes it smaller. It then disposes the source stream, so its body runs at most
 * once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents a JPEG image.
	/// </summary>
	internal sealed class PdfJpegImage : PdfImage
	{
		#region Fields
		private static object s_syncRoot = 0L;

		// Start Of Frame markers that can be embedded.
		private static readonly int[] SofMarkers = new int[] { 192, 193, 194 };

		// Start Of Frame markers that are not supported.
		private static readonly int[] UnsupportedSofMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };

		// Markers without a length field.
		private static readonly int[] StandaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };

		// "JFIF\0"
		private static readonly byte[] JfifIdentifier = new byte[] { 74, 70, 73, 70, 0 };

		// "8BIM" followed by the resolution info resource id.
		private static readonly byte[] ResolutionInfoSignature = new byte[] { 56, 66, 73, 77, 3, 237 };

		/// <summary>
		/// Source stream, held only until ReleaseResources disposes it; Init sets its Position, so
		/// it must be seekable.
		/// </summary>
		private Stream m_image;
		/// <summary>
		/// Set only when an APP14 segment of at least 12 bytes starts with the compared
		/// five-character name, matched ignoring case.
		/// </summary>
		private bool m_isAdobe;
		private float m_scaleX = float.NaN;
		private float m_scaleY = float.NaN;
		private int m_originalWidth;
		private int m_originalHeight;
		/// <summary>
		/// Width and height stay 0 if the scan ends before a supported frame header, and Width and
		/// Height then report 0.
		/// </summary>
		private float m_width;
		private float m_height;
		private int m_colorTransform = -1;
		/// <summary>
		/// Stays -1 until a frame header is parsed; -1 sends Save to the default color-space
		/// branch.
		/// </summary>
		private int m_componentCount = -1;
		private int m_bitsPerComponent = 1;
		private string m_name = PdfNamedAction.Get("", 8);
		private Guid m_formatId = Guid.Empty;
		private float m_quality = 100f;
		private float m_horizontalResolution;
		private float m_verticalResolution;
		private IccProfile m_iccProfile;
		/// <summary>
		/// ICC segments indexed by their sequence number minus one; Init clears this array at its
		/// end whether or not a profile loaded.
		/// </summary>
		private byte[][] m_iccChunks;
		private bool m_isSaved;
		#endregion

		#region Public constuctors
		public PdfJpegImage(string filePath) : this(File.ReadAllBytes(filePath))
		{
		}

		public PdfJpegImage(byte[] image)
			            : this(new MemoryStream(image))
		{
		}

		public PdfJpegImage(Stream image)
		{
			m_image = image;

			Stream = new PdfStream(StreamUtils.ReadAllBytes(image));

			Init();
		}
		#endregion

		#region Properties
		public override float HorizontalResolution
		{
			get
			{
				// Zero means neither JFIF nor Photoshop data gave a usable value, so the
				// converter's default DPI is reported instead.
				return (m_horizontalResolution > 0)
					? m_horizontalResolution
					: PdfUnitConvertor.HorizontalDpi;
			}
		}

		public override float VerticalResolution
		{
			get
			{
				return (m_verticalResolution > 0)
					? m_verticalResolution
					: PdfUnitConvertor.VerticalDpi;
			}
		}

		public override int Width
		{
			get
			{
				// Truncates the float; the values come from 16-bit reads, so they are already
				// whole numbers.
				return (int)m_width;
			}
		}

		public override int Height
		{
			get
			{
				return (int)m_height;
			}
		}

		internal override Image InternalImage
		{
			get
			{
				// No System.Drawing image is built; the raw JPEG bytes in Stream are used as they
				// are.
				return null;
			}
		}
		#endregion

		#region Private methods
		// Determines the kind of the given marker:
		// 0 - supported frame, 1 - unsupported frame, 2 - marker without data, -1 - other.
		private static int GetMarkerType(int marker)
		{
			// The three tables share no value, so the order of these checks does not change the
			// result; a marker found in none of them is treated as a segment with a length field.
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

		private void Init()
		{
			// Positioning into the start of image
			m_image.Position = 0L;

			// Any exception in this block ends the scan silently, including the IOExceptions for a
			// bad start, a truncated stream or an unsupported frame; the fields keep whatever was
			// parsed before it.
			try
			{
				// The first two bytes must be 255 then 216, or the data is rejected.
				if (m_image.ReadByte() != 255 || m_image.ReadByte() != 216)
				{
					throw new IOException(PdfNamedAction.Get("minus57", 15));
				}

				bool isFirstMarker = true;

				while (true)
				{
					int current = m_image.ReadByte();

					if (current < 0)
					{
						throw new IOException(PdfNamedAction.Get("minus57", 15));
					}

					// Bytes other than 255 are passed over one at a time, so the scanner
					// resynchronises on the next 255.
					if (current != 255)
					{
						continue;
					}

					int marker = m_image.ReadByte();

					// JFIF is read only when APP0 is the first marker; a later APP0 goes to the
					// final branch and is skipped by its length.
					if (isFirstMarker && marker == 224)
					{
						// JFIF header (APP0)
						isFirstMarker = false;
						int length = PdfStreamHelper.ReadUInt16(m_image);

						// A segment shorter than 16 bytes cannot hold the identifier plus the
						// density fields, so its remaining length minus 2 bytes are skipped.
						if (length < 16)
						{
							PdfStreamHelper.Skip(m_image, length - 2);
							continue;
						}

						byte[] identifier = new byte[JfifIdentifier.Length];
						int read = m_image.Read(identifier, 0, identifier.Length);

						if (read != identifier.Length)
						{
							throw new IOException(PdfNamedAction.Get("minus57", 15));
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
							PdfStreamHelper.Skip(m_image, length - 2 - identifier.Length);
							continue;
						}

						// The 2 skipped bytes plus units (1), x density (2) and y density (2) make
						// the 7 subtracted in the final skip.
						PdfStreamHelper.Skip(m_image, 2);
						int units = m_image.ReadByte();
						int xDensity = PdfStreamHelper.ReadUInt16(m_image);
						int yDensity = PdfStreamHelper.ReadUInt16(m_image);

						// Unit 1 is used directly and unit 2 is converted from per-centimetre
						// values: 118 × 2.54 + 0.5 = 300.22, truncated to 300. Any other unit
						// leaves the resolution at 0, so Photoshop data or the default DPI can
						// fill it.
						if (units == 1)
						{
							m_horizontalResolution = xDensity;
							m_verticalResolution = yDensity;
						}
						else if (units == 2)
						{
							// dpcm
							m_horizontalResolution = (int)(xDensity * 2.54f + 0.5f);
							m_verticalResolution = (int)(yDensity * 2.54f + 0.5f);
						}

						PdfStreamHelper.Skip(m_image, length - 2 - identifier.Length - 7);
					}
					else if (marker == 238)
					{
						// Adobe (APP14)
						int length = PdfStreamHelper.ReadUInt16(m_image) - 2;
						// The length excludes its own two bytes; reads past the end return -1,
						// which is stored as 255.
						byte[] data = new byte[length];

						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)m_image.ReadByte();
						}

						if (data.Length >= 12)
						{
							string identifier = Encoding.ASCII.GetString(data, 0, 5);

							if (identifier.Equals(PdfNamedAction.Get("", 15), StringComparison.CurrentCultureIgnoreCase))
							{
								m_isAdobe = true;
							}
						}
					}
					else if (marker == 226)
					{
						// ICC profile chunk (APP2)
						int length = PdfStreamHelper.ReadUInt16(m_image) - 2;
						byte[] data = new byte[length];

						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)m_image.ReadByte();
						}

						// Needs 14 bytes: an 11-byte identifier compared case-sensitively, then
						// byte 12 as the 1-based chunk sequence and byte 13 as the chunk count.
						if (data.Length >= 14)
						{
							string identifier = Encoding.ASCII.GetString(data, 0, 11);

							if (identifier.Equals(PdfNamedAction.Get("", 15)))
							{
								int sequence = data[12] & 255;
								int count = data[13] & 255;

								// Zeros are raised to 1 so that the index sequence − 1 is never
								// negative.
								if (sequence < 1)
								{
									sequence = 1;
								}

								if (count < 1)
								{
									count = 1;
								}

								// The array is sized by the first matching chunk's count. Later
								// chunks with a higher sequence are dropped, and a repeated
								// sequence replaces the earlier chunk.
								if (m_iccChunks == null)
								{
									m_iccChunks = new byte[count][];
								}

								if (sequence <= m_iccChunks.Length)
								{
									m_iccChunks[sequence - 1] = data;
								}
							}
						}
					}
					else if (marker == 237)
					{
						// Photoshop resources (APP13)
						int length = PdfStreamHelper.ReadUInt16(m_image) - 2;
						byte[] data = new byte[length];

						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)m_image.ReadByte();
						}

						int offset = 0;
						// If the signature never matches, offset ends at length minus the
						// signature length; adding that length below makes the next test true and
						// the segment is abandoned.
						for (; offset < length - ResolutionInfoSignature.Length; offset++)
						{
							bool found = true;

							for (int i = 0; i < ResolutionInfoSignature.Length; i++)
							{
								if (data[offset + i] != ResolutionInfoSignature[i])
								{
									found = false;
									break;
								}
							}

							if (found)
							{
								break;
							}
						}

						offset += ResolutionInfoSignature.Length;

						if (offset >= length - ResolutionInfoSignature.Length)
						{
							continue;
						}

						// Skip the padded resource name
						byte nameLength = data[offset];
						// The name is a length byte plus text, padded to an even total: length 0
						// takes 2 bytes, 3 takes 4, and 4 takes 6.
						nameLength++;

						if (nameLength % 2 == 1)
						{
							nameLength++;
						}

						offset += nameLength;

						// The size field and the 16 bytes of resolution info must fit into the segment.
						if (offset + 20 > data.Length)
						{
							continue;
						}

						// Big-endian 32-bit block size; only a 16-byte block is read.
						int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];

						if (size != 16)
						{
							continue;
						}

						// Each of the four values sits in a 4-byte slot, and only the first two
						// bytes of each are read, as a big-endian integer.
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
							horizontal = (horizontalUnit == 2) ? (int)(horizontal * 2.54f + 0.5f) : horizontal;

							// Only fills a resolution still at zero, so JFIF density wins when
							// both sources are present.
							if (m_horizontalResolution == 0)
							{
								m_horizontalResolution = horizontal;
							}
						}

						if (verticalUnit == 1 || verticalUnit == 2)
						{
							vertical = (verticalUnit == 2) ? (int)(vertical * 2.54f + 0.5f) : vertical;

							if (m_verticalResolution == 0)
							{
								m_verticalResolution = vertical;
							}
						}
					}
					else
					{
						// Any other marker means a later APP0 no longer counts as first.
						isFirstMarker = false;
						int markerType = GetMarkerType(marker);

						if (markerType == 0)
						{
							// Start Of Frame
							PdfStreamHelper.Skip(m_image, 2);

							// The byte after the length must be 8, otherwise the frame is
							// rejected; bits per component is then fixed at 8.
							if (m_image.ReadByte() != 8)
							{
								throw new IOException(PdfNamedAction.Get("minus57", 15));
							}

							m_height = PdfStreamHelper.ReadUInt16(m_image);
							m_width = PdfStreamHelper.ReadUInt16(m_image);
							m_componentCount = m_image.ReadByte();
							m_bitsPerComponent = 8;
							// Scanning stops at the first supported frame, so ICC or APP14
							// segments placed after it are never seen.
							break;
						}

						if (markerType == 1)
						{
							throw new IOException(PdfNamedAction.Get("minus57", 15));
						}

						// Standalone markers have no length, so nothing is skipped; every other
						// segment skips its declared length minus the two length bytes.
						if (markerType != 2)
						{
							// Skipping unknown segment data
							PdfStreamHelper.Skip(m_image, PdfStreamHelper.ReadUInt16(m_image) - 2);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// Taken after the scan, so both are 0 when no frame was found.
			m_originalWidth = Width;
			m_originalHeight = Height;

			if (m_iccChunks == null)
			{
				return;
			}

			// Join the chunks of the embedded color profile.
			int total = 0;
			// One missing sequence slot discards the whole profile. Each chunk adds its length
			// minus the 14-byte header: chunks of 100 and 50 bytes give 86 + 36 = 122.
			for (int i = 0; i < m_iccChunks.Length; i++)
			{
				if (m_iccChunks[i] == null)
				{
					m_iccChunks = null;
					return;
				}

				total += m_iccChunks[i].Length - 14;
			}

			byte[] profile = new byte[total];
			int position = 0;

			for (int i = 0; i < m_iccChunks.Length; i++)
			{
				Array.Copy(m_iccChunks[i], 14, profile, position, m_iccChunks[i].Length - 14);
				position += m_iccChunks[i].Length - 14;
			}

			// A load failure is swallowed and m_iccProfile stays null, so Save writes a plain
			// color space chosen by component count.
			try
			{
				IccProfile iccProfile = IccProfile.Load(profile, m_componentCount);
				m_iccProfile = iccProfile;
			}
			catch
			{
			}

			m_iccChunks = null;
		}

		internal override void Save()
		{
			// After the first call the source stream is disposed and the profile cleared, so
			// repeated calls, including those through Save(int), must return here.
			if (m_isSaved)
			{
				return;
			}

			Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
			Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
			Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfNumber(Width));
			Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfNumber(Height));
			Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfNumber(m_bitsPerComponent));

			if (m_iccProfile != null)
			{
				PdfArray colorSpace = new PdfArray();
				colorSpace.Add(new PdfName(PdfNamedAction.Get("", 10)));

				// The profile is compressed here and the stream's own compression is switched off,
				// so it is not compressed twice.
				byte[] profileData = PdfStreamHelper.Compress(m_iccProfile.GetData());
				PdfStream profileStream = new PdfStream();
				profileStream.SetData(profileData);

				// One property value each for component counts 1 and 3; every other count,
				// including -1 when no frame was parsed, uses the default.
				switch (m_componentCount)
				{
					case 1:
						profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;

					case 3:
						profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;

					default:
						profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;
				}

				profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfNumber(profileData.Length));
				profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfNumber(m_iccProfile.GetComponentCount()));
				profileStream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
				profileStream.SetCompress(false);

				colorSpace.Add(new PdfReferenceHolder(profileStream));
				Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfReferenceHolder(colorSpace));
			}
			else
			{
				switch (m_componentCount)
				{
					case 1:
						Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;

					case 3:
						Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;

					default:
						Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
						break;
				}
			}

			// Adobe CMYK images are stored inverted.
			if (m_isAdobe && m_componentCount == 4)
			{
				// One 1,0 pair for each of the four components.
				Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
			}

			// The data is kept compressed only if strictly smaller: 10,000 bytes that compress to
			// 10,000 or more keep the original bytes and a single filter name; otherwise the
			// compressed bytes get a two-name filter array.
			byte[] compressed = PdfStreamHelper.Compress(Stream.GetData());

			if (compressed.Length >= Stream.GetData().Length)
			{
				Stream.SetProperty(PdfNamedAction.Get("", 10), new PdfName(PdfNamedAction.Get("", 10)));
			}
			else
			{
				Stream.SetData(compressed);

				PdfArray filters = new PdfArray();
				filters.AddRange(new IPdfPrimitive[]
				{
					new PdfName(PdfNamedAction.Get("", 10)),
					new PdfName(PdfNamedAction.Get("", 10))
				});
				Stream.SetProperty(PdfNamedAction.Get("", 10), filters);
			}

			// The data is already in its final form, so the stream must not compress it again.
			Stream.SetCompress(false);
			m_isSaved = true;
			ReleaseResources();
		}

		internal override void Save(int index)
		{
			// The index is ignored; this overload behaves exactly like Save().
			Save();
		}

		private void ReleaseResources()
		{
			if (m_image != null)
			{
				// After disposal m_image is null, so this object can no longer reread the source;
				// the m_isSaved guard keeps Save from needing it.
				m_image.Dispose();
				m_image = null;
			}

			if (m_iccProfile != null)
			{
				m_iccProfile = null;
			}
		}
		#endregion
	}
}
