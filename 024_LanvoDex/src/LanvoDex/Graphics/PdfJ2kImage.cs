/*
 * Reads just enough of a JPEG 2000 image to get its size, component count and bit depth, and
 * exposes it as a PdfImage. The path and byte-array constructors both lead to the Stream
 * constructor. It wraps the source in a FilterStream and then runs ReadHeader once. ReadHeader
 * parses big-endian integers with ReadInt and box headers with ReadBoxHeader, and it always closes
 * the source when it finishes. Save later passes the width and height to the stream, adds a
 * component-count name and the bit depth for the second header branch, marks itself saved and
 * drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
    public sealed class PdfJ2kImage : PdfImage
    {
		/// <summary>
		/// Box type codes, compared with boxType after ReadInt(4) reads four bytes big-endian.
		/// </summary>
		private const int JP2_JP = 1783636000;

		private const int JP2_IHDR = 1768449138;
		private const int JP2_JPIP = 1785751920;
		private const int JP2_FTYP = 1718909296;
		private const int JP2_JP2H = 1785737832;
		private const int JP2_COLR = 1668246642;
		private const int JP2_JP2C = 1785737827;
		private const int JP2_URL = 1970433056;
		private const int JP2_DTBL = 1685348972;
		private const int JP2_BPCC = 1651532643;
		private const int JP2_JP2 = 1785737760;
		private const int JP2_RESERVED_2003 = 2003;
		/// <summary>
		/// Source stream, set only in the constructor; ReadHeader closes it and sets it to null, so
		/// no parsing method works after construction.
		/// </summary>
		private Stream inputStream;

		/// <summary>
		/// boxLength and boxType hold the latest header read by ReadBoxHeader; ReadHeader and
		/// ReadColorSpecification both depend on these shared values.
		/// </summary>
		private int boxLength;

		private int boxType;

		private int componentCount;

		private List<CodeValueList> colorSpecifications;

		private bool isJp2;

		private byte[] bpccData;
    
		/// <summary>
		/// Stays -1 unless the second branch of ReadHeader runs; Save writes the component-related
		/// entries only when this is above zero.
		/// </summary>
		private int codestreamComponentCount = -1;

		/// <summary>
		/// Default of 1; replaced by the IHDR byte in the box branch, or fixed to 8 in the other
		/// branch.
		/// </summary>
		private int bitsPerComponent = 1;

		/// <summary>
		/// Stored as float but always assigned from integers; Width and Height cast back to int.
		/// </summary>
		private float width;

		private float height;

		/// <summary>
		/// Set by Save so that a second Save call returns at once.
		/// </summary>
		private bool saved;

		/// <summary>
		/// No System.Drawing image is ever built; this always yields null.
		/// </summary>
		internal override System.Drawing.Image InternalImage
		{
			get
			{
				return null;
			}
		}

		public override int Width
		{
			get
			{
				return (int)width;
			}
		}

		public override int Height
		{
			get
			{
				return (int)height;
			}
		}

		public override float HorizontalResolution
		{
			get
			{
				return PdfUnitConvertor.duu;
			}
		}

		public override float VerticalResolution
		{
			get
			{
				return PdfUnitConvertor.ᜁ;
			}
		}

		public PdfJ2kImage(string filePath)
			: this(File.ReadAllBytes(filePath))
		{

		}

        /// <summary>
        /// read a jpeg2000 image from bytes
        /// </summary>
        /// <param name="data">the bytes array contains jpeg2000 image</param>
        public PdfJ2kImage(byte[] data)
            :this(new MemoryStream(data))
        {

        }

        public PdfJ2kImage(Stream stream)
        {
            inputStream = stream;
            // Stream must be built before ReadHeader, because ReadHeader closes this same stream;
            // swapping the lines would hand a closed stream to sprᬿ.ᜀ.
            Stream = new FilterStream(sprᬿ.ᜀ(stream));
            ReadHeader();
        }

        /// <summary>
        /// Combines bytes most-significant first: for byteCount 4 the shifts are 24, 16, 8, 0, so
        /// bytes 00 00 00 0C give 12.
        /// </summary>
        private int ReadInt(int byteCount)
        {
            int result = 0;
            for (int shift = byteCount - 1; shift >= 0; shift--)
            {
                result += inputStream.ReadByte() << (shift << 3);
            }
            return result;
        }

        /// <summary>
        /// A length of 1 means an extended length follows; its high 4 bytes must be zero and its
        /// low 4 bytes become boxLength, so boxLength never exceeds 32 bits. A length of 0 is
        /// rejected in both places.
        /// </summary>
        private void ReadBoxHeader()
        {
            int key = 13;
            boxLength = ReadInt(4);
            boxType = ReadInt(4);
            if (boxLength == 1)
            {
                if (ReadInt(4) != 0)
                {
                    throw new IOException(PdfNamedAction.b("8pİുඒศ", key));
                }
                boxLength = ReadInt(4);
                if (boxLength == 0)
                {
                    throw new ArgumentException(PdfNamedAction.b("8pİുඒศ", key));
                }
            }
            else if (boxLength == 0)
            {
                throw new IOException(PdfNamedAction.b("8pİുඒศ", key));
            }
        }

        private void ReadHeader()
        {
            int num = 3;
            try
            {
                boxLength = ReadInt(4);
                // A first length of 12 selects the box branch; it then requires the JP2_JP type
                // and a fixed signature word, followed by an FTYP box.
                if (boxLength == 12)
                {
                    isJp2 = true;
                    boxType = ReadInt(4);
                    if (boxType != JP2_JP)
                    {
                        throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                    }
                    if (ReadInt(4) != 218793738)
                    {
                        throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                    }
                    ReadBoxHeader();
                    if (boxType != JP2_FTYP)
                    {
                        throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                    }
                    JpegMarkerReader.ᜀ(inputStream, boxLength - 8);
                    ReadBoxHeader();
                    // Walks box by box until JP2H; meeting JP2C first means there is no header
                    // box, so an exception is thrown.
                    while (boxType != JP2_JP2H)
                    {
                        if (boxType == JP2_JP2C)
                        {
                            throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                        }
                        JpegMarkerReader.ᜀ(inputStream, boxLength - 8);
                        ReadBoxHeader();
                    }
                    ReadBoxHeader();
                    if (boxType != JP2_IHDR)
                    {
                        throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                    }
                    // IHDR stores height before width; the component count is 2 bytes and the bit
                    // depth 1 byte.
                    height = ReadInt(4);
                    width = ReadInt(4);
                    componentCount = ReadInt(2);
                    bitsPerComponent = ReadInt(1);
                    JpegMarkerReader.ᜀ(inputStream, 3);
                    ReadBoxHeader();
                    // Only the box right after IHDR is examined: BPCC keeps its raw payload, while
                    // COLR starts a loop over consecutive COLR boxes.
                    if (boxType == JP2_BPCC)
                    {
                        bpccData = ReadBoxData(boxLength - 8);
                    }
                    else if (boxType == JP2_COLR)
                    {
                        do
                        {
                            if (colorSpecifications == null)
                            {
                                colorSpecifications = new List<CodeValueList>();
                            }
                            colorSpecifications.Add(ReadColorSpecification());
                            // An exception from reading the next header is swallowed, so the loop
                            // test sees whatever boxType holds afterwards.
                            try
                            {
                                ReadBoxHeader();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        while (boxType == JP2_COLR);
                    }
                }
                else if (boxLength == -11534511)
                {
                    // Entered when the first four bytes equal the constant above. Width is the
                    // first value minus the third and height the second minus the fourth: 640,
                    // 480, 0, 0 gives 640 by 480.
                    JpegMarkerReader.ᜀ(inputStream, 4);
                    int num3 = ReadInt(4);
                    int num4 = ReadInt(4);
                    int num5 = ReadInt(4);
                    int num6 = ReadInt(4);
                    JpegMarkerReader.ᜀ(inputStream, 16);
                    codestreamComponentCount = ReadInt(2);
                    bitsPerComponent = 8;
                    height = num4 - num6;
                    width = num3 - num5;
                }
                else
                {
                    // Any other first word is rejected.
                    throw new IOException(PdfNamedAction.b("8pİുඒศ", num));
                }
            }
            finally
            {
                // Runs on success and on failure alike, so the source is always closed and dropped
                // once parsing ends.
                if (inputStream != null)
                {
                    try
                    {
                        inputStream.Close();
                    }
                    catch
                    {
                    }
                    inputStream = null;
                }
            }
		}

		private CodeValueList ReadColorSpecification()
		{
			// Starts at 8 to count the box header already read, so boxLength minus bytesRead is
			// the payload still left.
			int bytesRead = 8;
			CodeValueList values = new CodeValueList();
			for (int i = 0; i < 3; i++)
			{
				values.Add(ReadInt(1));
				bytesRead++;
			}
			// Only method 1 carries a 4-byte enumerated colour space; for any other method 0 is
			// stored instead, so each list has four entries.
			int? method = values.GetMethod();
			if (method == 1)
			{
				values.Add(ReadInt(4));
				bytesRead += 4;
			}
			else
			{
				values.Add(0);
			}
			// Whatever bytes remain form the profile: with boxLength 100 and method 2 that is 100
			// minus 11, giving 89 bytes; with boxLength 15 and method 1 nothing remains.
			if (boxLength - bytesRead > 0)
			{
				byte[] profile = ReadBoxData(boxLength - bytesRead);
				values.SetColorProfile(profile);
			}
			return values;
		}

		private byte[] ReadBoxData(int length)
		{
			// Rejects negative lengths; the check against the bytes left is made only when the
			// stream can seek.
			if (length < 0 || (inputStream.CanSeek && length > inputStream.Length - inputStream.Position))
			{
				throw new IOException(PdfNamedAction.b("8pİുඒศ", 3));
			}
			byte[] data = new byte[length];
			inputStream.Read(data, 0, length);
			return data;
		}

		private int GetComponentCount()
		{
			return componentCount;
		}

		private byte[] GetBpccData()
		{
			return bpccData;
		}

		private List<CodeValueList> GetColorSpecifications()
		{
			return colorSpecifications;
		}

		private bool IsJp2()
		{
			return isJp2;
		}

		/// <summary>
		/// Disposes the inner stream and releases the parsed data
		/// </summary>
		private void CloseStream()
		{
			// Also clears the colour specifications and the BPCC payload, so they are unavailable
			// once Save has run.
			if (inputStream != null)
			{
				inputStream.Dispose();
				inputStream = null;
			}
			if (bpccData != null)
			{
				bpccData = null;
			}
			if (colorSpecifications != null)
			{
				colorSpecifications.Clear();
				colorSpecifications = null;
			}
		}

		internal override void Save()
		{
			int key = 18;
			if (saved)
			{
				return;
			}
			((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
			((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
			((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NumberObject(Width));
			((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NumberObject(Height));
			((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
			// Only the second header branch sets a positive count: 1 and 3 each pick their own
			// name, and any other count uses a third.
			if (codestreamComponentCount > 0)
			{
				switch (codestreamComponentCount)
				{
				case 1:
					((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
					break;
				case 3:
					((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
					break;
				default:
					((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NameObject(PdfNamedAction.b("8pİුඒශ", key)));
					break;
				}
				((sprᵶ)Stream).ᜀ(PdfNamedAction.b("8pİුඒශ", key), (IPdfObject)new NumberObject(bitsPerComponent));
			}
			saved = true;
			// saved is set before the stream call and the cleanup, so later Save calls skip all of
			// this.
			Stream.ᜀ(false);
			CloseStream();
		}

		/// <summary>
		/// The quality argument is ignored; the image is written exactly as the parameterless Save
		/// writes it.
		/// </summary>
		internal override void Save(int compressionQuality)
		{
			Save();
		}

		/// <summary>
		/// Positions 0 to 3 hold method, precedence, approximation and enumerated colour space in
		/// read order; each getter returns null when the list is too short.
		/// </summary>
		internal class CodeValueList : List<int?>
		{
			private byte[] colorProfile;

			public int? GetMethod()
			{
				if (Count <= 0)
				{
					return null;
				}
				return this[0];
			}

			public int? GetPrecedence()
			{
				if (Count <= 1)
				{
					return null;
				}
				return this[1];
			}

			public int? GetApproximation()
			{
				if (Count <= 2)
				{
					return null;
				}
				return this[2];
			}

			public int? GetEnumeratedColorSpace()
			{
				if (Count <= 3)
				{
					return null;
				}
				return this[3];
			}

			public byte[] GetColorProfile()
			{
				return colorProfile;
			}

			internal void SetColorProfile(byte[] profile)
			{
				colorProfile = profile;
			}
		}
    }
}
