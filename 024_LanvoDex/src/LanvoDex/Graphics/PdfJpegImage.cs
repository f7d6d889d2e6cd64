/*
 * Reads a JPEG from a path, a byte array or a stream and prepares it for embedding in a PDF as an
 * image stream, without decoding any pixels. The constructor scans the marker segments once. It
 * collects the pixel size, the component count and the resolution, which comes from the JFIF
 * header or a Photoshop resource block. It also collects an Adobe flag and ICC profile chunks, and
 * joins the chunks into a profile object. Save then writes the dictionary entries: a color space
 * taken from the profile or the component count, an optional Decode array and a filter list. It
 * then disposes the source stream, so it does its work only once and only after construction.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
namespace LanvoDex.Graphics
{
    /// <summary>
    /// Keeps the compressed JPEG bytes; the values parsed in ReadImageInfo decide what Save writes
    /// into the dictionary.
    /// </summary>
    sealed class PdfJpegImage : LanvoDex.Graphics.PdfImage
    {
        private static object s_syncRoot = 0L;
        private float m_physicalWidth = float.NaN;
        private float m_physicalHeight = float.NaN;
        private int m_orientation = -1;
        /// <summary>
        /// Stays -1 until a supported frame header is read; Save treats any count other than 1 or 3
        /// as CMYK.
        /// </summary>
        private int m_components = -1;
        /// <summary>
        /// Becomes 8 once a frame header is read, since only 8-bit precision is accepted.
        /// </summary>
        private int m_bitsPerComponent = 1;
        private string m_name = PdfNamedAction.b("", 19);
        private Guid m_guid = Guid.Empty;
        private float m_quality = 100f;
        /// <summary>
        /// The source of the JPEG bytes. It must be seekable because ReadImageInfo rewinds it, and
        /// Save disposes it.
        /// </summary>
        private System.IO.Stream m_imageStream;
        private int m_cachedWidth;
        private int m_cachedHeight;
        private int m_width;
        private int m_height;
        /// <summary>
        /// Zero means no resolution was found, so the resolution properties fall back to the
        /// converter defaults.
        /// </summary>
        private int m_dpiX;
        private int m_dpiY;
        private bxk m_iccProfile;
        /// <summary>
        /// Set from an APP14 segment; together with four components it makes Save add an inverting
        /// Decode array.
        /// </summary>
        private bool m_isAdobe;
        /// <summary>
        /// Temporary slots for ICC profile segments, indexed by sequence number minus one; cleared
        /// once the profile is assembled or discarded.
        /// </summary>
        private byte[][] m_iccChunks;
        /// <summary>
        /// Guards Save so the dictionary is written and the stream released only once.
        /// </summary>
        private bool m_saved;
        /// <summary>
        /// Loads the whole file into memory and parses it through the byte-array constructor.
        /// </summary>
        public PdfJpegImage(string path)
            : this(File.ReadAllBytes(path))
        {
        }
        /// <summary>
        /// A MemoryStream is seekable, which the rewind in ReadImageInfo requires.
        /// </summary>
        public PdfJpegImage(byte[] data)
          : this(new MemoryStream(data))
        {
        }
        public PdfJpegImage(System.IO.Stream stream)
        {
            this.m_imageStream = stream;
            this.Stream = new spr᭄(uf.ᜀ(stream));
            // Runs after Stream is built; the rewind inside makes the scan start at byte 0
            // wherever the earlier call left the position.
            this.ReadImageInfo();
        }
        public override float HorizontalResolution
        {
            get
            {
                // A value that is zero or below means neither JFIF nor Photoshop data supplied a
                // resolution, so the converter default is used.
                if (this.m_dpiX > 0)
                {
                    return this.m_dpiX;
                }
                else
                {
                    return PdfUnitConvertor.eag;
                }
            }
        }
        public override float VerticalResolution
        {
            get
            {
                if (this.m_dpiY > 0)
                {
                    return this.m_dpiY;
                }
                else
                {
                    return PdfUnitConvertor.ᜁ;
                }
            }

        }
        public override int PixelWidth
        {
            get
            {
                return this.m_width;
            }
        }
        public override int PixelHeight
        {
            get
            {
                return this.m_height;
            }
        }
        /// <summary>
        /// Native image object
        /// </summary>
        internal override System.Drawing.Image Image
        {
            get
            {
                // No decoded bitmap is produced; the compressed JPEG data is written into the PDF
                // instead.
                return null;
            }
        }
        // The various JPEG markers
        private static readonly int[] s_sofMarkers = new int[] { 0xc0, 0xc1, 0xc2 };
        /// <summary>
        /// The remaining SOF types (lossless, hierarchical, arithmetic-coded) are rejected.
        /// </summary>
        private static readonly int[] s_unsupportedSofMarkers = new int[] { 0xc3, 0xc5, 0xc6, 0xc7,
          0xc8, 0xc9, 0xca, 0xcb, 0xcd, 0xce, 0xcf };
        /// <summary>
        /// Markers without a length field (restart markers, start of image and TEM), so there is no
        /// segment body to skip.
        /// </summary>
        private static readonly int[] s_standaloneMarkers = new int[] { 0xd0, 0xd1, 0xd2, 0xd3,
          0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0x01 };
        private static readonly byte[] s_jfifSignature = new byte[] { 0x4a, 0x46, 0x49, 0x46, 0x00 };
        /// <summary>
        /// Searched for inside APP13 segments to locate the resolution record.
        /// </summary>
        private static readonly byte[] s_photoshopResolutionSignature = new byte[] { 0x38, 0x42, 0x49, 0x4d, 0x03, 0xed };
        /// <summary>
        /// Returns 0 for a supported frame header, 1 for an unsupported one, 2 for a marker without
        /// a length and -1 for any other marker, whose segment the caller skips by its length. For
        /// example, 0xC2 gives 0 and 0xDB gives -1.
        /// </summary>
        private static int ClassifyMarker(int marker)
        {
            for (int index = 0; index < s_sofMarkers.Length; index++)
            {
                if (marker == s_sofMarkers[index])
                {
                    return 0;
                }
            }
            for (int index = 0; index < s_unsupportedSofMarkers.Length; index++)
            {
                if (marker == s_unsupportedSofMarkers[index])
                {
                    return 1;
                }
            }
            for (int index = 0; index < s_standaloneMarkers.Length; index++)
            {
                if (marker == s_standaloneMarkers[index])
                {
                    return 2;
                }
            }
            return -1;
        }
        /// <summary>
        /// Walks the segments from the start and stops at the first supported frame header. Any
        /// exception inside the loop ends the scan, and the fields keep whatever was read so far.
        /// The ICC chunks are then assembled.
        /// </summary>
        private void ReadImageInfo()
        {
            int messageKey = 10;
            m_imageStream.Position = 0;
            try
            {
                // The first two bytes must be the start-of-image marker.
                if (m_imageStream.ReadByte() != 0xff || m_imageStream.ReadByte() != 0xd8)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", messageKey));
                }
                bool firstMarker = true;
                // This loop will read through the JPEG marker segments until we have read the data
                // we want (or run out of segments)
                for (; ; )
                {
                    int value = m_imageStream.ReadByte();
                    // Reaching the end of the stream before a frame header ends the scan through
                    // the exception.
                    if (value < 0)
                    {
                        throw new System.IO.IOException(PdfNamedAction.b("", messageKey));
                    }
                    // Bytes other than 0xFF are passed over one at a time until a marker prefix
                    // appears.
                    if (value != 0xff)
                    {
                        continue;
                    }
                    int marker = m_imageStream.ReadByte();
                    // Only an APP0 that is the very first marker is read as JFIF; any other marker
                    // clears firstMarker.
                    if (firstMarker && marker == 0xe0)
                    {
                        firstMarker = false;
                        // Get the length of the segment
                        int length = brw.ᜆ(m_imageStream);
                        // A JFIF APP0 needs at least 16 bytes. A shorter segment is skipped by its
                        // length, which counts its own two length bytes.
                        if (length < 16)
                        {
                            brw.ᜀ(m_imageStream, length - 2);
                            continue;
                        }
                        // Make sure we have a JFIF marker
                        byte[] signature = new byte[s_jfifSignature.Length];
                        int read = m_imageStream.Read(signature, 0, signature.Length);
                        if (read != signature.Length)
                        {
                            throw new System.IO.IOException(PdfNamedAction.b("", messageKey));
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
                        // For an APP0 that is not JFIF, skip what remains after the signature
                        // bytes already read.
                        if (!isJfif)
                        {
                            brw.ᜀ(m_imageStream, length - 2 - signature.Length);
                            continue;
                        }
                        brw.ᜀ(m_imageStream, 2);
                        int units = m_imageStream.ReadByte();
                        int densityX = brw.ᜆ(m_imageStream);
                        int densityY = brw.ᜆ(m_imageStream);
                        // Unit 1 is dots per inch. Unit 2 is dots per centimetre, converted and
                        // rounded: 118 × 2.54 = 299.72, and adding 0.5 then truncating gives 300.
                        // Unit 0 leaves the resolution at zero.
                        if (units == 1)
                        {
                            m_dpiX = densityX;
                            m_dpiY = densityY;
                        }
                        else if (units == 2)
                        {
                            m_dpiX = (int)(densityX * 2.54f + 0.5f);
                            m_dpiY = (int)(densityY * 2.54f + 0.5f);
                        }
                        // The 7 covers the two bytes passed over before the unit, the unit byte
                        // and both 2-byte densities. For a 16-byte segment, 16 - 2 - 5 - 7 leaves
                        // 2 bytes to skip.
                        brw.ᜀ(m_imageStream, length - 2 - signature.Length - 7);
                        continue;
                    }
                    // APP14: the whole segment is read, and only its first five bytes are
                    // compared, case-insensitively, to set m_isAdobe.
                    if (marker == 0xee)
                    {
                        int length = brw.ᜆ(m_imageStream) - 2;
                        byte[] data = new byte[length];
                        for (int i = 0; i < length; i++)
                        {
                            data[i] = (byte)m_imageStream.ReadByte();
                        }
                        if (data.Length < 12)
                        {
                            continue;
                        }
                        string name = Encoding.ASCII.GetString(data, 0, 5);
                        if (name.Equals(PdfNamedAction.b("", messageKey), StringComparison.CurrentCultureIgnoreCase))
                        {
                            m_isAdobe = true;
                        }
                        continue;
                    }
                    // APP2: a segment with the expected 11-character tag is an ICC profile chunk.
                    // Bytes 12 and 13 give its 1-based index and the total chunk count, and the
                    // 14-byte header is stripped during assembly.
                    if (marker == 0xe2)
                    {
                        int length = brw.ᜆ(m_imageStream) - 2;
                        byte[] chunk = new byte[length];
                        for (int i = 0; i < length; i++)
                        {
                            chunk[i] = (byte)m_imageStream.ReadByte();
                        }
                        if (chunk.Length < 14)
                        {
                            continue;
                        }
                        string tag = Encoding.ASCII.GetString(chunk, 0, 11);
                        if (!tag.Equals(PdfNamedAction.b("", messageKey)))
                        {
                            continue;
                        }
                        int chunkIndex = chunk[12] & 0xff;
                        int chunkCount = chunk[13] & 0xff;
                        // A zero index or count is raised to 1 so the slot index stays at zero or
                        // above.
                        if (chunkIndex < 1)
                        {
                            chunkIndex = 1;
                        }
                        if (chunkCount < 1)
                        {
                            chunkCount = 1;
                        }
                        // The array is sized by the first chunk's count; later chunks are placed
                        // by their own index.
                        if (m_iccChunks == null)
                        {
                            m_iccChunks = new byte[chunkCount][];
                        }
                        m_iccChunks[chunkIndex - 1] = chunk;
                        continue;
                    }
                    // APP13: the signature is searched for in the segment body. If it is absent,
                    // the search ends with offset at length minus the signature length, and after
                    // the signature length is added back the test below skips the segment.
                    if (marker == 0xed)
                    {
                        int length = brw.ᜆ(m_imageStream) - 2;
                        byte[] data = new byte[length];
                        for (int i = 0; i < length; i++)
                        {
                            data[i] = (byte)m_imageStream.ReadByte();
                        }
                        int offset;
                        for (offset = 0; offset < length - s_photoshopResolutionSignature.Length; offset++)
                        {
                            bool found = true;
                            for (int i = 0; i < s_photoshopResolutionSignature.Length; i++)
                            {
                                if (data[offset + i] != s_photoshopResolutionSignature[i])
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
                        offset += s_photoshopResolutionSignature.Length;
                        if (offset >= length - s_photoshopResolutionSignature.Length)
                        {
                            continue;
                        }
                        // The name is a length-prefixed string padded to an even total. A length
                        // byte of 0 gives 1, then 2 bytes to skip; a length of 4 gives 5, then 6.
                        byte nameLength = data[offset];
                        nameLength++;
                        if (nameLength % 2 == 1)
                        {
                            nameLength++;
                        }
                        offset += nameLength;
                        int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
                        // Only a 16-byte record is read.
                        if (size != 16)
                        {
                            continue;
                        }
                        offset += 4;
                        // Each value is a 16-bit number followed by two skipped bytes, read in
                        // this order: horizontal resolution, its unit, vertical resolution, its
                        // unit.
                        int resolutionX = (data[offset] << 8) + (data[offset + 1] & 0xff);
                        offset += 2;
                        offset += 2;
                        int unitX = (data[offset] << 8) + (data[offset + 1] & 0xff);
                        offset += 2;
                        offset += 2;
                        int resolutionY = (data[offset] << 8) + (data[offset + 1] & 0xff);
                        offset += 2;
                        offset += 2;
                        int unitY = (data[offset] << 8) + (data[offset + 1] & 0xff);
                        // Units 1 and 2 mean per inch and per centimetre, as in JFIF. A value is
                        // taken only when no resolution is set yet or it matches the one already
                        // set, so a JFIF density wins over a different Photoshop one.
                        if (unitX == 1 || unitX == 2)
                        {
                            resolutionX = unitX == 2 ? (int)(resolutionX * 2.54f + 0.5f) : resolutionX;
                            if (m_dpiX == 0 || m_dpiX == resolutionX)
                            {
                                m_dpiX = resolutionX;
                            }
                        }
                        if (unitY == 1 || unitY == 2)
                        {
                            resolutionY = unitY == 2 ? (int)(resolutionY * 2.54f + 0.5f) : resolutionY;
                            if (m_dpiY == 0 || m_dpiY == resolutionY)
                            {
                                m_dpiY = resolutionY;
                            }
                        }
                        continue;
                    }
                    firstMarker = false;
                    int kind = ClassifyMarker(marker);
                    if (kind == 0)
                    {
                        // This is an SOFn (but not a special one)
                        brw.ᜀ(m_imageStream, 2);
                        // Only 8-bit sample precision is accepted; any other precision ends the
                        // scan through the exception.
                        if (m_imageStream.ReadByte() != 8)
                        {
                            throw new System.IO.IOException(PdfNamedAction.b("", messageKey));
                        }
                        // The frame header stores the height before the width.
                        m_height = brw.ᜆ(m_imageStream);
                        m_width = brw.ᜆ(m_imageStream);
                        m_components = m_imageStream.ReadByte();
                        m_bitsPerComponent = 8;
                        // Breaking here stops the scan, so later segments are never read.
                        break;
                    }
                    if (kind == 1)
                    {
                        throw new System.IO.IOException(PdfNamedAction.b("", messageKey));
                    }
                    if (kind == 2)
                    {
                        continue;  //Can safely be skiped
                    }
                    // We are a marker we can't handle so move along
                    // To the next marker we skip the size of this marker (because marker size isn't
                    // included in the size)
                    brw.ᜀ(m_imageStream, brw.ᜆ(m_imageStream) - 2);
                }
            }
            catch (Exception)
            {
            }
            m_cachedWidth = Width;
            m_cachedHeight = Height;
            // With no ICC segments there is no profile, and Save uses a device color space.
            if (m_iccChunks == null)
            {
                return;
            }
            int profileLength = 0;
            for (int i = 0; i < m_iccChunks.Length; i++)
            {
                // A missing chunk discards the whole profile rather than joining a partial one.
                if (m_iccChunks[i] == null)
                {
                    m_iccChunks = null;
                    return;
                }
                // For example, chunks of 60000 and 5014 bytes give 59986 + 5000 = 64986 profile
                // bytes.
                profileLength += m_iccChunks[i].Length - 14;
            }
            byte[] profile = new byte[profileLength];
            profileLength = 0;
            for (int i = 0; i < m_iccChunks.Length; i++)
            {
                Array.Copy(m_iccChunks[i], 14, profile, profileLength, m_iccChunks[i].Length - 14);
                profileLength += m_iccChunks[i].Length - 14;
            }
            try
            {
                // If building the profile throws, m_iccProfile stays null and Save falls back to a
                // device color space.
                m_iccProfile = bxk.ᜀ(profile, m_components);
            }
            catch
            {
            }
            m_iccChunks = null;
        }
        /// <summary>
        /// Writes the dictionary entries on the first call only, then releases the source stream
        /// and the profile.
        /// </summary>
        internal override void Save()
        {
            int lenfipower = 5;
            if (m_saved)
            {
                return;
            }
            // Get the Image dictionary
            spr᭄ imgDict = this.Stream;
            // Save the Image dict here
            imgDict.ᜀ(PdfNamedAction.b("", lenfipower), new azl(PdfNamedAction.b("", lenfipower)));
            imgDict.ᜀ(PdfNamedAction.b("", lenfipower), new azl(PdfNamedAction.b("", lenfipower)));
            imgDict.ᜀ(PdfNamedAction.b("", lenfipower), new azk(this.Width));
            imgDict.ᜀ(PdfNamedAction.b("", lenfipower), new azk(this.Height));
            imgDict.ᜀ("BitsPerComponent", new azk(this.m_bitsPerComponent));
            // With a profile, the color space is an array holding ICCBased and a stream with the
            // profile bytes. The stream's Alternate device space is chosen by component count.
            if (m_iccProfile != null)
            {
                cbr colorSpace = new cbr();
                colorSpace.ᜃ(new azl("ICCBased"));
                byte[] profileData = brw.ᜁ(m_iccProfile.ᜀ());
                spr᭄ profileStream = new spr᭄();
                profileStream.ᜁ(profileData);
                switch (m_components)
                {
                    case 1:
                        profileStream.ᜀ("Alternate", new azl("DeviceGray"));
                        break;
                    case 3:
                        profileStream.ᜀ("Alternate", new azl("DeviceRGB"));
                        break;
                    default:
                        profileStream.ᜀ("Alternate", new azl("DeviceCMYK"));
                        break;
                }
                profileStream.ᜀ(PdfNamedAction.b("", lenfipower), new azk(profileData.Length));
                // N comes from the profile object rather than from the frame header's component
                // count.
                profileStream.ᜀ("N", new azk(m_iccProfile.ᜁ()));
                profileStream.ᜀ("Filter", new azl("FlateDecode"));
                profileStream.ᜀ(false);
                colorSpace.ᜃ(new sprᝐ(profileStream));
                imgDict.ᜀ("ColorSpace", new sprᝐ(colorSpace));
            }
            else
            {
                switch (m_components)
                {
                    case 1:
                        imgDict.ᜀ("ColorSpace", new azl("DeviceGray"));
                        break;
                    case 3:
                        imgDict.ᜀ("ColorSpace", new azl("DeviceRGB"));
                        break;
                    default:
                        imgDict.ᜀ("ColorSpace", new azl("DeviceCMYK"));
                        break;
                }
            }
            // Adobe four-component JPEGs store inverted values; Decode [1 0 1 0 1 0 1 0] flips
            // each of the four components back.
            if (m_isAdobe && m_components == 4)
            {
                imgDict.ᜀ("Decode", new cbr(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
            }
            // If the extra pass does not shrink the data, only DCTDecode is declared. Otherwise
            // the shorter bytes replace the stream content and the filters are listed with Flate
            // first, the order in which readers decode them.
            byte[] compressed = brw.ᜁ(imgDict.ᜄ());
            if (compressed.Length >= imgDict.ᜄ().Length)
            {
                imgDict.ᜀ("Filter", new azl("DCTDecode"));
            }
            else
            {
                imgDict.ᜁ(compressed);
                cbr filters = new cbr();
                filters.ᜀ(new iq[] { new azl("FlateDecode"), new azl("DCTDecode") });
                imgDict.ᜀ("Filter", filters);
            }
            imgDict.ᜀ(false);
            m_saved = true;
            this.ReleaseImageStream();
        }
        /// <summary>
        /// The type argument is ignored.
        /// </summary>
        internal override void Save(int type)
        {
            this.Save();
        }
        /// <summary>
        /// Drops the source stream and the profile after saving; the null checks let repeated calls
        /// do nothing.
        /// </summary>
        private void ReleaseImageStream()
        {
            // Close the image stream
            if (this.m_imageStream != null)
            {
                this.m_imageStream.Dispose();
                this.m_imageStream = null;
            }
            if (m_iccProfile != null)
            {
                m_iccProfile = null;
            }
        }
    }
}
