/*
 * Reads a JPEG header from a file, byte array or stream to get pixel size, component count,
 * resolution, an embedded color profile and a flag set from segment 238, then writes them as
 * properties of a PDF image stream. Every constructor path ends in the Stream constructor, which
 * copies the whole input into the PdfStream and then rescans the original stream from position 0
 * in InitImage. Save later turns the parsed fields into stream properties, compresses the data
 * only when that makes it smaller, and then disposes the input stream. Save runs its work only
 * once per instance.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace PdfFiles.SetPdfActions
{
	internal sealed class JpegConverter : PdfImage
	{
		private static object _tag;

		/// <summary>
		/// Marker codes for which MarkerHandle returns 0; InitImage reads the image dimensions from
		/// such a segment and stops scanning.
		/// </summary>
		private static int[] _JPGMarker;

		/// <summary>
		/// Marker codes for which MarkerHandle returns 1; InitImage throws on these, and the catch
		/// ends the scan.
		/// </summary>
		private static int[] _unsupportedMarker;

		/// <summary>
		/// Marker codes for which MarkerHandle returns 2; InitImage treats them as having no length
		/// field and skips nothing after them.
		/// </summary>
		private static int[] _APPMarker;

		/// <summary>
		/// Bytes that must open a segment 224 payload before its density fields are read.
		/// </summary>
		private static byte[] _jfifIdentifier;

		/// <summary>
		/// Byte sequence searched for inside a segment 237 payload to locate the resolution record.
		/// </summary>
		private static byte[] _resolutionIdentifier;

		private Stream _imageStream;

		private float _physicalWidth;

		private float _physicalHeight;

		private float _width;

		private float _height;

		private float _pixelWidth;

		private float _pixelHeight;

		private int _imageIndex;

		private int _componentCount;

		private int _bitsPerComponent;

		private string _imageName;

		private Guid _location;

		private float _dpi;

		/// <summary>
		/// Dots per inch taken from segment 224 or 237; 0 means none was found, and the resolution
		/// properties then fall back to PdfUnitConvertor.
		/// </summary>
		private int _horizontalResolution;

		private int _verticalResolution;

		private IccProfile _iccProfile;

		/// <summary>
		/// ICC payloads from segment 226, indexed by sequence number minus one; set to null once
		/// they are assembled or found incomplete.
		/// </summary>
		private byte[][] _iccChunks;

		/// <summary>
		/// Set when a segment 238 payload starts with the expected text; Save reads it together
		/// with a component count of 4.
		/// </summary>
		private bool _isAdobe;

		/// <summary>
		/// Guards Save so that properties and compression are applied only once.
		/// </summary>
		private bool _saved;

		static JpegConverter()
		{
			_tag = 0L;
			_JPGMarker = new int[] { 192, 193, 194 };
			_unsupportedMarker = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
			_APPMarker = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
			_jfifIdentifier = new byte[] { 74, 70, 73, 70, 0 };
			_resolutionIdentifier = new byte[] { 56, 66, 73, 77, 3, 237 };
		}

		/// <summary>
		/// Returns the density from the file when it is positive, else the converter's default
		/// horizontal resolution.
		/// </summary>
		public override float ResolutionX
		{
			get
			{
				bool flag = _horizontalResolution > 0;
				float result;
				if (flag)
				{
					result = (float)_horizontalResolution;
				}
				else
				{
					result = PdfUnitConvertor.HorizontalResolution;
				}
				return result;
			}
		}

		public override float ResolutionY
		{
			get
			{
				bool flag = _verticalResolution > 0;
				float result;
				if (flag)
				{
					result = (float)_verticalResolution;
				}
				else
				{
					result = PdfUnitConvertor.VerticalResolution;
				}
				return result;
			}
		}

		public override int PixelWidth
		{
			get
			{
				return (int)_pixelWidth;
			}
		}

		public override int PixelHeight
		{
			get
			{
				return (int)_pixelHeight;
			}
		}

		/// <summary>
		/// Always null: the pixels are passed to the PDF as the original bytes and are never
		/// decoded.
		/// </summary>
		internal override Image InternalImage
		{
			get
			{
				return null;
			}
		}

		public JpegConverter(string filename) : this(File.ReadAllBytes(filename))
		{
		}

		public JpegConverter(byte[] data) : this(new MemoryStream(data))
		{
		}

		/// <summary>
		/// Setting Position in InitImage runs outside its try block, so a stream that cannot seek
		/// makes this constructor throw.
		/// </summary>
		public JpegConverter(Stream stream)
		{
			int key = 3;
			_physicalWidth = float.NaN;
			_physicalHeight = float.NaN;
			_imageIndex = -1;
			_componentCount = -1;
			_bitsPerComponent = 1;
			_imageName = PdfNamedAction.DecryptString("", key);
			_location = Guid.Empty;
			_dpi = 100f;
			_imageStream = stream;
			Stream = new PdfStream(StreamUtility.ReadAll(stream));
			InitImage();
		}

		/// <summary>
		/// Checks the three tables in a fixed order and returns 0, 2 or 1 for the first table that
		/// holds the code, or -1 when none does, so a code that appears in several tables gets the
		/// earlier result.
		/// </summary>
		private static int MarkerHandle(int code)
		{
			for (int i = 0; i < _JPGMarker.Length; i++)
			{
				if (code == _JPGMarker[i])
				{
					return 0;
				}
			}
			for (int j = 0; j < _APPMarker.Length; j++)
			{
				if (code == _APPMarker[j])
				{
					return 2;
				}
			}
			for (int k = 0; k < _unsupportedMarker.Length; k++)
			{
				if (code == _unsupportedMarker[k])
				{
					return 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Walks the segments until it reaches a marker for which MarkerHandle returns 0; any
		/// exception, including the "not supported" ones, is caught, so fields keep whatever was
		/// read up to that point (_componentCount stays -1 if no such marker came).
		/// </summary>
		private void InitImage()
		{
			int key = 19;
			_imageStream.Position = 0L;
			try
			{
				if (_imageStream.ReadByte() != 255)
				{
					throw new IOException("This Image Format Is Not Supported");
				}
				if (_imageStream.ReadByte() != 216)
				{
					throw new IOException("This Image Format Is Not Supported");
				}
				// Only a 224 segment seen before any other marker is parsed for density; segments
				// 238, 226 and 237 do not clear this flag.
				bool expectJfif = true;
				while (true)
				{
					int prefix = _imageStream.ReadByte();
					if (prefix < 0)
					{
						throw new IOException("This Image Format Is Not Supported");
					}
					// Bytes other than 255 between segments are skipped one at a time until the
					// next marker prefix.
					if (prefix != 255)
					{
						continue;
					}
					int marker = _imageStream.ReadByte();
					if (expectJfif && marker == 224)
					{
						expectJfif = false;
						int length = StreamHelper.ReadUInt16(_imageStream);
						// A segment shorter than 16 cannot hold the identifier and both densities,
						// so its payload (length minus the 2 length bytes) is skipped.
						if (length < 16)
						{
							StreamHelper.Skip(_imageStream, length - 2);
							continue;
						}
						byte[] identifier = new byte[_jfifIdentifier.Length];
						int count = _imageStream.Read(identifier, 0, identifier.Length);
						if (count != identifier.Length)
						{
							throw new IOException("This Image Format Is Not Supported");
						}
						bool isJfif = true;
						for (int i = 0; i < identifier.Length; i++)
						{
							if (identifier[i] != _jfifIdentifier[i])
							{
								isJfif = false;
								break;
							}
						}
						if (!isJfif)
						{
							StreamHelper.Skip(_imageStream, length - 2 - identifier.Length);
							continue;
						}
						StreamHelper.Skip(_imageStream, 2);
						int units = _imageStream.ReadByte();
						int densityX = StreamHelper.ReadUInt16(_imageStream);
						int densityY = StreamHelper.ReadUInt16(_imageStream);
						// Units 1 are taken as they are; units 2 are per centimeter and are scaled
						// by 2.54 and rounded, e.g. 118 becomes (int)(299.72 + 0.5) = 300; any
						// other unit leaves the resolution at 0.
						if (units == 1)
						{
							_horizontalResolution = densityX;
							_verticalResolution = densityY;
						}
						else if (units == 2)
						{
							_horizontalResolution = (int)(densityX * 2.54f + 0.5f);
							_verticalResolution = (int)(densityY * 2.54f + 0.5f);
						}
						// Skips what remains after the identifier and the 7 bytes just read (2
						// skipped, 1 unit, two 2-byte densities).
						StreamHelper.Skip(_imageStream, length - 2 - identifier.Length - 7);
						continue;
					}
					if (marker == 238)
					{
						int length = StreamHelper.ReadUInt16(_imageStream) - 2;
						byte[] data = new byte[length];
						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)_imageStream.ReadByte();
						}
						// Only payloads of at least 12 bytes are checked; the first 5 bytes are
						// compared as ASCII, ignoring case.
						if (data.Length >= 12)
						{
							string text = Encoding.ASCII.GetString(data, 0, 5);
							if (text.Equals(PdfNamedAction.DecryptString("", key), StringComparison.CurrentCultureIgnoreCase))
							{
								_isAdobe = true;
							}
						}
						continue;
					}
					if (marker == 226)
					{
						int length = StreamHelper.ReadUInt16(_imageStream) - 2;
						byte[] data = new byte[length];
						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)_imageStream.ReadByte();
						}
						if (data.Length >= 14)
						{
							string text = Encoding.ASCII.GetString(data, 0, 11);
							if (text.Equals(PdfNamedAction.DecryptString("", key)))
							{
								// Bytes 12 and 13 hold this chunk's sequence number and the chunk
								// total, each raised to 1 if it is 0; the array is sized from the
								// first chunk seen.
								int sequence = data[12] & 255;
								int total = data[13] & 255;
								if (sequence < 1)
								{
									sequence = 1;
								}
								if (total < 1)
								{
									total = 1;
								}
								if (_iccChunks == null)
								{
									_iccChunks = new byte[total][];
								}
								_iccChunks[sequence - 1] = data;
							}
						}
						continue;
					}
					if (marker == 237)
					{
						int length = StreamHelper.ReadUInt16(_imageStream) - 2;
						byte[] data = new byte[length];
						for (int i = 0; i < length; i++)
						{
							data[i] = (byte)_imageStream.ReadByte();
						}
						int position = 0;
						// Scans forward for the identifier; if it is not found, position stops at
						// length minus 6 and the check below skips the segment.
						while (position < length - _resolutionIdentifier.Length)
						{
							bool found = true;
							for (int i = 0; i < _resolutionIdentifier.Length; i++)
							{
								if (data[position + i] != _resolutionIdentifier[i])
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
						position += _resolutionIdentifier.Length;
						if (position >= length - _resolutionIdentifier.Length)
						{
							continue;
						}
						// The name is a length byte plus text, padded to an even size: a length of
						// 0 advances 2 bytes, a length of 3 advances 4.
						byte nameLength = data[position];
						nameLength++;
						if (nameLength % 2 == 1)
						{
							nameLength++;
						}
						position += nameLength;
						// Reads a big-endian 4-byte record size; any record size other than 16 is
						// ignored.
						int size = (data[position] << 24) + (data[position + 1] << 16) + (data[position + 2] << 8) + data[position + 3];
						if (size != 16)
						{
							continue;
						}
						position += 4;
						// Reads four 16-bit values at 4-byte steps, giving horizontal resolution,
						// horizontal unit, vertical resolution and vertical unit.
						int resolutionX = (data[position] << 8) + (data[position + 1] & 255);
						position += 4;
						int unitX = (data[position] << 8) + (data[position + 1] & 255);
						position += 4;
						int resolutionY = (data[position] << 8) + (data[position + 1] & 255);
						position += 4;
						int unitY = (data[position] << 8) + (data[position + 1] & 255);
						if (unitX == 1 || unitX == 2)
						{
							resolutionX = (unitX == 2) ? (int)(resolutionX * 2.54f + 0.5f) : resolutionX;
							// A value from segment 224 wins over this record unless the two agree,
							// so this record only fills in a resolution that is still 0.
							if (_horizontalResolution == 0 || _horizontalResolution == resolutionX)
							{
								_horizontalResolution = resolutionX;
							}
						}
						if (unitY == 1 || unitY == 2)
						{
							resolutionY = (unitY == 2) ? (int)(resolutionY * 2.54f + 0.5f) : resolutionY;
							if (_verticalResolution == 0 || _verticalResolution == resolutionY)
							{
								_verticalResolution = resolutionY;
							}
						}
						continue;
					}
					expectJfif = false;
					int kind = MarkerHandle(marker);
					if (kind == 0)
					{
						StreamHelper.Skip(_imageStream, 2);
						if (_imageStream.ReadByte() != 8)
						{
							throw new IOException("This Image Format Is Not Supported");
						}
						_pixelHeight = StreamHelper.ReadUInt16(_imageStream);
						_pixelWidth = StreamHelper.ReadUInt16(_imageStream);
						_componentCount = _imageStream.ReadByte();
						_bitsPerComponent = 8;
						break;
					}
					if (kind == 1)
					{
						throw new IOException("This Image Format Is Not Supported");
					}
					if (kind != 2)
					{
						StreamHelper.Skip(_imageStream, StreamHelper.ReadUInt16(_imageStream) - 2);
					}
				}
			}
			catch (Exception)
			{
			}
			// Copies the base class Width and Height so later code can use the values from this
			// scan.
			_width = Width;
			_height = Height;
			if (_iccChunks == null)
			{
				return;
			}
			int profileLength = 0;
			// If any chunk is missing, the profile is dropped; otherwise each chunk adds its
			// length minus the 14-byte header, e.g. chunks of 1014 and 514 bytes give a 1500-byte
			// profile.
			for (int i = 0; i < _iccChunks.Length; i++)
			{
				if (_iccChunks[i] == null)
				{
					_iccChunks = null;
					return;
				}
				profileLength += _iccChunks[i].Length - 14;
			}
			byte[] profile = new byte[profileLength];
			int offset = 0;
			for (int i = 0; i < _iccChunks.Length; i++)
			{
				Array.Copy(_iccChunks[i], 14, profile, offset, _iccChunks[i].Length - 14);
				offset += _iccChunks[i].Length - 14;
			}
			// A profile that IccProfile.Create rejects is ignored, and the image is then saved
			// without it.
			try
			{
				IccProfile iccProfile = IccProfile.Create(profile, _componentCount);
				_iccProfile = iccProfile;
			}
			catch
			{
			}
			_iccChunks = null;
		}

		/// <summary>
		/// Writes size and bit depth, then a color space that depends on _componentCount (1, 3 or
		/// any other value). With a profile, that color space is an array holding a name and a
		/// reference to a separate compressed profile stream.
		/// </summary>
		internal override void Save()
		{
			int key = 17;
			if (_saved)
			{
				return;
			}
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(Width));
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(Height));
			Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(_bitsPerComponent));
			if (_iccProfile != null)
			{
				PdfArray colorSpace = new PdfArray();
				colorSpace.Add(new PdfName(PdfNamedAction.DecryptString("", key)));
				byte[] profileData = StreamHelper.Compress(_iccProfile.GetData());
				PdfStream profileStream = new PdfStream();
				profileStream.SetData(profileData);
				switch (_componentCount)
				{
				case 1:
					profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				case 3:
					profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				default:
					profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				}
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(profileData.Length));
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(_iccProfile.GetComponentCount()));
				profileStream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
				profileStream.SetCompressed(false);
				colorSpace.Add(new PdfReferenceHolder(profileStream));
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfReferenceHolder(colorSpace));
			}
			else
			{
				switch (_componentCount)
				{
				case 1:
					Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				case 3:
					Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				default:
					Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
					break;
				}
			}
			// For a flagged image with four components, an eight-entry array of alternating 1 and
			// 0 is stored.
			if (_isAdobe && _componentCount == 4)
			{
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
			}
			// Compressed data replaces the original only when it is strictly smaller; then a
			// two-name array is stored instead of the single-name property.
			byte[] compressed = StreamHelper.Compress(Stream.GetData());
			if (compressed.Length >= Stream.GetData().Length)
			{
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
			}
			else
			{
				Stream.SetData(compressed);
				PdfArray filters = new PdfArray();
				filters.AddRange(new IPdfPrimitive[]
				{
					new PdfName(PdfNamedAction.DecryptString("", key)),
					new PdfName(PdfNamedAction.DecryptString("", key))
				});
				Stream.SetProperty(PdfNamedAction.DecryptString("", key), filters);
			}
			// After the image is saved, the input stream is disposed, so this instance cannot
			// parse its data again.
			Stream.SetCompressed(false);
			_saved = true;
			ReleaseResources();
		}

		/// <summary>
		/// The argument is ignored; this overload only calls Save().
		/// </summary>
		internal override void Save(int value)
		{
			Save();
		}

		private void ReleaseResources()
		{
			if (_imageStream != null)
			{
				_imageStream.Dispose();
				_imageStream = null;
			}
			if (_iccProfile != null)
			{
				_iccProfile = null;
			}
		}
	}
}
