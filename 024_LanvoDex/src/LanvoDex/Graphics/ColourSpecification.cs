/*
 * Reads only the header of an image file or byte stream, pulling out its size, component count,
 * bit depth and, for the box-based layout, bits-per-component data or colour specifications, then
 * writes those values as image dictionary entries when saved. The constructor calls ReadHeader at
 * once. ReadHeader steps from box to box through ReadBoxHeader, which leaves the last length and
 * type in shared fields for the next step to check. The input is closed as soon as the header has
 * been read, and Save releases what is left after it runs once.
 */
#pragma warning disable 1591

namespace LanvoDex.Graphics
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.IO.Compression;

	using LanvoDex.Graphics;
	using System.Drawing;
	using System.Drawing.Imaging;

	internal sealed class spr᩻ : PdfImage
	{
		private Stream m_input;
		/// <summary>
		/// Length and type of the most recent box header; ReadBoxHeader overwrites both, and each
		/// following check in ReadHeader tests these values.
		/// </summary>
		private int m_boxLength;
		private int m_boxType;
		private byte[] m_bitsPerComponentData;
		/// <summary>
		/// Stays -1 unless the non-box branch of ReadHeader sets it, and Save writes ColorSpace and
		/// BitsPerComponent only when it is positive.
		/// </summary>
		private int m_components;
		private int m_width;
		private int m_height;
		private int m_bitsPerComponent;
		private bool m_saved;
		private int m_headerComponents;
		private List<ColourSpecification> m_colourSpecifications;
		private bool m_isJp2;

		#region PdfImage Members

		internal override Image ᜉ()
		{
			return null;
		}

		public override int ᜈ()
		{
			return m_width;
		}

		public override int ᜌ()
		{
			return m_height;
		}

		public override float ᜊ()
		{
			return PdfUnitConvertor.dcn;
		}

		public override float ᜋ()
		{
			return PdfUnitConvertor.ᜁ;
		}

		#endregion

		#region Read Image

		/// <summary>
		/// Initializes a new instance from an image file.
		/// </summary>
		public spr᩻(string path) : this(File.ReadAllBytes(path))
		{
		}

		/// <summary>
		/// Initializes a new instance from the image bytes.
		/// </summary>
		public spr᩻(byte[] data) : this(new MemoryStream(data))
		{
		}

		/// <summary>
		/// Initializes a new instance from an image stream.
		/// </summary>
		public spr᩻(Stream input)
		{
			this.m_components = -1;
			this.m_bitsPerComponent = 1;
			this.m_input = input;
			Stream = new sprᠸ(pd.ᜀ(input));
			ReadHeader();
		}

		/// <summary>
		/// Reads count bytes as a big-endian unsigned value, first byte highest; for example 00 00
		/// 00 0C with count 4 shifts each byte by 24, 16, 8, 0 and sums to 12.
		/// </summary>
		private int ReadInt(int count)
		{
			int value = 0;
			for (int shift = count - 1; shift >= 0; shift--)
			{
				value += (this.m_input.ReadByte() << (shift << 3));
			}
			return value;
		}
		
		private void ReadBoxHeader()
		{
			this.m_boxLength = ReadInt(4);
			this.m_boxType = ReadInt(4);
			// A length of 1 means an 8-byte length follows; its upper 4 bytes must be zero and
			// only the lower 4 are kept, so lengths that need more than 32 bits are rejected.
			if (this.m_boxLength == 1)
			{
				if (ReadInt(4) != 0)
				{
					throw new IOException("");
				}
				this.m_boxLength = ReadInt(4);
				if (this.m_boxLength == 0)
				{
					throw new ArgumentException("");
				}
			}
			else if (this.m_boxLength == 0)
			{
				throw new IOException("");
			}
		}
		
		/// <summary>
		/// Reads the image header from the stream.
		/// </summary>
		private void ReadHeader()
		{
			try
			{
				this.m_boxLength = ReadInt(4);
				// The first 4 bytes choose the layout: 12 starts the box sequence, and any other
				// value must match the marker checked in the else branch.
				if (this.m_boxLength == 12)
				{
					this.m_isJp2 = true;
					this.m_boxType = ReadInt(4);
					if (this.m_boxType != 1783636000)
					{
						throw new IOException("");
					}
					if (ReadInt(4) != 218793738)
					{
						throw new IOException("");
					}
					ReadBoxHeader();
					if (this.m_boxType != 1718909296)
					{
						throw new IOException("");
					}
					// Skips the rest of the box body, as the length includes the 8 header bytes
					// already read.
					sprᩕ.ᜀ(this.m_input, this.m_boxLength - 8);
					ReadBoxHeader();
					while (this.m_boxType != 1785737832)
					{
						if (this.m_boxType == 1785737827)
						{
							throw new IOException("");
						}
						sprᩕ.ᜀ(this.m_input, this.m_boxLength - 8);
						ReadBoxHeader();
					}
					ReadBoxHeader();
					if (this.m_boxType != 1768449138)
					{
						throw new IOException("");
					}
					// Height comes before width here; after the 1-byte depth, 3 more bytes of this
					// box are skipped unread.
					this.m_height = ReadInt(4);
					this.m_width = ReadInt(4);
					this.m_headerComponents = ReadInt(2);
					this.m_bitsPerComponent = ReadInt(1);
					sprᩕ.ᜀ(this.m_input, 3);
					ReadBoxHeader();
					if (this.m_boxType == 1651532643)
					{
						this.m_bitsPerComponentData = ReadBoxData(this.m_boxLength - 8);
					}
					else if (this.m_boxType == 1668246642)
					{
						do
						{
							if (this.m_colourSpecifications == null)
							{
								this.m_colourSpecifications = new List<ColourSpecification>();
							}
							this.m_colourSpecifications.Add(ReadColourSpecification());
							try
							{
								// Exceptions from reading the next header are swallowed, so the
								// loop goes on only while the type just read still matches.
								ReadBoxHeader();
							}
							catch (Exception)
							{
							}
						}
						while (this.m_boxType == 1668246642);
					}
				}
				else
				{
					if (this.m_boxLength != -11534511)
					{
						throw new IOException("");
					}
					sprᩕ.ᜀ(this.m_input, 4);
					int imageWidth = ReadInt(4);
					int imageHeight = ReadInt(4);
					int offsetX = ReadInt(4);
					int offsetY = ReadInt(4);
					sprᩕ.ᜀ(this.m_input, 16);
					this.m_components = ReadInt(2);
					this.m_bitsPerComponent = 8;
					// Size is the stored extent minus the offset, so a width of 640 with offset 0
					// gives 640, and 100 with offset 20 gives 80.
					this.m_height = imageHeight - offsetY;
					this.m_width = imageWidth - offsetX;
				}
			}
			finally
			{
				// Runs on success or failure, so the input is always closed here and m_input is
				// null once the constructor returns.
				if (this.m_input != null)
				{
					try
					{
						this.m_input.Close();
					}
					catch
					{
					}
					this.m_input = null;
				}
			}
		}
		
		private ColourSpecification ReadColourSpecification()
		{
			// Counts bytes used so far, starting with the 8-byte box header; the three 1-byte
			// fields bring it to 11, and method 1 adds 4 more for 15.
			int length = 8;
			ColourSpecification specification = new ColourSpecification();
			for (int index = 0; index < 3; index++)
			{
				specification.Add(ReadInt(1));
				length++;
			}
			if (specification.GetMethod() == 1)
			{
				specification.Add(ReadInt(4));
				length = length + 4;
			}
			else
			{
				// Keeps four entries in every specification, so GetEnumeratedColourSpace returns 0
				// rather than null when the method is not 1.
				specification.Add(0);
			}
			// Whatever is left in the box becomes the profile; a box of length 100 with method 2
			// yields 89 profile bytes, one of length 15 with method 1 yields none.
			if (this.m_boxLength - length > 0)
			{
				byte[] profile = ReadBoxData(this.m_boxLength - length);
				specification.SetProfile(profile);
			}
			return specification;
		}

		private byte[] ReadBoxData(int count)
		{
			// Rejects a negative count, and on seekable streams a count larger than the bytes
			// remaining.
			if (count < 0 || (this.m_input.CanSeek && count > this.m_input.Length - this.m_input.Position))
			{
				throw new IOException("");
			}
			byte[] data = new byte[count];
			this.m_input.Read(data, 0, count);
			return data;
		}

		private int GetHeaderComponentCount()
		{
			return this.m_headerComponents;
		}
		
		private byte[] GetBitsPerComponentData()
		{
			return this.m_bitsPerComponentData;
		}

		private List<ColourSpecification> GetColourSpecifications()
		{
			return this.m_colourSpecifications;
		}
		
		private bool IsJp2()
		{
			return this.m_isJp2;
		}

		private void ReleaseResources()
		{
			if (this.m_input != null)
			{
				this.m_input.Dispose();
				this.m_input = null;
			}
			
			if (this.m_colourSpecifications != null)
			{
				this.m_colourSpecifications.Clear();
				this.m_colourSpecifications = null;
			}
			
			if (this.m_bitsPerComponentData != null)
			{
				this.m_bitsPerComponentData = null;
			}
		}

		#endregion
		internal override void Save()
		{
			// Later calls return at once, so entries are written and resources released just once.
			if (this.m_saved)
			{
				return;
			}
			Stream.ᜀ("Type", new sprΈ("XObject"));
			Stream.ᜀ("Subtype", new sprΈ("Image"));
			Stream.ᜀ("Width", new amp(Width));
			Stream.ᜀ("Height", new amp(Height));
			Stream.ᜀ("Filter", new sprΈ("FlateDecode"));
			if (this.m_components > 0)
			{
				switch (this.m_components)
				{
					case 1:
						Stream.ᜀ("ColorSpace", new sprΈ("DeviceGray"));
						break;
					case 3:
						Stream.ᜀ("ColorSpace", new sprΈ("DeviceRGB"));
						break;
					// Every count other than 1 and 3, such as 2 or 4, is written as CMYK.
					default:
						Stream.ᜀ("ColorSpace", new sprΈ("DeviceCMYK"));
						break;
				}
				Stream.ᜀ("BitsPerComponent", new amp(this.m_bitsPerComponent));
			}
			this.m_saved = true;
			Stream.ᜀ(false);
			ReleaseResources();
		}

		internal override void Save(int A_0)
		{
			Save();
		}

		/// <summary>
		/// Holds the values in read order: method, precedence, approximation, enumerated colour
		/// space; each getter returns null when its index is absent.
		/// </summary>
		internal class ColourSpecification : List<int?>
		{
			private byte[] m_profile;

			public int? GetMethod()
			{
				if (base.Count > 0)
				{
					return base[0];
				}
				return null;
			}

			public int? GetPrecedence()
			{
				if (base.Count > 1)
				{
					return base[1];
				}
				return null;
			}

			public int? GetApproximation()
			{
				if (base.Count > 2)
				{
					return base[2];
				}
				return null;
			}

			public int? GetEnumeratedColourSpace()
			{
				if (base.Count > 3)
				{
					return base[3];
				}
				return null;
			}

			public byte[] GetProfile()
			{
				return m_profile;
			}

			internal void SetProfile(byte[] profile)
			{
				m_profile = profile;
			}
		}
	}
}
#pragma warning restore 1591
