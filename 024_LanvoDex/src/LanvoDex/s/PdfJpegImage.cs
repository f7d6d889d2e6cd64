/*
 * Reads a JPEG stream's header segments to learn its pixel size, component count, resolution, an
 * embedded ICC profile and an APP14 flag, then writes it as a PDF image XObject whose data are the
 * original JPEG bytes. The constructors copy all bytes into the base Stream and then call
 * readImage, which rewinds the source and scans markers up to the first frame header. Save later
 * turns what readImage gathered into dictionary entries, may add Flate over the DCT data, and
 * disposes the source stream. isLoadImage makes Save run only once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Utilities;
using LanvoDex.Exceptions;

namespace LanvoDex.s
{
	/// <summary>
	/// 表示JFIF格式的图片的数据。
	/// </summary>
	internal sealed class PdfJpegImage : PdfImage
	{
		#region 常量

		// 标记类型
		private const int VALID_MARKER = 0;
		private const int UNSUPPORTED_MARKER = 1;
		private const int NOPARAM_MARKER = 2;
		private const int NOT_A_MARKER = -1;

		// 标记值
		private const int M_APP0 = 224;
		private const int M_APP2 = 226;
		private const int M_APP13 = 237;
		private const int M_APP14 = 238;

		private static readonly int[] ValidMarkers = new int[] { 192, 193, 194 };
		private static readonly int[] UnsupportedMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
		private static readonly int[] NoParamMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
		private static readonly byte[] JfifId = new byte[] { 74, 70, 73, 70, 0 };
		private static readonly byte[] PhotoshopResolutionId = new byte[] { 56, 66, 73, 77, 3, 237 };

		#endregion

		#region 字段

		/// <summary>
		/// Source stream, kept from construction until Save disposes it; readImage sets its
		/// Position, so it must be seekable.
		/// </summary>
		private Stream netStream;
		private bool isAdobeImage;
		private int m_imageWidth;
		private int m_imageheight;
		/// <summary>
		/// Stays -1 if no frame header was read; Save then takes its default colour-space branch.
		/// </summary>
		private int m_componentCount = -1;
		private int m_bitsPerComponent = 1;
		private int m_HorizontalResolution;
		private int m_VerticalResolution;
		private IccProfile m_iccProfile;
		/// <summary>
		/// ICC segment payloads indexed by sequence number minus one; used only while readImage
		/// runs and cleared at its end.
		/// </summary>
		private byte[][] m_iccChunks;
		private bool isLoadImage;

		#endregion

		#region 构造函数

		/// <summary>
		/// 从指定文件创建图片。
		/// </summary>
		public PdfJpegImage(string path) : this(File.ReadAllBytes(path))
		{
		}

		/// <summary>
		/// 从指定字节数组创建图片。
		/// </summary>
		public PdfJpegImage(byte[] data) : this(new MemoryStream(data))
		{
		}

		/// <summary>
		/// 从指定流创建图片。
		/// </summary>
		public PdfJpegImage(Stream stream)
		{
			netStream = stream;
			// The whole stream is copied before readImage rewinds and parses it, so the PDF data
			// is the raw file unchanged.
			Stream = new PdfStream(StreamUtils.ReadAll(stream));
			readImage();
		}

		#endregion

		#region 属性

		/// <summary>
		/// 获取图像的宽度(单位：像素)。 
		/// </summary>
		public override int Width
		{
			get
			{
                return m_imageWidth;
			}
		}

		/// <summary>
		/// 获取图像的高度(单位：像素)。 
		/// </summary>
		public override int Height
		{
			get
			{
                return m_imageheight;
			}
		}
		
		/// <summary>
		/// 获取图像的横坐标分辨率(像素/英寸)。
		/// </summary>
		public override float HorizontalResolution
		{
			get
			{
				// Zero means neither APP0 nor APP13 gave a usable resolution, so the converter's
				// default is returned.
				if (m_HorizontalResolution > 0)
					return m_HorizontalResolution;
				else
					return PdfUnitConvertor.HorizontalResolution;
			}
		}

		/// <summary>
		/// 获取图像的纵坐标分辨率(像素/英寸)。
		/// </summary>
		public override float VerticalResolution
		{
			get
			{
				if (m_VerticalResolution > 0)
					return m_VerticalResolution;
				else
					return PdfUnitConvertor.VerticalResolution;
			}
		}

		/// <summary>
		/// 获取内部数据的System.Drawing.Image对象。
		/// </summary>
		internal override Image Image
		{
			get
			{
				// No decoded bitmap is made; the JPEG bytes are passed through as they are.
				return null;
			}
		}
		
		#endregion

		#region 方法
		
		/// <summary>
		/// 获取指定标记的类型。
		/// </summary>
		/// <param name="marker">标记值。</param>
		private static int getMarkerType(int marker)
		{
			// Lists are checked in order valid, no-parameter, unsupported; a value in none of them
			// is NOT_A_MARKER, which readImage treats as having a length field.
			for (int i = 0; i < ValidMarkers.Length; i++)
			{
				if (marker == ValidMarkers[i])
					return VALID_MARKER;
			}
			for (int i = 0; i < NoParamMarkers.Length; i++)
			{
				if (marker == NoParamMarkers[i])
					return NOPARAM_MARKER;
			}
			for (int i = 0; i < UnsupportedMarkers.Length; i++)
			{
				if (marker == UnsupportedMarkers[i])
					return UNSUPPORTED_MARKER;
			}
			return NOT_A_MARKER;
		}

		/// <summary>
		/// 读取图像数据。
		/// </summary>
		private void readImage()
		{
			netStream.Position = 0L;
			// Every failure in this try, including end of stream, a wrong start or an unsupported
			// marker, is swallowed, leaving whatever fields were set so far.
			try
			{
				if (netStream.ReadByte() != 0xFF)
					throw new IOException(this.GetType().ToString());
				if (netStream.ReadByte() != 0xD8)
					throw new IOException(this.GetType().ToString());

				bool firstPass = true;
				// Bytes other than 0xFF are skipped one at a time, so fill or stray bytes between
				// segments are passed over.
				while (true)
				{
					//查找下一个FF字节 
					int v = netStream.ReadByte();
					if (v < 0)
						throw new IOException(this.GetType().ToString());
					if (v != 0xFF)
						continue;

					int marker = netStream.ReadByte();

					// Only an APP0 met before any marker handled by the generic branch below is
					// parsed; a later APP0 goes to the generic length skip.
					if (firstPass && marker == M_APP0)
					{
						firstPass = false;
						int length = PdfMethods.ReadInt2(netStream);
						// The length counts its own two bytes, hence the -2 in each skip; below 16
						// the segment is too short for the fields read next.
						if (length < 16)
						{
							PdfMethods.SkipNbytes(netStream, length - 2);
							continue;
						}
						byte[] jfifId = new byte[JfifId.Length];
						int count = netStream.Read(jfifId, 0, jfifId.Length);
						if (count != jfifId.Length)
							throw new IOException(this.GetType().ToString());
						bool isJfif = true;
						for (int i = 0; i < jfifId.Length; i++)
						{
							if (jfifId[i] != JfifId[i])
							{
								isJfif = false;
								break;
							}
						}
						if (!isJfif)
						{
							PdfMethods.SkipNbytes(netStream, length - 2 - jfifId.Length);
							continue;
						}
						// After the 5-byte identifier come 2 skipped bytes, a units byte and two
						// 2-byte densities, 7 bytes in all, which the final skip subtracts.
						PdfMethods.SkipNbytes(netStream, 2);
						int units = netStream.ReadByte();
						int dx = PdfMethods.ReadInt2(netStream);
						int dy = PdfMethods.ReadInt2(netStream);
						if (units == 1)
						{
							m_HorizontalResolution = dx;
							m_VerticalResolution = dy;
						}
						else if (units == 2)
						{
							// Units 2 are per centimetre: 118 gives 118 * 2.54 + 0.5 = 300.22,
							// truncated to 300 per inch. Any other units value leaves the
							// resolution at zero.
							m_HorizontalResolution = (int)(dx * 2.54f + 0.5f);
							m_VerticalResolution = (int)(dy * 2.54f + 0.5f);
						}
						PdfMethods.SkipNbytes(netStream, length - 2 - jfifId.Length - 7);
						continue;
					}

					if (marker == M_APP14)
					{
						int length = PdfMethods.ReadInt2(netStream) - 2;
						byte[] buf = new byte[length];
						// ReadByte returns -1 at the end, which the cast turns into 255, so a
						// truncated segment is padded rather than failing.
						for (int i = 0; i < length; i++)
						{
							buf[i] = (byte)netStream.ReadByte();
						}
						if (buf.Length < 12)
							continue;
						string header = Encoding.ASCII.GetString(buf, 0, 5);
						if (header.Equals(LanvoDex.Native.JFIF.JFIFRep.APP14header, StringComparison.CurrentCultureIgnoreCase))
							isAdobeImage = true;
						continue;
					}

					if (marker == M_APP2)
					{
						int length = PdfMethods.ReadInt2(netStream) - 2;
						byte[] iccData = new byte[length];
						for (int i = 0; i < length; i++)
						{
							iccData[i] = (byte)netStream.ReadByte();
						}
						if (iccData.Length < 14)
							continue;
						string header = Encoding.ASCII.GetString(iccData, 0, 11);
						if (!header.Equals(LanvoDex.Native.JFIF.JFIFRep.ICCProfileHeader))
							continue;
						// Bytes 12 and 13 are this chunk's 1-based sequence and the chunk total;
						// bytes 0 to 13 are header and are stripped when the chunks are joined.
						int sequence = iccData[12] & 0xFF;
						int total = iccData[13] & 0xFF;
						if (sequence < 1)
							sequence = 1;
						if (total < 1)
							total = 1;
						// The first chunk sets the array size from its total; a later chunk with a
						// higher sequence is dropped, and a repeated sequence overwrites the
						// earlier chunk.
						if (m_iccChunks == null)
							m_iccChunks = new byte[total][];
						if (sequence > m_iccChunks.Length)
							continue;
						m_iccChunks[sequence - 1] = iccData;
						continue;
					}

					if (marker == M_APP13)
					{
						int length = PdfMethods.ReadInt2(netStream) - 2;
						byte[] psData = new byte[length];
						for (int i = 0; i < length; i++)
						{
							psData[i] = (byte)netStream.ReadByte();
						}
						int pos = 0;
						// If the identifier is not found, pos ends at length minus the identifier
						// length, and the check after the loop skips the segment.
						for (; pos < length - PhotoshopResolutionId.Length; pos++)
						{
							bool found = true;
							for (int j = 0; j < PhotoshopResolutionId.Length; j++)
							{
								if (psData[pos + j] != PhotoshopResolutionId[j])
								{
									found = false;
									break;
								}
							}
							if (found)
								break;
						}
						pos += PhotoshopResolutionId.Length;
						if (pos >= length - PhotoshopResolutionId.Length)
							continue;
						// A length-prefixed name follows, padded so prefix plus name is even:
						// length 0 takes 2 bytes, length 3 takes 4.
						byte nameLength = psData[pos];
						nameLength++;
						if (nameLength % 2 == 1)
							nameLength++;
						pos += nameLength;
						if (pos + 4 > length)
							continue;
						int size = (psData[pos] << 24) + (psData[pos + 1] << 16) + (psData[pos + 2] << 8) + psData[pos + 3];
						if (size != 16)
							continue;
						pos += 4;
						// Four values sit at 4-byte strides and only the first two bytes of each
						// are read; the last read is at pos + 13, so 14 bytes must remain.
						if (pos + 14 > length)
							continue;
						int hRes = (psData[pos] << 8) + (psData[pos + 1] & 0xFF);
						pos += 4;
						int hUnit = (psData[pos] << 8) + (psData[pos + 1] & 0xFF);
						pos += 4;
						int vRes = (psData[pos] << 8) + (psData[pos + 1] & 0xFF);
						pos += 4;
						int vUnit = (psData[pos] << 8) + (psData[pos + 1] & 0xFF);
						if (hUnit == 1 || hUnit == 2)
						{
							hRes = hUnit == 2 ? (int)(hRes * 2.54f + 0.5f) : hRes;
							// A resolution already set from APP0 takes precedence; this only fills
							// a zero.
							if (m_HorizontalResolution == 0)
								m_HorizontalResolution = hRes;
						}
						if (vUnit == 1 || vUnit == 2)
						{
							vRes = vUnit == 2 ? (int)(vRes * 2.54f + 0.5f) : vRes;
							if (m_VerticalResolution == 0)
								m_VerticalResolution = vRes;
						}
						continue;
					}

					//判断标记类型 
					firstPass = false;
					int markerType = getMarkerType(marker);
					if (markerType == VALID_MARKER)
					{
						// Skips the 2-byte length; only 8-bit samples are accepted, otherwise the
						// throw ends parsing with width and height unset. Height precedes width,
						// and the loop ends at this first frame header.
						PdfMethods.SkipNbytes(netStream, 2);
						if (netStream.ReadByte() != 8)
							throw new IOException(this.GetType().ToString());
						m_imageheight = PdfMethods.ReadInt2(netStream);
						m_imageWidth = PdfMethods.ReadInt2(netStream);
						m_componentCount = netStream.ReadByte();
						m_bitsPerComponent = 8;
						break;
					}
					if (markerType == UNSUPPORTED_MARKER)
						throw new IOException(this.GetType().ToString());
					// No-parameter markers have no length field; any other byte after 0xFF,
					// recognized or not, is taken to be followed by a segment length.
					if (markerType != NOPARAM_MARKER)
						PdfMethods.SkipNbytes(netStream, PdfMethods.ReadInt2(netStream) - 2);
				}
			}
			catch (Exception)
			{
			}

			// Joining needs every chunk, and one empty slot discards the whole profile. Two chunks
			// of 100 and 60 bytes yield 86 + 46 = 132 profile bytes.
			if (m_iccChunks == null)
				return;

			//拼接ICC色彩配置数据
			int totalLength = 0;
			for (int i = 0; i < m_iccChunks.Length; i++)
			{
				if (m_iccChunks[i] == null)
				{
					m_iccChunks = null;
					return;
				}
				totalLength += m_iccChunks[i].Length - 14;
			}
			byte[] profileData = new byte[totalLength];
			totalLength = 0;
			for (int i = 0; i < m_iccChunks.Length; i++)
			{
				Array.Copy(m_iccChunks[i], 14, profileData, totalLength, m_iccChunks[i].Length - 14);
				totalLength += m_iccChunks[i].Length - 14;
			}
			try
			{
				// A profile that fails to parse is ignored, and Save then uses a device colour
				// space.
				m_iccProfile = IccProfile.GetInstance(profileData, m_componentCount);
			}
			catch
			{
			}
			m_iccChunks = null;
		}

		internal override void Save()
		{
			// Save disposes the source stream and clears the profile, so this guard keeps a second
			// call from writing without them.
			if (isLoadImage)
				return;
			Stream.SetProperty(PdfName.Type.Value, new PdfName(PdfName.XObject.Value));
			Stream.SetProperty(PdfName.Subtype.Value, new PdfName(PdfName.Image.Value));
			Stream.SetProperty(PdfName.Width.Value, new PdfNumber(Width));
			Stream.SetProperty(PdfName.Height.Value, new PdfNumber(Height));
			Stream.SetProperty(PdfName.BitsPerComponent.Value, new PdfNumber(m_bitsPerComponent));

			// With a profile, ColorSpace is an ICCBased array referring to a Flate-compressed
			// profile stream; its Alternate follows the JPEG component count, while N comes from
			// the profile.
			if (m_iccProfile != null)
			{
				PdfArray colorSpaceArray = new PdfArray();
				colorSpaceArray.Add(new PdfName(PdfName.ICCBased.Value));
				byte[] profileData = PdfMethods.Compress(m_iccProfile.Data);
				PdfStream profileStream = new PdfStream();
				profileStream.Data = profileData;
				switch (m_componentCount)
				{
					case 1:
						profileStream.SetProperty(PdfName.Alternate.Value, new PdfName(PdfName.DeviceGray.Value));
						break;
					case 3:
						profileStream.SetProperty(PdfName.Alternate.Value, new PdfName(PdfName.DeviceRGB.Value));
						break;
					default:
						profileStream.SetProperty(PdfName.Alternate.Value, new PdfName(PdfName.DeviceCMYK.Value));
						break;
				}
				profileStream.SetProperty(PdfName.Length.Value, new PdfNumber(profileData.Length));
				profileStream.SetProperty(PdfName.N.Value, new PdfNumber(m_iccProfile.NumComponents));
				profileStream.SetProperty(PdfName.Filter.Value, new PdfName(PdfName.FlateDecode.Value));
				profileStream.Compress = false;
				colorSpaceArray.Add(new PdfReferenceHolder(profileStream));
				Stream.SetProperty(PdfName.ColorSpace.Value, new PdfReferenceHolder(colorSpaceArray));
			}
			else
			{
				// Without a profile, 1 component maps to gray, 3 to RGB, and any other count,
				// including -1 when no frame header was read, to CMYK.
				switch (m_componentCount)
				{
					case 1:
						Stream.SetProperty(PdfName.ColorSpace.Value, new PdfName(PdfName.DeviceGray.Value));
						break;
					case 3:
						Stream.SetProperty(PdfName.ColorSpace.Value, new PdfName(PdfName.DeviceRGB.Value));
						break;
					default:
						Stream.SetProperty(PdfName.ColorSpace.Value, new PdfName(PdfName.DeviceCMYK.Value));
						break;
				}
			}

			// For four-component images flagged by the APP14 header, writes a 1,0 pair for each
			// component under DecodeParms.
			if (isAdobeImage && m_componentCount == 4)
			{
				Stream.SetProperty(PdfName.DecodeParms.Value, new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
			}

			// Flate is kept only if it shrinks the JPEG data, and the filter array lists Flate
			// first because it was applied last. For example, 50,000 bytes that compress to 49,000
			// get both filters, while 50,000 that grow to 50,100 keep DCTDecode alone.
			byte[] compressedData = PdfMethods.Compress(Stream.Data);
			if (compressedData.Length >= Stream.Data.Length)
			{
				Stream.SetProperty(PdfName.Filter.Value, new PdfName(PdfName.DCTDecode.Value));
			}
			else
			{
				Stream.Data = compressedData;
				PdfArray filterArray = new PdfArray();
				filterArray.AddRange(new IPdfPrimitive[] { new PdfName(PdfName.FlateDecode.Value), new PdfName(PdfName.DCTDecode.Value) });
				Stream.SetProperty(PdfName.Filter.Value, filterArray);
			}

			Stream.Compress = false;
			isLoadImage = true;
			// This disposes the stream handed to the constructor, so a caller's stream is closed
			// here.
			this.Dispose();
		}

		internal override void Save(int bitsPerComponentForSaving)
		{
			// The bit depth argument is ignored; the JPEG data keep their 8-bit samples.
			Save();
		}

		private void Dispose()
		{
			if (netStream != null)
			{
                netStream.Dispose();
                // Nulling the field makes a later call skip the dispose.
                netStream = null;
			}
			if (m_iccProfile != null)
			{
				m_iccProfile = null;
			}
		}

		#endregion
	}
}
