/*
 * Reads a JPEG stream's header markers to learn its pixel size, component count, resolution, Adobe
 * flag and an optional ICC profile, then writes the JPEG bytes as a PDF image XObject. Every
 * constructor ends in the Stream overload, which sets defaults, wraps the source in a PdfStream
 * and calls BeginRead at once, so the header is parsed before any property is read. BeginRead
 * walks the markers until the first baseline SOF segment, collecting ICC chunks that are joined
 * into one profile after the loop. Save later writes the image dictionary, picks a colour space
 * and disposes the source through Close, so each instance is saved once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace LanvoDex.Graphics
{
    internal sealed partial class PdfJpegImage : PdfImage
    {
        #region Constructors
        /// <summary>
        /// The marker tables are what FindMarker sorts marker bytes against, and the two signature
        /// tables are compared byte by byte against APP0 and APP13 payloads in BeginRead.
        /// </summary>
        static PdfJpegImage()
        {
            s_syncRoot = 0L;
            BaselineSofMarkers = new int[] { 192, 193, 194 };
            UnsupportedSofMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
            StandaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
            JfifSignature = new byte[] { 74, 70, 73, 70, 0 };
            ResolutionInfoSignature = new byte[] { 56, 66, 73, 77, 3, 237 };
        }

        /// <summary>
        /// Reads the whole file into memory first, so no file handle stays open while the image
        /// lives.
        /// </summary>
        public PdfJpegImage(string s) : this(File.ReadAllBytes(s))
        {
        }

        /// <summary>
        /// The array is wrapped in a MemoryStream and parsed by the Stream overload.
        /// </summary>
        public PdfJpegImage(byte[] data) : this(new MemoryStream(data))
        {
        }

        /// <summary>
        /// The stream is kept in m_file, read by BeginRead and later disposed by Close during Save,
        /// so the caller hands over ownership. If no baseline SOF is found, m_componentsCount keeps
        /// its -1 and Save falls into its CMYK default branch.
        /// </summary>
        public PdfJpegImage(Stream stream)
        {
            m_physicalWidth = float.NaN;
            m_physicalHeight = float.NaN;
            m_imageIndex = -1;
            m_componentsCount = -1;
            m_bitsPerComponent = 1;
            m_imageName = string.Empty;
            m_imageId = Guid.Empty;
            m_quality = 100f;
            m_file = stream;
            // BeginRead sets m_file.Position to 0 itself, so the order of these two lines does not
            // depend on where the stream was left.
            Stream = new PdfStream(PdfStreamReadContext.GetStream(stream));
            BeginRead();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Falls back to PdfUnitConvertor's resolution when the header gave no positive density,
        /// for example a JFIF segment with units 0 leaves m_horizontalDpi unset.
        /// </summary>
        public override float HorizontalDpi
        {
            get
            {
                if (m_horizontalDpi > 0)
                    return m_horizontalDpi;
                return PdfUnitConvertor.HorizontalResolution;
            }
        }

        public override float VerticalDpi
        {
            get
            {
                if (m_verticalDpi > 0)
                    return m_verticalDpi;
                return PdfUnitConvertor.VerticalResolution;
            }
        }

        /// <summary>
        /// Filled from the SOF segment; keeps its default when parsing stopped before a baseline
        /// SOF was reached.
        /// </summary>
        public override int PixelWidth
        {
            get
            {
                return m_refWidth;
            }
        }

        public override int PixelHeight
        {
            get
            {
                return m_refHeight;
            }
        }

        internal override Image ToImage
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns 0 for baseline SOF markers, 2 for standalone markers that carry no length field,
        /// 1 for unsupported SOF markers and -1 otherwise; BeginRead parses dimensions on 0, throws
        /// on 1 and skips a length-prefixed segment on -1.
        /// </summary>
        private static int FindMarker(int b)
        {
            for (int i = 0; i < BaselineSofMarkers.Length; ++i)
            {
                if (b == BaselineSofMarkers[i])
                    return 0;
            }
            for (int i = 0; i < StandaloneMarkers.Length; ++i)
            {
                if (b == StandaloneMarkers[i])
                    return 2;
            }
            for (int i = 0; i < UnsupportedSofMarkers.Length; ++i)
            {
                if (b == UnsupportedSofMarkers[i])
                    return 1;
            }
            return -1;
        }

        private void BeginRead()
        {
            // Rewinds because the stream may already have been read before BeginRead is called.
            m_file.Position = 0;
            try
            {
                // Search for SOI
                if (m_file.ReadByte() != 255)
                    throw new IOException("Not a JPEG file!");
                if (m_file.ReadByte() != 216)
                    throw new IOException("Not a JPEG file!");

                // Only the APP0 branch and the final else branch clear this flag, so an APP0 that
                // follows APP2, APP13 or APP14 segments is still read for density.
                bool firstMarker = true;
                while (true)
                {
                    // Bytes are scanned one at a time until a 255, so fill bytes and stray data
                    // are skipped and the byte after each 255 is taken as the marker.
                    int value = m_file.ReadByte();
                    // End of stream before a baseline SOF throws here; the catch below swallows it
                    // and leaves the dimensions at their defaults.
                    if (value < 0)
                        throw new IOException("SUPPORT INTERNAL ERROR");
                    if (value != 255)
                        continue;

                    int marker = m_file.ReadByte();
                    if (firstMarker && marker == 224)
                    {
                        // APP0, JFIF density
                        firstMarker = false;
                        // The segment length counts its own two bytes, which is why every skip
                        // below subtracts 2.
                        int size = PdfByteOper.ReadUInt16(m_file);
                        // A segment shorter than 16 bytes cannot hold the signature, version,
                        // units and both densities, so it is skipped whole.
                        if (size < 16)
                        {
                            PdfByteOper.ReadIgnore(m_file, size - 2);
                            continue;
                        }
                        byte[] signature = new byte[JfifSignature.Length];
                        int count = m_file.Read(signature, 0, signature.Length);
                        if (count != signature.Length)
                            throw new IOException("SUPPORT INTERNAL ERROR");
                        bool isJfif = true;
                        for (int i = 0; i < signature.Length; i++)
                        {
                            if (signature[i] != JfifSignature[i])
                            {
                                isJfif = false;
                                break;
                            }
                        }
                        // The signature bytes are already consumed, so only the rest of the
                        // segment is skipped.
                        if (!isJfif)
                        {
                            PdfByteOper.ReadIgnore(m_file, size - 2 - signature.Length);
                            continue;
                        }
                        // Skips the two version bytes that precede the units byte.
                        PdfByteOper.ReadIgnore(m_file, 2);
                        int units = m_file.ReadByte();
                        int densityX = PdfByteOper.ReadUInt16(m_file);
                        int densityY = PdfByteOper.ReadUInt16(m_file);
                        // Units 1 are dots per inch and used as they are; units 2 are dots per
                        // centimetre, so 118 becomes 118 × 2.54 = 299.72, plus 0.5, truncated to
                        // 300. Any other unit value leaves the DPI fields untouched.
                        if (units == 1)
                        {
                            m_horizontalDpi = densityX;
                            m_verticalDpi = densityY;
                        }
                        else if (units == 2)
                        {
                            m_horizontalDpi = (int)(densityX * 2.54f + 0.5f);
                            m_verticalDpi = (int)(densityY * 2.54f + 0.5f);
                        }
                        // The 7 covers version (2), units (1) and both densities (4); whatever
                        // follows, such as a thumbnail, is skipped.
                        PdfByteOper.ReadIgnore(m_file, size - 2 - signature.Length - 7);
                    }
                    else if (marker == 238)
                    {
                        // APP14, Adobe
                        int size = PdfByteOper.ReadUInt16(m_file) - 2;
                        byte[] buf = new byte[size];
                        for (int i = 0; i < size; i++)
                        {
                            buf[i] = (byte)m_file.ReadByte();
                        }
                        // The flag is set only when the payload has at least 12 bytes and starts
                        // with the five letters checked here, ignoring case; Save uses it to write
                        // an inverting Decode array for four-component images.
                        if (buf.Length < 12)
                            continue;
                        string id = Encoding.ASCII.GetString(buf, 0, 5);
                        if (id.Equals("Adobe", StringComparison.CurrentCultureIgnoreCase))
                            m_isAdobe = true;
                    }
                    else if (marker == 226)
                    {
                        // APP2, ICC profile chunk
                        int size = PdfByteOper.ReadUInt16(m_file) - 2;
                        byte[] chunk = new byte[size];
                        for (int i = 0; i < size; i++)
                        {
                            chunk[i] = (byte)m_file.ReadByte();
                        }
                        // Each chunk holds an 11-character id, one byte that is not examined, the
                        // chunk number at offset 12, the chunk count at 13 and profile data from
                        // 14, which is why the joining code skips 14 bytes per chunk.
                        if (chunk.Length < 14)
                            continue;
                        string id = Encoding.ASCII.GetString(chunk, 0, 11);
                        if (!id.Equals("ICC_PROFILE"))
                            continue;
                        int index = chunk[12] & 255;
                        int total = chunk[13] & 255;
                        // A zero number or count is clamped to 1, so such a chunk is treated as a
                        // single-chunk profile.
                        if (index < 1)
                            index = 1;
                        if (total < 1)
                            total = 1;
                        // The array is sized by the first chunk's count; later chunks with a
                        // different count or a number beyond it are ignored, and a repeated number
                        // overwrites the earlier chunk.
                        if (m_iccChunks == null)
                            m_iccChunks = new byte[total][];
                        if (total != m_iccChunks.Length || index > total)
                            continue;
                        m_iccChunks[index - 1] = chunk;
                    }
                    else if (marker == 237)
                    {
                        // APP13, Photoshop resolution info
                        int size = PdfByteOper.ReadUInt16(m_file) - 2;
                        byte[] buf = new byte[size];
                        for (int i = 0; i < size; i++)
                        {
                            buf[i] = (byte)m_file.ReadByte();
                        }
                        // Scans the payload for ResolutionInfoSignature one offset at a time.
                        int pos = 0;
                        while (pos < size - ResolutionInfoSignature.Length)
                        {
                            bool found = true;
                            for (int i = 0; i < ResolutionInfoSignature.Length; i++)
                            {
                                if (buf[pos + i] != ResolutionInfoSignature[i])
                                {
                                    found = false;
                                    break;
                                }
                            }
                            if (found)
                                break;
                            pos++;
                        }
                        // When the signature is not found the loop leaves pos at size minus the
                        // signature length, so after this step the check below always skips the
                        // segment.
                        pos += ResolutionInfoSignature.Length;
                        if (pos >= size - ResolutionInfoSignature.Length)
                            continue;
                        // The name is a length byte followed by its characters, padded to an even
                        // total: length 0 gives 1, rounded to 2; length 3 gives 4 and stays.
                        byte nameLength = buf[pos];
                        nameLength++;
                        if (nameLength % 2 == 1)
                            nameLength++;
                        pos += nameLength;
                        // A big-endian 32-bit block size; only a 16-byte block is parsed.
                        int blockSize = (buf[pos] << 24) + (buf[pos + 1] << 16) + (buf[pos + 2] << 8) + buf[pos + 3];
                        if (blockSize != 16)
                            continue;
                        // Reads big-endian 16-bit words, skipping the word after each resolution
                        // and the word after the horizontal unit, to reach resolutionX, unitX,
                        // resolutionY and unitY.
                        pos += 4;
                        int resolutionX = (buf[pos] << 8) + (buf[pos + 1] & 255);
                        pos += 2;
                        pos += 2;
                        int unitX = (buf[pos] << 8) + (buf[pos + 1] & 255);
                        pos += 2;
                        pos += 2;
                        int resolutionY = (buf[pos] << 8) + (buf[pos + 1] & 255);
                        pos += 2;
                        pos += 2;
                        int unitY = (buf[pos] << 8) + (buf[pos + 1] & 255);
                        // Units 1 and 2 are handled like the JFIF ones; a value is stored only
                        // when no density is set yet or it matches, so a JFIF density wins when
                        // the two disagree.
                        if (unitX == 1 || unitX == 2)
                        {
                            int dpi = unitX == 2 ? (int)(resolutionX * 2.54f + 0.5f) : resolutionX;
                            if (m_horizontalDpi == 0 || m_horizontalDpi == dpi)
                                m_horizontalDpi = dpi;
                        }
                        if (unitY == 1 || unitY == 2)
                        {
                            int dpi = unitY == 2 ? (int)(resolutionY * 2.54f + 0.5f) : resolutionY;
                            if (m_verticalDpi == 0 || m_verticalDpi == dpi)
                                m_verticalDpi = dpi;
                        }
                    }
                    else
                    {
                        // Clearing the flag here means an APP0 after any such marker is skipped by
                        // length instead of read for density.
                        firstMarker = false;
                        int status = FindMarker(marker);
                        if (status == 0)
                        {
                            // SOF0-SOF2
                            PdfByteOper.ReadIgnore(m_file, 2);
                            if (m_file.ReadByte() != 8)
                                throw new IOException("illegal DRI marker: ");
                            // The frame header stores height before width.
                            m_refHeight = PdfByteOper.ReadUInt16(m_file);
                            m_refWidth = PdfByteOper.ReadUInt16(m_file);
                            m_componentsCount = m_file.ReadByte();
                            m_bitsPerComponent = 8;
                            // Parsing stops at the first baseline SOF, so APP segments after the
                            // frame header are never read.
                            break;
                        }
                        if (status == 1)
                            throw new IOException("unsupported marker type: ");
                        // Standalone markers have no length and are passed over; every other
                        // unknown marker is skipped by its length.
                        if (status != 2)
                            PdfByteOper.ReadIgnore(m_file, PdfByteOper.ReadUInt16(m_file) - 2);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs whether the parse finished or stopped on an exception swallowed above.
            m_width = Width;
            m_height = Height;
            if (m_iccChunks == null)
                return;

            // Every slot must be filled, otherwise the whole profile is dropped; chunks of 1000
            // and 500 bytes give 986 + 486 = 1472 profile bytes.
            int profileLength = 0;
            for (int i = 0; i < m_iccChunks.Length; i++)
            {
                if (m_iccChunks[i] == null)
                {
                    m_iccChunks = null;
                    return;
                }
                profileLength += m_iccChunks[i].Length - 14;
            }
            byte[] profileData = new byte[profileLength];
            int offset = 0;
            for (int i = 0; i < m_iccChunks.Length; i++)
            {
                Array.Copy(m_iccChunks[i], 14, profileData, offset, m_iccChunks[i].Length - 14);
                offset += m_iccChunks[i].Length - 14;
            }
            try
            {
                // A failure to build the profile is swallowed and m_iccProfile stays null, so Save
                // uses a device colour space instead.
                IccProfile profile = IccProfile.Create(profileData, m_componentsCount);
                m_iccProfile = profile;
            }
            catch
            {
            }
            m_iccChunks = null;
        }

        /// <summary>
        /// Close disposes the source and clears the profile, so this guard keeps a second call from
        /// writing again.
        /// </summary>
        internal override void Save()
        {
            if (m_isSaved)
                return;
            // Bits per component is 8 once a baseline SOF was parsed, otherwise it keeps the
            // constructor's default of 1.
            Stream[PdfDictionary.PropertyType] = new PdfName(PdfDictionary.PropertyXObject);
            Stream[PdfDictionary.PropertySubtype] = new PdfName(PdfDictionary.PropertyImage);
            Stream[PdfDictionary.PropertyWidth] = new PdfNumber(Width);
            Stream[PdfDictionary.PropertyHeight] = new PdfNumber(Height);
            Stream[PdfDictionary.PropertyBitsPerComponent] = new PdfNumber(m_bitsPerComponent);
            if (m_iccProfile != null)
            {
                PdfArray colorSpace = new PdfArray();
                colorSpace.Add(new PdfName(PdfDictionary.PropertyICCBased));
                // The profile is flate-compressed here, which is why its stream is marked
                // FlateDecode and has Compress turned off; the Alternate space follows the JPEG's
                // component count while N comes from the profile.
                byte[] profileData = PdfByteOper.Compress(m_iccProfile.Data);
                PdfStream profileStream = new PdfStream();
                profileStream.Data = profileData;
                switch (m_componentsCount)
                {
                    case 1:
                        profileStream[PdfDictionary.PropertyAlternate] = new PdfName(PdfDictionary.PropertyDeviceGray);
                        break;
                    case 3:
                        profileStream[PdfDictionary.PropertyAlternate] = new PdfName(PdfDictionary.PropertyDeviceRGB);
                        break;
                    default:
                        profileStream[PdfDictionary.PropertyAlternate] = new PdfName(PdfDictionary.PropertyDeviceCMYK);
                        break;
                }
                profileStream[PdfDictionary.PropertyLength] = new PdfNumber(profileData.Length);
                profileStream[PdfDictionary.PropertyN] = new PdfNumber(m_iccProfile.ComponentCount);
                profileStream[PdfDictionary.PropertyFilter] = new PdfName(PdfDictionary.PropertyFlateDecode);
                profileStream.Compress = false;
                colorSpace.Add(new PdfReferenceHolder(profileStream));
                // The colour space array is written as an indirect object.
                Stream[PdfDictionary.PropertyColorSpace] = new PdfReferenceHolder(colorSpace);
            }
            else
            {
                switch (m_componentsCount)
                {
                    case 1:
                        Stream[PdfDictionary.PropertyColorSpace] = new PdfName(PdfDictionary.PropertyDeviceGray);
                        break;
                    case 3:
                        Stream[PdfDictionary.PropertyColorSpace] = new PdfName(PdfDictionary.PropertyDeviceRGB);
                        break;
                    default:
                        Stream[PdfDictionary.PropertyColorSpace] = new PdfName(PdfDictionary.PropertyDeviceCMYK);
                        break;
                }
            }
            // For four-component images flagged in APP14, the Decode array inverts each of the
            // four channels.
            if (m_isAdobe && m_componentsCount == 4)
                Stream[PdfDictionary.PropertyDecode] = new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 });

            // Flate is tried over the JPEG bytes and kept only when strictly smaller; FlateDecode
            // is listed before DCTDecode so a reader inflates first and then decodes the JPEG.
            // Equal or larger output keeps the raw bytes with DCTDecode alone.
            byte[] compressed = PdfByteOper.Compress(Stream.Data);
            if (compressed.Length >= Stream.Data.Length)
            {
                Stream[PdfDictionary.PropertyFilter] = new PdfName(PdfDictionary.PropertyDCTDecode);
            }
            else
            {
                Stream.Data = compressed;
                PdfArray filters = new PdfArray();
                filters.AddRange(new IPdfPrimitive[] { new PdfName(PdfDictionary.PropertyFlateDecode), new PdfName(PdfDictionary.PropertyDCTDecode) });
                Stream[PdfDictionary.PropertyFilter] = filters;
            }
            // Compression is turned off so the data stays as described by the Filter entry written
            // above.
            Stream.Compress = false;
            m_isSaved = true;
            Close();
        }

        /// <summary>
        /// The parameter is ignored; this overload behaves exactly like Save().
        /// </summary>
        internal override void Save(int parameter)
        {
            Save();
        }

        /// <summary>
        /// Clears the current object.
        /// </summary>
        private void Close()
        {
            // Disposes the stream taken over by the constructor, so the image cannot be parsed
            // again after Save.
            if (m_file != null)
            {
                m_file.Dispose();
                m_file = null;
            }
            if (m_iccProfile != null)
                m_iccProfile = null;
        }
        #endregion
    }
}
