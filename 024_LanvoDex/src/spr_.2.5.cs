/*
 * Scans a JPEG byte stream once, at construction, and records its pixel size, component count,
 * resolution, an Adobe flag and any embedded ICC profile; Save later passes these to the Stream
 * object. Every constructor ends in the Stream overload, which wraps the data in Stream and then
 * calls ParseImage. ParseImage walks the segments until the first supported frame header and fills
 * the fields that Save reads. Save writes its entries once, keeps the compressed data only when it
 * is smaller, and then disposes the source stream and clears the parsed profile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Image built from JPEG bytes; the base class state it fills (qpb, qpc, qpf) is set during parsing
/// and read back by the overrides and Save.
/// </summary>
internal sealed class spr᷍ : PdfImage
{
    #region fields

    //--- private properties
    private static object s_syncRoot = 0L;
    /// <summary>
    /// Markers that GetMarkerType maps to 0; ParseImage reads the frame header for these and stops
    /// scanning.
    /// </summary>
    private static int[] s_baselineSofMarkers = { 0xC0, 0xC1, 0xC2, };
    /// <summary>
    /// Markers that GetMarkerType maps to 1; meeting one ends parsing through an exception.
    /// </summary>
    private static int[] s_unsupportedSofMarkers = { 0xC3, 0xC5, 0xC6, 0xC7, 0xC8, 0xC9, 0xCA, 0xCB, 0xCD, 0xCE, 0xCF, };
    /// <summary>
    /// Markers that GetMarkerType maps to 2; ParseImage treats these as having no length field and
    /// skips nothing after them.
    /// </summary>
    private static int[] s_standaloneMarkers = { 0xD0, 0xD1, 0xD2, 0xD3, 0xD4, 0xD5, 0xD6, 0xD7, 0xD8, 0x1, };
    /// <summary>
    /// Compared byte for byte with the first bytes of an APP0 payload; only on a full match are
    /// units and densities read.
    /// </summary>
    private static byte[] s_jfifHeader = { 0x4A, 0x46, 0x49, 0x46, 0x00, };
    /// <summary>
    /// Searched for inside APP13 payloads; the resolution block is parsed only from the bytes after
    /// the first match.
    /// </summary>
    private static byte[] s_photoshopResolutionTag = { 0x38, 0x42, 0x49, 0x4D, 0x03, 0xED, };

    /// <summary>
    /// Source bytes; ParseImage rewinds and reads them, and ReleaseResources disposes them after
    /// Save.
    /// </summary>
    private Stream m_imageStream;
    private bool m_isAdobe;
    private float m_displayWidth = float.NaN;
    private float m_displayHeight = float.NaN;
    private int m_width;
    private int m_height;
    private int m_pixelWidth;
    private int m_pixelHeight;
    /// <summary>
    /// Stays -1 unless a supported frame header is reached; Save then takes the default branch of
    /// its component switches.
    /// </summary>
    private int m_colorTransform = -1;
    private int m_colorComponents = -1;
    /// <summary>
    /// Becomes 8 only when a supported frame header is parsed, because ParseImage accepts no other
    /// sample precision.
    /// </summary>
    private int m_bitsPerComponent = 1;
    private string m_imageName = PdfNamedAction.b("", 9);
    /// <summary>
    /// ICC payload pieces indexed by sequence number minus one; they exist only during parsing and
    /// are joined and cleared at its end.
    /// </summary>
    private byte[][] m_iccChunks;
    /// <summary>
    /// Makes Save run once; the stream it reads is disposed after the first run.
    /// </summary>
    private bool m_isSaved;
    #endregion

    #region constructors
    //--- public constructors
    public spr᷍(string path)
        : this(File.ReadAllBytes(path))
    {
    }
    /// <summary>
    /// Wraps the array without copying it.
    /// </summary>
    public spr᷍(byte[] data)
        : this(new MemoryStream(data))
    {
    }
    public spr᷍(Stream stream)
    {
        qpa = Guid.Empty;
        qpn = 100f;
        m_imageStream = stream;
        // Builds the Stream object from the source before parsing; ParseImage resets the position
        // to 0, so parsing starts at the first byte whatever this call has read.
        Stream = new sprᭅ(tz.ᜀ(stream));
        ParseImage();
    }
    #endregion

    #region properties
    //--- public methods
    public override float ᜄ()
    {
        // Uses the density that parsing stored in qpb; zero means none was found, so the
        // PdfUnitConvertor fallback is returned instead.
        if (qpb > 0)
        {
            return qpb;
        }
        return PdfUnitConvertor.eak;
    }
    public override float ᜅ()
    {
        // Same rule as ᜄ, applied to qpc.
        if (qpc > 0)
        {
            return qpc;
        }
        return PdfUnitConvertor.ᜁ;
    }
    public override int ᜂ()
    {
        return (int)m_pixelWidth;
    }
    public override int ᜆ()
    {
        return (int)m_pixelHeight;
    }
    //--- internal methods
    internal override Image ᜃ()
    {
        return null;
    }
    //--- private methods
    private static int GetMarkerType(int marker)
    {
        // Returns 0, 2, 1 or -1 according to which table holds the marker; the tables share no
        // values, so the order of the checks does not change the result.
        for (int index = 0; index < s_baselineSofMarkers.Length; index++)
        {
            if (marker == s_baselineSofMarkers[index])
                return 0;
        }

        for (int index = 0; index < s_standaloneMarkers.Length; index++)
        {
            if (marker == s_standaloneMarkers[index])
                return 2;
        }

        for (int index = 0; index < s_unsupportedSofMarkers.Length; index++)
        {
            if (marker == s_unsupportedSofMarkers[index])
                return 1;
        }
        return -1;
    }
    private void ParseImage()
    {
        // The source may have been read before parsing, so the scan starts again from the first
        // byte.
        m_imageStream.Position = 0L;
        // Any exception in this block, including the explicit IOExceptions, only ends the scan;
        // fields keep what was read so far and the ICC assembly below still runs.
        try
        {
            // Data must open with the bytes FF D8, otherwise nothing is parsed.
            if (m_imageStream.ReadByte() != 0xFF || m_imageStream.ReadByte() != 0xD8)
            {
                throw new IOException(PdfNamedAction.b("", 8));
            }

            // Only the very first marker is checked for APP0; APP2, APP13 and APP14 segments do
            // not clear this flag.
            bool isFirstMarker = true;
            while (true)
            {
                int value = m_imageStream.ReadByte();
                if (value < 0)
                {
                    throw new IOException(PdfNamedAction.b("", 8));
                }
                // Bytes other than FF are skipped one at a time until a marker prefix appears.
                if (value != 0xFF)
                {
                    continue;
                }

                int marker = m_imageStream.ReadByte();
                if (isFirstMarker && marker == 0xE0)
                {
                    // APP0 (JFIF)
                    isFirstMarker = false;
                    int length = brw.ᜆ(m_imageStream);
                    // The length includes its own two bytes, so a short segment is skipped by
                    // length minus 2.
                    if (length < 16)
                    {
                        brw.ᜀ(m_imageStream, length - 2);
                        continue;
                    }

                    byte[] header = new byte[s_jfifHeader.Length];
                    int read = m_imageStream.Read(header, 0, header.Length);
                    if (read != header.Length)
                    {
                        throw new IOException(PdfNamedAction.b("", 8));
                    }

                    bool isJfif = true;
                    for (int index = 0; index < header.Length; index++)
                    {
                        if (header[index] != s_jfifHeader[index])
                        {
                            isJfif = false;
                            break;
                        }
                    }

                    if (!isJfif)
                    {
                        brw.ᜀ(m_imageStream, length - 2 - header.Length);
                        continue;
                    }

                    // After the 5 header bytes, 2 bytes are skipped, then the unit byte and two
                    // 2-byte densities are read, so 7 bytes are consumed in all; the final skip
                    // accounts for them.
                    brw.ᜀ(m_imageStream, 2);
                    int units = m_imageStream.ReadByte();
                    int densityX = brw.ᜆ(m_imageStream);
                    int densityY = brw.ᜆ(m_imageStream);
                    // Unit 1 values are stored as they are; unit 2 values are multiplied by 2.54
                    // and rounded, so 72 gives 182.88 + 0.5, which truncates to 183; any other
                    // unit leaves qpb and qpc unchanged.
                    if (units == 1)
                    {
                        qpb = densityX;
                        qpc = densityY;
                    }
                    else if (units == 2)
                    {
                        qpb = (int)(densityX * 2.54f + 0.5f);
                        qpc = (int)(densityY * 2.54f + 0.5f);
                    }
                    brw.ᜀ(m_imageStream, length - 2 - header.Length - 7);
                }
                else if (marker == 0xEE)
                {
                    // APP14 (Adobe)
                    int length = brw.ᜆ(m_imageStream) - 2;
                    // Payload is read byte by byte after the 2-byte length is subtracted.
                    byte[] data = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        data[index] = (byte)m_imageStream.ReadByte();
                    }
                    // Payloads under 12 bytes are ignored; otherwise the first 5 bytes are
                    // compared ignoring case.
                    if (data.Length < 12)
                    {
                        continue;
                    }

                    string identifier = Encoding.ASCII.GetString(data, 0, 5);
                    if (identifier.Equals(PdfNamedAction.b("", 8), StringComparison.CurrentCultureIgnoreCase))
                    {
                        m_isAdobe = true;
                    }
                }
                else if (marker == 0xE2)
                {
                    // APP2 (ICC profile chunk)
                    int length = brw.ᜆ(m_imageStream) - 2;
                    byte[] chunk = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        chunk[index] = (byte)m_imageStream.ReadByte();
                    }
                    // A chunk needs at least 14 bytes: an 11-byte identifier, one more byte, then
                    // the sequence number at index 12 and the chunk count at index 13.
                    if (chunk.Length < 14)
                    {
                        continue;
                    }

                    string identifier = Encoding.ASCII.GetString(chunk, 0, 11);
                    if (!identifier.Equals(PdfNamedAction.b("", 8)))
                    {
                        continue;
                    }

                    int sequence = chunk[12] & 0xFF;
                    int count = chunk[13] & 0xFF;
                    // Zero values are raised to 1, so a chunk marked 0 of 0 fills a one-slot
                    // table.
                    if (sequence < 1)
                    {
                        sequence = 1;
                    }
                    if (count < 1)
                    {
                        count = 1;
                    }
                    // The table size comes from the count in the first accepted chunk; later
                    // chunks with a higher sequence are dropped, and a repeated sequence number
                    // replaces the earlier chunk.
                    if (m_iccChunks == null)
                    {
                        m_iccChunks = new byte[count][];
                    }
                    if (sequence > m_iccChunks.Length)
                    {
                        continue;
                    }
                    m_iccChunks[sequence - 1] = chunk;
                }
                else if (marker == 0xED)
                {
                    // APP13 (Photoshop resolution info)
                    int length = brw.ᜆ(m_imageStream) - 2;
                    byte[] data = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        data[index] = (byte)m_imageStream.ReadByte();
                    }

                    int offset = 0;
                    // The search stops once fewer than the tag length remain; with no match,
                    // offset ends at length minus 6, the add below brings it to length, and the
                    // segment is skipped.
                    while (offset < length - s_photoshopResolutionTag.Length)
                    {
                        bool matches = true;
                        for (int index = 0; index < s_photoshopResolutionTag.Length; index++)
                        {
                            if (data[offset + index] != s_photoshopResolutionTag[index])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (matches)
                        {
                            break;
                        }
                        offset++;
                    }

                    offset += s_photoshopResolutionTag.Length;
                    if (offset >= length - s_photoshopResolutionTag.Length)
                    {
                        continue;
                    }

                    // The name is a length byte plus text, padded to an even total: length 0 gives
                    // 1 and then 2 bytes skipped, length 3 gives 4.
                    byte nameLength = data[offset];
                    nameLength++;
                    if (nameLength % 2 == 1)
                    {
                        nameLength++;
                    }
                    offset += nameLength;
                    // The resolution block needs 18 bytes: a 4-byte size that must be 16, then the
                    // fields read below.
                    if (offset + 18 > length)
                    {
                        continue;
                    }

                    int size = (data[offset] << 24) + (data[offset + 1] << 16) + (data[offset + 2] << 8) + data[offset + 3];
                    if (size != 16)
                    {
                        continue;
                    }

                    // Each value is the high 2 bytes of a 4-byte field, followed by a 2-byte unit
                    // read 4 bytes later, so offsets step by 4.
                    offset += 4;
                    int horizontalResolution = (data[offset] << 8) + (data[offset + 1] & 0xFF);
                    offset += 4;
                    int horizontalUnit = (data[offset] << 8) + (data[offset + 1] & 0xFF);
                    offset += 4;
                    int verticalResolution = (data[offset] << 8) + (data[offset + 1] & 0xFF);
                    offset += 4;
                    int verticalUnit = (data[offset] << 8) + (data[offset + 1] & 0xFF);

                    if (horizontalUnit == 1 || horizontalUnit == 2)
                    {
                        int resolution = horizontalUnit == 2 ? (int)(horizontalResolution * 2.54f + 0.5f) : horizontalResolution;
                        // Values are only filled in when still zero, so an APP0 density read
                        // earlier wins over this block.
                        if (qpb == 0)
                        {
                            qpb = resolution;
                        }
                    }

                    if (verticalUnit == 1 || verticalUnit == 2)
                    {
                        int resolution = verticalUnit == 2 ? (int)(verticalResolution * 2.54f + 0.5f) : verticalResolution;
                        if (qpc == 0)
                        {
                            qpc = resolution;
                        }
                    }
                }
                else
                {
                    // Any other marker means this segment was not the first APP0 candidate.
                    isFirstMarker = false;
                    int markerType = GetMarkerType(marker);
                    if (markerType == 0)
                    {
                        // SOF0 - SOF2
                        brw.ᜀ(m_imageStream, 2);
                        if (m_imageStream.ReadByte() != 8)
                        {
                            throw new IOException(PdfNamedAction.b("", 8));
                        }
                        m_pixelHeight = brw.ᜆ(m_imageStream);
                        m_pixelWidth = brw.ᜆ(m_imageStream);
                        m_colorComponents = m_imageStream.ReadByte();
                        m_bitsPerComponent = 8;
                        // Scanning ends at the first supported frame header, so no later segment
                        // is read.
                        break;
                    }
                    if (markerType == 1)
                    {
                        throw new IOException(PdfNamedAction.b("", 8));
                    }
                    if (markerType != 2)
                    {
                        // Unknown markers carry a length that includes its own two bytes;
                        // standalone markers (type 2) have none and are passed without a skip.
                        brw.ᜀ(m_imageStream, brw.ᜆ(m_imageStream) - 2);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        // Runs whether or not parsing succeeded.
        m_width = Width;
        m_height = Height;
        if (m_iccChunks == null)
        {
            return;
        }

        int totalLength = 0;
        for (int index = 0; index < m_iccChunks.Length; index++)
        {
            // If any expected chunk never arrived, the whole profile is dropped.
            if (m_iccChunks[index] == null)
            {
                m_iccChunks = null;
                return;
            }
            // Each chunk contributes its bytes after the 14-byte prefix; chunks of 1000 and 500
            // bytes give 986 + 486 = 1472.
            totalLength += m_iccChunks[index].Length - 14;
        }

        byte[] profile = new byte[totalLength];
        int position = 0;
        // Payloads are joined in sequence order, because the table is indexed by sequence number.
        for (int index = 0; index < m_iccChunks.Length; index++)
        {
            Array.Copy(m_iccChunks[index], 14, profile, position, m_iccChunks[index].Length - 14);
            position += m_iccChunks[index].Length - 14;
        }

        // If the profile cannot be built, qpf keeps its previous value and Save takes the branch
        // without a profile.
        try
        {
            bxi iccProfile = bxi.ᜀ(profile, m_colorComponents);
            qpf = iccProfile;
        }
        catch
        {
        }
        m_iccChunks = null;
    }

    //--- internal methods
    internal override void Save()
    {
        if (m_isSaved)
        {
            return;
        }

        Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
        Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
        Stream.ᜀ(PdfNamedAction.b("", 1), new azr(Width));
        Stream.ᜀ(PdfNamedAction.b("", 1), new azr(Height));
        Stream.ᜀ(PdfNamedAction.b("", 1), new azr(m_bitsPerComponent));

        // Without a parsed profile, the entry written depends only on the component count: 1, 3 or
        // any other value.
        if (qpf == null)
        {
            switch (m_colorComponents)
            {
                case 1:
                    Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
                case 3:
                    Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
                default:
                    Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
            }
        }
        else
        {
            // With a profile, the profile bytes go through brw.ᜁ into a separate stream object,
            // together with their length and qpf.ᜁ(); that stream is wrapped and placed in the
            // array written to Stream.
            cbl colorSpace = new cbl();
            colorSpace.ᜃ(new azs(PdfNamedAction.b("", 1)));
            byte[] profileData = brw.ᜁ(qpf.ᜀ());
            sprᭅ profileStream = new sprᭅ();
            profileStream.ᜁ(profileData);
            switch (m_colorComponents)
            {
                case 1:
                    profileStream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
                case 3:
                    profileStream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
                default:
                    profileStream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
                    break;
            }
            profileStream.ᜀ(PdfNamedAction.b("", 1), new azr(profileData.Length));
            profileStream.ᜀ(PdfNamedAction.b("", 1), new azr(qpf.ᜁ()));
            profileStream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
            profileStream.ᜀ(false);
            colorSpace.ᜃ(new sprᝒ(profileStream));
            Stream.ᜀ(PdfNamedAction.b("", 1), new sprᝒ(colorSpace));
        }

        // The eight-value array is written only when an APP14 identifier matched and there are
        // four components.
        if (m_isAdobe && m_colorComponents == 4)
        {
            Stream.ᜀ(PdfNamedAction.b("", 1), new cbl(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
        }

        // Stream.ᜃ() is read twice: once as input to brw.ᜁ and once for the length comparison.
        byte[] compressed = brw.ᜁ(Stream.ᜃ());
        // When compression does not shrink the data, the original bytes stay and a single name is
        // written; otherwise the compressed bytes replace them and a two-name array is written.
        if (compressed.Length >= Stream.ᜃ().Length)
        {
            Stream.ᜀ(PdfNamedAction.b("", 1), new azs(PdfNamedAction.b("", 1)));
        }
        else
        {
            Stream.ᜁ(compressed);
            cbl filters = new cbl();
            filters.ᜀ(new il[] { new azs(PdfNamedAction.b("", 1)), new azs(PdfNamedAction.b("", 1)) });
            Stream.ᜀ(PdfNamedAction.b("", 1), filters);
        }

        Stream.ᜀ(false);
        // The flag is set before resources are released, so a later call returns at once instead
        // of reading the disposed stream.
        m_isSaved = true;
        ReleaseResources();
    }
    internal override void Save(int mode)
    {
        // The mode argument is ignored; both overloads share the one-time guard.
        Save();
    }
    #endregion

    #region methods
    //--- private methods
    private void ReleaseResources()
    {
        // Null after the first release, so repeated calls do nothing.
        if (m_imageStream != null)
        {
            m_imageStream.Dispose();
            m_imageStream = null;
        }
        if (qpf != null)
        {
            qpf = null;
        }
    }
    #endregion
}
